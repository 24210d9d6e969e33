/// <summary>
/// The web API's answer to a teacher's login or registration, with the teacher's groups.
/// </summary>
[System.Serializable]
public class TeacherServerRequest
{
    [System.Serializable]
    public class User
    {
        public int id;
        public string full_name;
        public string email;
        public Group[] groups;
    }

    public string status;
    public string type;
    public User user;
}

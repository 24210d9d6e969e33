/// <summary>
/// The web API's answer to saving a student: the student's id.
/// </summary>
[System.Serializable]
public class RegistrationServerResponse
{
    [System.Serializable]
    public class Student
    {
        public int id;
    }

    public string status;
    public string type;
    public Student student;
}

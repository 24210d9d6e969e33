/// <summary>
/// The web API's answer to a student login.
/// </summary>
[System.Serializable]
public class LoginServerResponse
{
    /// <summary>
    /// Wraps the skin string, so in the answer it sits one level down, at student.avatar.avatar.
    /// </summary>
    [System.Serializable]
    public class Avatar
    {
        public string avatar;
    }

    [System.Serializable]
    public class Purchase
    {
        /// <summary>
        /// One bought item, given as a feature index and a variation index.
        /// </summary>
        public int feature_index;
        public int variation_index;
    }

    [System.Serializable]
    public class Student
    {
        public int id;
        public int coins;
        public string user_name;
        public string password;
        public Avatar avatar;
        public Purchase[] purchases;
    }

    public string status;
    public string type;
    public Student student;
}

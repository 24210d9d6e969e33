/// <summary>
/// Serializable user kinds; STUDENT is zero and TEACHER is one.
/// </summary>
[System.Serializable]
public enum UserKind
{
    STUDENT,
    TEACHER
}

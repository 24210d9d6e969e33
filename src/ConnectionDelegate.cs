/*
 * Passes the results of server requests on to listeners through static events. Each public method
 * raises its matching event and does nothing when the event has no subscribers. Login and
 * registration failure messages go through ServerMessageTranslation first, so listeners get
 * display text rather than server codes. Because the events are static, listeners such as the
 * leaderboard panel and the avatar loader add and remove handlers without a reference to the
 * instance, and a handler stays attached until it is removed.
 */
using Framework.Utils;

public class ConnectionDelegate : MonoSingleton<ConnectionDelegate>
{
    /// <summary>
    /// Signature for notifications that carry no data.
    /// </summary>
    public delegate void VoidTemplate();
    public static event VoidTemplate noConnectionFoundHandler;
    public static event VoidTemplate saveStudentSuccessfulHandler;
    public static event VoidTemplate saveTeacherSuccessfulHandler;

    /// <summary>
    /// Failure listeners receive the message after translation, not the raw server code.
    /// </summary>
    public delegate void VoidStringTemplate(string message);
    public static event VoidStringTemplate onLoginFailedHandler;
    public static event VoidStringTemplate onRegistrationFailedHandler;

    public delegate void VoidGroupsTemplate(Group[] groups);
    public static event VoidGroupsTemplate onTeacherLoginSuccededHandler;

    /// <summary>
    /// Reuses the string signature: on login success the argument is the serialized avatar string,
    /// forwarded unchanged.
    /// </summary>
    public static event VoidStringTemplate onLoginSuccededHandler;

    /// <summary>
    /// Each leaderboard kind has its own event, so a listener can tell which of the four boards
    /// arrived without inspecting the data.
    /// </summary>
    public delegate void VoidLeaderboardTemplate(Leaderboard leaderboard);
    public static event VoidLeaderboardTemplate onGroupLeaderboardSuccededHandler;
    public static event VoidLeaderboardTemplate onGroupLeaderboardByContentSuccededHandler;
    public static event VoidLeaderboardTemplate onSchoolLeaderboardSuccededHandler;
    public static event VoidLeaderboardTemplate onSchoolByContentLeaderboardSuccededHandler;

    public void NoConnectionFound()
    {
        // The null check matters because invoking an event with no subscribers throws
        // NullReferenceException.
        if (noConnectionFoundHandler != null)
        {
            noConnectionFoundHandler();
        }
    }
    public void SaveStudentSuccessful()
    {
        if (saveStudentSuccessfulHandler != null)
        {
            saveStudentSuccessfulHandler();
        }
    }
    public void SaveTeacherSuccessful()
    {
        if (saveTeacherSuccessfulHandler != null)
        {
            saveTeacherSuccessfulHandler();
        }
    }

    public void OnLoginFailed(string message)
    {
        if (onLoginFailedHandler != null)
        {
            onLoginFailedHandler(ServerMessageTranslation(message));
        }
    }

    public void OnRegistrationFailed(string message)
    {
        if (onRegistrationFailedHandler != null)
        {
            onRegistrationFailedHandler(ServerMessageTranslation(message));
        }
    }

    public void OnLoginSucceded(string avatarString)
    {
        if (onLoginSuccededHandler != null)
        {
            onLoginSuccededHandler(avatarString);
        }
    }

    /// Handles the messages from server to assign the right one in the current language.
    /// <param name="message">The message received by the server.</param>
    /// <returns>The translation of the message received.</returns>
    private string ServerMessageTranslation(string message)
    {
        // Known server codes map to fixed display strings. Any other value, including null (which
        // matches no case), falls to default and is returned unchanged, so an unknown code such as
        // "timeout" reaches the listener as "timeout".
        switch (message)
        {
            case "user_not_found":
                return "Usuario no encontrado";

            case "student_not_found":
                return "Estudiante no encontrado";

            case "group_not_found":
                return "Código no válido";

            case "password":
                return "Contraseña errónea";

            case "user_name_taken":
                return "Nombre de usuario duplicado";

            default:
                return message;
        }
    }

    public void OnTeacherLoginSucceded(Group[] groups)
    {
        if (onTeacherLoginSuccededHandler != null)
        {
            onTeacherLoginSuccededHandler(groups);
        }
    }

    /// <summary>
    /// The four leaderboard relays use the same null-check pattern; LessonLeaderboardPanel
    /// subscribes one handler per event and maps each to a LeaderboardType.
    /// </summary>
    public void onGroupLeaderboardSucceded(Leaderboard leaderboard)
    {
        if (onGroupLeaderboardSuccededHandler != null)
            onGroupLeaderboardSuccededHandler(leaderboard);
    }

    public void onGroupLeaderboardByContentSucceded(Leaderboard leaderboard)
    {
        if (onGroupLeaderboardByContentSuccededHandler != null)
            onGroupLeaderboardByContentSuccededHandler(leaderboard);
    }

    public void onSchoolLeaderboardSucceded(Leaderboard leaderboard)
    {
        if (onSchoolLeaderboardSuccededHandler != null)
            onSchoolLeaderboardSuccededHandler(leaderboard);
    }
    public void onSchoolByContentLeaderboardSucceded(Leaderboard leaderboard)
    {
        if (onSchoolByContentLeaderboardSuccededHandler != null)
            onSchoolByContentLeaderboardSuccededHandler(leaderboard);
    }
}

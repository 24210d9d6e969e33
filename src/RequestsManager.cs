/*
 * Talks to the game's web backend for students and teachers: each public method resets the shared
 * flags, sets busy and starts a coroutine that posts a form, awaits the answer and clears busy
 * last, so callers poll busy, then read success, online or isAvailable. Successful JSON answers
 * are parsed with JsonUtility into PlayerData and announced through ConnectionDelegate; failure
 * statuses become dialog codes through MessageToCode. With no network and offlineGamingAvailable
 * set, reads fall back to JSON cached in PlayerPrefs and writes are queued in QueueManager as
 * OfflineCall entries, later replayed by SendOfflineCall. Overlapping requests share these flags
 * and overwrite each other's results.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.Networking;
using Framework.Utils;
using Dorreria.Menu.Student;

/// <summary>
/// Reached through MonoSingleton's Instance; coroutines run on this component, so they stop if its
/// GameObject is disabled or destroyed mid-request.
/// </summary>
public class RequestsManager : MonoSingleton<RequestsManager> {

    /// <summary>
    /// Endpoint paths are appended to these base URLs by plain concatenation, so each base must end
    /// with a slash.
    /// </summary>
    public string developmentHostname = "http://api.dev.example/public/";
    public string productionHostname = "https://api.prod.example/";

    /// <summary>
    /// Set true by every public request method and set false only as the last step of its
    /// coroutine, after all other flags are final; it starts true until the first request ends.
    /// </summary>
    [HideInInspector] public bool busy = true;
    /// <summary>
    /// Reset to false when a request starts; set true on a "success" status, on any arrived
    /// response for the fire-and-forget writes, or when an offline fallback is taken.
    /// </summary>
    [HideInInspector] public bool success;
    /// <summary>
    /// False after a network error or after a response that threw while being parsed; true whenever
    /// a response arrived.
    /// </summary>
    [HideInInspector] public bool online = true;
    /// <summary>
    /// Read once in Start to pick hostname; changing it afterwards has no effect on requests.
    /// </summary>
    public bool development = true;
    /// <summary>
    /// Empty until Start copies one of the two base URLs into it.
    /// </summary>
    [HideInInspector] public string hostname = "";
    [HideInInspector] public bool wrongPassword;
    /// <summary>
    /// Gates both offline behaviours: reading cached JSON from PlayerPrefs for logins and
    /// leaderboards, and queuing writes in QueueManager.
    /// </summary>
    public bool offlineGamingAvailable = false;

    [HideInInspector] public bool completedWithErrors = false;
    /// <summary>
    /// Set true only by the username check when the server reports the name as free; read it after
    /// busy clears.
    /// </summary>
    [HideInInspector] public bool isAvailable = false;
    /// <summary>
    /// Set true only by a successful login without a group code.
    /// </summary>
    [HideInInspector] public bool isUserCorrect = false;

    /// <summary>
    /// Used as the student's avatarSkin, and handed to OnLoginSucceded, whenever the login answer
    /// has no avatar.
    /// </summary>
    private const string DEFAULT_AVATAR = "/59/AV2EGgESW1sB/59/Af///wGEGhoAGoQzDP8yMgEyhP8B/8x/Ag==";

    // Start is called before the first frame update
    void Start () {
        // Every request URL is built from hostname, so this choice must happen before the first
        // request is sent.
        if (development) {
            hostname = developmentHostname;
        } else {
            hostname = productionHostname;
        }
        Debug.Log (hostname);
    }

    #region Login

    /// <summary>
    /// Flags are cleared before the coroutine starts so a caller polling busy never reads the
    /// previous request's success.
    /// </summary>
    public void StudentLogin (string username, string password, string group_code) {
        completedWithErrors = false;
        success = false;
        busy = true;
        StartCoroutine (StudentLoginRequest (username, password, group_code));
    }

    /// <summary>
    /// Username and group code are passed through RemoveTags before sending; the password is sent
    /// exactly as typed.
    /// </summary>
    IEnumerator StudentLoginRequest (string username, string password, string group_code) {
        WWWForm form = new WWWForm ();
        form.AddField ("user_name", BadWordsChecker.RemoveTags (username));
        form.AddField ("password", password);
        form.AddField ("group_code", BadWordsChecker.RemoveTags (group_code));
        // Platform, app version and device model are reported with every login.
        form.AddField ("platform", GetPlatform ());
        form.AddField ("app_version", Application.version);
        form.AddField ("device", SystemInfo.deviceModel);

        string response = "";
        wrongPassword = false;

        // The using block disposes the request once the answer has been handled.
        using (UnityWebRequest www = UnityWebRequest.Post (hostname + "student/in", form)) {
            // Suspends the coroutine until the request completes or fails.
            yield return www.Send ();

            // Only transport failures land here; an HTTP error status still counts as a response
            // and its body goes to ReadPlayerInfo.
            if (www.isNetworkError) {
                online = false;
                // The offline login needs both a cached "PlayerInfo" JSON and
                // offlineGamingAvailable; it replays that cached answer through ReadPlayerInfo and
                // stores the typed credentials.
                if (PlayerPrefs.HasKey ("PlayerInfo") && offlineGamingAvailable) {
                    success = true;
                    ReadPlayerInfo (PlayerPrefs.GetString ("PlayerInfo"));
                    PlayerPrefs.SetString ("user_name", BadWordsChecker.RemoveTags (username));
                    // The stored value is the SaltedHash "salt:hash" string of the tag-stripped
                    // password, never the password itself.
                    PlayerPrefs.SetString ("password", SaltedHash (BadWordsChecker.RemoveTags (password)));
                    PlayerPrefs.SetString ("group_code", BadWordsChecker.RemoveTags (group_code));
                } else {
                    success = false;
                    Debug.Log (www.error);
                    DialogManager.ShowDialog ("901");
                }
            } else {
                online = true;
                Debug.Log (www.downloadHandler.text);
                response = www.downloadHandler.text;
                // Any exception while parsing or applying the answer is treated as a bad response:
                // online and success go false and dialog "902" is shown.
                try {
                    ReadPlayerInfo (response);
                } catch (System.Exception e) {
                    online = false;
                    success = false;
                    Debug.Log (e.Message);
                    DialogManager.ShowDialog ("902");
                }
            }
        }
        // Cleared last so that a poller seeing busy false also sees the final success and online
        // values.
        busy = false;
    }

    /// <summary>
    /// On status "success" builds a fresh UserInfo from the student object and replaces
    /// PlayerData.Instance.data with it; otherwise a non-empty type is turned into a dialog and
    /// reported to OnLoginFailed. If the answer has neither, nothing happens and success keeps
    /// whatever the caller left. Example: {"status":"error","type":"password"} gives
    /// MessageToCode("password") with isStudent true, so dialog "205".
    /// </summary>
    void ReadPlayerInfo (string info) {
        LoginServerResponse loginResponse = JsonUtility.FromJson<LoginServerResponse> (info);

        if (!string.IsNullOrEmpty (loginResponse.status) && loginResponse.status.Equals ("success")) {
            success = true;
            UserInfo tempUserInfo = new UserInfo ();
            tempUserInfo.kind = UserKind.STUDENT;
            tempUserInfo.id = loginResponse.student.id;
            tempUserInfo.coins = loginResponse.student.coins;
            // Null strings from the server leave the new UserInfo's defaults in place rather than
            // overwriting them.
            if (loginResponse.student.user_name != null) {
                tempUserInfo.user_name = loginResponse.student.user_name;
            }
            if (loginResponse.student.password != null) {
                tempUserInfo.password = loginResponse.student.password;
            }
            // The code is the only field carried over from the previous UserInfo, because the
            // server answer does not contain it.
            tempUserInfo.code = PlayerData.Instance.data.code;
            if (loginResponse.student.avatar != null && loginResponse.student.avatar.avatar != null) {
                tempUserInfo.avatarSkin = loginResponse.student.avatar.avatar;
                // OnLoginSucceded runs before PlayerData.Instance.data is replaced at the end, so
                // handlers still see the previous UserInfo.
                ConnectionDelegate.Instance.OnLoginSucceded (loginResponse.student.avatar.avatar);
            } else {
                tempUserInfo.avatarSkin = DEFAULT_AVATAR;
                ConnectionDelegate.Instance.OnLoginSucceded (tempUserInfo.avatarSkin);
            }

            // Purchases may be absent; each feature/variation pair is added to the closet in
            // server order.
            if (loginResponse.student.purchases != null) {
                for (int i = 0; i < loginResponse.student.purchases.Length; i++) {
                    tempUserInfo.AddItemToUserCloset (loginResponse.student.purchases[i].feature_index, loginResponse.student.purchases[i].variation_index);
                }
            }

            // The new UserInfo is assigned only after it is fully built, so a thrown exception
            // above leaves the previous data untouched.
            PlayerData.Instance.data = tempUserInfo;
            
        } else if (!string.IsNullOrEmpty (loginResponse.type)) {
            DialogManager.ShowDialog (MessageToCode (loginResponse.type));
            ConnectionDelegate.Instance.OnLoginFailed (loginResponse.type);
        }
    }

    /// <summary>
    /// Same flag reset as StudentLogin, for students logging in with name and password only.
    /// </summary>
    public void StudentLoginNoCode (string name, string pass) {
        completedWithErrors = false;
        success = false;
        busy = true;
        StartCoroutine (LoginNoCodeRequest (name, pass));
    }

    /// <summary>
    /// Posts to "student/nocodein" without a group code; an online success only sets success and
    /// isUserCorrect and does not touch PlayerData, whereas the offline fallback runs
    /// ReadPlayerInfo and so replaces PlayerData from the cached JSON.
    /// </summary>
    IEnumerator LoginNoCodeRequest (string name, string pass) {
        WWWForm form = new WWWForm ();
        form.AddField ("user_name", BadWordsChecker.RemoveTags (name));
        form.AddField ("password", pass);
        form.AddField ("platform", GetPlatform ());
        form.AddField ("app_version", Application.version);
        form.AddField ("device", SystemInfo.deviceModel);

        wrongPassword = false;

        using (UnityWebRequest www = UnityWebRequest.Post (hostname + "student/nocodein", form)) {
            yield return www.Send ();

            if (www.isNetworkError) {
                online = false;
                if (PlayerPrefs.HasKey ("PlayerInfo") && offlineGamingAvailable) {
                    success = true;
                    ReadPlayerInfo (PlayerPrefs.GetString ("PlayerInfo"));
                    PlayerPrefs.SetString ("user_name", BadWordsChecker.RemoveTags (name));
                    PlayerPrefs.SetString ("password", SaltedHash (BadWordsChecker.RemoveTags (pass)));
                } else {
                    success = false;
                    Debug.Log (www.error);
                    DialogManager.ShowDialog ("901");
                }
            } else {
                online = true;
                Debug.Log (www.downloadHandler.text);

                // The answer is parsed here instead of through ReadPlayerInfo, which is why no
                // UserInfo is built on this path.
                try {
                    LoginServerResponse loginResponse = JsonUtility.FromJson<LoginServerResponse> (www.downloadHandler.text);

                    if (!string.IsNullOrEmpty (loginResponse.status) && loginResponse.status.Equals ("success")) {
                        success = true;
                        isUserCorrect = true;
                    } else if (!string.IsNullOrEmpty (loginResponse.type)) {
                        // A failure type shows its dialog but, unlike the coded login, does not
                        // call OnLoginFailed.
                        DialogManager.ShowDialog (MessageToCode (loginResponse.type));
                    }
                } catch (System.Exception e) {
                    online = false;
                    success = false;
                    Debug.Log (e.Message);
                    DialogManager.ShowDialog ("902");
                }
            }
        }
        busy = false;
    }

    /// <summary>
    /// Starts the teacher login with the usual flag reset.
    /// </summary>
    public void TeacherLogin (string email, string password) {
        completedWithErrors = false;
        success = false;
        busy = true;
        StartCoroutine (TeacherLoginRequest (email, password));
    }

    /// <summary>
    /// Unlike the student logins, both email and password are passed through RemoveTags before
    /// being sent.
    /// </summary>
    IEnumerator TeacherLoginRequest (string email, string password) {
        WWWForm form = new WWWForm ();
        form.AddField ("email", BadWordsChecker.RemoveTags (email));
        form.AddField ("password", BadWordsChecker.RemoveTags (password));
        form.AddField ("platform", GetPlatform ());
        form.AddField ("app_version", Application.version);
        form.AddField ("device", SystemInfo.deviceModel);

        string response = "";
        wrongPassword = false;

        using (UnityWebRequest www = UnityWebRequest.Post (hostname + "user/in", form)) {
            yield return www.Send ();

            if (www.isNetworkError) {
                online = false;
                // Teachers use their own cache key, "TeacherInfo", and the email is stored instead
                // of a user name.
                if (PlayerPrefs.HasKey ("TeacherInfo") && offlineGamingAvailable) {
                    success = true;
                    ReadTeacherInfo (PlayerPrefs.GetString ("TeacherInfo"));
                    PlayerPrefs.SetString ("email", BadWordsChecker.RemoveTags (email));
                    PlayerPrefs.SetString ("password", SaltedHash (BadWordsChecker.RemoveTags (password)));
                } else {
                    success = false;
                    Debug.Log (www.error);
                    DialogManager.ShowDialog ("901");
                }
            } else {
                online = true;
                Debug.Log (www.downloadHandler.text);
                response = www.downloadHandler.text;
                try {
                    // Parse failures are handled the same way as for students: online and success
                    // go false and dialog "902" is shown.
                    ReadTeacherInfo (response);
                } catch (System.Exception e) {
                    online = false;
                    success = false;
                    Debug.Log (www.error);
                    Debug.Log (e.Message);
                    DialogManager.ShowDialog ("902");
                }
            }
        }
        busy = false;
    }

    /// <summary>
    /// Unlike ReadPlayerInfo, updates the existing PlayerData.Instance.data in place (id, and name
    /// and email when present) and passes the teacher's groups to OnTeacherLoginSucceded. A failure
    /// type is mapped with isStudent false, so "password" gives "509".
    /// </summary>
    void ReadTeacherInfo (string info) {
        TeacherServerRequest teacherServerResponse = JsonUtility.FromJson<TeacherServerRequest> (info);

        if (!string.IsNullOrEmpty (teacherServerResponse.status) && teacherServerResponse.status.Equals ("success")) {
            success = true;
            PlayerData.Instance.data.id = teacherServerResponse.user.id;
            if (teacherServerResponse.user.full_name != null) {
                PlayerData.Instance.data.name = teacherServerResponse.user.full_name;
            }
            if (teacherServerResponse.user.email != null) {
                PlayerData.Instance.data.email = teacherServerResponse.user.email;
            }
            ConnectionDelegate.Instance.OnTeacherLoginSucceded (teacherServerResponse.user.groups);
        } else if (!string.IsNullOrEmpty (teacherServerResponse.type)) {
            DialogManager.ShowDialog (MessageToCode (teacherServerResponse.type, false));
        } else {
            // Last resort when the answer has no status or type: raw text containing both "error"
            // and "password", such as {"error":"password"}, shows dialog "509".
            if (info != null) {
                if (info.Contains ("error") && info.Contains ("password")) {
                    DialogManager.ShowDialog ("509");
                }
            }
        }
    }

    #endregion

    #region Coins
    /// <summary>
    /// A studentId of -1 means the logged-in player; completedWithErrors is not reset by this
    /// request.
    /// </summary>
    public void AddCoins (int coins, string reason, int studentId = -1) {
        success = false;
        busy = true;
        StartCoroutine (AddCoinsRequest (coins, reason, studentId));
    }

    IEnumerator AddCoinsRequest (int coins, string reason, int studentId) {
        WWWForm form = new WWWForm ();
        int id = 0;
        // Example: AddCoins(600, "Welcome Gift", 42) posts student_id 42, while AddCoins(10,
        // "quiz") posts PlayerData.Instance.data.id.
        if (studentId == -1) {
            id = PlayerData.Instance.data.id;
        } else {
            id = studentId;
        }
        form.AddField ("student_id", id);
        form.AddField ("amount", coins);
        form.AddField ("reason", reason);

        UnityWebRequest www = UnityWebRequest.Post (hostname + "student/coins", form);

        yield return www.Send ();

        // When offline play is allowed the grant is queued with every value as a string and no
        // dialog appears; otherwise dialog "901" is shown.
        if (www.isNetworkError) {
            online = false;
            success = false;
            Debug.Log (www.error);
            if (offlineGamingAvailable) {
                OfflineCall call = new OfflineCall ();
                call.service = "student/coins";
                OfflineCallParam param1 = new OfflineCallParam ();
                param1.key = "student_id";
                param1.value = id.ToString ();
                call.parameters.Add (param1);
                OfflineCallParam param2 = new OfflineCallParam ();
                param2.key = "amount";
                param2.value = coins.ToString ();
                call.parameters.Add (param2);
                OfflineCallParam param3 = new OfflineCallParam ();
                param3.key = "reason";
                param3.value = reason;
                call.parameters.Add (param3);
                QueueManager.Instance.AddOfflineCall (call);
            } else {
                DialogManager.ShowDialog ("901");
            }
        } else {
            online = true;
            success = true;
            Debug.Log (www.downloadHandler.text);
        }
        busy = false;
    } 
    #endregion

    /// <summary>
    /// Same flag reset as the logins; the group leaderboard result is delivered through
    /// ConnectionDelegate, not through a return value.
    /// </summary>
    public void GroupLeaderboard (string group_code) {
        completedWithErrors = false;
        success = false;
        busy = true;
        StartCoroutine (GroupLeaderboardRequest (group_code));
    }

    /// <summary>
    /// The group code is sent without RemoveTags; when offline, a cached "GroupLeaderboard" JSON is
    /// used instead.
    /// </summary>
    IEnumerator GroupLeaderboardRequest (string group_code) {
        WWWForm form = new WWWForm ();
        form.AddField ("group_code", group_code);

        string response = "";
        wrongPassword = false;
        Debug.Log (hostname + "studentprogress/retrieveGroupLeaderboard");
        using (UnityWebRequest www = UnityWebRequest.Post (hostname + "studentprogress/retrieveGroupLeaderboard", form)) {
            yield return www.Send ();

            if (www.isNetworkError) {
                online = false;
                if (PlayerPrefs.HasKey ("GroupLeaderboard") && offlineGamingAvailable) {
                    success = true;
                    ReadGroupLeaderboardInfo (PlayerPrefs.GetString ("GroupLeaderboard"));
                } else {
                    success = false;
                    Debug.Log (www.error);
                    DialogManager.ShowDialog ("901");
                }
            } else {
                online = true;
                Debug.Log (www.downloadHandler.text);
                response = www.downloadHandler.text;
                ReadGroupLeaderboardInfo (response);
            }
        }
        busy = false;
    }

    /// <summary>
    /// The only leaderboard reader that checks the parsed object for null; errors arrive in a field
    /// named response rather than type.
    /// </summary>
    void ReadGroupLeaderboardInfo (string info) {
        GroupLeaderboardServerResponse leaderboardResponse = JsonUtility.FromJson<GroupLeaderboardServerResponse> (info);

        if (leaderboardResponse != null && !string.IsNullOrEmpty (leaderboardResponse.status) && leaderboardResponse.status.Equals ("success")) {
            success = true;
            Leaderboard realLeaderboard = new Leaderboard ();
            Debug.Log(leaderboardResponse.leaderboard.results.Length);
            realLeaderboard.results = new LeaderboardResult[leaderboardResponse.leaderboard.results.Length];
            // Each result's created_at is taken from its nested date.date, other fields are copied
            // one to one.
            for(int i = 0; i < leaderboardResponse.leaderboard.results.Length; i++) {
                LeaderboardResult newResult = new LeaderboardResult();
                newResult.app_game_id = leaderboardResponse.leaderboard.results[i].app_game_id;
                newResult.created_at = leaderboardResponse.leaderboard.results[i].date.date;
                newResult.group = leaderboardResponse.leaderboard.results[i].group;
                newResult.lesson = leaderboardResponse.leaderboard.results[i].lesson;
                newResult.points = leaderboardResponse.leaderboard.results[i].points;
                realLeaderboard.results[i] = newResult;
            }
            // Handlers receive the leaderboard object exactly as parsed from the JSON.
            ConnectionDelegate.Instance.onGroupLeaderboardSucceded (leaderboardResponse.leaderboard);
        } else if (leaderboardResponse != null && !string.IsNullOrEmpty (leaderboardResponse.response)) {
            DialogManager.ShowDialog (MessageToCode (leaderboardResponse.response));
        }
    }

    /// <summary>
    /// Like GroupLeaderboard but narrowed to one game through app_game_id.
    /// </summary>
    public void GroupLeaderboardByContent (string group_code, string app_game_id) {
        completedWithErrors = false;
        success = false;
        busy = true;
        StartCoroutine (GroupLeaderboardByContentRequest (group_code, app_game_id));
    }

    /// <summary>
    /// Both values are sent as given; the offline fallback reads the "GroupLeaderboardByContent"
    /// cache key.
    /// </summary>
    IEnumerator GroupLeaderboardByContentRequest (string group_code, string app_game_id) {
        WWWForm form = new WWWForm ();
        form.AddField ("group_code", group_code);
        form.AddField ("app_game_id", app_game_id);

        string response = "";
        wrongPassword = false;

        using (UnityWebRequest www = UnityWebRequest.Post (hostname + "studentprogress/retrieveGroupLeaderboardByContent", form)) {
            yield return www.Send ();

            if (www.isNetworkError) {
                online = false;
                if (PlayerPrefs.HasKey ("GroupLeaderboardByContent") && offlineGamingAvailable) {
                    success = true;
                    ReadGroupLeaderboardByContentInfo (PlayerPrefs.GetString ("GroupLeaderboardByContent"));
                } else {
                    success = false;
                    Debug.Log (www.error);
                    DialogManager.ShowDialog ("901");
                }
            } else {
                online = true;
                Debug.Log (www.downloadHandler.text);
                response = www.downloadHandler.text;
                ReadGroupLeaderboardByContentInfo (response);
            }
        }
        busy = false;
    }

    /// <summary>
    /// Parses into the same GroupLeaderboardServerResponse type as the group leaderboard and hands
    /// the leaderboard to onGroupLeaderboardByContentSucceded.
    /// </summary>
    void ReadGroupLeaderboardByContentInfo (string info) {
        GroupLeaderboardServerResponse leaderboardResponse = JsonUtility.FromJson<GroupLeaderboardServerResponse> (info);

        if (!string.IsNullOrEmpty (leaderboardResponse.status) && leaderboardResponse.status.Equals ("success")) {
            success = true;
            ConnectionDelegate.Instance.onGroupLeaderboardByContentSucceded (leaderboardResponse.leaderboard);
        } else if (!string.IsNullOrEmpty (leaderboardResponse.response)) {
            DialogManager.ShowDialog (MessageToCode (leaderboardResponse.response));
        }
    }

    /// <summary>
    /// Asks for the whole school's leaderboard, still identified by the player's group code.
    /// </summary>
    public void SchoolLeaderboard (string group_code) {
        completedWithErrors = false;
        success = false;
        busy = true;
        StartCoroutine (SchoolLeaderboardRequest (group_code));
    }

    /// <summary>
    /// The offline fallback reads the "SchoolLeaderboard" cache key.
    /// </summary>
    IEnumerator SchoolLeaderboardRequest (string group_code) {
        WWWForm form = new WWWForm ();
        form.AddField ("group_code", group_code);

        string response = "";
        wrongPassword = false;

        using (UnityWebRequest www = UnityWebRequest.Post (hostname + "studentprogress/retrieveSchoolLeaderboard", form)) {
            yield return www.Send ();

            if (www.isNetworkError) {
                online = false;
                if (PlayerPrefs.HasKey ("SchoolLeaderboard") && offlineGamingAvailable) {
                    success = true;
                    ReadSchoolLeaderboardInfo (PlayerPrefs.GetString ("SchoolLeaderboard"));
                } else {
                    success = false;
                    Debug.Log (www.error);
                    DialogManager.ShowDialog ("901");
                }
            } else {
                online = true;
                Debug.Log (www.downloadHandler.text);
                response = www.downloadHandler.text;
                ReadSchoolLeaderboardInfo (response);
            }
        }
        busy = false;
    }

    /// <summary>
    /// Same response type and error mapping as the group readers; success goes to
    /// onSchoolLeaderboardSucceded.
    /// </summary>
    void ReadSchoolLeaderboardInfo (string info) {
        GroupLeaderboardServerResponse leaderboardResponse = JsonUtility.FromJson<GroupLeaderboardServerResponse> (info);

        if (!string.IsNullOrEmpty (leaderboardResponse.status) && leaderboardResponse.status.Equals ("success")) {
            success = true;
            ConnectionDelegate.Instance.onSchoolLeaderboardSucceded (leaderboardResponse.leaderboard);
        } else if (!string.IsNullOrEmpty (leaderboardResponse.response)) {
            DialogManager.ShowDialog (MessageToCode (leaderboardResponse.response));
        }
    }

    /// <summary>
    /// School-wide leaderboard for one game, identified by group code and app_game_id.
    /// </summary>
    public void SchoolLeaderboardByContent (string group_code, string app_game_id) {
        completedWithErrors = false;
        success = false;
        busy = true;
        StartCoroutine (SchoolLeaderboardByContentRequest (group_code, app_game_id));
    }

    /// <summary>
    /// The offline fallback reads the "SchoolLeaderboardByContent" cache key.
    /// </summary>
    IEnumerator SchoolLeaderboardByContentRequest (string group_code, string app_game_id) {
        WWWForm form = new WWWForm ();
        form.AddField ("group_code", group_code);
        form.AddField ("app_game_id", app_game_id);

        string response = "";
        wrongPassword = false;

        using (UnityWebRequest www = UnityWebRequest.Post (hostname + "studentprogress/retrieveSchoolLeaderboardByContent", form)) {
            yield return www.Send ();

            if (www.isNetworkError) {
                online = false;
                if (PlayerPrefs.HasKey ("SchoolLeaderboardByContent") && offlineGamingAvailable) {
                    success = true;
                    ReadSchoolLeaderboardByContentInfo (PlayerPrefs.GetString ("SchoolLeaderboardByContent"));
                } else {
                    success = false;
                    Debug.Log (www.error);
                    DialogManager.ShowDialog ("901");
                }
            } else {
                online = true;
                Debug.Log (www.downloadHandler.text);
                response = www.downloadHandler.text;
                ReadSchoolLeaderboardByContentInfo (response);
            }
        }
        busy = false;
    }

    /// <summary>
    /// Success goes to onSchoolByContentLeaderboardSucceded; the error field is response, as in the
    /// other leaderboard readers.
    /// </summary>
    void ReadSchoolLeaderboardByContentInfo (string info) {
        GroupLeaderboardServerResponse leaderboardResponse = JsonUtility.FromJson<GroupLeaderboardServerResponse> (info);

        if (!string.IsNullOrEmpty (leaderboardResponse.status) && leaderboardResponse.status.Equals ("success")) {
            success = true;
            ConnectionDelegate.Instance.onSchoolByContentLeaderboardSucceded (leaderboardResponse.leaderboard);
        } else if (!string.IsNullOrEmpty (leaderboardResponse.response)) {
            DialogManager.ShowDialog (MessageToCode (leaderboardResponse.response));
        }
    }

    /// <summary>
    /// Settings have no offline fallback: a network error always shows dialog "901".
    /// </summary>
    public void GetSettings () {
        completedWithErrors = false;
        success = false;
        busy = true;
        StartCoroutine (GetSettingsRequest ());
    }

    /// <summary>
    /// Posts an empty form to "settings".
    /// </summary>
    IEnumerator GetSettingsRequest () {
        WWWForm form = new WWWForm ();

        string response = "";
        wrongPassword = false;

        using (UnityWebRequest www = UnityWebRequest.Post (hostname + "settings", form)) {
            yield return www.Send ();

            if (www.isNetworkError) {
                online = false;
                success = false;
                Debug.Log (www.error);
                DialogManager.ShowDialog ("901");
            } else {
                online = true;
                Debug.Log (www.downloadHandler.text);
                response = www.downloadHandler.text;
                try {
                    ReadSettingsInfo (response);
                } catch (System.Exception e) {
                    online = false;
                    success = false;
                    DialogManager.ShowDialog ("902");
                    Debug.Log (www.error);
                    Debug.Log (e.Message);
                }
            }
        }
        busy = false;
    }

    void ReadSettingsInfo (string info) {
    }

    #region User
    /// <summary>
    /// Saves the current PlayerData student; an id of 0 is treated as a new student being
    /// registered.
    /// </summary>
    public void SaveStudent () {
        success = false;
        busy = true;
        StartCoroutine (SaveStudentRequest ());
    }

    /// <summary>
    /// The request goes to "student/" plus the id; user name, password and avatar are added only
    /// when non-empty, so the server keeps its values for missing ones.
    /// </summary>
    IEnumerator SaveStudentRequest () {
        WWWForm form = new WWWForm ();
        form.AddField ("is_active", 1);
        int id = PlayerData.Instance.data.id;
        if (!string.IsNullOrEmpty (PlayerData.Instance.data.user_name)) {
            form.AddField ("user_name", BadWordsChecker.RemoveTags (PlayerData.Instance.data.user_name));
        }
        if (!string.IsNullOrEmpty (PlayerData.Instance.data.password)) {
            form.AddField ("password", (PlayerData.Instance.data.password));
        }
        if (!string.IsNullOrEmpty (PlayerData.Instance.data.avatarSkin)) {
            form.AddField ("avatar", (PlayerData.Instance.data.avatarSkin));
        }

        UnityWebRequest www = UnityWebRequest.Post (hostname + "student/" + id, form);

        yield return www.Send ();

        // Dialog "901" is shown first; with offline play allowed, the save is queued with all four
        // values, SaveStudentSuccessful is raised, and a new student still gets dialog "106",
        // otherwise dialog "902" follows.
        if (www.isNetworkError) {
            online = false;
            success = false;
            Debug.Log (www.error);
            DialogManager.ShowDialog ("901");
            if (offlineGamingAvailable) {
                OfflineCall call = new OfflineCall ();
                // The service path captures the id at queue time, so a new student's queued save
                // is posted to "student/0" when replayed.
                call.service = "student/" + id;
                OfflineCallParam param1 = new OfflineCallParam ();
                param1.key = "is_active";
                param1.value = "1";
                call.parameters.Add (param1);
                OfflineCallParam param5 = new OfflineCallParam ();
                param5.key = "user_name";
                param5.value = BadWordsChecker.RemoveTags (PlayerData.Instance.data.user_name);
                call.parameters.Add (param5);
                OfflineCallParam param3 = new OfflineCallParam ();
                param3.key = "password";
                param3.value = PlayerData.Instance.data.password;
                call.parameters.Add (param3);
                OfflineCallParam param4 = new OfflineCallParam ();
                param4.key = "avatar";
                param4.value = PlayerData.Instance.data.avatarSkin;
                call.parameters.Add (param4);
                QueueManager.Instance.AddOfflineCall (call);
                ConnectionDelegate.Instance.SaveStudentSuccessful ();

                if (id == 0) {
                    if (StudentMenu.Instance != null) {
                        // HidePasswordPanel is passed as the dialog's callback; it closes the
                        // registration password panel and opens the login panel.
                        DialogManager.ShowDialog ("106", null, HidePasswordPanel);
                    }
                }
            } else {
                DialogManager.ShowDialog ("902");
            }
        } else {
            online = true;
            Debug.Log (www.downloadHandler.text);
            try {
                RegistrationServerResponse registrationResponse = JsonUtility.FromJson<RegistrationServerResponse> (www.downloadHandler.text);
                if (!string.IsNullOrEmpty (registrationResponse.status) && registrationResponse.status.Equals ("success")) {
                    success = true;
                    // Only a new student takes the server-assigned id, which later saves and coin
                    // grants then use.
                    if (id == 0) {
                        PlayerData.Instance.data.id = registrationResponse.student.id;
                        if (StudentMenu.Instance != null) {
                            DialogManager.ShowDialog ("106", null, HidePasswordPanel);
                            Debug.Log (registrationResponse.student.id);

                            // The new id is passed explicitly so the welcome grant targets the
                            // student just created.
                            AddCoins (600, "Welcome Gift", registrationResponse.student.id);
                        }
                    }
                    ConnectionDelegate.Instance.SaveStudentSuccessful ();
                } else if (!string.IsNullOrEmpty (registrationResponse.type)) {
                    DialogManager.ShowDialog (MessageToCode (registrationResponse.type));
                    ConnectionDelegate.Instance.OnRegistrationFailed (registrationResponse.type);
                }
            } catch (System.Exception e) {
                success = false;
                DialogManager.ShowDialog ("902");
                Debug.Log (e.Message);
            }
        }
        busy = false;
    }

    /// <summary>
    /// Checks whether PlayerData's current user name is free; the result is left in isAvailable.
    /// </summary>
    public void CheckUsername () {
        success = false;
        busy = true;
        StartCoroutine (CheckUsernameRequest ());
    }

    /// <summary>
    /// Sends a GET with the tag-stripped name escaped into the query string.
    /// </summary>
    IEnumerator CheckUsernameRequest () {
        WWWForm form = new WWWForm ();

        int id = PlayerData.Instance.data.id;
        string user_name = BadWordsChecker.RemoveTags (PlayerData.Instance.data.user_name);

        UnityWebRequest www = UnityWebRequest.Get (hostname + "student/username?user_name=" + UnityWebRequest.EscapeURL (user_name));

        yield return www.Send ();

        if (www.isNetworkError) {
            online = false;
            success = false;
            Debug.Log (www.error);
            DialogManager.ShowDialog ("901");
        } else {
            online = true;
            Debug.Log (www.downloadHandler.text);
            try {
                CheckingNameServerResponse checkingNameResponse = JsonUtility.FromJson<CheckingNameServerResponse> (www.downloadHandler.text);

                // success means the server answered, not that the name is free: with
                // {"status":"success","available":"false"} success is true, isAvailable is
                // untouched and dialog "104" (user_name_taken) is shown.
                if (!string.IsNullOrEmpty (checkingNameResponse.status) && checkingNameResponse.status.Equals ("success")) {
                    success = true;
                    if (checkingNameResponse.available.Equals ("true")) {
                        isAvailable = true;
                    } else {
                        DialogManager.ShowDialog (MessageToCode ("user_name_taken"));
                    }
                } else {
                    DialogManager.ShowDialog ("902");
                }
            } catch (System.Exception e) {
                success = false;
                DialogManager.ShowDialog ("902");
                Debug.Log (e.Message);
            }
        }
        busy = false;
    }

    /// <summary>
    /// Saves the current PlayerData teacher account through the "user/" endpoint.
    /// </summary>
    public void SaveTeacher () {
        success = false;
        busy = true;
        StartCoroutine (SaveTeacherRequest ());
    }

    /// <summary>
    /// The privilege is always "teacher" and organization_id is always 0; email, name and password
    /// are taken from PlayerData unchanged.
    /// </summary>
    IEnumerator SaveTeacherRequest () {
        WWWForm form = new WWWForm ();
        form.AddField ("email", PlayerData.Instance.data.email);
        form.AddField ("full_name", PlayerData.Instance.data.name);
        form.AddField ("password", PlayerData.Instance.data.password);
        form.AddField ("privilege", "teacher");
        form.AddField ("organization_id", 0);

        UnityWebRequest www = UnityWebRequest.Post (hostname + "user/" + PlayerData.Instance.data.id, form);

        yield return www.Send ();

        if (www.isNetworkError) {
            online = false;
            success = false;
            Debug.Log (www.error);
            DialogManager.ShowDialog ("901");
            // The queued call carries the same five fields as the form, in a different order, and
            // SaveTeacherSuccessful is raised although nothing was sent.
            if (offlineGamingAvailable) {
                OfflineCall call = new OfflineCall ();
                call.service = "user/" + PlayerData.Instance.data.id;
                OfflineCallParam param1 = new OfflineCallParam ();
                param1.key = "full_name";
                param1.value = PlayerData.Instance.data.name;
                call.parameters.Add (param1);
                OfflineCallParam param2 = new OfflineCallParam ();
                param2.key = "password";
                param2.value = PlayerData.Instance.data.password;
                call.parameters.Add (param2);
                OfflineCallParam param3 = new OfflineCallParam ();
                param3.key = "email";
                param3.value = PlayerData.Instance.data.email;
                call.parameters.Add (param3);
                OfflineCallParam param4 = new OfflineCallParam ();
                param4.key = "privilege";
                param4.value = "teacher";
                call.parameters.Add (param4);
                OfflineCallParam param5 = new OfflineCallParam ();
                param5.key = "organization_id";
                param5.value = "0";
                call.parameters.Add (param5);
                QueueManager.Instance.AddOfflineCall (call);
                // Unlike the student save, the handler call is guarded against a missing
                // ConnectionDelegate.
                if (ConnectionDelegate.Instance != null) {
                    ConnectionDelegate.Instance.SaveTeacherSuccessful ();
                }
            } else {
                DialogManager.ShowDialog ("902");
            }
        } else {
            online = true;
            Debug.Log (www.downloadHandler.text);
            try {
                TeacherServerRequest registrationResponse = JsonUtility.FromJson<TeacherServerRequest> (www.downloadHandler.text);
                if (!string.IsNullOrEmpty (registrationResponse.status) && registrationResponse.status.Equals ("success")) {
                    success = true;
                    if (ConnectionDelegate.Instance != null) {
                        ConnectionDelegate.Instance.SaveTeacherSuccessful ();
                    }
                    // Kept after the handlers, which may start a new UserInfo: a later save updates this teacher.
                    PlayerData.Instance.data.id = registrationResponse.user.id;
                } else if (!string.IsNullOrEmpty (registrationResponse.type)) {
                    // isStudent false so a "password" type maps to "509" rather than "205".
                    DialogManager.ShowDialog (MessageToCode (registrationResponse.type, false));
                }
            } catch (System.Exception e) {
                success = false;
                DialogManager.ShowDialog ("902");
                Debug.Log (e.Message);
            }
        }
        busy = false;
    }
    #endregion

    #region Progress
    /// <summary>
    /// Sends a group code plus an opaque progress string; the content of data is not inspected
    /// here.
    /// </summary>
    public void SaveProgress (string group_code, string data) {
        success = false;
        busy = true;
        StartCoroutine (SaveProgressRequest (group_code, data));
    }

    IEnumerator SaveProgressRequest (string group_code, string data) {
        WWWForm form = new WWWForm ();
        form.AddField ("group_code", group_code);
        form.AddField ("data", data);

        UnityWebRequest www = UnityWebRequest.Post (hostname + "student/progress", form);

        yield return www.Send ();

        // Dialog "901" is always shown on network error; when offline play is allowed the call is
        // also queued.
        if (www.isNetworkError) {
            online = false;
            success = false;
            Debug.Log (www.error);
            DialogManager.ShowDialog ("901");

            if (offlineGamingAvailable) {
                OfflineCall call = new OfflineCall ();
                call.service = "student/progress";
                OfflineCallParam param1 = new OfflineCallParam ();
                param1.key = "group_code";
                param1.value = group_code;
                call.parameters.Add (param1);
                OfflineCallParam param2 = new OfflineCallParam ();
                param2.key = "data";
                param2.value = data;
                call.parameters.Add (param2);
                QueueManager.Instance.AddOfflineCall (call);
            }
        } else {
            // As with coins, any response that arrived counts as success and the body is only
            // logged.
            online = true;
            success = true;
            Debug.Log (www.downloadHandler.text);
        }
        busy = false;
    } 
    #endregion

    #region Purchase
    /// <summary>
    /// Records a bought feature/variation pair for the logged-in student.
    /// </summary>
    public void SavePurchase (int feature_index, int variation_index) {
        success = false;
        busy = true;
        StartCoroutine (SavePurchaseRequest (feature_index, variation_index));
    }

    IEnumerator SavePurchaseRequest (int feature_index, int variation_index) {
        WWWForm form = new WWWForm ();
        // student_id is read from PlayerData when the coroutine runs, so the current player must
        // be set before this is called.
        form.AddField ("student_id", PlayerData.Instance.data.id);
        form.AddField ("feature_index", feature_index);
        form.AddField ("variation_index", variation_index);

        UnityWebRequest www = UnityWebRequest.Post (hostname + "student/purchase", form);

        yield return www.Send ();

        // When queued the failure is silent; dialog "901" appears only if offline play is off.
        if (www.isNetworkError) {
            online = false;
            success = false;
            Debug.Log (www.error);

            if (offlineGamingAvailable) {
                OfflineCall call = new OfflineCall ();
                call.service = "student/purchase";
                OfflineCallParam param1 = new OfflineCallParam ();
                param1.key = "student_id";
                param1.value = PlayerData.Instance.data.id + "";
                call.parameters.Add (param1);
                OfflineCallParam param2 = new OfflineCallParam ();
                param2.key = "feature_index";
                param2.value = feature_index + "";
                call.parameters.Add (param2);
                OfflineCallParam param3 = new OfflineCallParam ();
                param3.key = "variation_index";
                param3.value = variation_index + "";
                call.parameters.Add (param3);
                QueueManager.Instance.AddOfflineCall (call);
            } else {
                DialogManager.ShowDialog ("901");
            }
        } else {
            online = true;
            success = true;
            Debug.Log (www.downloadHandler.text);
        }
        busy = false;
    } 
    #endregion

    #region Offline Call

    /// <summary>
    /// Replays one queued OfflineCall. An "avatar" entry is not posted as is: SaveStudent sends the
    /// whole current student record instead, and the removal of the entry is started right away
    /// alongside that save.
    /// </summary>
    public void SendOfflineCall (OfflineCall call) {
        Debug.Log ("SendOfflineCall");
        success = false;
        busy = true;
        if(call.service == "avatar") {
            PlayerData.Instance.data.avatarSkin = PlayerData.Instance.data.avatarSkin;
            RequestsManager.Instance.SaveStudent();
            StartCoroutine(QueueManager.Instance.RemoveOfflineCallCoroutine(call));
            return;
        }
        StartCoroutine (SendOfflineCallRequest (call));
    }

    /// <summary>
    /// Rebuilds the form from the queued string pairs and posts it to the stored service path.
    /// </summary>
    IEnumerator SendOfflineCallRequest (OfflineCall call) {
        WWWForm form = new WWWForm ();
        foreach (OfflineCallParam param in call.parameters) {
            int i;
            // A value the number would change (a password's leading zero) is sent as it was queued.
            if (int.TryParse (param.value, out i) && i.ToString () == param.value) {
                form.AddField (param.key, i);
            } else {
                form.AddField (param.key, param.value);
            }
        }
        Debug.Log (call.service);
        // The path was fixed when the call was queued, e.g. "student/coins" or "student/" plus the
        // id of that moment.
        UnityWebRequest www = UnityWebRequest.Post (hostname + call.service, form);

        yield return www.Send ();

        // On a network error the entry stays in the queue for a later attempt; any response that
        // arrived removes it.
        if (www.isNetworkError) {
            online = false;
            success = false;
            Debug.Log (www.error);
        } else {
            online = true;
            success = true;
            QueueManager.Instance.RemoveOfflineCall (call);
            Debug.Log (www.downloadHandler.text);
        }
        busy = false;
    }

    #endregion

    /// <summary>
    /// Every reference is null-checked because the student menu or its panels may not exist when
    /// the dialog callback fires.
    /// </summary>
    void HidePasswordPanel () {
        if (StudentMenu.Instance != null) {
            if (StudentMenu.Instance.registrationPasswordPanel != null) {
                StudentMenu.Instance.registrationPasswordPanel.Hide ();
            }
            if (StudentMenu.Instance.loginPanel != null) {
                StudentMenu.Instance.loginPanel.Show ();
            }
        }
    }

    /// <summary>
    /// Returns the MD5 digest of the ASCII bytes as lowercase hex: 16 bytes become 32 characters,
    /// two per byte.
    /// </summary>
    string md5 (string text) {
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider ();
        md5.ComputeHash (ASCIIEncoding.ASCII.GetBytes (text));
        byte[] result = md5.Hash;
        StringBuilder str = new StringBuilder ();
        for (int i = 0; i < result.Length; i++) {
            str.Append (result[i].ToString ("x2"));
        }
        return str.ToString ();
    }

    // What the device keeps of a password: a random salt and the password's PBKDF2 hash with it, as "salt:hash" in base 64.
    string SaltedHash (string text) {
        // A fresh 16-byte salt per call means hashing the same password twice gives two different
        // strings; checking a password needs the stored salt to re-derive the hash.
        byte[] salt = new byte[16];
        RandomNumberGenerator.Create ().GetBytes (salt);
        // PBKDF2 with 10000 iterations of HMAC-SHA256 yields 32 bytes; in base 64 the salt is 24
        // characters and the hash 44, so the stored string is 69 characters.
        byte[] hash = new Rfc2898DeriveBytes (text, salt, 10000, HashAlgorithmName.SHA256).GetBytes (32);
        return System.Convert.ToBase64String (salt) + ":" + System.Convert.ToBase64String (hash);
    }

    /// <summary>
    /// Prefixes "Windows " to the operating system string reported by Unity and strips tags; all
    /// logins send this value.
    /// </summary>
    public string GetPlatform () {
        return BadWordsChecker.RemoveTags ("Windows" + " " + SystemInfo.operatingSystem);
    }

    /// <summary>
    /// Maps a server error identifier to a dialog code; anything unrecognised, including null,
    /// falls to "902". Example: "group_not_found" gives "206", "user_name_taken" gives "104".
    /// </summary>
    string MessageToCode (string message, bool isStudent = true) {
        switch (message) {
            case "user_not_found":
                return "509";
            case "student_not_found":
                return "205";
            case "group_not_found":
                return "206";
            // The same identifier depends on who is logging in: students get "205", teachers
            // (isStudent false) get "509".
            case "password": // For student
                if (isStudent) {
                    return "205";
                } else {
                    return "509";
                }
            case "user_name_taken":
                return "104";
            default:
                return "902";
        }
    }

}

/*
 * Lets the user switch between four leaderboards, group or school and one lesson or all lessons,
 * and shows whichever board arrives from the server. Each tab change restarts ShowCoroutine. It
 * disables the loading button, shows a raycast blocker, waits one second and then asks
 * RequestsManager for the chosen board using the saved last lesson and the player's code. The
 * answer comes back through a ConnectionDelegate event subscribed in OnEnable. ShowLeaderboard
 * then hides the other panels, stores the board, reopens input and passes the data to the matching
 * LeaderboardPanel.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Framework.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A concrete, non-generic subclass gives Unity's serializer a type it can store and show in the
/// Inspector. The panel dictionary below follows the same pattern.
/// </summary>
[Serializable]
public class LearderboardsDictionary : SerializableDictionary<LeaderboardType, Leaderboard>
{}

[Serializable]
public class LearderboardsPanelDictionary : SerializableDictionary<LeaderboardType, LeaderboardPanel>
{ }

public class LessonLeaderboardPanel : Panel
{
    private bool _showAllLessons;
    private bool _showSchool;

    [SerializeField] private Button     _loading;
    [SerializeField] private PanelBase  _raycastblocker;

    /// <summary>
    /// Starts with a null entry for each of the four types; ShowLeaderboard stores the latest
    /// received board under its type.
    /// </summary>
    [SerializeField] private LearderboardsDictionary _leaderboard        = new LearderboardsDictionary()
                                                                            {
                                                                                { LeaderboardType.GroupLeaderboard, null },
                                                                                { LeaderboardType.GroupLeaderboardByContent, null },
                                                                                { LeaderboardType.SchoolLeaderboard, null },
                                                                                { LeaderboardType.SchoolLeaderboardByContent, null }
                                                                            };

    /// <summary>
    /// Every type needs an assigned panel, because ShowLeaderboard reads each entry's gameObject,
    /// and a null panel would throw there.
    /// </summary>
    [SerializeField] private LearderboardsPanelDictionary _panel            = new LearderboardsPanelDictionary()
                                                                            {
                                                                                { LeaderboardType.GroupLeaderboard, null },
                                                                                { LeaderboardType.GroupLeaderboardByContent, null },
                                                                                { LeaderboardType.SchoolLeaderboard, null },
                                                                                { LeaderboardType.SchoolLeaderboardByContent, null }
                                                                            };

    /// <summary>
    /// When this is on, or when there is no GameManager instance, requests use _testCode and
    /// _testLesson instead of saved data.
    /// </summary>
    [SerializeField][Header("Test Data")] private bool _testMode    = false;
    [SerializeField] private string _testCode       = null;
    [SerializeField] private string _testLesson     = null;

    void OnEnable()
    {
        ConnectionDelegate.onGroupLeaderboardSuccededHandler        += SetGroupLeaderboard;
        ConnectionDelegate.onGroupLeaderboardByContentSuccededHandler += SetGroupLeaderboardByContent;
        ConnectionDelegate.onSchoolLeaderboardSuccededHandler       += SetSchoolLeaderboard;
        ConnectionDelegate.onSchoolByContentLeaderboardSuccededHandler += SetSchoolLeaderboardByContent;
        // Requests the board for the current tab every time the panel becomes enabled, after the
        // handlers are attached so the answer is not missed.
        TabChanged();
    }

    void OnDisable()
    {
        // Removing the handlers stops a disabled panel from reacting to results and stops the
        // static events from keeping a reference to it.
        ConnectionDelegate.onGroupLeaderboardSuccededHandler        -= SetGroupLeaderboard;
        ConnectionDelegate.onGroupLeaderboardByContentSuccededHandler -= SetGroupLeaderboardByContent;
        ConnectionDelegate.onSchoolLeaderboardSuccededHandler       -= SetSchoolLeaderboard;
        ConnectionDelegate.onSchoolByContentLeaderboardSuccededHandler -= SetSchoolLeaderboardByContent;
    }

    private IEnumerator ShowCoroutine(LeaderboardType type)
    {
        // Input stays blocked until a result reaches ShowLeaderboard, which re-enables the button
        // and hides the blocker.
        _loading.interactable = false;
        _raycastblocker.Show(0f);
        // Because TabChanged stops the pending coroutine before starting a new one, several quick
        // tab changes within this second send only the last request.
        yield return new WaitForSeconds(1f);

        // LastLesson reads as empty when it was never saved.
        string lesson   = PlayerPrefs.GetString("LastLesson", "");
        string code     = Framework.Utils.MonoSingleton<PlayerData>.Instance.data.code;
        if (GameManager.Instance == null || _testMode)
        {
            lesson      = _testLesson;
            code        = _testCode;
        }

        switch (type)
        {
            case LeaderboardType.GroupLeaderboardByContent:
            Framework.Utils.MonoSingleton<RequestsManager>.Instance.GroupLeaderboardByContent(code, lesson);
            break;

            case LeaderboardType.GroupLeaderboard:
            Framework.Utils.MonoSingleton<RequestsManager>.Instance.GroupLeaderboard(code);
            break;

            case LeaderboardType.SchoolLeaderboardByContent:
            Framework.Utils.MonoSingleton<RequestsManager>.Instance.SchoolLeaderboardByContent(code, lesson);
            break;

            case LeaderboardType.SchoolLeaderboard:
            Framework.Utils.MonoSingleton<RequestsManager>.Instance.SchoolLeaderboard(code);
            break;
        }
    }
    
    /// Checks if all lessons are shown or not.
    /// <param name="showAllLessons">Setup for show all lessons.</param>
    public void ShowAllLessons(bool showAllLessons)
    {
        _showAllLessons = showAllLessons;
        TabChanged();
    }

    public void ShowSchool(bool showSchool)
    {
        _showSchool = showSchool;
        TabChanged();
    }

    private void TabChanged()
    {
        // Casts the two toggles to LeaderboardType's underlying numbers: group gives 0 for all
        // lessons and 1 otherwise, and school gives 2 or 3. For example, _showSchool true with
        // _showAllLessons false gives 3. The result therefore depends on the enum's numeric
        // values.
        LeaderboardType tipo = (LeaderboardType)((_showSchool ? (_showAllLessons ? 2 : 3) : (_showAllLessons ? 0 : 1)));
        StopAllCoroutines();
        StartCoroutine(ShowCoroutine(tipo));
    }

    /// Shows the received leaderboard, hiding the other panels to avoid visual confusion.
    /// <param name="leaderboard">The leaderboard to show</param>
    private void SetGroupLeaderboard(Leaderboard leaderboard)
    {
        ShowLeaderboard(LeaderboardType.GroupLeaderboard, leaderboard);
    }

    private void SetGroupLeaderboardByContent(Leaderboard leaderboard)
    {
        ShowLeaderboard(LeaderboardType.GroupLeaderboardByContent, leaderboard);
    }

    private void SetSchoolLeaderboard(Leaderboard leaderboard)
    {
        ShowLeaderboard(LeaderboardType.SchoolLeaderboard, leaderboard);
    }

    private void SetSchoolLeaderboardByContent(Leaderboard leaderboard)
    {
        ShowLeaderboard(LeaderboardType.SchoolLeaderboardByContent, leaderboard);
    }

    private void ShowLeaderboard(LeaderboardType type, Leaderboard leaderboard)
    {
        foreach (var leaderboardPanel in _panel)
        {
            // Only active panels other than the requested type are hidden, so Hide is not called
            // on a panel that is already hidden.
            if (leaderboardPanel.Key != type && _panel[leaderboardPanel.Key].gameObject.activeSelf)
            {
                _panel[leaderboardPanel.Key].Hide();
            }
        }

        _leaderboard[type]      = null;
        _leaderboard[type]      = leaderboard;

        _loading.interactable   = true;
        // Any arriving board reopens input, whether or not it matches the tab that was last
        // requested.
        _raycastblocker.Hide(0f);

        // Show runs only when the panel is inactive, but the panel is refreshed with the new data
        // either way.
        if (!_panel[type].gameObject.activeSelf)
            _panel[type].Show();
        _panel[type].UpdateInfo(leaderboard);
    }
}

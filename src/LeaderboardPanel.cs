/*
 * Stores a leaderboard, optionally reorders its results in place by the sort chosen in the
 * inspector, and passes the result count to the scroll list. UpdateInfo must run first: until it
 * stores a leaderboard, the queries return false, null or zero.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardPanel : MonoBehaviour
{
  [Serializable]
  enum SortType { None, ByScore, ByDate, Group, Lesson }

  [SerializeField] private ScrollList scrollList;
  [SerializeField] private SortType _sort;
  [SerializeField] private Text _lessonTitle;
  private Leaderboard _leaderboard;

  /// <summary>
  /// Update the leaderboard list
  /// </summary>
  /// <param name="leaderboard">The leaderboard to show</param>
  public void UpdateInfo(Leaderboard leaderboard)
  {
    // Stored before the null check, so passing null clears the earlier leaderboard and later
    // queries fall back to their defaults.
    _leaderboard = leaderboard;
    if (leaderboard == null) return;

    if (_lessonTitle != null && GameManager.Instance != null)
    {
      _lessonTitle.text = GameManager.Instance.title;
    }
    if (_sort != SortType.None)
    {
      var results = _leaderboard.results.ToList();
      switch (_sort)
      {
        case SortType.Lesson:
          results.Sort((x, y) => string.Compare(x.lesson, y.lesson, StringComparison.OrdinalIgnoreCase));
          break;
        case SortType.Group:
          results.Sort((x, y) => string.Compare(x.group, y.group, StringComparison.OrdinalIgnoreCase));
          break;
        case SortType.ByScore:
          // The highest score comes first.
          results.Sort((x, y) => y.points.CompareTo(x.points));
          break;
        case SortType.ByDate:
          results.Sort((x, y) => x.date.ToDateTime().CompareTo(y.date.ToDateTime()));
          // Sorting by date ascending and then reversing puts the newest entry first.
          results.Reverse();
          break;
      }
      // The sorted copy is written back, so the caller's Leaderboard object is reordered too.
      _leaderboard.results = results.ToArray();
    }

    scrollList.SetUp(leaderboard.results.Length);
  }

  public bool IsHighestScore(int score)
  {
    bool res = true;
    if (_leaderboard != null && _leaderboard.results != null && _leaderboard.results.Length > 0)
    {
      for (int i = 0; i < _leaderboard.results.Length; i++)
      {
        // Only a strictly greater stored score returns false, so a tie or an empty list counts as
        // highest.
        if (_leaderboard.results[i].points > score)
        {
          return false;
        }
      }
    }

    return res;
  }

  public bool TryGetDelta(int index, out float delta)
  {
    delta = 0;
    if (_leaderboard == null) return false;

    if (index < _leaderboard.results.Length - 1 && index + 1 < _leaderboard.results.Length)
    {
      // Gives the percent change from the next entry to this one: next 80 and this 100 gives 100 *
      // (100 - 80) / 80 = 25.
      delta = CalculateDelta(_leaderboard.results[index + 1].points, _leaderboard.results[index].points);
      return true;
    }

    return false;

  }

  private float CalculateDelta(float first, float last)
  {
    // A first value of zero gives infinity or NaN rather than an exception, because this is float
    // division.
    return 100 * (last - first) / first;
  }

  public LeaderboardResult GetResultAt(int index)
  {
    if (_leaderboard == null) return null;

    if (_leaderboard.results.Length > index)
    {
      return _leaderboard.results[index];
    }
    return null;
  }


  public void Show()
  {
    gameObject.SetActive(true);
  }

  public void Hide()
  {
    gameObject.SetActive(false);
  }
}

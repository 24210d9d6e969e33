/*
 * Keeps the teams, the connected players and, for each player id, the team that player last
 * belonged to, and reports team and player changes to GameManager. Team limits come from the
 * manager's GameInfo, which Start reads before creating the minimum number of teams.
 * DistributePlayers is the central step: it adds teams when capacity is short, empties every team
 * and deals the players out again in list order. Adding or removing a team runs it, and so does
 * adding or removing a player outside play; players who join mid-game are placed one at a time
 * instead.
 */
using Framework.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework.Common;
using Framework.Utils;
using Framework.Delegates;

namespace Dorreria.Games.Manager
{
  public class TeamsManager 
    : Dorreria.Games.Base.MonoGameEvents
  {
    public List<Team> teamsList
    {
      get { return _teamsList; }
    }

    public List<PlayerController> playersList
    {
      get { return _playersList; }
    }

    [SerializeField]
    public SortMethod method = SortMethod.ByName;

    [SerializeField]
    private List<PlayerController> _playersList;

    private List<Team> _teamsList;

    /// <summary>
    /// Maps a player id, as a string, to the alias of the team that player was last placed in. An
    /// empty string marks a player with no remembered team.
    /// </summary>
    private Dictionary<string, string> _playersHistory;

    private GameInfo info;

    /// <summary>
    /// Becomes true once the team count reaches maximumTeams, and while it is true AddTeam does
    /// nothing.
    /// </summary>
    private bool isFull = false;



    void Awake()
    {
      _teamsList = new List<Team>();
      _playersList = new List<PlayerController>();
      _playersHistory = new Dictionary<string, string>();
    }

    void Start()
    {
      if (GameManager.Instance)
      {
        info = GameManager.Instance.info;
      }
      
      
        
      if (info.maximumTeams < info.minimumTeams)
      {
        Debug.LogError("The minimum amount of teams can not  be greather then the maximum amount of teams", info);
      }

      for (int i = 0; i < info.minimumTeams; i++)
      {
        AddTeam();
      }
    }

    //Teams
    public void AddTeam()
    {
      if (!isFull)
      {
        List<GameInfo.TeamInfo> teamInfoList = info.teamsInfo;
        int slot = -1;

        // With teams present, picks the last teamsInfo entry whose name matches no team alias,
        // because each unmatched entry overwrites slot. For example, with entries A, B and C and
        // one team aliased B, slot ends as 2.
        if (teamsList.Count > 0)
        {
          foreach (var color in teamInfoList)
          {
            bool foundColor = false;

            foreach (var team in teamsList)
            {
              foundColor |= team.alias == color.name;
            }

            if (!foundColor)
            {
              slot = teamInfoList.IndexOf(color);
            }
          }
        }
        else if (teamInfoList.Count > 0)
        {
          // With no teams yet, the last entry is used rather than the first.
          slot = teamInfoList.Count - 1;
        }

        // Slot is still negative when every entry is taken or the list is empty. In that case a
        // new entry with a random opaque color is created and appended to info.teamsInfo itself,
        // so later calls see it as taken.
        if (slot < 0)
        {
          GameInfo.TeamInfo customInfo = new GameInfo.TeamInfo();

          // With three existing entries the name is a random existing name plus " 2"; with no
          // entries it is "Equipo 1".
          customInfo.name = teamInfoList.Count > 0 ?
            teamInfoList[Random.Range(0, teamInfoList.Count)].name + " " + (teamInfoList.Count - 1).ToString() :
            "Equipo " + (teamInfoList.Count + 1).ToString();

          customInfo.color = new Color(Random.Range(0f,1f), Random.Range(0f, 1f), Random.Range(0f, 1f), 1f);

          teamInfoList.Add(customInfo);
          slot = teamInfoList.IndexOf(customInfo);
        }
        var dataInfo = teamInfoList[slot];
        Team newTeam = new Team(dataInfo.name, dataInfo.color );
        teamsList.Add(newTeam);

        // Full once Count reaches maximumTeams.
        isFull = teamsList.Count >= info.maximumTeams;

        DistributePlayers();

        if (GameManager.Instance)
        {
            GameManager.Instance.TeamAdded(newTeam);
        }
      }
    }

    public void RemoveTeam(Team team)
    {
      // Players are released before the team leaves the list. DistributePlayers then reassigns
      // them and may add a team back if the remaining teams cannot hold everyone.
      team.RemoveAllPlayers();
      teamsList.Remove(team);

      isFull = teamsList.Count >= info.maximumTeams;
      DistributePlayers();

      if (GameManager.Instance)
      {
        GameManager.Instance.TeamDeleted(team);
      }

    }

    public void AddPlayer(PlayerController player)
    {
      if (!playersList.Contains(player))
      {
        // The limit is the largest allowed team count times players per team, not the capacity of
        // the current teams. For example, 4 teams of 5 allow 20 players.
        if (info.maximumPlayers * info.maximumTeams > playersList.Count)
        {
          playersList.Add(player);
          string id = player.data.id.ToString();

          if (GameManager.Instance)
          {
            // In these in-play states a joining player goes into a single team, and the other
            // players are not reshuffled.
            if (GameManager.Instance.state == GameState.Continue
              || GameManager.Instance.state == GameState.Countdown
              || GameManager.Instance.state == GameState.Intro
              || GameManager.Instance.state == GameState.Pause
              || GameManager.Instance.state == GameState.Start
              )
            {
              // Stays true while no team has taken the player, and that triggers the emptiest-team
              // fallback below.
              bool assignedTeam = true;

              string lastTeamName = "";
              if (_playersHistory.TryGetValue(id, out lastTeamName))
              {
                Team playerLastTeam = teamsList.Find(team => team.alias == lastTeamName );
                if (playerLastTeam != null)
                {
                  // When this player is the second one in the game and their old team still has
                  // its one member, they go to the emptiest team instead. If an empty team exists,
                  // this separates the two players.
                  if (playersList.Count == 2 && playerLastTeam.playersList.Count == 1)
                  {
                    playerLastTeam = EmptiestTeam();
                    if (playerLastTeam != null && !playerLastTeam.IsFull())
                    {
                      assignedTeam = false;
                      playerLastTeam.AddPlayer(player);
                    }
                  }
                  else if (!playerLastTeam.IsFull())
                  {
                    assignedTeam = false;
                    playerLastTeam.AddPlayer(player);
                  }
                }
              }

              if (assignedTeam)
              {
                // Both EmptiestTeam calls return the same team, because recording the alias
                // changes no team's player count.
                _playersHistory[id] = EmptiestTeam().alias;
                EmptiestTeam().AddPlayer(player);
              }
            }
            else
            {
              // Outside play the remembered team is cleared and everyone is dealt out again, so
              // the history then comes from DistributePlayers.
              string dummy = "";
              if (_playersHistory.TryGetValue(id, out dummy))
              {
                _playersHistory[id] = "";
              }
              else
              {
                _playersHistory.Add(id, "");
              }

              DistributePlayers();
            }
          }

          GameManager.Instance.PlayerAdded(player);
        }
        else
        {
          Debug.LogWarning("The number of players exceed the capacity.");
          // Debug.Break pauses play mode in the editor, which makes the rejected add visible while
          // testing.
          Debug.Break();
        }
      }
      else
      {
        Debug.LogWarning("You are trying to add an existing player.");
        Debug.Break();
      }
    }

    public void RemovePlayer(PlayerController player)
    {
      if (playersList.Contains(player))
      {
        foreach (var team in teamsList)
        {
          team.RemovePlayer(player);
        }

        playersList.Remove(player);

        if (GameManager.Instance)
        {
          // Teams are dealt out again only in Lobby, None or GameOver. During play the remaining
          // players stay on their teams even if the team sizes become uneven.
          if (GameManager.Instance.state == GameState.Lobby || GameManager.Instance.state == GameState.None || GameManager.Instance.state == GameState.GameOver)
          {
            DistributePlayers();
          }

          GameManager.Instance.PlayerDeleted(player);
        }
      }
      else
      {
        Destroy(player.gameObject);
      }
    }

    public Team EmptiestTeam()
    {
      if (teamsList.Count > 0)
      {

        // Ties keep the earliest team, since only a strictly smaller count replaces the candidate.
        Team emptiestTeam = teamsList[0];

        foreach (var team in teamsList)
        {
          if (team.playersList.Count < emptiestTeam.playersList.Count)
          {
            emptiestTeam = team;
          }
        }

        return emptiestTeam;
      }
      
      Debug.LogError("There are not teams.");
      return null;
    }

    public void DistributePlayers()
    {
      // upper teams while not enough
      {
        // Example: 3 teams of at most 4 hold 12 players, so with 14 players 2 are left over and
        // Ceil(2/4) = 1 more team is requested. AddTeam stops at maximumTeams, so fewer teams may
        // be added, and the dealing below can then place more than maximumPlayers on a team.
        int maxAmountPlayers = teamsList.Count * info.maximumPlayers;

        if (maxAmountPlayers < playersList.Count)
        {
          var playersToDistribute = playersList.Count - maxAmountPlayers;
          int requiredTeams = (int)Mathf.Ceil((float)playersToDistribute / (float)info.maximumPlayers);

          // Each AddTeam distributes again and may add the missing teams itself, so the capacity is
          // checked before every one.
          for (int i = 0; i < requiredTeams && teamsList.Count * info.maximumPlayers < playersList.Count; i++)
          {
            AddTeam();
          }
        }
      }

      // remove all team players
      {
        // Every team is emptied first, so the dealing starts from empty teams and each player
        // lands exactly once.
        foreach (var team in teamsList)
        {
          team.RemoveAllPlayers();
        }
      }

      //asign players
      {
        int totalPlayers = playersList.Count;
        int totalTeams = teamsList.Count;
        
        // Earlier teams take the remainder, e.g. 7 players over 3 teams gives 3, 2, 2.
        // With no teams left there is nobody to place.
        int perTeam = totalTeams > 0 ? totalPlayers / totalTeams : 0;
        int remainder = totalTeams > 0 ? totalPlayers % totalTeams : 0;
        
        int k = 0;

        for (int i = 0; i < totalTeams; i++)
        {
          int length = (i < remainder) ? perTeam + 1 : perTeam;
          
          for (int j = 0; j < length; j++)
          {
            // Players are taken in playersList order, so team i receives a contiguous run of
            // players, and each player's history entry is updated as they are placed.
            teamsList[i].AddPlayer(playersList[k]);
            _playersHistory[playersList[k++].data.id.ToString()] = teamsList[i].alias;
          }
        }
      }
      
    }

    //Sort
    public void ChangeSortToName()
    {
      method = SortMethod.ByName;
      DistributePlayers();
    }

    public void ChangeSortToLevel()
    {
      method = SortMethod.ByLevel;
      DistributePlayers();
    }

    public void ChangeSortToScore()
    {
      method = SortMethod.ByScore;
      DistributePlayers();
    }

    public void SortPlayers()
    {
      // ShuffleList empties the list it is given, which here is the current players list, and the
      // field then takes the newly built shuffled list.
      _playersList = ShuffleList(playersList);
    }

    List<T> ShuffleList<T>(List<T> inputList)
    {
      List<T> shuffledList = new List<T>();
      System.Random randomNumber = new System.Random();
      int randomIndex = 0;

      while (inputList.Count > 0)
      {
        randomIndex = randomNumber.Next(0, inputList.Count); //Choose a random object in the list
        shuffledList.Add(inputList[randomIndex]); //add it to the new, random list
        inputList.RemoveAt(randomIndex); //remove to avoid duplicates
      }

      return shuffledList; //return the new random list
    }

    [System.Serializable]
    public enum SortMethod
    {
      ByName, ByLevel, ByScore
    }

  }
}

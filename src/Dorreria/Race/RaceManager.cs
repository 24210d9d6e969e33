using System.Collections.Generic;
using Dorreria.Games.Base;
using Framework.Gameplay;
using Framework.Pooling;
using UnityEngine;

namespace Dorreria.Race
{
    /// <summary>
    /// The race on the teacher's screen, run by the server: one ship per team. Each right answer
    /// fills its team's bar by a share; a full bar sails the ship forward and empties the bar. The
    /// first ship through the goal wins. With a timer, when the time runs out the ship furthest
    /// ahead wins, or nobody if the leaders are level.
    /// </summary>
    public class RaceManager : MonoGameEvents
    {
        private static RaceManager instance;

        public static RaceManager Instance
        {
            get
            {
                if (instance == null)
                    instance = FindObjectOfType<RaceManager>();
                return instance;
            }
        }

        public CineCam cineCam;

        [SerializeField]
        private PoolManaged shipPrefab;
        [SerializeField]
        private Transform[] startPoints;
        /// <summary>
        /// Right answers of a team that fill its bar once.
        /// </summary>
        [SerializeField]
        private int answersPerMove = 5;

        private PrefabPool shipsPool;
        private Dictionary<string, Ship> ships = new Dictionary<string, Ship>();
        private Dictionary<string, float> energy = new Dictionary<string, float>();
        private float remainingTime;
        private bool timed;

        void Awake()
        {
            shipsPool = PoolManager.CreatePoolForPrefab(shipPrefab);
            cineCam.AddShot("Ship Moves Forward", new Vector3(0, 2, 0), new PolarCoords(30, 200, 12), 50);
            cineCam.AddShot("Play Horn", new Vector3(0, 2, 0), new PolarCoords(6, 160, 3), 40);
            cineCam.AddShot("Viking Close Up", new Vector3(0, 1, 0), new PolarCoords(4, 150, 2), 40);
            cineCam.AddShot("Viking Close Up Zoom Back", new Vector3(0, 1, 0), new PolarCoords(12, 170, 5), 50);
            cineCam.AddShot("Ships Long Shot", Vector3.zero, new PolarCoords(60, 210, 25), 50);
            cineCam.AddShot("Side", Vector3.zero, new PolarCoords(40, 270, 10), 50);
            cineCam.AddShot("Front", Vector3.zero, new PolarCoords(40, 0, 10), 50);
        }

        /// <summary>
        /// The ships take their teams at the intro, before the countdown; a new race starts with no winner.
        /// A restart finds the crews still seated: they leave the ships first, since a player disabled with
        /// its ship leaves the game.
        /// </summary>
        protected override void Intro()
        {
            GameManager.Instance.SetWinner(null);
            foreach (Ship old in ships.Values)
            {
                foreach (PlayerController player in old.list)
                    player.transform.SetParent(null);
                old.list.Clear();
            }
            shipsPool.DespawnAll();
            ships.Clear();
            energy.Clear();
            List<Team> teams = GameManager.Instance.teamsList;
            for (int i = 0; i < teams.Count && i < startPoints.Length; i++)
            {
                Ship ship = shipsPool.SpawnAt(Vector3.zero, Quaternion.identity, startPoints[i]).GetComponent<Ship>();
                ship.manager = this;
                ship.teamID = teams[i].alias;
                ship.color = teams[i].color;
                ship.ClearInvisibleList();
                foreach (PlayerController player in teams[i].playersList)
                    ship.AddPlayer(player);
                ships[teams[i].alias] = ship;
                energy[teams[i].alias] = 0;
            }
            GameInfo info = GameManager.Instance.info;
            timed = info != null && info.useTimer;
            remainingTime = timed ? info.duration : 0;
        }

        protected override void ExerciseAnswered(AnswerSlighter answer, PlayerController player)
        {
            Ship ship;
            if (answer.result != Result.CORRECT || !GameManager.Instance.isServer || !ships.TryGetValue(answer.team ?? "", out ship))
                return;

            float filled = energy[answer.team] + 1f / answersPerMove;
            if (filled >= 1f - 0.0001f)
            {
                filled = 1f;
                ship.MoveForward();
                GameManager.Instance.IncreaseMusicIntensity();
            }
            ship.SetTeamEnergy(filled);
            GameManager.Instance.SetProgress(answer.team, filled);
            energy[answer.team] = filled >= 1f ? 0 : filled;
        }

        protected override void PlayerAdded(PlayerController player)
        {
            Ship ship;
            if (player.team != null && ships.TryGetValue(player.team, out ship) && !ship.list.Contains(player))
                ship.AddPlayer(player);
        }

        protected override void PlayerDeleted(PlayerController player)
        {
            foreach (Ship ship in ships.Values)
                if (ship.list.Contains(player))
                    ship.RemovePlayer(player);
        }

        public void ShipWon(string teamID)
        {
            GameManager.Instance.SetWinner(teamID);
            GameManager.Instance.ChangeState(GameState.GameOver);
        }

        void Update()
        {
            GameState state = GetGameState();
            if (!timed || (state != GameState.Start && state != GameState.Continue))
                return;
            remainingTime -= Time.deltaTime;
            if (remainingTime > 0)
                return;
            timed = false;
            GameManager.Instance.TimeOut();
            GameManager.Instance.SetWinner(Leader());
            GameManager.Instance.ChangeState(GameState.GameOver);
        }

        /// <summary>
        /// The team whose ship is furthest from its start, or null when two lead together.
        /// </summary>
        string Leader()
        {
            string leader = null;
            float best = -1;
            foreach (KeyValuePair<string, Ship> entry in ships)
            {
                float distance = entry.Value.transform.localPosition.magnitude;
                if (Mathf.Abs(distance - best) < 0.01f)
                    leader = null;
                else if (distance > best)
                    leader = entry.Key;
                best = Mathf.Max(best, distance);
            }
            return leader;
        }
    }
}

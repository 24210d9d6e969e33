/*
 * Keeps one pooled bar per team in the game manager's team list and rebuilds them each time the
 * object is enabled. SetTeamProgress finds a bar by alias, sets its progress and re-sorts the
 * list. It tells the game manager when a bar reaches 1 or more.
 */
using Framework.Pooling;
using System.Collections.Generic;
using UnityEngine;
using Dorreria.Games.Base;

namespace Dorreria.Games.Manager
{
    public class TeamProgressWidget : MonoGameEvents
    {
        [SerializeField]
        private Transform container;

        [SerializeField]
        private PoolManaged barPrefab;
        private PrefabPool barsPool;
        private List<TeamBar> barsList;

        void Awake()
        {
            barsPool = PoolManager.CreatePoolForPrefab(barPrefab);
            barsPool.Clear();
            barsList = new List<TeamBar>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Old bars are despawned and forgotten first, so enabling the object again does not
            // duplicate them.
            barsPool.DespawnAll();
            barsList.Clear();

            if(GameManager.Instance.teamsList != null)
            {
                foreach (Team team in GameManager.Instance.teamsList)
                {
                    TeamBar bar = barsPool.SpawnAt(Vector3.zero, Quaternion.identity, container).GetComponent<TeamBar>();
                    bar.SetUp(team);
                    barsList.Add(bar);
                }
            }
        }

        public void SetTeamProgress(string alias, float progress)
        {
            // Takes the first bar with this alias, and an unknown alias changes nothing.
            TeamBar bar = barsList.Find(x => x.alias == alias);
            if (bar != null)
            {
                bar.SetProgress(progress);
                UpdateBarPriorities();

				if (progress >= 1 && GameManager.Instance)
				{
					GameManager.Instance.BarFilled(alias);
				}
            }


        }

        void UpdateBarPriorities()
        {
            // Sorts ascending by each bar's target, and only the list order changes here.
            barsList.Sort((a, b) => a.target.CompareTo(b.target));
        }

        public void TestBars()
        {
            // Needs at least one bar, since index 0 is used even when the list is empty.
            SetTeamProgress(barsList[UnityEngine.Random.Range(0, barsList.Count)].alias, UnityEngine.Random.Range(0f, 1f));
        }

    }
}

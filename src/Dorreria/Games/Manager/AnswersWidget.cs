/*
 * For each correct answer that comes with a player, spawns a pooled item under a horizontal layout
 * group and fills it with that player's data and the loot amount with a plus sign, such as "+5".
 */
using Framework.Pooling;
using UnityEngine;
using Dorreria.Games.Base;

namespace Dorreria.Games.Manager
{
	public class AnswersWidget : MonoGameEvents
	{
		[SerializeField]
		private UnityEngine.UI.HorizontalLayoutGroup layoutGroup;

		[SerializeField]
		private PoolManaged assertPrefab;
		private PrefabPool assertsPool;

		private void Awake()
		{
			assertsPool = PoolManager.CreatePoolForPrefab(assertPrefab);
			assertsPool.Clear();
		}

		protected override void ExerciseAnswered(AnswerSlighter answer, PlayerController player)
		{
			// A simulated answer comes with no player, and the item shows the player's data.
			if (answer.result==Result.CORRECT && player != null) {
				// The layout group is on only for the forced rebuild, so each item is placed once
				// when it spawns and stays where it is afterwards.
				layoutGroup.enabled = false;
				AssertItem asert = assertsPool.SpawnAt(Vector3.zero, Quaternion.identity, layoutGroup.transform, this.gameObject).GetComponent<AssertItem>();
				layoutGroup.enabled = true;
				UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(layoutGroup.GetComponent<RectTransform>());
				layoutGroup.enabled = false;
				asert.SetInfo(player,"+"+answer.lootAmount.ToString());
			}
		}
	}

}

/*
 * A pooled popup that shows a player's name, colour, avatar snapshot and an amount. Each spawn
 * grows it from scale 0 to 1 over 0.25 s and starts shrinking it 1.75 s later. SetInfo despawns it
 * 2 s on, when the shrink ends.
 */
using Framework.Pooling;
using Framework.Tweening;
using Framework.Utils;
using UnityEngine;

namespace Dorreria.Games.Manager
{
	public class AssertItem : OptimizedGameObject
	{
		[SerializeField]
		private UnityEngine.UI.RawImage avatarPortrait;

		[SerializeField]
		private UnityEngine.UI.Image outline;

		[SerializeField]
		private UnityEngine.UI.Text nameLabel;

		[SerializeField]
		private UnityEngine.UI.Text amountLabel;

		public void SetInfo(PlayerController player, string amount)
		{
			nameLabel.text = player.data.user_name;
			amountLabel.text = amount;
			outline.color = player.color;


			CachedPoolManaged.Despawn (2f);
			avatarPortrait.texture = player.GetAvatar().Snapshot;
		}

		private void OnSpawn()
		{
			CachedTransform.localScale = Vector3.zero;
			this.TweenFloat(0, 1, .25f, 0, ETweenType.EaseOut, ScaleUpdate , null, true);
			this.TweenFloat(1, 0, .25f, 1.75f, ETweenType.EaseIn, ScaleUpdate, null, true);
		}

		private void ScaleUpdate(float scale)
		{
			CachedTransform.localScale =Vector3.one* scale;
		}

		private void Awake()
		{
			// Subscribed once here so that every spawn from the pool restarts the scale tweens.
			CachedPoolManaged.onSpawn += OnSpawn;
		}
	}
}

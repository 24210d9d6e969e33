/*
 * Fires the avatar's ChangedClothes animator trigger whenever the shop reports a purchase, and
 * listens only while enabled; removing the handler again on destroy does nothing harmful, because
 * removing an absent delegate is a no-op.
 */
using UnityEngine;


public class AvatarAnimatorController : MonoBehaviour
{
    public Animator avatarAnimator;

	private void OnEnable()
	{
		ShopManager.onClothesBoughtHandler += OnClothesBought;
	}

	private void OnDisable()
	{
		ShopManager.onClothesBoughtHandler -= OnClothesBought;
	}

	private void OnDestroy()
	{
		ShopManager.onClothesBoughtHandler -= OnClothesBought;
	}

	public void OnClothesBought(int index, int variation){
        avatarAnimator.SetTrigger("ChangedClothes");
    }

}

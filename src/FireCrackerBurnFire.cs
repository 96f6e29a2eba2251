/*
 * Fires continuously: Fire activates the cartridge under this tower, starts a looping sound keyed
 * by fireCrackerIndex and every 0.05 s FireBurnRepeat damages targetToFire by the level's
 * damagePerLevel, about 20 hits a second, so 2 per hit gives 40 a second. The repeat stops itself,
 * with sound and gun animation, once isFire drops or tower or target is gone.
 */
using UnityEngine;

public class FireCrackerBurnFire : FireLaze
{
	public FireCrackerBurnFire(){}

	//method
	protected override void Fire () {
		base.Fire ();
		cartridge = objCartrigde;
		cartridge.transform.SetParent (gameObject.transform);
		RotationObj (cartridge, fireCreackerRotat [levelIndex]);
		SetOnChileObj (cartridge);
		CallBurnFireLoop();
		cartridge.SetActive (true);
			InvokeRepeating ("FireBurnRepeat", 0.05f, 0.05f);
	}
	private void FireBurnRepeat(){
		if (!isFire || targetToFire == null || !gameObject.activeInHierarchy || !targetToFire.activeInHierarchy) {
			StopBurnFireLoop ();
			OnOffAnimationGun ("Off");
			cartridge.SetActive (false);
			CancelInvoke ("FireBurnRepeat");
		} else {
			LossHeartTarget (damagePerLevel [levelIndex], targetToFire);
		}
	}
	protected override void SetOffObj(GameObject obj){
		cartridge.transform.SetParent (null);
	}
	private void CallBurnFireLoop(){
		SoundManager.instan.PlayBurnFireLoop (clipFire, fireCrackerIndex);
	}
	private void StopBurnFireLoop(){
		SoundManager.instan.StopBurnFireLoop (clipFire, fireCrackerIndex);
	}
}

/*
 * Keeps a continuous beam on one target. Fire attaches the beam object to the level's rotation
 * object, stretches it to the target and starts a looping sound. FireLazeRepeat then damages and
 * re-stretches every 0.05 s until the target or shooter stops qualifying, and then shuts
 * everything off.
 */
using UnityEngine;

public class FireCrackerLaze : FireLaze
{

    protected override void Fire()
    {
        base.Fire();
        cartridge = objCartrigde;     
        RotationObj(cartridge, fireCreackerRotat[levelIndex]);
       
        ScaleToTarget(cartridge.transform, targetToFire);
        SetOnChileObj(cartridge);
        CallLazeLoop();
        cartridge.SetActive(true);
        InvokeRepeating("FireLazeRepeat", 0.05f, 0.05f);
    }
    void FireLazeRepeat()
    {
        if (!isFire || targetToFire == null || !gameObject.activeInHierarchy || !targetToFire.activeInHierarchy)
        {
            StopLazeLoop();
            OnOffAnimationGun("Off");
            cartridge.SetActive(false);
            CancelInvoke("FireLazeRepeat");
            return;
        }
        // Runs on every 0.05 s tick, so a level damage of 2 adds up to about 40 per second.
        LossHeartTarget(damagePerLevel[levelIndex], targetToFire);
        ScaleToTarget(cartridge.transform, targetToFire);
    }
    void CallLazeLoop()
    {
        SoundManager.instan.PlayLazeLoop(clipFire, fireCrackerIndex);
    }
    void StopLazeLoop()
    {
        SoundManager.instan.StopLazeLoop(clipFire, fireCrackerIndex);
    }

}

/*
 * Holds a slowing field on the target. Fire stores the level's value in damageSlow, shows the
 * field under the level's rotation object and starts a looping sound. A check every 0.5 s turns
 * the field off once the target or shooter stops qualifying.
 */
using UnityEngine;

public class FireCrackerSlow : FireLaze
{
    [HideInInspector]
    public float damageSlow;
    protected override void Fire()
    {
        base.Fire();
        damageSlow = damagePerLevel[levelIndex];
        cartridge = objCartrigde;
        // RotationObj reparents the field straight away to the level's rotation object.
        cartridge.transform.SetParent(gameObject.transform);    
        RotationObj(cartridge, fireCreackerRotat[levelIndex]);
        SetOnChileObj(cartridge);
        CallSlowLoop();
        cartridge.SetActive(true);
        InvokeRepeating("CheckEnemyTarget", 0.5f, 0.5f);
    }

    void CheckEnemyTarget()
    {
        if (!isFire || targetToFire == null || !gameObject.activeInHierarchy
            || !targetToFire.activeInHierarchy)
        {
            StopSlowLoop();

            cartridge.SetActive(false);
            SetOffObj(cartridge);
            CancelInvoke("CheckEnemyTarget");
        }
    }
    /// <summary>
    /// Only detaches the field; turning it off is left to CheckEnemyTarget.
    /// </summary>
    protected override void SetOffObj(GameObject obj)
    {
        cartridge.transform.SetParent(null);
    }
    void CallSlowLoop()
    {
        SoundManager.instan.PlaySlowLoop(clipFire, fireCrackerIndex);
    }
    void StopSlowLoop()
    {
        SoundManager.instan.StopSlowLoop(clipFire, fireCrackerIndex);
    }

}

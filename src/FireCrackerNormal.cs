/*
 * Straight shooter that also calls LossHeartTarget with the level's damage and 0 on each shot.
 */
using UnityEngine;

public class FireCrackerNormal : FireStraight
{
    protected override void Fire()
    {
        base.Fire();
        LossHeartTarget(damagePerLevel[levelIndex], targetToFire, 0);
    }

}

/*
 * Straight shooter that, on each shot, takes a rocket from a fixed pool and sends it at the target
 * with the level's damage and a set speed.
 */
using UnityEngine;

public class FireCrackerRocket : FireStraight
{

    [SerializeField]
    private GameObject[] cartrigdeObject;
    private GameObject cartridge;

    [SerializeField]
    private float speedMoveCartrigde = 1.2468f;

    protected override void Fire()
    {
        base.Fire();

        if (!CheckEnemy())
        {
            OnOffAnimationGun("Off");
            return;
        }
        cartridge = cartrigdeObject[0];
        // Stops at the first inactive rocket; if every rocket is active, the last one is
        // reconfigured and reused.
        for (int i = 0; i < cartrigdeObject.Length && cartridge.activeInHierarchy; i++)
        {
            cartridge = cartrigdeObject[i];
        }
        CartrigdeRocket cartrigde = cartridge.GetComponent<CartrigdeRocket>();
        cartrigde.damage = damagePerLevel[levelIndex];
        cartrigde.targetObject = targetToFire;
        cartrigde.speedMove = speedMoveCartrigde;
        cartridge.SetActive(true);  
    }
}

/*
 * Chains lightning from a shooter to its target and on to nearby enemies. Fire records the beam
 * origin once, starts a looping sound and runs FireRepeat every 0.05 s. Each tick damages the main
 * target and calls Lightning, which picks the chained enemies on its first pass. On later passes
 * it aims one ray per chained enemy, damages it and replaces any that have gone. isRay, the chain
 * list and the detached rays persist between ticks, and SetOffObj hides them.
 */
using UnityEngine;
using System.Collections.Generic;

public class FireCrackerLightning : FireLaze
{
    private LayerMask nameLayerEnemy;

    /// <summary>
    /// Sentinel meaning the origin is not captured yet; Fire replaces it once with the beam
    /// parent's world position.
    /// </summary>
    private Vector3 positionOriginLight = new Vector3(1000, 1000, 1000);

    /// <summary>
    /// Slot 0 runs from the origin and slots 1 and up link the target to each chained enemy, so a
    /// level's chain count must not exceed 9 and the beam needs one more child than that count.
    /// </summary>
    private GameObject[] rayLight = new GameObject[10];
    [SerializeField]
    private int[] numberCartrigdeLightEachLevel;

    private int numberRay;

    private bool isRay;

    [SerializeField]
    private float[] sphereCartrideLight;

    /// <summary>
    /// Enemies chained from the target, in the same order as rays 1 and up.
    /// </summary>
    private List<GameObject> listEnemyChileFilled = new List<GameObject>();

    protected override void Fire()
    {
        nameLayerEnemy = LayerMask.GetMask("Enemy");
        base.Fire();
        cartridge = objCartrigde;  

        if (positionOriginLight == new Vector3(1000, 1000, 1000))
        {
            positionOriginLight = cartridge.transform.parent.transform.position;
        }

        RotationObj(cartridge, fireCreackerRotat[levelIndex]);
        CallLightLoop();
        InvokeRepeating("FireRepeat", 0, 0.05f);
    }

    void FireRepeat()
    {   
        if (!isFire || targetToFire == null || !gameObject.activeInHierarchy
            || !targetToFire.activeInHierarchy)
        {
            isRay = false;
            StopLightLoop();
            OnOffAnimationGun("Off");
            cartridge.SetActive(false);
            SetOffObj(cartridge);
            CancelInvoke("FireRepeat");
            return;
        }

        RotationScaleFlowTarget(cartridge.transform, targetToFire);

        LossHeartTarget(damagePerLevel[levelIndex], targetToFire);
        Lightning(targetToFire);
        cartridge.SetActive(true);
    }

    void Lightning(GameObject target)
    {
        if (target == null || !target.activeInHierarchy)
        {
            isRay = false;           
            SetOffObj(cartridge);
            return;
        }

        // First pass only chooses the chain; chained enemies take no damage until the next tick.
        if (!isRay)
        {
            // Radius is random between min(1.234, r - 0.001) and r for the level radius r: r = 2
            // gives 1.234 to 2, and r = 1 gives 0.999 to 1.
            List<Collider2D> enemyAround = new List<Collider2D>(Physics2D.OverlapCircleAll(target.transform.position, 
                Random.Range(1.234f < sphereCartrideLight[levelIndex] ? 1.234f : sphereCartrideLight[levelIndex] - 0.001f
                , sphereCartrideLight[levelIndex]), nameLayerEnemy));

            listEnemyChileFilled.Clear();
            // The target itself can be among the hits, so it is dropped; break leaves the loop
            // right after Remove, before the enumerator moves on.
            foreach (var item in enemyAround)
            {
                if (item.gameObject == target)
                {
                    enemyAround.Remove(item);
                    break;
                }
            }

            // Rays are the beam's children, detached to world space on first use so they stop
            // following the beam's transform; later passes reuse the stored references.
            if (rayLight[0] == null)
            {
                rayLight[0] = cartridge.transform.GetChild(0).gameObject;
                rayLight[0].transform.SetParent(null);
            }
            rayLight[0].transform.position = positionOriginLight;
            if (enemyAround.Count >= 1)
            {
                // Chain count is min(level ray count, nearby enemies); ray numberRay (from 1) reaches
                // enemyAround[numberRay - 1]: with 4 rays and 5 enemies, enemyAround[0..3] are chained.
                for (numberRay = 1; numberRay <= (numberCartrigdeLightEachLevel[levelIndex] < enemyAround.Count ? numberCartrigdeLightEachLevel[levelIndex] : enemyAround.Count); numberRay++)
                {
                    if (rayLight[numberRay] == null)
                    {
                        rayLight[numberRay] = cartridge.transform.GetChild(numberRay).gameObject;
                        rayLight[numberRay].transform.SetParent(null);
                    }
                    // Each chain ray starts at the main target, and the later pass turns and
                    // stretches it toward its enemy.
                    rayLight[numberRay].transform.position = target.transform.position;
                    listEnemyChileFilled.Add(enemyAround[numberRay - 1].gameObject);
                }
            }
            isRay = true;
        }
        else if (isRay)
        {
            // Later passes re-aim ray 0 from the recorded origin to the target and refresh every
            // chain link.
            RotationScaleFlowTarget(rayLight[0].transform, target);
            rayLight[0].SetActive(true);
            rayLight[0].transform.position = positionOriginLight;
            for (int i = 0; i < listEnemyChileFilled.Count; i++)
            {
                if (listEnemyChileFilled[i].gameObject != null && listEnemyChileFilled[i].gameObject.activeInHierarchy)
                {
                    rayLight[i + 1].transform.position = target.transform.position;
                    RotationScaleFlowTarget(rayLight[i + 1].transform, listEnemyChileFilled[i]);
                    LossHeartTarget(damagePerLevel[levelIndex], listEnemyChileFilled[i].gameObject);
                    rayLight[i + 1].SetActive(true);
                }
                else
                {
                    // Removing at i shifts the next entry into slot i, which this pass then
                    // visits again; the ray past the shorter list is the one left over.
                    listEnemyChileFilled.RemoveAt(i);
                    // The refill scan uses a larger minimum radius, min(1.86, r - 0.001), than the
                    // first pass.
                    List<Collider2D> enemyAround1 = new List<Collider2D>(Physics2D.OverlapCircleAll(target.transform.position, 
                        Random.Range(1.86f < sphereCartrideLight[levelIndex] ? 1.86f : sphereCartrideLight[levelIndex] - 0.001f
                        , sphereCartrideLight[levelIndex]), nameLayerEnemy));
                    rayLight[listEnemyChileFilled.Count + 1].SetActive(false);
                    i--;
                    // A replacement is added only when the scan holds more enemies than are still
                    // chained, and only the first one that is neither chained nor the target.
                    if (enemyAround1.Count > listEnemyChileFilled.Count)
                    {
                        foreach (var item1 in enemyAround1)
                        {
                            if (!listEnemyChileFilled.Contains(item1.gameObject) && item1.gameObject != target)
                            {
                                listEnemyChileFilled.Add(item1.gameObject);
                                break;
                            }
                        }
                    }
                }
            }

        }
    }
    /// <summary>
    /// Besides hiding the beam, this stops the sound and the tick loop and hides every stored ray,
    /// including the detached ones the base child loop would not reach.
    /// </summary>
    protected override void SetOffObj(GameObject obj)
    {
        StopLightLoop();
        CancelInvoke("FireRepeat");
        foreach (var item in rayLight)
        {
            if (item)
            {
                item.SetActive(false);
            }
        }
        obj.transform.localPosition = new Vector3(0, 0, 0);
        obj.SetActive(false);
    }
    void CallLightLoop()
    {
        SoundManager.instan.PlayLightLoop(clipFire, fireCrackerIndex);
    }
    void StopLightLoop()
    {
        SoundManager.instan.StopLightLoop(clipFire, fireCrackerIndex);
    }

}

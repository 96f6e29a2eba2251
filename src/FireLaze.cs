/*
 * Base for beam weapons that keep one continuous shot going instead of repeating shots. Each
 * frame, FireLaze1 calls Fire once when firing starts, using isLaze as a latch. It calls SetOffObj
 * when no enemy is found, during levelling up or when firing stops. Subclasses keep the beam alive
 * with their own timers, and the helpers here parent, aim and stretch the beam sprite.
 */
using UnityEngine;

public class FireLaze : ParentFireCreacker
{
    [SerializeField]
    protected float heightCartrigde;

    [SerializeField]
    protected GameObject objCartrigde;

    protected bool isLaze;

    protected GameObject cartridge;
    protected override void Update()
    {
        base.Update();
        CommonFireCreacker();
        FireLaze1();
    }

    protected void FireLaze1()
    {
        if (!CheckEnemy())
        {
            if (cartridge != null && cartridge.activeInHierarchy)
            {
                SetOffObj(cartridge);
            }
            return;
        }
        if(isUpleveling)
        {
            isLaze = false;
            if (cartridge)
            {
                OnOffAnimationGun("Off");
                SetOffObj(cartridge);
            }
            return;
        }
        if (isFire && !isLaze)
        {
            isLaze = true;
            Fire();
        }
        if (!isFire && cartridge)
        {
            isLaze = false;
            OnOffAnimationGun("Off");
            SetOffObj(cartridge);
        }
    }
    protected virtual void SetOffObj(GameObject obj)
    {
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            obj.transform.GetChild(i).gameObject.SetActive(false);
        }
        obj.SetActive(false);
    }

    protected void RotationObj(GameObject begin, GameObject obj)
    {
        cartridge.transform.SetParent(obj.transform);
        cartridge.transform.rotation = obj.transform.rotation;
    }
    protected void RotationScaleFlowTarget(Transform transformOrigin, GameObject target)
    {
        if (!CheckEnemy())
        {
            return;
        }
        // Angle from origin to target in degrees; minus 90 points the sprite's up axis at the
        // target, so a target straight to the right gives 0 and a rotation of -90.
        float v = Mathf.Atan2(target.transform.position.y - transformOrigin.position.y, target.transform.position.x - transformOrigin.position.x) * 180 / Mathf.PI;
        transformOrigin.rotation = Quaternion.Euler(0, 0, v - 90);
        ScaleToTarget(transformOrigin, target);
    }
    protected void ScaleToTarget(Transform transformOrigin, GameObject target)
    {
        if(!CheckEnemy())
        {
            return;
        }
        // Distance divided by heightCartrigde, so the sprite ends at the target: distance 3 with
        // height 1.5 gives a y scale of 2.
        float k = Vector2.Distance(target.transform.position, transformOrigin.position);
        transformOrigin.localScale = new Vector3(transformOrigin.localScale.x, k / heightCartrigde, 0);
    }
    protected void SetOnChileObj(GameObject obj)
    {
        obj.SetActive(true);
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            obj.transform.GetChild(i).gameObject.SetActive(true);
        }
    }

}

/*
 * Drives a homing projectile whose speedMove, damage and targetObject are set from outside. While
 * targetObject is active it flies at it; within 0.068 units it damages that Enemy, triggers its
 * hit effect and retires itself. If the target is gone, it picks the live enemy nearest the
 * target's last known position, which MoveToTarget refreshes every frame, and retires itself when
 * none is found.
 */
using UnityEngine;
using System.Collections.Generic;

public class CartrigdeRocket : MonoBehaviour
{
	//variable
	[HideInInspector]public float speedMove;
	[HideInInspector]public float damage;
	[SerializeField]private AudioClip clip;
	private LayerMask nameLayerEnemy;
	private Vector3 targetDiedPosition;
	[HideInInspector]public GameObject targetObject;
	//method start
	private GameObject objChild;
	protected virtual void Start () {
		 nameLayerEnemy =  LayerMask.GetMask( "Enemy");
	}
	protected virtual void Update () {

		if (targetObject && targetObject.activeInHierarchy)
        {
            MoveToTarget(targetObject);
            if (Vector2.Distance(transform.position, targetObject.transform.position) < 0.068f)
            {
                CallSoundSingle(clip);
                Enemy e = targetObject.GetComponent<Enemy>();
                e.LossHeartEnemy(damage);
                e.EffectWhenCatrigded(1);
                DestroyThis();
            }
        }
        else
        {
            // Before any MoveToTarget call targetDiedPosition is still Vector3.zero, so the search
            // is centred on the world origin; a target found here is first moved toward on the
            // next frame.
            targetObject = ChoseTartgetNearest(targetDiedPosition);
            if (targetObject == null || !targetObject.activeInHierarchy)
            {
                DestroyThis();
            }
        }
	}

    /// <summary>
    /// Moves along local up first, then turns local up toward the target: Atan2 measures from +x
    /// and subtracting 90 converts that, so a target straight right gives 0 - 90 = -90 degrees
    /// about z.
    /// </summary>
    protected void MoveToTarget(GameObject target)
    {
		targetDiedPosition = target.transform.position;
		transform.Translate (Vector2.up * speedMove * Time.deltaTime);
		float AngleRad = Mathf.Atan2 (target.transform.position.y - transform.position.y, target.transform.position.x - transform.position.x);
		float Angle = (AngleRad * 180) / Mathf.PI;
		transform.rotation = Quaternion.Euler (0, 0, Angle - 90);
	}

	/// <summary>
	/// Needs a first child and a parent. The child is detached so it stays where the rocket ended;
	/// PosChild reattaches it after 0.3 s, while the rocket jumps back to its parent's position and
	/// is hidden.
	/// </summary>
	private void DestroyThis(){
		objChild = gameObject.transform.GetChild (0).gameObject;
		objChild.transform.SetParent (null);
		Invoke ("PosChild", 0.3f);

		gameObject.transform.position = gameObject.transform.parent.transform.position;
		gameObject.SetActive (false);
	}
	private void PosChild(){
		objChild.transform.SetParent (transform);
		objChild.transform.position = transform.position;
		objChild.SetActive (true);
	}


	private GameObject ChoseTartgetNearest(Vector3 objectOrigin){
        GameObject enemy = null;
		List<Collider2D> enemyColliders = new List<Collider2D>(Physics2D.OverlapCircleAll(objectOrigin, 10, nameLayerEnemy));
		if (enemyColliders.Count > 0) {
			float dis = -10f;
            foreach (Collider2D tempEnemy in enemyColliders)
            {
                if (tempEnemy.gameObject.activeInHierarchy){
                    float EnemyDis = Vector2.Distance(tempEnemy.gameObject.transform.position, objectOrigin);
                    if (dis != -10f)
                    {

                        if (EnemyDis < dis)
                        {
                            dis = EnemyDis;
                            enemy = tempEnemy.gameObject;
                        }
                    }
                    else
                    {
                        dis = EnemyDis;
                        enemy = tempEnemy.gameObject;
                    }
                }
			}
		}
		return enemy;
	}
	private void CallSoundSingle(AudioClip ac){
		SoundManager.instan.PlaySingle (ac);
	}
	//method
}

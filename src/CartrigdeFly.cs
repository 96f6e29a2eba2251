/*
 * Flies a rocket to the fixed point posTarget rather than chasing an enemy; within 0.068 units it
 * explodes once, damaging every Enemy collider within radius on layerEnemy, setting the camera
 * animator's isViberate flag and playing a sound, then deactivates itself. It replaces Start and
 * Update of CartrigdeRocket without calling them and uses only the inherited speedMove and damage.
 */
using UnityEngine;

public class CartrigdeFly : CartrigdeRocket
{
	public Vector3 posTarget;
	//variable
	[SerializeField]private AudioClip clipBombRocket;
	[SerializeField] private GameObject efxCartrigdeFly;
	[SerializeField] private float radius;
	[SerializeField] private LayerMask layerEnemy;
	private Collider2D[] lisEnemy;
	private Animator aniCameraVibrate;
	//method start
	protected override void Start () {
		aniCameraVibrate = GameObject.FindWithTag ("CameraVibrate").gameObject.GetComponent<Animator> ();
	}
	protected override void Update () {
		if (Vector2.Distance (transform.position, posTarget) > 0.068f) {
			MoveToTarget (posTarget);
		} else {
			// The effect is detached so it stays visible after the rocket is deactivated below;
			// SetOffEfx later puts it back under the rocket's parent and hides it.
			efxCartrigdeFly.transform.SetParent (null);
			efxCartrigdeFly.SetActive (true);
			aniCameraVibrate.SetBool ("isViberate", true);
			lisEnemy = Physics2D.OverlapCircleAll (transform.position, radius, layerEnemy);
			foreach (Collider2D enemy in lisEnemy) {
				if (enemy.gameObject) {
					enemy.gameObject.GetComponent<Enemy> ().LossHeartEnemy (damage);
				}
			}
			Invoke ("SetOffEfx", 50);
			CallSoundSingle(clipBombRocket);
			gameObject.SetActive (false);
		}
	}
	private void SetOffEfx(){
			efxCartrigdeFly.transform.SetParent (gameObject.transform.parent);
			efxCartrigdeFly.SetActive (false);
	}
	private void MoveToTarget(Vector3 posTarget){
		transform.Translate (Vector2.up * speedMove * Time.deltaTime);
		float AngleRad = Mathf.Atan2 (posTarget.y - transform.position.y, posTarget.x - transform.position.x);
		float Angle = (AngleRad * 180) / Mathf.PI;
		transform.rotation = Quaternion.Euler (0, 0, Angle - 90);
	}
	private void CallSoundSingle(AudioClip ac){
		SoundManager.instan.PlaySingle (ac);
	}
	//method
}

/*
 * Shows a placement ghost that follows the mouse through the CameraZoomMove camera and tints its
 * sphere red where placement isn't allowed. On mouse release it either drops the prepared
 * fireCreackObject or places nothing, then hides the land marker and destroys itself, so any
 * release ends placement.
 */
using UnityEngine;

public class FireCreackerCalledFirst : MonoBehaviour
{
	//variable
	// menu game click tren man dau
	[SerializeField] private AudioClip clipPut;
	[SerializeField] protected GameObject fireCreackObject;
	[SerializeField] protected GameObject fireCreackSphere;

	[SerializeField] private float radius;

	protected Camera camera;

	[SerializeField] private GameObject fireCreackEffect;
	[SerializeField] private LayerMask layerMaskForbid;
	// check dat vao vi tri forbid
	private bool check;
	private GameObject land;
	protected Vector3 mousePosition;
	private static int numberFireCracker = 0;
	
	protected virtual void Start () {
		land = EnemyMoveController.instan.landPutFireCracker;
		land.SetActive (true);
		camera = Camera.main.gameObject.transform.FindChild ("CameraZoomMove").GetComponent<Camera> ();
		if (GameController.instan.mapIndex == 1){
			GameController.instan.OffHandTest();
		}
	}
	protected virtual void Update () {
		mousePosition = camera.ScreenToWorldPoint(Input.mousePosition);
		mousePosition.z = 0;
		transform.position = mousePosition;
		CallFireCreack (mousePosition);
	}
	protected virtual void CallFireCreack(Vector3 posMouse){
			// Placement needs the circle to touch layerMaskForbid and no 3D collider on layer
			// FireCreacker within the same radius; both the tint and the release check below apply
			// this rule.
			check = Physics2D.OverlapCircle (transform.position, radius, layerMaskForbid);

			Collider[] colliders = Physics.OverlapSphere (transform.position, radius, LayerMask.GetMask ( "FireCreacker"));

			if (!check || colliders.Length > 0) {
				fireCreackSphere.GetComponent<SpriteRenderer> ().color = new Color (1, 0, 0);
			} else {
				fireCreackSphere.GetComponent<SpriteRenderer> ().color = new Color (1, 1, 1);
			}
			
			if (Input.GetMouseButtonUp (0)) {
				if (!GameController.instan.isOffHand && !check && GameController.instan.mapIndex == 1){
					GameController.instan.OnHandTest();
				}
				if (check && colliders.Length == 0) {
					// Static, so numbering continues across every ghost: the third successful
					// placement is named FireCreacker3. Reparenting to the ghost's parent keeps
					// the object out of the hierarchy that Destroy below removes.
					numberFireCracker++;
					fireCreackObject.name = "FireCreacker" + numberFireCracker;
					fireCreackObject.transform.SetParent (transform.parent.transform);
					fireCreackObject.SetActive (true);
					fireCreackEffect.transform.SetParent (fireCreackObject.transform);
					fireCreackEffect.SetActive (true);
					CallSoundPlaySingle (clipPut);
				}
				land.SetActive(false);
				Destroy (gameObject);
			}
	}
	private void CallSoundPlaySingle(AudioClip c){
		SoundManager.instan.PlaySingle (c);
	}
}

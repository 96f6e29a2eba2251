using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;

public class ButtonSceneBegin : MonoBehaviour
{
	[SerializeField]
	private GameObject pobUp;
	[SerializeField]
	private Transform posAppearPobUp;
	[SerializeField]
	private Transform posEnablePobUp;
	[SerializeField]
	private AudioClip clipButton;
	[SerializeField]
	private GameObject SelectMap;
	[SerializeField]
	private GameObject target;
	private Coroutine corPobUpQuit;
	private bool isLoadScene;
	private bool isChoseMap;
	private RaycastHit hit;
	private Vector3 posMouseOld;
	private float t1;
	public static bool isBackFromGamePlay;

	void Start ()
	{
		if(isBackFromGamePlay){
			SelectMap.GetComponent<Animator> ().SetBool ("isSelectMap", true);
		}

	}

	void Update ()
	{
		// After a level is chosen, all input is ignored until the scene loads.
		if (isLoadScene)
			return;
		// khi an nut thoat game
		if (Time.time > t1 && Input.GetKeyDown (KeyCode.Escape)) {

			// Each press of Escape toggles the popup once, at most once every 0.1 s.
			t1 = Time.time + 0.1f;
			// Stop any running slide so two coroutines never move the popup at once.
			if (corPobUpQuit != null)
				StopCoroutine (corPobUpQuit);
			// The popup hides only once it has fully reached posEnablePobUp.
			if (pobUp.transform.position == posEnablePobUp.position) {			
				corPobUpQuit = StartCoroutine (PobQuitGame (posAppearPobUp));
			} else {			
				corPobUpQuit = StartCoroutine (PobQuitGame (posEnablePobUp));
			}

		}	
		// raycast touch
		for (int i = 0; i < Camera.allCamerasCount; i++) {		
			Ray ray = Camera.allCameras [i].ScreenPointToRay (Input.mousePosition);	
			if (Physics.Raycast (ray, out hit)) {

				Vector3 touchPosition = Camera.allCameras [i].ScreenToWorldPoint (Input.mousePosition);			

				GameObject objectName = hit.collider.gameObject;	

				if (Input.GetMouseButtonDown (0)) {
					string NameObjectClick = objectName.name;
					// neu click vao nut yes trong pob up thoat game thi thoat game
					if (NameObjectClick== "Yes") {					

						Application.Quit ();				

					} else {					
						// neu click vao nut no trong pob up thoat game thi tat pob up
						if (corPobUpQuit != null)
							StopCoroutine (corPobUpQuit);
						// Any click other than Yes slides the popup back to posEnablePobUp.
						corPobUpQuit = StartCoroutine (PobQuitGame (posEnablePobUp));
					}
					if (NameObjectClick == "ButtonPlay") {
						PlaySoundSingle (clipButton);
						SelectMap.GetComponent<Animator> ().SetBool ("isSelectMap",true);
				
					} else {
						// A press arms a map choice; the release must land within 0.1 world units,
						// so a swipe is not taken as a tap.
						isChoseMap = true;
						posMouseOld = touchPosition;
					}
				}
				// neu chon map
				if (SetAnimationNextScene.instan.isSelectMap && Input.GetMouseButtonUp (0)&&isChoseMap) {
					if (Mathf.Abs (posMouseOld.x - touchPosition.x) < 0.1f && Mathf.Abs (posMouseOld.y - touchPosition.y) < 0.1f) {
						isChoseMap = false;
						int nextScene = 1;					
						// The clicked object's name is the level number; TryParse leaves nextScene
						// 0 when it is not a number, which is no map.
						int.TryParse (objectName.name, out nextScene);
						print ("ChoseMap: " + nextScene +" objectname: "+objectName.name );
						if (nextScene >= 1 && nextScene <= PlayerPrefs.GetInt ("MapMax", 1)) {
							if(SelectMap.GetComponent<Animator> ().GetBool ("isSelectMap")){
								// set pos nhan vat
								PlaySoundSingle (clipButton);
								target.transform.position = objectName.transform.position;
								target.GetComponent<Animator> ().SetBool ("isClicktarget", true);
								SelectMap.GetComponent<Animator> ().SetBool ("isClose",true);

								// Set before loading so later taps are ignored.
								isLoadScene = true;
								PlayerPrefs.SetInt ("Map",nextScene);
								StartCoroutine(LoadRoutine());
							}

						}
					}

				}

			}
		}
	}

	IEnumerator PobQuitGame (Transform tPos)
	{		
		while (pobUp.transform.position != tPos.position) {
			// Each frame covers 68% of the remaining distance, e.g. 10 becomes 3.2, then 1.02.
			Vector3 pos = Vector3.Lerp (pobUp.transform.position, tPos.position, 0.68f);
			pobUp.transform.position = pos;
			yield return null;
		}
	}

	private IEnumerator LoadRoutine ()
	{	
		yield return new WaitForSeconds (1.8f);

		AsyncOperation myAsyn = Application.LoadLevelAsync ("GamePlay");

		// With activation held, progress stops at 0.9 until activation is allowed.
		myAsyn.allowSceneActivation = false;

		while (myAsyn.progress < 0.9f) {
			yield return null;
		}

		myAsyn.allowSceneActivation = true;

	}

	void PlaySoundSingle (AudioClip clip)
	{
		SoundSceneBegin.instan.PlaySingle (clip);
	}
}

/*
 * On start, keeps the screen awake and places the target on the highest unlocked map, which is
 * MapMax clamped to the number of map children, with a default of 1. It gives that map the target
 * sprite and slides the map strip so the target lines up in x with positionDisplayTarget. Then
 * each earlier map gets the finished sprite and a star sprite.
 */
using UnityEngine;

public class ControllerSeneBegin : MonoBehaviour
{
	[SerializeField]
	private GameObject objectTarget;
	[SerializeField]
	private GameObject objectSelectMap;
	[SerializeField]
	private Sprite spriteMapTarget;
	[SerializeField]
	private Sprite spriteMapFinished;
	[SerializeField]
	private Sprite[] spriteStar;
	[SerializeField]
	private Transform positionDisplayTarget;
	[SerializeField]
	private Transform swipeMap;

	void Start ()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		PosTarget ();

		DisPlayStar ();
	}

	void PosTarget ()
	{
		// With MapMax 5 and 3 child maps, mapCurrent is 3, the third child.
		int mapCurrent = Mathf.Min (PlayerPrefs.GetInt ("MapMax", 1), objectSelectMap.transform.childCount);
		// sap xep ship theo vi tri map
		objectTarget.transform.position = objectSelectMap.transform.GetChild (mapCurrent - 1).transform.position;
        // doi sprite map
        objectSelectMap.transform.GetChild(mapCurrent - 1).gameObject.GetComponent<SpriteRenderer>().sprite = spriteMapTarget;
		// di chuyen map theo vi tri object
		float dis = objectTarget.transform.position.x - positionDisplayTarget.position.x;
		Vector3 pos = swipeMap.transform.position;

		// With the target at x 7 and the display point at x 2, dis is 5 and the strip moves 5
		// left.
		pos.x -= dis;
		swipeMap.transform.position = pos;
	}

	void DisPlayStar ()
	{
		// This covers maps 1 to MapMax-1, the finished ones, and runs zero times when MapMax is 1.
		for (int i = 0; i < PlayerPrefs.GetInt("MapMax", 1) - 1; i++) {
			
			objectSelectMap.transform.GetChild (i).gameObject.GetComponent<SpriteRenderer> ().sprite = spriteMapFinished;
           
            // Star counts are stored as 1 to N under "NumberStar" plus the map number, so a count
            // of k shows spriteStar[k-1] on the map's first child.
            objectSelectMap.transform.GetChild(i).GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = spriteStar[PlayerPrefs.GetInt("NumberStar" + (i + 1), 1) - 1];
		}
    }
}

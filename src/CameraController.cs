/*
 * Pans and pinch-zooms an orthographic map camera (cameraZoom) and keeps its view inside fixed map
 * bounds, with cameraVibrate always given the same size. Start publishes the static instance,
 * decides from GameController's map index whether the hand hint is shown, and enables camera
 * control 0.1 s later. Each frame, Update runs zoom, then drag unless an object tagged "ToBuy"
 * exists, then the bounds clamp, but only while settings are closed, the delay has passed and the
 * hand is off. Otherwise it only records where a press lands. The press point, drag flag and pinch
 * baseline distance are fields shared by these methods across frames.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
	/// <summary>
	/// Static handle set in Start; a later instance overwrites it.
	/// </summary>
	public static CameraController instan;
	[SerializeField]
	private float speedZoom= 0.9f;
	[SerializeField]
	private float maxZoomSize;
	[SerializeField]
	private float minZoomSize = 1f;
	[SerializeField]
	private float zoomSize = 1.2f;
	[SerializeField]
	private float screenWith = 1280f;
	[SerializeField]
	private float screenHeigh = 800f;
	[SerializeField]
	private GameObject objHand;
	[SerializeField]
	private Transform buttonFireNormal;
	private Vector3 positionMouseDown;
	[SerializeField]
	private GameObject cameraButton;
	[SerializeField]
	private GameObject cameraZoom;
	private bool isMoveCamera;
	[SerializeField]
	private GameObject cameraVibrate;
	/// <summary>
	/// Half extents of the map in world units; CheckCameraMoveInBoudary subtracts the camera's half
	/// view from them to get how far the centre may move.
	/// </summary>
	private float boudaryMapX = 4.84f;
	private float boudaryMapY = 5.12f;

	// Use this for initialization
	private void Start ()
	{
        instan = this;

        // On map index 1 the hand hint is placed on the normal fire button and isOffHand stays
        // false, which keeps Update from ever zooming or dragging the map.
        if (GameController.instan.mapIndex==1)
        {
            GameController.instan.isOffHand = false;
            objHand.transform.position = buttonFireNormal.position;
            print(" Pos ButtonNormal " + buttonFireNormal.position + " Pos Obj Hand: " + objHand.transform.position);
            objHand.SetActive(true);
        }
        else
        {
            GameController.instan.isOffHand = true;
        } 

		GetComponent<Animator> ().enabled = false;
		// Resets any inspector values, so the clamp always assumes a 1280:800 (1.6) aspect.
		screenWith = 1280f;
		screenHeigh = 800f;
	    // isMoveCamera starts false, so no pan or zoom runs in the first 0.1 s.
	    Invoke("CheckMoveCamera", 0.1f);
	}

    private void CheckMoveCamera()
    {
        isMoveCamera = true;
    }

    private void OffAnimation() {
		GetComponent<Animator> ().enabled = false; 
	}
    /// <summary>
    /// True while a one-finger drag is in progress; set on press in MoveCamera and cleared on
    /// release or when a second finger lands in ZoomMap.
    /// </summary>
    private bool isClickDown;
    

    // Update is called once per frame
    private void Update()
    {
        if (ButtonGame.instan.isSetting == false && isMoveCamera && GameController.instan.isOffHand)
        {
            ZoomMap();
            // While a "ToBuy" object exists the drag is suspended, but the press point keeps
            // following the pointer, so a drag that resumes starts from the current spot instead
            // of jumping.
            if (GameObject.FindWithTag("ToBuy") == null)
            {
                MoveCamera();
            }
            else
                positionMouseDown = cameraZoom.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);


            // Runs after both zoom and drag so neither can leave the view outside the map for a
            // frame.
            CheckCameraMoveInBoudary(cameraZoom);
        }
        else
        {
            Vector3 posMouse = Camera.main.ScreenToViewportPoint(Input.mousePosition);

            if (Input.GetMouseButtonDown(0))
            {
                Ray ray = cameraButton.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
                // A hit through the button camera means the press went to a UI collider, so it is
                // not taken as a map press.
                if (Physics.Raycast(ray))
                    return;

                positionMouseDown = cameraZoom.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
            }

        }
    }

    private void ZoomMap()
    {
		
		Vector2 touchA = new Vector2 ();
		Vector2 touchB = new Vector2 ();

		// Input.GetTouch(0) throws without a touch, so a frame with none has nothing to zoom.
		if (Input.touchCount == 0)
			return;
		// Finger positions are measured through cameraButton, whose size this code never changes,
		// so the finger distance is not distorted by the zoom it drives.
		Vector3 vt1 = cameraButton.GetComponent<Camera> ().ScreenToWorldPoint (Input.GetTouch (0).position);
		touchA = new Vector2 (vt1.x,vt1.y);

		Vector3 vt2 = cameraZoom.GetComponent<Camera> ().ScreenToWorldPoint (Input.GetTouch (0).position);
		touchB = new Vector2 (vt2.x,vt2.y);
          
		if (Input.touchCount == 2)
        {
			isClickDown = false;

			// The distance at the moment the second finger lands becomes the baseline that each
			// move is compared with.
			if (Input.GetTouch (1).phase == TouchPhase.Began) {

				Vector3 vt11 = cameraButton.GetComponent<Camera> ().ScreenToWorldPoint (Input.GetTouch (1).position);
				Vector2 touchC = new Vector2 (vt11.x,vt11.y);
				distanTouchBegan = Vector2.Distance (touchA, touchC);
			}

			if (Input.GetTouch (0).phase == TouchPhase.Moved || Input.GetTouch (1).phase == TouchPhase.Moved) {

				Vector3 vtA1 = cameraButton.GetComponent<Camera> ().ScreenToWorldPoint (Input.GetTouch (1).position);
				Vector2 touchD = new Vector2 (vtA1.x, vtA1.y);

				Vector3 vtB1 = cameraZoom.GetComponent<Camera> ().ScreenToWorldPoint (Input.GetTouch (1).position);

				// Midpoint of both fingers in map space before the size changes; compared with the
				// midpoint after the change to see how far the point under the fingers shifted.
				Vector2 oldTouchPositionMiddle = (vt2 + vtB1) / 2f;
				Vector2 currentTouchPositionMiddle = Vector2.zero;

				distanTouchMove = Vector2.Distance (touchA, touchD);
				zoom = cameraZoom.GetComponent<Camera> ().orthographicSize;
				// Spreading the fingers lowers the size (zoom in). Example: size 3, baseline 2,
				// new distance 2.5 gives 3 + (2 - 2.5) = 2.5.
				zoom += (distanTouchBegan - distanTouchMove);

				if (zoom >= maxZoomSize)
				{
				cameraZoom.GetComponent<Camera> ().orthographicSize = maxZoomSize;
				cameraVibrate.GetComponent<Camera> ().orthographicSize = maxZoomSize;

					// At the maximum, pinching further out only moves the baseline and returns, so
					// the extra motion is absorbed and no pan happens.
					if (distanTouchMove < distanTouchBegan) {
						distanTouchBegan = distanTouchMove;
						return;
					}
				}
				else if (zoom <= minZoomSize)
				{
					cameraZoom.GetComponent<Camera> ().orthographicSize = minZoomSize;	
					cameraVibrate.GetComponent<Camera> ().orthographicSize = minZoomSize;
					
					// Mirror of the maximum case: spreading further at the minimum is absorbed.
					if (distanTouchMove > distanTouchBegan) {
						distanTouchBegan = distanTouchMove;
						return;
					}
				}

				cameraZoom.GetComponent<Camera> ().orthographicSize = zoom;
				cameraVibrate.GetComponent<Camera> ().orthographicSize = zoom;

                Vector3 vt23 = cameraZoom.GetComponent<Camera> ().ScreenToWorldPoint (Input.GetTouch (0).position);
				touchA = new Vector2 (vt23.x, vt23.y);

				Vector3 vtB3 = cameraZoom.GetComponent<Camera> ().ScreenToWorldPoint (Input.GetTouch (1).position);
				touchB = new Vector2 (vtB3.x, vtB3.y);

				currentTouchPositionMiddle = (touchA + touchB) / 2f;

                float distanTouchzoom = Vector2.Distance (oldTouchPositionMiddle, currentTouchPositionMiddle);

                Vector3 positionCamera = new Vector3 ();
				// The camera moves at most by the midpoint shift, toward the negated old midpoint
				// when zooming out and toward the old midpoint when zooming in.
				if (distanTouchBegan > distanTouchMove)
					positionCamera = Vector3.MoveTowards (cameraZoom.transform.position, new Vector3(-oldTouchPositionMiddle.x, -oldTouchPositionMiddle.y,cameraZoom.transform.position.z), distanTouchzoom);
				else
					positionCamera = Vector3.MoveTowards (cameraZoom.transform.position, new Vector3(oldTouchPositionMiddle.x, oldTouchPositionMiddle.y,cameraZoom.transform.position.z), distanTouchzoom);
               
				cameraZoom.transform.position = positionCamera;
				// Making the current distance the new baseline turns the next frame's change into
				// an increment rather than a total.
				distanTouchBegan = distanTouchMove;
			}
        }
    }

    private void MoveCamera()
    {
        // Only a single touch pans; the mouse calls below read that touch through Unity's
        // touch-to-mouse mapping.
        if (Input.touchCount == 1)
        {
            Camera cameraMove = cameraZoom.GetComponent<Camera>();
            if (Input.GetMouseButtonDown(0))
            {
                positionMouseDown = cameraMove.ScreenToWorldPoint(Input.mousePosition);
                isClickDown = true;
            }

            if (isClickDown)
            {
                // The press point is kept fixed while the camera moves, so each frame's offset
                // pulls the grabbed world point back under the finger.
                Vector3 pos = cameraMove.ScreenToWorldPoint(Input.mousePosition) - positionMouseDown;
                cameraZoom.transform.position -= pos;
            }
            if (Input.GetMouseButtonUp(0))
            {
                isClickDown = false;
            }
        }
    }

    private float zoom;
    /// <summary>
    /// distanTouchBegan is the pinch baseline in cameraButton world units, shared between frames of
    /// ZoomMap.
    /// </summary>
    private float distanTouchBegan, zoomSizeBegan, distanTouchMove;
    private void CheckCameraMoveInBoudary(GameObject cameraObject)
    {
        float sizeCameraMap = cameraObject.GetComponent<Camera>().orthographicSize;
        // Example: size 2 gives a half width of 2 * 1.6 = 3.2, an x limit of |4.84 - 3.2| - 0.1 =
        // 1.54 and a y limit of |5.12 - 2| - 0.1 = 3.02.
        float halfWidthCamera = sizeCameraMap * screenWith / screenHeigh;
        float limitCameraX = Mathf.Abs(-halfWidthCamera + boudaryMapX) - 0.1f;
        float limitCameraY = Mathf.Abs(-sizeCameraMap + boudaryMapY) - 0.1f;


        if (cameraObject.transform.position.x > Mathf.Abs(limitCameraX))
            cameraObject.transform.position = new Vector3(Mathf.Abs(limitCameraX), cameraObject.transform.position.y, cameraObject.transform.position.z);
        if (cameraObject.transform.position.x < -limitCameraX)
            cameraObject.transform.position = new Vector3(-limitCameraX, cameraObject.transform.position.y, cameraObject.transform.position.z);


        if (cameraObject.transform.position.y > Mathf.Abs(limitCameraY))
            cameraObject.transform.position = new Vector3(cameraObject.transform.position.x, Mathf.Abs(limitCameraY), cameraObject.transform.position.z);
        if (cameraObject.transform.position.y < -limitCameraY)
            cameraObject.transform.position = new Vector3(cameraObject.transform.position.x, -limitCameraY, cameraObject.transform.position.z);

        // At (or within 0.0001 of) the maximum size the view is centred horizontally; the
        // tolerance absorbs float error after the size was set to the maximum.
        if (cameraObject.GetComponent<Camera>().orthographicSize >= (maxZoomSize - 0.0001f))
        {
            cameraObject.transform.position = new Vector3(0, cameraObject.transform.position.y, cameraObject.transform.position.z);
        }
    }
}

/*
 * On mouse release, places the flying attacker on the map edge in the quadrant diagonally opposite
 * the click. It then turns the attacker toward the click and activates it with that point as its
 * goal. Start fixes the map's half size and finds the zoom camera.
 */
using UnityEngine;

public class FlyCallFirst : FireCreackerCalledFirst
{
    private float mapBackgroundHeigh;
    protected override void Start()
    {
        mapBackgroundHeigh = 1024f;//background: 1024x 1024x;1m=200x;
        // Gives 5.12 units, the distance from the map centre to each spawn edge.
        mapBackgroundHeigh = mapBackgroundHeigh / 200;
        camera = Camera.main.gameObject.transform.FindChild("CameraZoomMove").GetComponent<Camera>();
    }
    protected override void Update()
    {
        base.Update();
    }
    protected override void CallFireCreack(Vector3 posMouse)
    {
        if (Input.GetMouseButtonUp(0))
        {
            Vector3 posFlightAppear = PosFlightAppear(posMouse);
            fireCreackObject.transform.position = posFlightAppear;

            // A minus 90 offset points the sprite's up axis at the click, which is the direction
            // Fly moves in.
            float v = Mathf.Atan2(posMouse.y - fireCreackObject.transform.position.y, posMouse.x - fireCreackObject.transform.position.x) * 180 / Mathf.PI;
            fireCreackObject.transform.rotation = Quaternion.Euler(0, 0, v - 90);
            fireCreackObject.GetComponent<Fly>().posWhenClickUp = posMouse;
            fireCreackObject.SetActive(true);
        }
    }
    /// <summary>
    /// Each branch flips the click's signs, and x &gt; y chooses a side edge over the top or
    /// bottom: a click at (2, 1) yields (-5.12, -r), with r between 0 and 5.12.
    /// </summary>
    Vector3 PosFlightAppear(Vector3 mousePosition)
    {
        Vector3 find;
        if (mousePosition.x > 0)
        {
            if (mousePosition.y > 0)
            {
                if (mousePosition.x > mousePosition.y)
                {
                    find = new Vector3(-mapBackgroundHeigh, -UnityEngine.Random.Range(0, mapBackgroundHeigh), 0);
                }
                else
                {
                    find = new Vector3(-UnityEngine.Random.Range(0, mapBackgroundHeigh), -mapBackgroundHeigh, 0);
                }
            }
            else
            {
                if (mousePosition.x > mousePosition.y)
                {
                    find = new Vector3(-mapBackgroundHeigh, UnityEngine.Random.Range(0, mapBackgroundHeigh), 0);
                }
                else
                {
                    find = new Vector3(-UnityEngine.Random.Range(0, mapBackgroundHeigh), mapBackgroundHeigh, 0);
                }
            }
        }
        else
        {
            if (mousePosition.y > 0)
            {
                if (mousePosition.x > mousePosition.y)
                {
                    find = new Vector3(mapBackgroundHeigh, -UnityEngine.Random.Range(0, mapBackgroundHeigh), 0);
                }
                else
                {
                    find = new Vector3(UnityEngine.Random.Range(0, mapBackgroundHeigh), -mapBackgroundHeigh, 0);
                }
            }
            else
            {
                if (mousePosition.x > mousePosition.y)
                {
                    find = new Vector3(mapBackgroundHeigh, UnityEngine.Random.Range(0, mapBackgroundHeigh), 0);
                }
                else
                {
                    find = new Vector3(UnityEngine.Random.Range(0, mapBackgroundHeigh), mapBackgroundHeigh, 0);
                }
            }
        }
        return find;
    }
}

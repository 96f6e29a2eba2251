/*
 * Lets the player drag a map-selection object sideways with the mouse. While the button is held,
 * the object follows the cursor every frame. After release, if it was left beyond posLeft or
 * posRight, it eases back toward that limit; inside the limits it stays where it is.
 */
using UnityEngine;

public class SwipeMap : MonoBehaviour
{

    [SerializeField]
    private float speed;
    [SerializeField]
    private GameObject selectMapObject;
    [SerializeField]
    private Transform posLeft;
    [SerializeField]
    private Transform posRight;
    /// <summary>
    /// World point of the previous drag sample, reset after each move so every frame adds only the
    /// motion since the last frame.
    /// </summary>
    private Vector3 positionMouseDown;

    // Use this for initialization
    void Start()
    {

    }

    void Update()
    {
        MoveFlowMouse();
        // No easing while dragging, so the user can pull the object past a limit.
        if (Input.GetMouseButton(0))
        {
            return;
        }
        if (selectMapObject.transform.position.x < posLeft.position.x)
        {
            MoveFlowPos(posLeft.position);
            if (DirectionSwipe() > 0)
            {
                MoveFlowMouse();
            }
        }
        else if (selectMapObject.transform.position.x > posRight.position.x)
        {
            MoveFlowPos(posRight.position);
            if (DirectionSwipe() < 0)
            {
                MoveFlowMouse();
            }
        }
    }

    void MoveFlowPos(Vector3 posTarget)
    {
        // Lerp by Time.deltaTime*speed closes a fraction of the remaining gap each frame: speed 5
        // at 60 fps closes about 8% per frame, slowing as it nears the target. All three axes move
        // toward the target.
        Vector3 tm = Vector3.Lerp(selectMapObject.transform.position, posTarget, Time.deltaTime * speed);
        selectMapObject.transform.position = tm;
    }

    float DirectionSwipe()
    {
        float direction = 0;
        //получить позицию x когда мы кликаем
        if (Input.GetMouseButtonDown(0))
        {
            positionMouseDown = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
        if (Input.GetMouseButton(0))
        {
            direction = (Camera.main.ScreenToWorldPoint(Input.mousePosition) - positionMouseDown).x;
            return direction;
        }
        return direction;
    }

    void MoveFlowMouse()
    {
        //получить позицию x когда мы кликаем
        if (Input.GetMouseButtonDown(0))
        {
            positionMouseDown = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
        if (Input.GetMouseButton(0))
        {
            //вычисляем какой путь мы прошли во время кликание и через координату мыши, отнимаем координату скрыла потом добавляем к координате скрыла результат
            Vector3 t =
                Camera.main.ScreenToWorldPoint(Input.mousePosition) - positionMouseDown;
            Vector3 tm = selectMapObject.transform.position + t;
            // Vertical mouse motion is dropped, and y is pinned to 0.
            tm.y = 0;
            selectMapObject.transform.position = tm;
            //сбрасываем координату позицию к текущей позиции
            positionMouseDown = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
    }
}

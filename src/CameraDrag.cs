/*
 * Lets the player pan the main camera vertically by dragging and tap 2D level buttons in the
 * world, checked each frame in LateUpdate. A press and release that stay within 20 pixels on both
 * axes count as a tap and go to the LevelButton hit under the pointer. Otherwise a held press away
 * from any button sets target, and the camera eases toward it every frame.
 */
using UnityEngine;

public class CameraDrag : MonoBehaviour
{
    Vector3 ResetCamera;
    Vector3 Origin;
    Vector3 Diference;
    bool Drag = false;

    public Vector3 maxPoint;
    public Vector3 minPoint;
    Vector3 cameraSize;

    Vector3 inpuMousePos;

    public LayerMask buttonLayer;

    public Vector3 target;

    private void Awake()
    {
        // Visible world size of the orthographic camera: orthographicSize 5 on a 16:9 screen gives
        // 10 high by about 17.8 wide; only the height is used for clamping.
        float screenHeight = 2.0f * Camera.main.orthographicSize;
        float screenWidth = screenHeight * Camera.main.aspect;

        cameraSize = new Vector3(screenWidth, screenHeight, 0);

        ResetCamera = Camera.main.transform.position;
        target = Camera.main.transform.position;
    }
    void Start()
    {

    }

    void LateUpdate()
    {
        if (Time.timeScale == 0)
        {
            return;
        }

        if (Input.touchCount > 0)
        {
            if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
            {
                return;
            }
        }
        if (Input.GetMouseButtonDown(0))
        {
            inpuMousePos = Input.mousePosition;
        }

        if (Input.GetMouseButtonUp(0))
        {
            Vector3 mouseUp = Input.mousePosition;
            if (Mathf.Abs(mouseUp.x - inpuMousePos.x) < 20 && Mathf.Abs(mouseUp.y - inpuMousePos.y) < 20)
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit2D hit2D = Physics2D.GetRayIntersection(ray, Mathf.Infinity, buttonLayer);
                if (hit2D.transform != null)
                {
                    LevelButton levelButton = hit2D.transform.gameObject.GetComponent<LevelButton>();
                    levelButton.OnClick();
                    return;
                }
            }
        }

        if (Input.GetMouseButton(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit2D = Physics2D.GetRayIntersection(ray, Mathf.Infinity, buttonLayer);
            if (hit2D.transform != null)
            {
                return;
            }
            // target = Origin - Diference keeps the world point first pressed under the pointer as
            // the camera moves.
            Diference = Camera.main.ScreenToWorldPoint(Input.mousePosition) - Camera.main.transform.position;

            if (Drag == false)
            {
                Drag = true;
                Origin = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }
        }
        else
        {
            Drag = false;
        }

        if (Drag)
        {
            target = Origin - Diference;
            // x is pinned to 0 and z to -10; y is clamped so the view's half-height stays inside
            // minPoint.y..maxPoint.y, e.g. height 10 with 0 and 50 gives 5 to 45.
            target = new Vector3(0, Mathf.Clamp(target.y, minPoint.y + cameraSize.y / 2, maxPoint.y - cameraSize.y / 2), -10);
        }

        // Moves 10% of the remaining distance each frame, so the easing speed depends on frame
        // rate.
        Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, target, 0.1f);

        if (Input.GetMouseButton(1))
        {
            Camera.main.transform.position = ResetCamera;
        }
    }
}

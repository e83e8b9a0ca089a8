using UnityEngine;

public class TestCameraDrag : MonoBehaviour
{
    private Vector3 hit_position = Vector3.zero;
    private Vector3 current_position = Vector3.zero;
    private Vector3 camera_position = Vector3.zero;

    private Vector3 lastPosition = Vector3.zero;

    float z;
    bool swipe;

    public float dragSpeed;
    public float initSmooth;
    float smoothInertia;

    void Start()
    {
        smoothInertia = initSmooth;
    }

    void Update()
    {
        // Drag offsets are measured from this press point and camera position, not frame to frame.
        if (Input.GetMouseButtonDown(0))
        {
            hit_position = Input.mousePosition;
            camera_position = transform.position;
        }
        if (Input.GetMouseButton(0))
        {
            current_position = Input.mousePosition;
            LeftMouseDrag();
        }

        if (Input.GetMouseButtonUp(0))
        {
            smoothInertia = initSmooth;

            lastPosition = Input.mousePosition;
            Debug.Log("Hit " + Vector3.Distance(hit_position, lastPosition));

            Debug.Log(Vector3.Distance(lastPosition, current_position));
            // More than 50 pixels between the release point and the last held frame counts as a
            // flick.
            if (Vector3.Distance(lastPosition, current_position) > 50)
            {
                swipe = true;
            }
            else
            {
                swipe = false;
            }
        }

        // The flick slows as SmoothTimer runs smoothInertia down and stops at 0, or sooner when a
        // later release under 50 pixels clears swipe. It moves every frame, even during a new drag.
        if (swipe)
        {
            Swipe();
            SmoothTimer();
        }
    }


    void LeftMouseDrag()
    { // "The z position is in world units from the camera." The y axis is used as height.
        current_position.z = hit_position.z = camera_position.y;

        // Direction of movement, inverted so that the world appears to move with the mouse.
        Vector3 distance_traveled = Camera.main.ScreenToWorldPoint(current_position) - Camera.main.ScreenToWorldPoint(hit_position);
        distance_traveled *= -1f;

        Vector3 mousePos = camera_position + distance_traveled;

        // Move camera
        transform.position = mousePos;

    }

    void Swipe()
    {
        // Viewport units keep the flick independent of screen size. 100 pixels on a
        // 1000-pixel-wide screen gives 0.1.
        var getDrag = Camera.main.ScreenToViewportPoint(lastPosition - current_position);

        Vector3 move = new Vector3(getDrag.x * dragSpeed, getDrag.y * dragSpeed, 0);

        transform.Translate(move * -1 * smoothInertia, Space.World);
    }

    void SmoothTimer()
    {
        smoothInertia -= Time.deltaTime;
        if (smoothInertia < 0)
        {
            swipe = false;
            smoothInertia = 0;
        }
    }
}

/*
 * Pans and zooms an orthographic camera from touch or mouse input, clamping its position and
 * orthographicSize to configured ranges. Update checks the 8 and 9 keys first. It then ignores all
 * other input while the tk2d UI manager reports a pressed or hit UI item, and otherwise routes to
 * HandleTouch or HandleMouse. Both handlers share lastPanPosition as the previous screen point.
 * Touch handling also keeps wasZoomingLastFrame and lastZoomPositions between frames, so a pinch
 * is measured from one frame to the next.
 */
using UnityEngine;

public class CameraDrag : MonoBehaviour
{

    public float PanSpeed = 20f;
    private static readonly float ZoomSpeedMouse = 0.5f;
    public float ZoomSpeedTouch = 2f;
    public float[] BoundsX = new float[] { -100f, 100f };
    public float[] BoundsZ = new float[] { -100f, 100f };
    /// <summary>
    /// Minimum and maximum orthographicSize; a larger size shows more of the scene.
    /// </summary>
    public float[] ZoomBounds = new float[] { 400f, 925f };

    private Camera cam;

    private Vector3 lastPanPosition;
    private int panFingerId;

    private bool wasZoomingLastFrame;
    private Vector2[] lastZoomPositions;

    void Awake()
    {
        cam = GetComponent<Camera>();
    }
    void Update()
    {
        if (Input.GetKey(KeyCode.Alpha9))
        {
            ZoomCamera(-1f, ZoomSpeedTouch);
        }

        if (Input.GetKey(KeyCode.Alpha8))
        {
            ZoomCamera(1f, ZoomSpeedTouch);
        }

        if (tk2dUIManager.Instance.pressedUIItem != null || tk2dUIManager.Instance.hitUIItem != null)
        {
            return;
        }

        // Handle mobile
        if (Input.touchSupported && Application.platform != RuntimePlatform.WebGLPlayer)
        {
            HandleTouch();
        }
        // Handle desktop
        else
        {
            HandleMouse();
        }
    }

    void HandleTouch()
    {
        int touchCount = Input.touchCount;
        switch (touchCount)
        {
            // Single touch
            case 1:
                var t = Input.GetTouch(0);
                // When a pinch ends, the remaining finger sets a new anchor instead of panning, so
                // the camera doesn't jump by the distance that finger moved during the pinch.
                if (t.phase == TouchPhase.Began || wasZoomingLastFrame)
                {
                    lastPanPosition = t.position;
                    panFingerId = t.fingerId;
                }
                else if (t.fingerId == panFingerId && t.phase == TouchPhase.Moved)
                {
                    PanCamera(t.position);
                }
                wasZoomingLastFrame = false;
                break;

            // Zooming
            case 2:
                Vector2[] newPositions = new Vector2[2] { Input.GetTouch(0).position, Input.GetTouch(1).position };
                if (!wasZoomingLastFrame)
                {
                    lastZoomPositions = newPositions;
                    wasZoomingLastFrame = true;
                }
                else {
                    var newDistance = Vector2.Distance(newPositions[0], newPositions[1]);
                    var oldDistance = Vector2.Distance(lastZoomPositions[0], lastZoomPositions[1]);
                    // Fingers spreading apart give a positive offset, which shrinks
                    // orthographicSize and zooms in. For example, a distance going from 300 to 310
                    // with speed 2 lowers the size by 20.
                    var offset = newDistance - oldDistance;

                    ZoomCamera(offset, ZoomSpeedTouch);
                    lastZoomPositions = newPositions;
                }
                break;

            default:
                wasZoomingLastFrame = false;
                break;
        }
    }

    void HandleMouse()
    {
        // On Mouse Down Get First Mouse Position.
        if (Input.GetMouseButtonDown(0))
        {
            lastPanPosition = Input.mousePosition;
        }
        // On Button Hold
        else if (Input.GetMouseButton(0))
        {
            PanCamera(Input.mousePosition);
        }

        var offset = Input.GetAxis("Mouse ScrollWheel");
        ZoomCamera(offset, ZoomSpeedMouse);
    }

    void PanCamera(Vector3 newPanPosition)
    {
        // Determine how much to move the camera
        Vector3 offset = cam.ScreenToViewportPoint(lastPanPosition - newPanPosition);
        // The screen delta is converted to viewport units (0 to 1 across the screen), so a
        // full-width drag moves the camera PanSpeed world units. The camera moves against the
        // drag, so the scene follows the pointer.
        Vector3 move = new Vector3(offset.x * PanSpeed, offset.y * PanSpeed, 0);

        // Perform the movement
        transform.Translate(move, Space.World);

        // Ensure the camera remains within bounds.
        Vector3 pos = transform.position;
        pos.x = Mathf.Clamp(transform.position.x, BoundsX[0], BoundsX[1]);
        // The vertical axis is clamped with BoundsZ.
        pos.y = Mathf.Clamp(transform.position.y, BoundsZ[0], BoundsZ[1]);
        transform.position = pos;

        // Cache the position
        lastPanPosition = newPanPosition;
    }

    void ZoomCamera(float offset, float speed)
    {
        // Returns early when there is no scroll or pinch change, which matters because the mouse
        // path calls this every frame.
        if (offset == 0)
        {
            return;
        }

        cam.orthographicSize = Mathf.Clamp(cam.orthographicSize - (offset * speed), ZoomBounds[0], ZoomBounds[1]);
    }

}

/*
 * Camera rig for a construction view. Before StartGame, mouse drags in the editor or touch drags
 * elsewhere turn the "Player" shaft about z and slide the "box" along z. Scrolling or pinching
 * zooms the child camera. Drag input becomes a world-space delta per frame in delta_pos, which the
 * tail of Update applies with clamping. Input is ignored while the constructor GUI's click_tester
 * reports down. After StartGame, the box eases to a fixed play position and the camera eases out.
 */
using UnityEngine;
using System.Collections;

public class music_box_cam : MonoBehaviour
{
    /// <summary>
    /// max_zoom is the lowest allowed local z of the camera and min_zoom the highest; see the clamp
    /// near the end of Update.
    /// </summary>
    public float max_zoom;
    public float min_zoom;
    public float zoom_speed = 1;
    Vector3 zoom_vector;
    float first_dist;

    /// <summary>
    /// Limit on the box's z on either side of 0; after StartGame its negative is also the camera's
    /// target local z.
    /// </summary>
    public float max_pos;
    public float move_speed = 1;
    Vector3 move_vector;
    public float rot_speed;
    public float return_speed = 1;
    Vector3 shaft_angle;
    Transform cam_trs;
    Camera cam;
    Transform shaft;
    Transform box;
    Vector3 delta_pos;
    Vector3 pos_in_world;
    Vector3 old_mouse_pos;
    /// <summary>
    /// World position the box eases to after StartGame.
    /// </summary>
    Vector3 play_pos = new Vector3(6.5F, -5.6F, 0);
    bool start_game;
    public Transform test;
    GameObject constructor_gui;
    void Awake()
    {
        constructor_gui = GameObject.FindGameObjectWithTag("constructor");
        cam_trs = transform.Find("camera");
        zoom_vector = cam_trs.localPosition;
        cam = cam_trs.GetComponent<Camera>();
        move_vector = transform.position;
        shaft = GameObject.FindGameObjectWithTag("Player").transform;
        box = GameObject.FindGameObjectWithTag("box").transform;
        shaft_angle = shaft.localEulerAngles;
    }
    /// <summary>
    /// Only zeroes the stored angle; the next pre-game Update writes it to the shaft.
    /// </summary>
    void ReturnToStart()
    {
        shaft_angle.z = 0;
    }
    IEnumerator ReturnHelper()
    {
        while(shaft_angle.z != 0)
        {
            yield return new WaitForSeconds(Time.deltaTime);
            Mathf.Lerp(shaft_angle.z, 0, return_speed*Time.deltaTime);
        }
        
    }
    void StartGame()
    {
        start_game = true;
    }
    void Update()
    {
        if (!start_game)
        {
            if (Application.isEditor)
            {
                if (!constructor_gui.GetComponent<click_tester>().down)
                { 
                    // Depth 10 projects the pointer onto a plane 10 units in front of the camera,
                    // so deltas are in world units at that depth.
                    pos_in_world = cam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10));
                    test.position = pos_in_world;
                    // A press records the anchor, each held frame yields the motion since the last
                    // frame, and release zeroes the delta so the shaft and box stop.
                    if (Input.GetMouseButtonDown(0))
                    {
                        old_mouse_pos = pos_in_world;
                    }
                    if (Input.GetMouseButton(0))
                    {
                        delta_pos = pos_in_world - old_mouse_pos;
                        old_mouse_pos = pos_in_world;
                    }
                    if (Input.GetMouseButtonUp(0))
                    {
                        delta_pos = Vector2.zero;
                    }
                    if (Input.mouseScrollDelta != Vector2.zero)
                    {
                        // Scrolling shifts the camera's local z by the scroll amount before the
                        // clamp below.
                        zoom_vector.z += Input.mouseScrollDelta.y;
                    }
                }
            }
            else
            {
                if (!constructor_gui.GetComponent<click_tester>().down)
                { 
                    if (Input.touchCount == 1)
                    {
                         pos_in_world = cam.ScreenToWorldPoint(new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 10));
                        if (Input.GetTouch(0).phase == TouchPhase.Began)
                        {
                            old_mouse_pos = pos_in_world;
                        }
                        if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary)
                        {
                            delta_pos = pos_in_world - old_mouse_pos;
                            old_mouse_pos = pos_in_world;
                            test.position = pos_in_world;
                        }
                        if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
                        {
                            delta_pos = Vector2.zero;
                        }
                    }
                    if (Input.touchCount == 2)
                    {
                        // Compares the finger spread with last frame's. Closing lowers z and
                        // spreading raises it, by zoom_speed per second. first_dist starts at 0,
                        // so the first two-finger frame counts as spreading.
                        if (first_dist > Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position))
                        {
                            zoom_vector.z -= Time.deltaTime * zoom_speed;
                        }
                        if (first_dist < Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position))
                        {
                            zoom_vector.z += Time.deltaTime * zoom_speed;
                        }
                        first_dist = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
                        // A pinch never rotates or slides the box.
                        delta_pos = Vector2.zero;
                        // When one of two fingers lifts, the anchor moves to the other finger, so
                        // the following one-finger drag starts from it without a jump.
                        if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
                        {
                            pos_in_world = cam.ScreenToWorldPoint(new Vector3(Input.GetTouch(1).position.x, Input.GetTouch(1).position.y, 10));
                            old_mouse_pos = pos_in_world;
                        }
                        if (Input.GetTouch(1).phase == TouchPhase.Ended || Input.GetTouch(1).phase == TouchPhase.Canceled)
                        {
                            pos_in_world = cam.ScreenToWorldPoint(new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 10));
                            old_mouse_pos = pos_in_world;
                        }
                    }
                }
            }
            // Vertical drag turns the shaft: with rot_speed 10, a 0.2-unit drag lowers the angle
            // by 2 degrees.
            shaft_angle.z -= delta_pos.y * rot_speed;
            shaft.rotation = Quaternion.Euler(shaft_angle);

            // Only the drag's z component moves the box; x and y are pinned to 0 and z is clamped
            // to ±max_pos.
            move_vector.z += delta_pos.z;
            move_vector.x = 0;
            move_vector.y = 0;
            if (move_vector.z > max_pos)
            {
                move_vector.z = max_pos;
            }
            if (move_vector.z < -max_pos)
            {
                move_vector.z = -max_pos;
            }
            // A factor of move_speed times deltaTime eases the box toward the target instead of
            // snapping it.
            box.position = Vector3.Lerp(box.position, move_vector, move_speed * Time.deltaTime);

            if (zoom_vector.z > min_zoom)
            {
                zoom_vector.z = min_zoom;
            }
            if (zoom_vector.z < max_zoom)
            {
                zoom_vector.z = max_zoom;
            }
            cam_trs.localPosition = zoom_vector;
        }
        else
        {
            // After StartGame, input is no longer read; the box and camera only ease toward fixed
            // positions.
            box.position = Vector3.Lerp(box.position, play_pos, move_speed * Time.deltaTime);
            zoom_vector.z = -max_pos;
            cam_trs.localPosition = Vector3.Lerp(cam_trs.localPosition, zoom_vector, move_speed * Time.deltaTime);

        }
         
    }
}

/*
 * Orbit rig that follows a target and turns and zooms its child camera. Each frame the rig moves
 * to the target, drag changes angle, and scroll or pinch changes dist. A short raycast along the
 * camera's motion lifts the pitch when it heads into an upward-facing surface. Angle and distance
 * are then clamped and applied. Input counts only while can is set and the constructor GUI's
 * click_tester is not down. When the target is gone, the "Player"-tagged object is taken again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class orbit_camera : MonoBehaviour {

    public Transform target;                                                               // обьект вокруг которого орбитим прекрасными очами
    Transform cam;                                                                         // положение камеры
    float cursor_value;                                                                    // помогатор
    /// <summary>
    /// Lerp clamps its factor to 0..1, so this value and StartGame's 1 both put the rig on the
    /// target every frame.
    /// </summary>
    public float speed= 20;

    /// <summary>
    /// Cleared while the raycast hits an upward-facing surface, which stops mouse drag from
    /// changing pitch.
    /// </summary>
    bool can_down = true;

    public float min_dist = 3;
    public Vector3 dist;                                                                   // растояние до обьекта
    public float max_dist=20;

    public float max_angle=80;
    public float min_angle=-40;
    public Vector3 angle;                                                                  // угол к обьекту

    public float speed_rot;                                                                // скорость вращения камерой
    public float zoom_speed =1;
    public bool can = true;

    float first_dist = 0;

    GameObject constructor_gui;
    Vector3 move_dir;
    Vector3 cur_pos;
    Vector3 prev_pos;
    int fingers_num;

    RaycastHit hit;

    int cur_ball;
    /// <summary>
    /// Filled by StartGame with every "Player"-tagged object; GetNextBall cycles through it.
    /// </summary>
    GameObject[] all_balls;
    Vector3 last_pos;
    void Awake()
    {
        constructor_gui = GameObject.FindGameObjectWithTag("constructor");
        target = GameObject.FindGameObjectWithTag("Player").transform;
        cam = transform.Find("camera");
    }
    /// <summary>
    /// Switches the followed transform; last_pos keeps where it was at the switch.
    /// </summary>
    void NewTarget(Transform t)
    {
        last_pos = t.position;
        target = t;
    }
    void StartGame()
    {
        speed = 1F;
        all_balls = GameObject.FindGameObjectsWithTag("Player");
        target = all_balls[0].transform;
    }
    void Update ()
    { 
        if (target != null)
        {
            transform.position = Vector3.Lerp(transform.position, target.transform.position, speed);

            // Camera velocity since last frame, used as the ray direction below; on the first
            // frame it is measured from the origin, as prev_pos starts at zero.
            move_dir = (cam.position - prev_pos) / Time.deltaTime;
            prev_pos = cam.position;

            
            if (Application.isEditor)
            {
                if (can && !constructor_gui.GetComponent<click_tester>().down)
                {
                    if (Input.GetMouseButton(1))
                    {
                        cursor_value = Input.GetAxis("Mouse Y") * speed_rot;
                        if (can_down)
                        {
                            angle.x += cursor_value;
                        }

                        angle.y += Input.GetAxis("Mouse X") * speed_rot;
                    }
                    // Scrolling moves the camera along the rig's local z, opposite to the scroll
                    // direction.
                    dist.z -= Input.mouseScrollDelta.y;
                }
            }
            else
            {
                if (can && !constructor_gui.GetComponent<click_tester>().down)
                {
                    if (Input.touchCount == 1)
                    {
                        // Touch delta is in pixels and is scaled by half of speed_rot; this path
                        // ignores can_down.
                        angle.x += Input.GetTouch(0).deltaPosition.y * speed_rot / 2;
                        angle.y += Input.GetTouch(0).deltaPosition.x * speed_rot / 2;
                    }
                    if (Input.touchCount == 2)
                    {
                        // Pinching in raises dist.z and spreading lowers it. first_dist starts at
                        // 0, so the first two-finger frame counts as spreading.
                        if (first_dist > Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position))
                        {
                            dist.z += Time.deltaTime * zoom_speed;
                        }
                        if (first_dist < Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position))
                        {
                            dist.z -= Time.deltaTime * zoom_speed;
                        }

                        first_dist = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
                    }
                }
            }
            // Looks 3 units ahead along the camera's motion. A hit whose normal has y above 0.1
            // lowers the pitch by one degree a frame. Any other outcome re-enables mouse pitch.
            if (Physics.Raycast(cam.position, move_dir.normalized, out hit, 3))
            {
                if (hit.normal.y > 0.1f)
                {
                    angle.x -= 1;
                    can_down = false;
                }
                else
                {
                    can_down = true;
                }
            }
            else
            {
                can_down = true;
            }
            if (angle.x > max_angle)
            {
                angle.x = max_angle;
            }
            if (angle.x < min_angle)
            {
                angle.x = min_angle;
            }
            transform.eulerAngles = angle;

            if (dist.z > max_dist)
            {
                dist.z = max_dist;
            }
            if (dist.z < min_dist)
            {
                dist.z = min_dist;
            }
            // dist is the camera's offset in rig space, so its z is the orbit distance along the
            // rig's rotated forward axis.
            cam.localPosition = dist;
        }
        else
        {
            FindNewTarget();
        }
    }
    /// <summary>
    /// Takes the root again, as Awake does, once the block the camera was centred on is gone.
    /// </summary>
    void FindNewTarget()
    {
        target = GameObject.FindGameObjectWithTag("Player").transform;
    }
    /// <summary>
    /// Advances through all_balls and wraps to the first; all_balls must have been filled by
    /// StartGame.
    /// </summary>
    void GetNextBall()
    {
        cur_ball++;
        if(cur_ball == all_balls.Length)
        {
            cur_ball = 0;
        }
        target = all_balls[cur_ball].transform;
    }

    /// <summary>
    /// Counts true and false calls in fingers_num, kept within -2..2 by resetting to ±1. Any false
    /// call disables orbiting. A true call enables it only when the count returns to 0. For
    /// example, false, false, true, true gives -1, -2, -1, 0, so the fourth call enables it.
    /// </summary>
    public void can_orbit(bool c)
    {
        if (c)
        {
            fingers_num++;
        }
        else
        {
            fingers_num--;
        }
        if(fingers_num > 2)
        {
            fingers_num = 1;
        }
        if (fingers_num < -2)
        {
            fingers_num = -1;
        }

        if (c && fingers_num == 0)
        {
            can = true;
        }
        if (!c)
        {
            can = false;
        }
    }
}

/*
 * Drives the rigidbody of the child "shtock" through a looping list of keyed z angles once a
 * NewParent message arrives. RenewArray copies the keys, can append a return key, then sets start.
 * Update counts time per key. When a key's time is reached, it snaps the body to that angle and
 * advances, wrapping to the first key. Between snaps it eases the body toward the current key's
 * angle.
 */
using UnityEngine;
using System.Collections.Generic;
[System.Serializable]
public class MovedKey
{
    public int direction;
    public float value;
    /// <summary>
    /// Seconds spent on this key; Update uses it as the segment length and divides by it.
    /// </summary>
    public float time;
}
public class moved_obj : MonoBehaviour
{
    internal enum TangentMode
    {
        Editable = 0,
        Smooth = 1,
        Linear = 2,
        Stepped = 3
    }
    public bool rotation;
    Animation anim;
    public float max_value;
    float old_time;
    float old_value;
    Quaternion rot;
    float speed;
    float timer;
    bool start;
    public List<MovedKey> keys = new List<MovedKey>(0);
    int cur_point;
    Rigidbody body;
    TangentMode mode = TangentMode.Linear;
    Quaternion rot_q;
    Vector3 start_euler; 
    float move_value;
    void Awake()
    {
        body = transform.Find("shtock").GetComponent<Rigidbody>();
       
    }
    void Update()
    {
        if (start)
        {
            timer += Time.deltaTime;      
            // keys must be non-empty once start is set, or this index fails.
            if (timer >= keys[cur_point].time)
            {
                start_euler.z = keys[cur_point].value;
                rot_q = Quaternion.Euler(start_euler);
                body.MoveRotation(rot_q);
                cur_point++;
                if (cur_point == keys.Count)
                {
                    cur_point = 0;
                }
                timer = 0;
                move_value = body.rotation.eulerAngles.z - keys[cur_point].value;
                print(move_value);
            }
      
            // Per-frame step of the tracked angle: move_value 30 over a 2 s key at deltaTime 0.02
            // adds 0.3 degrees.
            speed = (move_value / keys[cur_point].time) *Time.deltaTime;
            start_euler.z += speed;
            // A key time of 0 gives an infinite or NaN step; NaN and any upward overshoot are
            // reset to the key value.
            if (start_euler.z >=  keys[cur_point].value || float.IsNaN(start_euler.z))
            {
                start_euler.z =  keys[cur_point].value;
            }

            print(start_euler);
            // The Lerp factor is deltaTime over the key time, so longer key times move slower per
            // frame.
            rot_q = Quaternion.Lerp(body.rotation , Quaternion.Euler(0,0,keys[cur_point].value) , Time.deltaTime / keys[cur_point].time);
            body.MoveRotation(rot_q);
        }
    }

    void NewParent()
    {
        start_euler = body.rotation.eulerAngles;
        print(start_euler);
        RenewArray();
    }
    void RenewArray()
    {
        List<MovedKey> buf_keys = new List<MovedKey>();
        
        MovedKey key = new MovedKey();
        key.time = 0;
        if(rotation)
        {
            key.value = 0;
        }
        else
        {
            key.value = transform.localPosition.z;
        }
        
        for (int i = 0; i < keys.Count; ++i)
        {
            buf_keys.Add(keys[i]);
        }
        // keys needs at least one entry here. If the last value is nonzero, a key is appended back
        // to 0 (rotation) or to the current local z. It is timed at the sum of all key times plus
        // 5 s.
        if(keys[keys.Count-1].value != 0)
        {
            key = new MovedKey();
            float timer_buf = 0;
            for (int i = 0; i < keys.Count; i++)
            {
                timer_buf += keys[i].time;
            }
            key.time = timer_buf + 5;
            if (rotation)
            {
                key.value = 0;
            }
            else
            {
                key.value = transform.localPosition.z;
            }
            buf_keys.Add(key);
        }
        keys = buf_keys;
        move_value = body.rotation.eulerAngles.z - keys[0].value;
        print(move_value);
        start = true;
    }
}

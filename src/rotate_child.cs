/*
 * Each frame, sets the selected local Euler axes to a fraction (percent) of the "Player" object's
 * local z angle. Axes not selected keep their Awake values.
 */
using UnityEngine;

public class rotate_child : MonoBehaviour {

    public bool x;
    public bool y;
    public bool z;
    public float percent;

    Transform root_obj;
    
    float z_root_angle;
    Vector3 euler;
    // Use this for initialization
    void Awake ()
    {
        root_obj = GameObject.FindGameObjectWithTag("Player").transform;
        euler = transform.localEulerAngles;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Euler angles read back in 0..360, so a root at -10 degrees reads as 350; with percent
        // 0.5 that gives 175.
        z_root_angle = root_obj.localEulerAngles.z;
        if (x)
        {
            euler.x = z_root_angle * percent;
        }
        if(y)
        {
            euler.y = z_root_angle * percent;
        }
        if (z)
        {
            euler.z = z_root_angle * percent;
        }
        transform.localRotation = Quaternion.Euler(euler);
        
     
    }
}

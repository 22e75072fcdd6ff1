using UnityEngine;

public class tests : MonoBehaviour {

    Rigidbody body;
    public GameObject cen;
    Quaternion rot;
    float a;
    ConfigurableJoint joint;
    void Start ()
    {
        body = GetComponent<Rigidbody>();
        // centerOfMass is local to the body, so cen's world position is brought into its space.
        body.centerOfMass = transform.InverseTransformPoint(cen.transform.position);
        joint = GetComponent<ConfigurableJoint>();
    }
	
	// Update is called once per frame
	void Update ()
    {
        print(transform.eulerAngles);
        print(transform.localEulerAngles);
    }
}

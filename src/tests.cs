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
        // Assigns a world position, but centerOfMass is read as local to the body.
        body.centerOfMass = cen.transform.position;
        joint = GetComponent<ConfigurableJoint>();
    }
	
	// Update is called once per frame
	void Update ()
    {
        print(transform.eulerAngles);
        print(transform.localEulerAngles);
    }
}

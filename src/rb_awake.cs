/*
 * On NewParent, sets the joint's connected anchor to the object's current local position and hands
 * the rigidbody to physics by clearing isKinematic.
 */
using UnityEngine;

public class rb_awake : MonoBehaviour {

    Rigidbody body;
    ConfigurableJoint joint;
    Vector3 start_pos;
    Quaternion start_rot;

    void Awake() {

        start_pos = transform.localPosition;
        start_rot = transform.localRotation;

        body = GetComponent<Rigidbody>();
        joint = GetComponent<ConfigurableJoint>();
    }
    void NewParent()
    {
        joint.connectedAnchor = transform.localPosition;
        body.isKinematic = false;   
    }
}

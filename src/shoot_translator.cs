/*
 * Shoot sends ShootEm to this object and all its children; objects without a handler are skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class shoot_translator : MonoBehaviour {

    public void Shoot()
    {
        gameObject.BroadcastMessage("ShootEm", SendMessageOptions.DontRequireReceiver);
    }
 
    // Use this for initialization
    void Start () {
		
	}
}

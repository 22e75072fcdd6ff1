using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
//просто узел а котором ждет в бездействии и отправляет на удаление не существующего юнита)
public class helper : MonoBehaviour {

    GameObject cam; 
	// Use this for initialization
	void Awake ()
    {
        cam = GameObject.FindGameObjectWithTag("MainCamera");
	}
	
    public void ToDestroy()
    {
        // Only forwards to the main camera; with no "destr" receiver the call is silently dropped.
        cam.SendMessage("destr", SendMessageOptions.DontRequireReceiver);
    }
}

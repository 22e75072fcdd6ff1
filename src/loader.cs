using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;


public class loader : MonoBehaviour {

    // Use this for initialization
    public int scene=1;
    void Awake()
    {
         StartCoroutine("LoadScene");
    }
    IEnumerator LoadScene()
    {
        // Half-second delay before switching, so this scene is shown briefly first.
        yield return new WaitForSeconds(0.5F);
        SceneManager.LoadScene(scene);
    }
    // Update is called once per frame
    void Update ()
    {
	
	}
}

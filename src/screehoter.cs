using UnityEngine;

public class screehoter : MonoBehaviour {

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update()
    {
        // Q saves a screenshot at three times screen resolution; the random number can repeat and
        // overwrite an earlier file.
        if (Input.GetKeyDown(KeyCode.Q))
            Application.CaptureScreenshot("screen" + Random.Range(1, 999) + ".png" , 3);
    }
}

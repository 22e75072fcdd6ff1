/*
 * Button part that holds a file name. It asks the camera object to load or remove that file, or,
 * for user_mechs, asks the firebase object to load the entry named by the child "name" Text.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class load_button : MonoBehaviour
{
    Transform button_parent;
    public string target_file;
    GameObject cam;
    public bool user_mechs;
    GameObject firebase_manager;
    /// <summary>
    /// Stores the name that SendRemove and the camera branch of SendLoad pass on.
    /// </summary>
    void TakeTarget(string s)
    {
        print(s);
        target_file = s;
    }
    public void SendRemove()
    {
        cam.SendMessage("Remove", target_file, SendMessageOptions.DontRequireReceiver);
        // The button removes itself right after the remove request.
        Destroy(this.gameObject);
    }
    public void SendLoad()
    {
        if(!user_mechs)
        {
            cam.SendMessage("Loading", target_file, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            firebase_manager.SendMessage("LoadApparat", transform.Find("name").GetComponent<Text>().text, SendMessageOptions.DontRequireReceiver);
        }
    }
}

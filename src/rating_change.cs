/*
 * Sends RatingPluse or RatingMinus, chosen by rating_pluse, to the "firebase"-tagged object,
 * passing the text of the sibling "name" Text.
 */
using UnityEngine;
using UnityEngine.UI;
public class rating_change : MonoBehaviour {

    GameObject firebase_manager;
    public bool rating_pluse;
    void Awake()
    {
        firebase_manager = GameObject.FindGameObjectWithTag("firebase");
    }
    public void Rating()
    {
        if(rating_pluse)
        {
            firebase_manager.SendMessage("RatingPluse", transform.parent.Find("name").GetComponent<Text>().text, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            firebase_manager.SendMessage("RatingMinus", transform.parent.Find("name").GetComponent<Text>().text, SendMessageOptions.DontRequireReceiver);
        }
    }
}

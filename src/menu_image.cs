/*
 * Data holder for a menu item: cost, bought flag, ids, category, sprite and preview object.
 */
using UnityEngine;
using UnityEngine.UI;

public class menu_image : MonoBehaviour {

    public int cost;
    public bool bayed;
    public string index;
    public int category_index;
    public Sprite img;
    public GameObject prewiev;
    public string device_id;
    public int my_id;
}

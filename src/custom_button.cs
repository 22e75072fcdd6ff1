using UnityEngine;

/// <summary>
/// Marks a play control; constructor.Create finds these under the controls panel after an erase.
/// </summary>
public class custom_button : MonoBehaviour {
}

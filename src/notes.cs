/*
 * Each frame, draws every child LineRenderer from a music_note's world position to a point taken
 * from the line's parent RectTransform. Lines and notes under the "note" object are paired by
 * index, so there must be at least as many lines as notes.
 */
using UnityEngine;
public class notes : MonoBehaviour {

    LineRenderer[] lines;
    music_note[] notes_trs;
    RectTransform[] helps_notes;
    void Awake()
    {
        lines = GetComponentsInChildren<LineRenderer>();
        notes_trs = GameObject.FindGameObjectWithTag("note").GetComponentsInChildren<music_note>();
        helps_notes = new RectTransform[notes_trs.Length];
        for (int i = 0; i < helps_notes.Length; i++)
        {
            helps_notes[i] = lines[i].transform.parent.GetComponent<RectTransform>();
        }
    }

    void Update()
    {
        for (int i = 0; i < helps_notes.Length; ++i )
        {
            lines[i].SetPosition(0, notes_trs[i].transform.position);
            // anchoredPosition is read as a screen point with z 0, so the world point lies at the
            // camera's depth; it is then moved 1 unit left.
            Vector3 world_position = Camera.main.ScreenToWorldPoint(helps_notes[i].anchoredPosition);
            world_position.x -= 1;
            lines[i].SetPosition(1, world_position);
        }
    }
}

/*
 * Destroys its GameObject timer seconds after Awake starts a coroutine. Without molnia, the
 * collider found on it or its children is removed first and the object lasts one more second; with
 * molnia, dust spawns 1.5 units up instead.
 */
using UnityEngine;
using System.Collections;

public class time_destrucor : MonoBehaviour {
    public float timer = 1f;

    private Collider col;
    public bool molnia;
    public GameObject dust;
    void Awake()
    {
        StartCoroutine("waiting");
        if (!molnia)
        {
           col = GetComponentInChildren<Collider>();
        }
    }
    IEnumerator waiting()
    {
        yield return new WaitForSeconds(timer);
        if (!molnia)
        {
            Destroy(col);
            yield return new WaitForSeconds(1);
        }
        else
        {
            Instantiate(dust,transform.position+Vector3.up*1.5f,Quaternion.identity);
        }
        Destroy(gameObject);
    }
}

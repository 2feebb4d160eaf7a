/*
 * Spawns four prefabs at this object's position when it starts, each picked at random, so repeats
 * are possible.
 */
using UnityEngine;

public class DropLoot : MonoBehaviour {
    public GameObject[] obj;
    // Use this for initialization
    void Start () {
        for (int i = 0; i < 4; i++)
        {
            Instantiate(obj[UnityEngine.Random.Range(0, obj.Length)], transform.position, Quaternion.identity);
        }
	}
}

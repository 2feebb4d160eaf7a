/*
 * Deals 10 damage to the player every half second while the player stays inside this trigger.
 */
using UnityEngine;

public class DamageArea : MonoBehaviour
{
    private bool stay = false;
    private float saveTime;
    private GameObject target;

    void Update()
    {
        if (stay && saveTime > 0.5f)
        {
            target.gameObject.SendMessageUpwards("ApplyDamage", new object[] { 10f, transform.position }, SendMessageOptions.DontRequireReceiver);
            saveTime = 0;
        }
        // The timer keeps running while nobody is inside, so a player who enters can be hit on the
        // next frame.
        saveTime += Time.deltaTime;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            stay = true;
            target = other.gameObject;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            stay = false;
            target = null;
        }
    }
}

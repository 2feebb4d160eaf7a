using UnityEngine;

/// <summary>
/// Fires at the player within 30 units every 0.5 s, and reloads for 2 s after a clip of 10 shots.
/// </summary>
public class EnemyWeapon : MonoBehaviour {
    public bool isShooting;
    public bool reload;
    private Transform player;
    private int shots;
    private float savedTime;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void Update()
    {
        savedTime += Time.deltaTime;
        if (reload && savedTime > 2f)
        {
            reload = false;
            shots = 0;
        }
        isShooting = !reload && Vector3.Distance(player.position, transform.position) < 30;
        if (isShooting && savedTime > 0.5f)
        {
            // The same hit as the melee enemy's: damage 10 and the position it came from.
            player.SendMessageUpwards("ApplyDamage", new object[] { 10f, transform.position }, SendMessageOptions.DontRequireReceiver);
            savedTime = 0;
            shots++;
            if (shots == 10)
            {
                reload = true;
                isShooting = false;
            }
        }
    }
}

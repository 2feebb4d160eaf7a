/*
 * Ranged enemy built on AIPath that targets the player within 30 units, removes itself beyond 100,
 * and feeds its speed and weapon state into an Animator through Locomotion. Like the melee enemy,
 * it switches the shared ambient music to fight while it has a target and resets it to normal when
 * the target is lost, or the enemy is disabled or destroyed.
 */
using UnityEngine;

public class RangeAttackBehaviour : AIPath {

    public Animator animator;
    private Transform player;
    private float animspeed;
    private Locomotion locomotion;
    public EnemyWeapon weapon;
    public AmbientManager ambient;
    public float sleepVelocity = 0.4F;

    void Start()
    {
        ambient = UnityEngine.Object.FindObjectOfType<AmbientManager>();
        player = GameObject.FindGameObjectWithTag("Player").transform;
        if (!animator)
        {
            animator = gameObject.GetComponent<Animator>();
        }
        // Built after the fallback lookup, so it receives the Animator found on this object when
        // none was assigned.
        locomotion = new Locomotion(animator);

        base.Start();
    }

    void Update()
    {
        var hadTarget = target != null;
        if (Vector3.Distance(player.position, transform.position) > 100.0f)
        {
            Destroy(gameObject);
        }

        if (Vector3.Distance(player.position, transform.position) < 30)
        {
            target = player;
        }
        else
        {
            target = null;
        }

        if (target != null)
        {
            // Unlike the melee enemy, it turns toward the path direction even when canMove is
            // false.
            RotateTowards(targetDirection);

            Vector3 velocity;

            if (canMove)
            {
                Vector3 dir = CalculateVelocity(GetFeetPosition());

                dir.y = 0;
                if (dir.sqrMagnitude > sleepVelocity * sleepVelocity)
                {
                    //If the velocity is large enough, move
                }
                else {
                    //Otherwise, ensure zero velocity
                    dir = Vector3.zero;
                }

                if (controller != null)
                {
                    controller.SimpleMove(dir);
                    velocity = controller.velocity;
                }
                else {
                    Debug.LogWarning("No NavmeshController or CharacterController attached to GameObject");
                    velocity = Vector3.zero;
                }

            }
            else {
                velocity = Vector3.zero;
            }


            // The path velocity magnitude is clamped to 0..1 for the animator, e.g. 2.5 gives 1
            // and 0.3 stays 0.3.
            animspeed = Mathf.Clamp01(CalculateVelocity(GetFeetPosition()).magnitude);
            if (animator)
            {
                locomotion.Do(animspeed, 0);

                // These Animator parameters mirror the weapon's shooting and reload flags every
                // frame.
                animator.SetBool("Shoot", weapon.isShooting);
                animator.SetBool("Reload", weapon.reload);
            }

            
        }
        else
        {
            // hadTarget limits the reset to the frame the target is lost, and only while fight
            // music is playing.
            if (hadTarget && ambient.state == AmbientState.fight)
            {
                ambient.SetState(AmbientState.none);
            }
        }
    }
    void LateUpdate()
    {
        if (target && ambient.state != AmbientState.fight && ambient.state != AmbientState.blowout)
        {
            ambient.state = AmbientState.fight;
        }
    }

    void OnDisable()
    {
        if (target != null && ambient.state == AmbientState.fight)
        {
            ambient.SetState(AmbientState.none);
        }
    }

    void OnDestroy()
    {
        if (target != null && ambient.state == AmbientState.fight)
        {
            ambient.SetState(AmbientState.none);
        }
    }
}

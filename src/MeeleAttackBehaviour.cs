/*
 * Melee enemy built on AIPath: it targets the player within 30 units, removes itself beyond 100,
 * walks along the path with animation driven by its velocity, and hits when close once an attack
 * cooldown has passed. It also drives the shared AmbientManager, switching the music to fight in
 * LateUpdate while it has a target and back to normal through SetState when the target is lost, or
 * the enemy is disabled or destroyed.
 */
using UnityEngine;

/// <summary>
/// Chases the player when close, attacks in melee range and switches the ambient music to fight.
/// </summary>
[RequireComponent(typeof(Seeker))]
public class MeeleAttackBehaviour : AIPath {
    public Animation anim;
    public string idle;
    public string walk;
    public string attack;

    private Transform player;
    private int currentPoint = 0;
    private float delay;
    private float savedTime;

    public AmbientManager ambient;
    public float sleepVelocity = 0.4F;
	
	//! Speed relative to animation speed.
	public float animationSpeed = 0.2F;

    // Use this for initialization
    private void Start () 
    {
        ambient = UnityEngine.Object.FindObjectOfType<AmbientManager>();
        player = GameObject.FindGameObjectWithTag("Player").transform;
        // Higher layers take priority, so the attack clip (10) overrides walk (5), which overrides
        // idle (1).
        anim[walk].layer = 5;
        anim[idle].layer = 1;
        anim[attack].layer = 10;
        anim.Play(idle);
        anim.Play(walk);
        anim.Stop(attack);
        // Idle is held on its last frame with zero speed; Update later sets its speed from forward
        // velocity.
        anim[idle].wrapMode = WrapMode.Once;
        anim[idle].speed = 0;
        anim[idle].normalizedTime = 1.0f;


        base.Start();
        // The cooldown is the attack clip length plus 0.2 s, e.g. a 1 s clip gives 1.2 s between
        // hits.
        delay = anim[attack].length + 0.2f;
    }
	
    protected void Update () 
    {
        // Captured before the target is recomputed, so the music is reset only on the frame the
        // player leaves range.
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
            Vector3 velocity;
            //Normal AI stuff that we want to inherit
            if (canMove)
            {
                Vector3 dir = CalculateVelocity(GetFeetPosition());

                //Rotate towards targetDirection
                RotateTowards(targetDirection);

                dir.y = 0;
                // The squared comparison avoids a square root: with sleepVelocity 0.4, any speed
                // up to 0.4 (squared 0.16) is treated as standing still.
                if (dir.sqrMagnitude > sleepVelocity * sleepVelocity)
                {
                    //If the velocity is large enough, move
                }
                else {
                    //Otherwise, ensure zero velocity
                    dir = Vector3.zero;
                }

                //Move the character
                if (navController != null)
                {
                }
                else if (controller != null)
                {
                    controller.SimpleMove(dir);
                }
                else {
                    Debug.LogWarning("No NavmeshController or CharacterController attached to GameObject");
                }
                velocity = controller.velocity;
            }
            else {
                velocity = Vector3.zero;
            }

            var localVelocity = tr.InverseTransformDirection(velocity);
            localVelocity.y = 0;

            if (velocity.sqrMagnitude <= sleepVelocity * sleepVelocity)
            {
                //Not moving
                anim.Blend(walk, 0, 0.2f);
            }
            else
            {
                //Moving
                anim.Blend(walk, 1, 0.2f);

                // Moving backwards gives a negative local z and so a negative idle playback speed.
                anim[idle].speed = localVelocity.z * animationSpeed;
            }

            savedTime += Time.deltaTime;


            // A squared distance under 3 means about 1.73 units: 1.7 units (2.89) attacks, 1.8
            // units (3.24) does not.
            if ((target.position - transform.position).sqrMagnitude < 3 && savedTime > delay)
            {                
                Attack();
            }
        }
        else
        {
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
            // Written directly rather than through SetState; a running blowout is never replaced.
            ambient.state = AmbientState.fight;
        }
    }

    void Attack()
    {        
        anim.CrossFade(attack);
        // Damage is sent as an array of amount and attacker position, as DamageArea does.
        target.SendMessageUpwards("ApplyDamage", new object[] { 10f, transform.position }, SendMessageOptions.DontRequireReceiver);
        savedTime = 0;
        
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

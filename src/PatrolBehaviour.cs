using UnityEngine;

/// <summary>
/// Walks between patrol points, in order or at random, optionally waiting at each point.
/// </summary>
[RequireComponent(typeof(Seeker))]
public class PatrolBehaviour : AIPath {

    public Transform[] patrolPoints;
    public bool random;
    public float lookAroundTime = 0;
    public Animation anim;
    public string idle;
    public string walk;
    private int currentPoint = 0;
    public float sleepVelocity = 0.4F;
	
	//! Speed relative to animation speed.
	public float animationSpeed = 0.2F;

    public void Start() 
    {
        // Walk on layer 10 overrides idle, which stays on the default layer.
        anim[walk].layer = 10;

        anim.Play(idle);
        anim.Play(walk);


        anim[idle].wrapMode = WrapMode.Once;
        anim[idle].speed = 0;
        anim[idle].normalizedTime = 1.0f;

        // Picks the first point before base.Start, so the initial path search already has a
        // target.
        SetTarget();

        base.Start();
    }
    
    /// <summary>
    /// Unlike the chase behaviours, this never clears its target, so it patrols at any distance.
    /// </summary>
    protected void Update () {        
        Vector3 velocity;

        //Normal AI stuff that we want to inherit
        if (canMove)
        {
            Vector3 dir = CalculateVelocity(GetFeetPosition());

            //Rotate towards targetDirection
            RotateTowards(targetDirection);

            dir.y = 0;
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
            // controller is dereferenced even after the warning branch, so a CharacterController
            // is required.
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

            //The animations are played backwards if the speed is negative
            anim[idle].speed = localVelocity.z * animationSpeed;
        }
    }
	
    public override void OnTargetReached()
    {
        // Waits lookAroundTime seconds at the point before heading to the next one.
        if (lookAroundTime > 0f)
        {            
            Invoke("SetTarget", lookAroundTime);
        }
        else
        {           
            SetTarget();
        }
    }

    void SetTarget()
    {
        if (random)
        {
            // In random mode the same point is re-rolled until it differs, unless only one point
            // exists.
            int oldPoint = currentPoint;
            currentPoint = Random.Range(0, patrolPoints.Length);
            if (currentPoint == oldPoint && patrolPoints.Length > 1)
            {
                SetTarget();
            }
        }
        else
        {
            // In order mode the first target is index 1, since currentPoint starts at 0 and is
            // incremented first.
            currentPoint++;
            if (currentPoint > patrolPoints.Length - 1)
            {
                currentPoint = 0;
            }
        }
        // An empty patrolPoints array throws here.
        target = patrolPoints[currentPoint];
    }
}

// Stand-in for the A* Pathfinding Project: a plain replacement, written from the scripts' calls.
// There is no graph search: a straight path on the ground plane to the target stands in for it.
using UnityEngine;

public class AIPath : MonoBehaviour
{
    public Transform target;
    public bool canMove = true;
    public float speed = 3;
    public float endReachedDistance = 0.2F;

    protected Transform tr;
    protected CharacterController controller;
    protected NavmeshController navController;
    protected Vector3 targetDirection;
    private Transform reached;

    protected virtual void Start()
    {
        tr = transform;
        controller = GetComponent<CharacterController>();
        navController = GetComponent<NavmeshController>();
    }

    public Vector3 GetFeetPosition()
    {
        return tr.position;
    }

    /// <summary>
    /// The velocity towards the target at speed; zero once within endReachedDistance, where
    /// OnTargetReached is called once for that target.
    /// </summary>
    protected Vector3 CalculateVelocity(Vector3 currentPosition)
    {
        if (target == null)
        {
            return Vector3.zero;
        }
        Vector3 dir = target.position - currentPosition;
        dir.y = 0;
        if (dir.magnitude <= endReachedDistance)
        {
            if (reached != target)
            {
                reached = target;
                OnTargetReached();
            }
            return Vector3.zero;
        }
        targetDirection = dir;
        return dir.normalized * speed;
    }

    /// <summary>
    /// Turns upright to face the direction at once.
    /// </summary>
    protected void RotateTowards(Vector3 dir)
    {
        dir.y = 0;
        if (dir.sqrMagnitude > 0)
        {
            tr.rotation = Quaternion.LookRotation(dir);
        }
    }

    public virtual void OnTargetReached()
    {
    }
}

public class Seeker : MonoBehaviour
{
}

public class NavmeshController : MonoBehaviour
{
}

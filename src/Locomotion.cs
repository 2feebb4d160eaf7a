using UnityEngine;

/// <summary>
/// Hands speed and direction to the Animator's blend parameters.
/// </summary>
public class Locomotion {
    private Animator animator;

    public Locomotion(Animator animator)
    {
        this.animator = animator;
    }

    public void Do(float speed, float direction)
    {
        animator.SetFloat("Speed", speed);
        animator.SetFloat("Direction", direction);
    }
}

using UnityEngine;

/// <summary>
/// Animator is required because OnAnimatorIK only runs on an Animator whose layer has IK Pass
/// enabled.
/// </summary>
[RequireComponent(typeof(Animator))]
public class IKControl : MonoBehaviour {

	protected Animator animator;

	public bool ikActive = false;
	public Transform rightHandObj = null;
	public Transform leftHandObj = null;

	void Start () 
	{
		animator = GetComponent<Animator>();

	}
    
	//a callback for calculating IK
	void OnAnimatorIK()
	{
        // Guards the callback if it fires before Start has cached the Animator.
        if(animator)
        {
			//if the IK is active, set the position and rotation directly to the goal. 
            if(ikActive) 
            {

                // Set the right hand target position and rotation, if one has been assigned
                if(rightHandObj != null)
				{
					// Weight 1 makes the hand match the target fully; values between 0 and 1 blend
					// with the animated pose.
					animator.SetIKPositionWeight(AvatarIKGoal.RightHand,1);
					animator.SetIKRotationWeight(AvatarIKGoal.RightHand,1);
					animator.SetIKPosition(AvatarIKGoal.RightHand,rightHandObj.position);
					animator.SetIKRotation(AvatarIKGoal.RightHand,rightHandObj.rotation);
				}    
                // Each hand is driven only when its target is set, so one hand can follow IK while
                // the other stays animated.
                if(leftHandObj != null)
				{
					animator.SetIKPositionWeight(AvatarIKGoal.LeftHand,1);
					animator.SetIKRotationWeight(AvatarIKGoal.LeftHand,1);
					animator.SetIKPosition(AvatarIKGoal.LeftHand,leftHandObj.position);
					animator.SetIKRotation(AvatarIKGoal.LeftHand,leftHandObj.rotation);
				}        
			}
			
			//if the IK is not active, set the position and rotation of the hand and head back to the original position
            else 
            {          
				// Zero weights hand both limbs and the head back to the animation.
				animator.SetIKPositionWeight(AvatarIKGoal.RightHand,0); 
				animator.SetIKRotationWeight(AvatarIKGoal.RightHand,0); 
				animator.SetIKPositionWeight(AvatarIKGoal.LeftHand,0);
				animator.SetIKRotationWeight(AvatarIKGoal.LeftHand,0);
				animator.SetLookAtWeight(0);
			}
        }
    }    
}

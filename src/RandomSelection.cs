using UnityEngine;

public class RandomSelection : StateMachineBehaviour
{
    /// <summary>
    /// OnStateEnter is called on state entering
    /// </summary>
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Integer Range excludes the upper bound, so the index is 0, 1 or 2.
        int index = Random.Range(0, 3);

        animator.SetInteger("indexAttack", index);
    }
}

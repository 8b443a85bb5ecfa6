/*
 * Passes a trigger name, for example from a UnityEvent, to the assigned Animator; with no Animator
 * assigned the call does nothing.
 */
using UnityEngine;

namespace Flash
{
    public class FireAnimatorTrigger : MonoBehaviour
    {
        [SerializeField]
        private Animator animatorController;


        public void SetAnimatorTrigger(string parameter)
        {

            if(animatorController != null)
            {
                animatorController.SetTrigger(parameter);
            }
        }
    }
}

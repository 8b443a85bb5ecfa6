/*
 * Drives one bool parameter on an Animator, set to true, false or flipped by public methods that
 * other components or events can call; when no Animator is assigned, the one on the same object is
 * used.
 */
using UnityEngine;

public class AnimatorBoolSwitch : MonoBehaviour
{
    public Animator animatorController;
    public string parameter;
    private bool value;
    public float animationSpeed = 1f;

    private void Awake()
    {
        if (!animatorController)
        {
            animatorController = gameObject.GetComponent<Animator>();
            if (!animatorController)
            {
                Debug.Log("No Animator Controller found on " + gameObject.name);
            }
        }
        else
        {
            // animationSpeed is applied only to an Animator assigned in advance; one found by
            // GetComponent keeps its own speed.
            animatorController.speed =animationSpeed;
        }
    }

    public void AnimatorBoolTrue()
    {
        if (animatorController != null)
        {
            animatorController.SetBool(parameter, true);
        }
    }
    public void AnimatorBoolFalse()
    {
        if (animatorController != null)
        {
            animatorController.SetBool(parameter, false);
        }
    }

    public void ToggleAnimatorBool()
    {
        // value starts false and belongs to this component alone, so AnimatorBoolTrue and
        // AnimatorBoolFalse don't change it; e.g. after AnimatorBoolTrue, the first toggle still
        // writes true.
        value = !value;
        if (animatorController != null)
        {
            animatorController.SetBool(parameter, value);
        }
    }
}

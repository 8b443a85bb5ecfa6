/*
 * On enable, switches on every Behaviour in enableComponents and off every one in
 * disableComponents, then deactivates its own object so a later enable repeats this. Disabling
 * runs second, so a Behaviour in both lists ends disabled.
 */
using UnityEngine;

public class enableComponent : MonoBehaviour
{
    public Behaviour[] enableComponents;
    public Behaviour[] disableComponents;

    void OnEnable()
    {
        foreach (Behaviour i in enableComponents)
        {
            i.enabled = true;
        }
        foreach (Behaviour i in disableComponents)
        {
            i.enabled = false;
        }
        gameObject.SetActive(false);
    }
}

/*
 * Each frame schedules destruction of its game object delay seconds later.
 */
using UnityEngine;

public class ObjectSelfDestroyer : MonoBehaviour
{
    public float delay = 0f;


    public void Update()
    {
        Destroy(gameObject, delay);
    }
}

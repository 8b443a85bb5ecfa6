/*
 * Destroys its GameObject once the attached particle system has no live particles left, and does
 * nothing if there is no ParticleSystem.
 */
using UnityEngine;

public class ParticleDestroyer : MonoBehaviour
{
    private ParticleSystem ps;

    // Use this for initialization
    public void Start()
    {
        ps = GetComponent<ParticleSystem>();
    }

    public void Update()
    {
        if (ps && !ps.IsAlive())
            Destroy(gameObject);
    }
}

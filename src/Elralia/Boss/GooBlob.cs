/*
 * Destroys its game object once its goo particle system is no longer playing; the check runs every
 * frame.
 */
using UnityEngine;
using Elralia.Player;

namespace Elralia.Boss
{
    public class GooBlob : MonoBehaviour
    {
        public ParticleSystem gooParticles;

        void Awake()
        {

        }

        void Start()
        {

        }

        void Update()
        {
            if (!gooParticles.isPlaying)
            {
                DestroyObject(gameObject);
            }
        }
    }
}

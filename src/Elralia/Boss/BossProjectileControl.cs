/*
 * A short-lived projectile that drifts randomly while closing on the main camera, then plays a
 * kill effect and destroys itself once the effect stops. Awake randomizes its rotation, scale and
 * lifetime. Update moves it and counts the lifetime down on the Chronos timeline. kill() can also
 * be called from outside.
 */
using UnityEngine;
using Chronos;

namespace Elralia.Boss 
{
    public class BossProjectileControl : MonoBehaviour 
    {
        float lifeTimeT = 0f;
        public Vector2 lifeTimeMinMax = new Vector2(0.5f, 2f);
        public Vector3 randomMotion;
        public Vector3 randomRotation;
        public ParticleSystem particleFXKill;
        [SerializeField]
        private Timeline timeline = null;
        private Transform thisTransform;
        private Transform camTransform;
        private bool killed = false;

        void Awake()
        {
            camTransform = Camera.main.transform;
            thisTransform = transform;
            thisTransform.rotation = Random.rotation;
            thisTransform.localScale *= Random.Range(0.5f, 1f);
            lifeTimeT = Random.Range(lifeTimeMinMax.x, lifeTimeMinMax.y);
        }

        void Start() 
        {
            // The integer overload of Random.Range excludes the maximum, so each axis gets -2, -1,
            // 0 or 1.
            randomMotion = new Vector3(Random.Range(-2, 2), Random.Range(-2, 2), Random.Range(-2, 2));

        }
        void Update()
        {
            thisTransform.position += randomMotion * 0.005f;
            // Steps a fixed 0.5 units each frame, independent of the timeline.
            thisTransform.position = Vector3.MoveTowards(thisTransform.position, camTransform.position, 0.5f);

            updateLifetTime();
        }

        private void updateLifetTime()
        {
            lifeTimeT -= timeline.deltaTime;
            // The killed flag makes kill run only once. Destruction then waits until the particle
            // system has stopped, so the effect plays to its end.
            if (lifeTimeT < 0f && !killed)
            {
                killed = true;
                kill();
            }

            if (killed && !particleFXKill.isPlaying)
            {
                lifeTimeT = 0f;
                Destroy(gameObject);
            }
        }

        public void kill()
        {
            particleFXKill.Play();
            GetComponent<Renderer>().enabled = false;
            GetComponent<Collider>().enabled = false;
        }
    }
}

/*
 * Steers a particle swarm around its parent's local space toward random targets while the main
 * camera is far away, and makes it dissipate once the camera or the boss comes close. Update
 * drives the wandering, newTarget and targetTimer pick and expire targets, and dissipate stops
 * emission.
 */
using UnityEngine;

namespace Elralia.Environment
{
    public class EnvFXFishswarm : MonoBehaviour
    {
        //Particle container
        public ParticleSystem container;

        public Vector3 targetBoundaries;

        public Vector2 targetTimerMinMax = new Vector2(2.0f, 4.0f);
        public Vector3 currentTarget;
        private float currentTargetTimer;

        public GameObject boss;

        [SerializeField]
        private Chronos.Timeline timeline;

        // Use this for initialization
        void Start()
        {
            newTarget();

            // Velocity over lifetime stays off while the swarm wanders; dissipate switches it back
            // on so the particles drift away.
            ParticleSystem.VelocityOverLifetimeModule velModule = container.velocityOverLifetime;
            velModule.enabled = false;

            if (boss == null)
            {
                // Looked up by name only when the inspector left it empty; if no such object
                // exists, the boss distance check in Update is skipped.
                boss = GameObject.Find("Boss_Blockout");
            }

        }

        // Update is called once per frame
        void Update()
        {
            float dist = Vector3.Distance(this.transform.position, Camera.main.transform.position);
            if (dist > 120.0f)
            {
                // Turns at most 0.3 degrees and moves 0.1 local units per frame, not per second,
                // so the swarm curves gradually toward its target.
                container.transform.localRotation = Quaternion.RotateTowards(container.transform.localRotation, Quaternion.LookRotation(currentTarget - container.transform.localPosition), 0.3f);
                container.transform.localPosition += container.transform.localRotation * Vector3.forward * 0.1f;

                // Retargets once the heading matches the direction to the target; targetTimer also
                // retargets if that never happens.
                if (container.transform.localRotation == Quaternion.LookRotation(currentTarget - container.transform.localPosition))	//if target reached
                {
                    newTarget();
                }

                targetTimer();
            }
            else
            {
                dissipate();
            }

            if (boss != null && Vector3.Distance(this.transform.position, boss.transform.position) < 50.0f)
            {
                dissipate();
            }

        }

        void targetTimer()
        {
            currentTargetTimer -= Time.deltaTime;
            if (currentTargetTimer < 0)
                newTarget();
        }

        void newTarget()
        {
            // The target is uniform within a box of plus or minus targetBoundaries around the
            // local origin, and its timer lies between the two targetTimerMinMax values.
            currentTarget = new Vector3(Random.Range(-targetBoundaries.x, targetBoundaries.x), Random.Range(-targetBoundaries.y, targetBoundaries.y), Random.Range(-targetBoundaries.z, targetBoundaries.z));
            currentTargetTimer = Random.Range(targetTimerMinMax.x, targetTimerMinMax.y);

        }

        void dissipate()
        {
            container.Stop();
            ParticleSystem.VelocityOverLifetimeModule velModule = container.velocityOverLifetime;
            velModule.enabled = true;
        }
    }
}

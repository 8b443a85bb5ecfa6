/*
 * A pooled homing fish that runs three phases. In phases 0 and 1 it moves out from the spawner
 * toward a point on a ring, eased by the idle timer; in phase 1 it also turns toward a point ahead
 * of the camera over the aiming time. In phase 2 it speeds up and steers toward that point. It
 * goes back to the "enemyProjectiles" pool when its homing time runs out, or when it moves far
 * away again after having come close. HomingFishSpawner sets its references and idle timer before
 * calling init.
 */
using UnityEngine;
using Elralia.Environment;
using Elralia.Player;
using Chronos;
using PathologicalGames;


namespace Elralia.Boss
{
    public class HomingFishControl : MonoBehaviour
    {
        public float idleTimer;
        public float idleTimerRef;
        public float aimingTimer;
        public float aimingTimerRef;
        public float homingTimer;
        public int phase;
        public Quaternion randomStartRot;
        public float startDistance;
        private GameObject currentTargetObject;
        public Vector3 currentTarget;

        public BossMovement bossMovement;
        public HomingFishSpawner spawner;
        public LevelController levelController;
        public PlayerControl playerController;
        private float speed;
        private Vector3 moveVector;
        public bool escaped;
        private float randomRot;
        [SerializeField]
        private Timeline timeline = null;
        public int spawned;



        void Awake()
        {

        }
        void Start()
        {
        }

        public void init()
        {
            // Counts how many times this pooled object has been set up.
            spawned += 1;
            homingTimer = 5f;
            aimingTimer = 2f;
            // The idle timer covers both the fan-out and the aiming. With idle 3 it becomes 5,
            // phase 1 begins when 2 remain, and the fan-out ease ends at the same moment the
            // aiming ends.
            idleTimer += aimingTimer;
            idleTimerRef = idleTimer;
            aimingTimerRef = aimingTimer;
            // The integer overload gives -1 or 0, so the ring angle either drifts back one degree
            // per frame or stays put.
            randomRot = Random.Range(-1, 1);
            transform.position = spawner.transform.position;
            escaped = false;
            // A reused fish starts over from the fan-out, at rest.
            phase = 0;
            speed = 0f;
        }
        void Update()
        {
            if (bossMovement != null)
            {
                if (phase == 0 || phase == 1)
                {
                    // Advances the ring angle by randomRot each frame.
                    randomStartRot = Quaternion.AngleAxis(randomStartRot.eulerAngles.z + randomRot, Vector3.forward);
                    idleTimer -= timeline.deltaTime;
                    // The ring point is currentTarget scaled by the follower's freeRoomXY and
                    // rotated by the spawner's rotation. The ease is smoothstep of the elapsed
                    // fraction; with idleTimerRef 5 and 2.5 left, it is at 0.5. The start point
                    // follows the spawner as it moves.
                    transform.position = Vector3.Lerp(spawner.transform.position, spawner.transform.position + spawner.transform.rotation * Vector3.Scale(currentTarget, new Vector3(bossMovement.waypointFollow.freeRoomXY.x, bossMovement.waypointFollow.freeRoomXY.y, 1f)), Mathf.SmoothStep(0f, 1f, 1f - (idleTimer / idleTimerRef)));
                }

                if (phase == 0)
                {
                    currentTarget = randomStartRot * new Vector3(1, 0, 0);
                    transform.rotation = spawner.transform.rotation;

                    if (idleTimer < aimingTimer)
                    {
                        phase = 1;
                    }
                }
                if (phase == 1)
                {
                    aimingTimer -= timeline.deltaTime;
                    currentTarget = randomStartRot * new Vector3(1, 0, 0);
                    // Aims at a point phase-speed units ahead of the camera, turning fully by the
                    // end of the aiming time.
                    transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(Camera.main.transform.position + Camera.main.transform.forward * levelController.currentPhaseSpeed - transform.position), Mathf.SmoothStep(0f, 1f, (1f - (aimingTimer / aimingTimerRef))));

                    if (aimingTimer < 0f)
                    {
                        phase = 2;
                        // speed was reset to 0 in init, so the first moveVector is zero.
                        moveVector = transform.forward * speed;
                    }
                }

                if (phase == 2)
                {
                    homingTimer -= timeline.deltaTime;
                    // Speed climbs by a tenth of phase speed per frame up to 1.2 times phase
                    // speed. With phase speed 10, that is 1, 2, … up to 12 after 12 frames.
                    speed = Mathf.MoveTowards(speed, levelController.currentPhaseSpeed * 1.2f, levelController.currentPhaseSpeed * 0.1f);
                    // With phase speed 10, the far limit is 200 units. Inside it, moveVector is
                    // not refreshed, so the fish keeps its last heading, and escaped is set.
                    if ((Vector3.Distance(transform.position, Camera.main.transform.position + Camera.main.transform.forward * (levelController.currentPhaseSpeed)) > 20 * levelController.currentPhaseSpeed))
                    {
                        moveVector = transform.forward * speed;
                        if (escaped)
                        {
                            // Back in the pool, the fish neither moves again nor is killed a
                            // second time this frame.
                            PoolManager.Pools["enemyProjectiles"].Despawn(gameObject.transform);
                            return;
                        }
                    }
                    else
                    {

                        escaped = true;

                    }


                    // Turns at most 5 times phase speed in degrees per frame.
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(Camera.main.transform.position + Camera.main.transform.forward * levelController.currentPhaseSpeed - transform.position), 5f * levelController.currentPhaseSpeed);
                    transform.position += moveVector;
                    // homingTimer is set to 5 in init and counts down on the timeline.
                    if (homingTimer < 0f)
                    {
                        kill();
                    }
                }
            }
        }

        public void kill()
        {
            PoolManager.Pools["enemyProjectiles"].Despawn(gameObject.transform);
        }
    }
}

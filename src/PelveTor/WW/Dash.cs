using UnityEngine;

namespace PelveTor.WW {

    /// <summary>
    /// Glorified raycasting. Will cast a ray in the forward direction up to a given distance to determine
    /// where to dash. Choosing the object to dash to is controlled by layermasking.
    /// </summary>
    public class Dash : Common.Singleton<Dash>
    {
        public delegate void DashType();

        //Invoked events
        public static event DashType swordDash;
        public static event DashType shieldDash;
        public static event DashType dashEnded;

        Chronos.Timeline timeline;

        private Common.Scripts.Audio.MasterAudioEvent masterAudioEvent;

        private Vector3 dashOffset;
        private Vector3 startPos;
        private Vector3 playerStartPos;
        private Vector3 targetPos;

        public GameObject sphere;

        private GameObject tempInst;

        [Tooltip("Time in seconds to dash")]
        public float dashTime = .5f;

        public float dashDistance = 10.0f;

        private float adjustedDashDistance = 10.0f;

        private Vector3 fwd;

        public float dashCD = 2.0f;

        private bool dashIsOnCD = false;
        private bool canDash = true;
        private bool isDashing = false;

        //Lerp variables
        private float t = 0;

        public bool IsDashing { get { return isDashing; } }

        public GameObject speedlines;

        public DashVar ChooseDashType;

        [HideInInspector]
        public DashVar currentDashType;

        //Layermask indicies:
        //9 = all hittable objects.
        //12 = only walls
        public LayerMask dashLayerMask;

        private WWManager wwManagerRef;

        [Tooltip("Minimum distance to an enemy that will activate a dash. Anything less and dash will not be activated.")]
        public float minDashDistance = 3.0f;

        /// <summary>
        /// Chance the player will sword dash.  If they don't sword dash, it will shield dash instead.
        /// eg.  Roll of 1-50 = sword dash.  Roll of 51-100 = shield dash.
        /// </summary>
        [Range(1.0f, 100.0f)]
        [Tooltip("Chance the player will sword dash. If they don't sword dash, it will shield dash instead. eg. Roll of 1-50 = sword dash. Roll of 51-100 = shield dash.")]
        public float swordDashChance = 50.0f;

        private bool noDashTarget;

        [Tooltip("Useful for toggling mouse click dashing for debug")]
        public bool useDebugDashing = false;

        private PlayerHealth playerHealth;

        private System.Collections.IEnumerator dashCoroutine;

        // Start is called before the first frame update
        void Start()
        {

            masterAudioEvent = GetComponent<Common.Scripts.Audio.MasterAudioEvent>();
            timeline = GetComponentInParent<Chronos.Timeline>();

            //Singleton of WWManager
            wwManagerRef = Common.Singleton<WWManager>.Instance;

            playerHealth = Common.Singleton<PlayerHealth>.Instance;

            playerStartPos = this.transform.position;
            targetPos = this.transform.position;
        }

        /// <summary>
        /// Player calls this when the headset registers a click while gazing at a
        /// dash object.  Only checks if the player is alive and if the Dash isn't on cooldown.
        /// </summary>
        public void checkCanDash()
        {
            if (!playerHealth.dead && !dashIsOnCD)
            {
                doDash();
            }
        }

        /// <summary>
        /// Do a line cast to determine what direction and how far to dash or if
        /// a dash is possible at all.
        /// </summary>
        private void doDash()
        {
            // Each dash restarts from the inspector distance, so a wall-shortened range never
            // carries into the next dash.
            adjustedDashDistance = dashDistance;

            fwd = Camera.main.transform.forward;
            startPos = Camera.main.transform.position;
            playerStartPos = this.transform.position;
            
            RaycastHit hit;
            // The rays see only the layers in dashLayerMask.
            Physics.Raycast(startPos, fwd, out hit, 1000.0f, dashLayerMask);

            //If I dont hit any wall at all:
            if (hit.distance == 0.0f)
            {
                dashOffset = fwd * adjustedDashDistance;
                targetPos = Camera.main.transform.position + dashOffset;

                RaycastHit downHit;
                // The dash point is dropped onto the ground below it; with no ground within 100
                // units there is no target and no dash.
                Physics.Raycast(targetPos, Vector3.down, out downHit, 100.0f, dashLayerMask);

                //If I have a ground
                if (downHit.distance != 0.0f)
                {
                    targetPos = downHit.point;
                    noDashTarget = false;
                }
                else
                {
                    noDashTarget = true;
                }
            }
            //I do hit a wall:
            else
            {
                //If the wall is inside my dash range:
                if (hit.distance < adjustedDashDistance)
                {
                    //If I actually hit the wall:
                    if (hit.transform.CompareTag("Wall"))
                    {
                        //If the wall is inside my minimum dash distance then dont dash
                        if (hit.distance <= minDashDistance)
                        {
                            noDashTarget = true;
                        }
                        else
                        {
                            // Stopping one unit short of the wall keeps the player out of it.
                            // Example: a wall at 7 gives a dash of 6 along the gaze.
                            dashOffset = fwd * (hit.distance - 1.0f);
                            targetPos = Camera.main.transform.position + dashOffset;

                            RaycastHit downHit;
                            Physics.Raycast(targetPos, Vector3.down, out downHit, 100.0f, dashLayerMask);

                            if (downHit.distance != 0.0f)
                            {
                                targetPos = downHit.point;
                                noDashTarget = false;
                            }
                            else
                            {
                                noDashTarget = true;
                            }
                        }

                    }
                    //If I am hitting the par for some reason:
                    else
                    {
                        // A non-wall hit inside range becomes the target as is, with no ground
                        // snap.
                        dashOffset = fwd * hit.distance;
                        targetPos = Camera.main.transform.position + dashOffset;
                        noDashTarget = false;
                    }
                }
                //No walls are in dash range:
                else
                {
                    dashOffset = fwd * adjustedDashDistance;
                    targetPos = Camera.main.transform.position + dashOffset;

                    RaycastHit downHit;
                    Physics.Raycast(targetPos, Vector3.down, out downHit, 100.0f, dashLayerMask);

                    //If I have a ground
                    if (downHit.distance != 0.0f)
                    {
                        //Am I hitting a wall on the ground?
                        if (downHit.transform.CompareTag("Wall"))
                        {
                            noDashTarget = true;
                        }
                        //If not then this is my target
                        else
                        {
                            targetPos = downHit.point;
                            noDashTarget = false;
                        }
                        
                    }
                    else
                    {
                        noDashTarget = true;
                    }
                }
            }

            if (!noDashTarget)
            {
                // Resetting t and raising canDash lets Update start a fresh ease from
                // playerStartPos.
                t = 0.0f;

                canDash = true;
                speedlines.GetComponent<ParticleSystem>().Play();

                // The integer Random.Range excludes its upper bound, so rolls are 1 to 99. With
                // the default of 50, rolls 51 to 99 give a shield dash.
                if (Random.Range(1, 100) > swordDashChance)
                {
                    currentDashType = DashVar.ShieldDash;
                }
                else
                {
                    currentDashType = DashVar.SwordDash;
                }

                switch(currentDashType)
                {
                    case DashVar.SwordDash:
                        // These events are raised without a null check, so at least one subscriber
                        // must be attached before a dash fires.
                        swordDash();
                        break;
                    case DashVar.ShieldDash:
                        shieldDash();
                        break;
                }

                //Begin cooldown timer
                dashIsOnCD = true;

                //Add Dash SFX
                masterAudioEvent.Play("WW_Dash");

                //Utilize Chronos to support time control abilities.
                dashCoroutine = dashCooldown();
                StartCoroutine(dashCoroutine);
            }
        }

        /// <summary>
        /// Dash will not be able to be activated until this coroutine finishes.
        /// </summary>
        /// <returns></returns>
        private System.Collections.IEnumerator dashCooldown()
        {
            // The Chronos wait scales with the timeline, so slowing or pausing time stretches the
            // cooldown as well.
            yield return timeline.WaitForSeconds(dashCD);
            dashIsOnCD = false;
        }

        private void Update()
        {
            //If not transitioning && can dash then begin the ease.
            if (!wwManagerRef.hasTransitioned && canDash)
            {
                //As long as I have not reached my target loc, move to it
                if (!HelperClass.nearlyEqual(transform.position, targetPos, .05f))
                {
                    isDashing = true;
                    //Utilizing Chronos time control
                    t += timeline.deltaTime / dashTime;
                    transform.position = Vector3.Lerp(playerStartPos, targetPos, Mathf.SmoothStep(0, 1, t));
                }
                //Once there, reset stuff for the next dash usage.
                else
                {
                    // This fires once per dash, because canDash is cleared right after and blocks
                    // this branch until the next dash.
                    dashEnded();
                    Common.Singleton<PlayerAttack>.Instance.setAnimation(AnimTypes.Idle);

                    canDash = false;
                    isDashing = false;
                }
            }

            //Useful for testing dashing outside the VR build.
            if (useDebugDashing && Input.GetKeyDown(KeyCode.Mouse0))
            {
                checkCanDash();
            }
        }
    }
}

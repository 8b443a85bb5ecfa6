using UnityEngine;
using UnityEngine.EventSystems;
using LannoLor.Application.Input.ReticleSystem;

namespace PelveTor.WW {

    /// <summary>
    /// Class for attaching a collider to an Enemy Unit.  Once gazed with the player's
    /// reticle, it will progress to the next stage of mouse click dashing.  The player
    /// can then alternatively punch, sword dash or shield dash towards that unit. 
    /// After GazeResetTimer seconds, the enemy unit will reset and can be interacted
    /// with again if it is still alive.
    /// </summary>
    public class EnemyGazeHandler : MonoBehaviour, IPointerClickHandler, ICustomAutoTrigger
    {
        Chronos.Timeline timeline;

        Dash dashRef;
        SpawnManager spawnManagerRef;

        Transform cameraRef;

        [Tooltip("The Reticle will reset after staring at the same enemy for this length of time.")]
        public float GazeResetTimer = 1.0f;

        //Used for determining how long it takes for the gaze collider of the enemy to
        //reset based on whether its alive and how long it stayed stationary.
        public float ResetDelay { get; private set; }

        public EnemyMove enemyMove;

        //This is tied to the finale stage, disabling interactions once the Goddess
        //begins.
        private bool colliderIsOn = true;

        //Calculates the distance between the player and the Enemy who currently has
        //the reticle gaze collider in use.
        Vector3 direction;
        float distance;

        private Collider gazeCollider;

        private void OnEnable()
        {
            WWManager.beginTransition += new WWManager.WWTransformEvent(turnOffCollider);
        }

        private void OnDisable()
        {
            WWManager.beginTransition -= new WWManager.WWTransformEvent(turnOffCollider);
        }

        // Use this for initialization
        void Start()
        {
            timeline = GetComponentInParent<Chronos.Timeline>();

            //Singleton of Dash
            dashRef = Common.Singleton<Dash>.Instance;

            //Singleton of Spawn Manager
            spawnManagerRef = Common.Singleton<SpawnManager>.Instance;

            cameraRef = Camera.main.transform;
        }

        #region Mouse Click Raycasting
        public void OnPointerClick(PointerEventData eventData)
        {
            //If you are eligible for a finale:
            if (spawnManagerRef.readyForBoosh)
            {
                Common.Singleton<WWManager>.Instance.transition();
            }
            //If finale around the corner but this is not the finale trigger enemy:
            else if (!spawnManagerRef.readyForFinale && distance > dashRef.minDashDistance)
            {
                //Perform a dash/attack towards this enemy:
                dashRef.checkCanDash();

                //Get the gaze collider of this enemy
                gazeCollider = eventData.pointerCurrentRaycast.gameObject.GetComponent<CapsuleCollider>();

                //Wait until it is not cooldown to have reticle activate on it again
                gazeCollider.enabled = false;
                StartCoroutine(waitToActivate());
            }
        }

        /// <summary>
        /// After activating a dash, this enemy unit will have its gaze collider disabled
        /// until the amount of time stated in GazeResetTimer.
        /// </summary>
        /// <returns></returns>
        private System.Collections.IEnumerator waitToActivate()
        {
            yield return timeline.WaitForSeconds(GazeResetTimer);

            //Only re-enable the gaze collider if the enemy is still able to move.
            if (enemyMove.CanMove)
            {
                ResetDelay = 0.0f;
                gazeCollider.enabled = true;
            }
        }
        #endregion Mouse Click Raycasting

        public void turnOnCollider()
        {
            // The flag keeps the collider from being toggled again each frame while its state
            // hasn't changed.
            if (!colliderIsOn)
            {
                colliderIsOn = true;
                GetComponent<Collider>().enabled = true;
            }
        }

        public void turnOffCollider()
        {
            if (colliderIsOn)
            {
                colliderIsOn = false;
                GetComponent<Collider>().enabled = false;
            }
        }

        /// <summary>
        /// Checks the distance between the player and the enemy and determines
        /// if the enemy is far enough away to be used for a dash.
        /// </summary>
        private void Update()
        {
            //Want to enable a specific enemy collider outside a finale and when the enemy is alive
            if (!spawnManagerRef.readyForFinale && enemyMove.CanMove)
            {
                //Calculate distance between player and parademon to allow dashing others outside of the dash radius
                direction = cameraRef.position - gameObject.transform.position;
                // Height is dropped so only the flat distance counts; the player at (0,2,0) and an
                // enemy at (3,0,4) are 5 apart.
                direction = Vector3.Scale(direction, new Vector3(1, 0, 1));
                distance = Vector3.Magnitude(direction);
                // Enemies within minDashDistance lose their collider, matching Dash, which will
                // not dash that short.
                if (distance > dashRef.minDashDistance)
                {
                    turnOnCollider();
                }
                else
                {
                    turnOffCollider();
                }
            }
        }
    }
}

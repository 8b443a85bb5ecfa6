/*
 * Drives the player forward along a tunnel and steers it around the tunnel's axis from the
 * camera's yaw and roll. StartRunning launches a single Running coroutine. At every end of frame
 * it calls UpdateMovement to rotate and translate the object, then raycasts down along the local
 * up axis to fit colliderObject to the surface below. Time comes from a Chronos Timeline fetched
 * when Running first runs, so UpdateMovement depends on Running having started. The camera
 * rotation captured in Awake is the zero point for yaw. ResetFlash stops the loop, repositions the
 * player, raises onFlashReset and starts a fresh loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Flash
{
    /// <summary>
    /// Controller to handle player movement and active effects
    /// </summary>
    public class FlashController : MonoBehaviour
    {
        [SerializeField]
        private float maxSpeed = 75.0f;
        [SerializeField]
        private float acceleration = 15.0f;
        [SerializeField]
        [Tooltip("Distance from tunnel surface.")]
        private float wallDistance = 1f;
        [SerializeField]
        [Tooltip("Player surface alignment speed.")]
        private float normalLerpSpeed = 5.0f;
        [SerializeField]
        private float currentSpeed = 0f;
        [SerializeField]
        [Tooltip("Speed that the player moves around the tunnel.")]
        private float rotationSpeed = 5.0f;
        [SerializeField]
        private float minRollRotation = 15.0f;
        [SerializeField]
        private float maxRollRotation = 25.0f;
        [SerializeField]
        [Range(0.0f, 5.0f)]
        private float rollInfluence = 0.5f;
        [SerializeField]
        private float minYawRotation = 15.0f;
        [SerializeField]
        private float maxYawRotation = 25.0f;
        [SerializeField]
        [Range(0.0f, 1.0f)]
        private float yawInfluence = 0.5f;
        [SerializeField]
        private bool invertRoll = false;
        [SerializeField]
        private bool invertYaw = false;
        /// <summary>
        /// While false, yaw and roll are still measured, but UpdateMovement skips the step that
        /// turns the player around the tunnel.
        /// </summary>
        [SerializeField]
        private bool rotationActive = false;
        [SerializeField]
        private LayerMask runningLayerMask;
        [SerializeField]
        private Transform cameraTransform;
        [SerializeField]
        private Transform colliderObject;
        [SerializeField]
        private UnityEvent onHitObject;
        [SerializeField]
        private UnityEvent onFlashReset;

        /// <summary>
        /// Reference for the yaw measurement, taken from the camera's local rotation in
        /// SetComponents during Awake.
        /// </summary>
        private Quaternion cameraStartRotation = Quaternion.identity;
        private Chronos.Timeline timelineComponent;
        private Coroutine runningProcess;
        /// <summary>
        /// Filled by the raycast on each loop and read right after it to place colliderObject.
        /// </summary>
        private RaycastHit hitInfo;
        private readonly WaitForEndOfFrame endOfFrame = new WaitForEndOfFrame();

        public float CurrentSpeed
        {
            get { return currentSpeed; }
            // Assignment subtracts the given amount rather than storing it, then floors at zero:
            // with speed 30, setting 20 leaves 10, and setting 50 leaves 0.
            set
            {
                currentSpeed -= value;
                if (currentSpeed < 0.0f)
                {
                    currentSpeed = 0.0f;
                }
            }
        }

        public float Acceleration
        {
            get { return acceleration; }
            // Assignment adds the given amount to the current acceleration rather than replacing
            // it.
            set { acceleration += value; }
        }

        public UnityEvent OnHitObject
        {
            get { return onHitObject; }
            set { onHitObject = value; }
        }

        public UnityEvent OnFlashReset
        {
            get { return onFlashReset; }
            set { onFlashReset = value; }
        }

        public bool InvertRoll
        {
            get { return invertRoll; }
            set { invertRoll = value; }
        }

        public bool InvertYaw
        {
            get { return invertYaw; }
            set { invertYaw = value; }
        }

        public bool RotationActive
        {
            get { return rotationActive; }
            set { rotationActive = value; }
        }

        /// <summary>
        /// Start flash running Coroutine
        /// </summary>
        public void StartRunning()
        {
            // Stopping any existing loop first keeps exactly one Running coroutine moving the
            // player, so a second call does not double the movement per frame.
            if (runningProcess != null)
            {
                StopCoroutine(runningProcess);
                runningProcess = null;
            }
            runningProcess = StartCoroutine(Running());
        }

        /// <summary>
        /// Stop flash running Coroutine
        /// </summary>
        public void StopRunning()
        {
            if (runningProcess != null)
            {
                StopCoroutine(runningProcess);
                runningProcess = null;
            }
        }

        /// <summary>
        /// Resets flash position, rotation and restarts running process.
        /// </summary>
        public void ResetFlash(float offset)
        {
            StopRunning();

            // X and Y return to the tunnel axis while Z shifts by offset, so an offset of -100
            // moves the player 100 units back from where it was.
            transform.position = new Vector3(0.0f, 0.0f, transform.position.z + offset);
            transform.rotation = Quaternion.identity;

            // Listeners run after the position is reset but before the new loop starts.
            onFlashReset.Invoke();

            StartRunning();
        }

        private void Awake()
        {
            SetComponents();
        }

        /// <summary>
        /// Player update process
        /// </summary>
        private IEnumerator Running()
        {
            // Fetched lazily here; UpdateMovement and the collider fitting below read its
            // deltaTime, so they have no time source until this coroutine has run once.
            if (timelineComponent == null)
            {
                timelineComponent = GetComponent<Chronos.Timeline>();
            }

            while (true)
            {
                UpdateMovement();

                if (GetRaycastDownAtNewPosition(out hitInfo))
                {
                    // Moves the collider's local Y toward the hit point pushed out one unit along
                    // the surface normal, minus wallDistance, holding it at a set height off the
                    // surface; X and Z are pinned to zero.
                    colliderObject.localPosition = Vector3.Lerp(colliderObject.localPosition, new Vector3(0.0f, colliderObject.InverseTransformPoint(hitInfo.point + hitInfo.normal).y - wallDistance, 0.0f), timelineComponent.deltaTime);
                    // Tilts the collider so its up axis turns toward the surface normal, scaled by
                    // normalLerpSpeed per unit of timeline time.
                    colliderObject.rotation = Quaternion.Lerp(colliderObject.rotation, Quaternion.FromToRotation(Vector3.up, hitInfo.normal), timelineComponent.deltaTime * normalLerpSpeed);
                }
                else
                {
                    // On a miss the collider keeps its last placement, and the error repeats every
                    // frame until a surface is hit again.
                    Debug.LogError("Flash Controller :: Lost Floor");
                }

                yield return endOfFrame;
            }
        }

        /// <summary>
        /// Update player movement rotation and position based on active variables
        /// </summary>
        private void UpdateMovement()
        {
            // Yaw comes only from the camera's local Y angle, measured against the start rotation,
            // as a signed value in -180..180.
            float degreeHorizontal = GetSignedAngle(cameraStartRotation, Quaternion.Euler(0.0f, cameraTransform.localEulerAngles.y, 0.0f), Vector3.forward);
            float degreeRoll = GetSignedRollAngle();

            float normalDirection = 0.0f;
            // Each axis has a dead zone: below the min angle it adds nothing; above it, the angle
            // is clamped to the max and scaled. Example: yaw 40 with min 15, max 25 and influence
            // 0.5 gives 12.5 degrees, while a roll of 10 adds nothing.
            if (Mathf.Abs(degreeHorizontal) > minYawRotation)
            {
                float yawDirection = Mathf.Clamp(degreeHorizontal, -maxYawRotation, maxYawRotation) * yawInfluence;
                if (invertYaw)
                {
                    yawDirection *= -1.0f;
                }
                normalDirection += yawDirection;
            }
            if (Mathf.Abs(degreeRoll) > minRollRotation)
            {
                float rollDirection = Mathf.Clamp(degreeRoll, -maxRollRotation, maxRollRotation) * rollInfluence;
                if (invertRoll)
                {
                    rollDirection *= -1.0f;
                }
                normalDirection += rollDirection;
            }

            if (rotationActive && Mathf.Abs(normalDirection) > 0.0f)
            {
                // Turns only about Z, toward the current Z angle plus normalDirection; because the
                // target moves with the current angle, a held tilt keeps the player circling the
                // tunnel.
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0.0f, 0.0f, transform.rotation.eulerAngles.z + normalDirection), rotationSpeed * timelineComponent.deltaTime);
            }

            // Moves along local forward at the speed from the previous frame; the acceleration
            // below takes effect on the next frame.
            transform.Translate(Vector3.forward * currentSpeed * timelineComponent.deltaTime);

            // Speed rises by acceleration per unit of time until it reaches maxSpeed and is then
            // pinned there, which also pulls any speed set above the maximum back down.
            if (currentSpeed < maxSpeed)
            {
                currentSpeed += acceleration * timelineComponent.deltaTime;
            }
            else
            {
                currentSpeed = maxSpeed;
            }
        }

        /// <summary>
        /// Generate Raycast down from moved forward location
        /// </summary>
        private bool GetRaycastDownAtNewPosition(out RaycastHit outboundHitInfo)
        {
            // Casts from the player's current position along its local down axis, with no range
            // limit and only against runningLayerMask.
            Ray ray = new Ray(transform.position, -transform.up);

            return Physics.Raycast(ray, out outboundHitInfo, Mathf.Infinity, runningLayerMask);
        }

        private void SetComponents()
        {
            if (cameraTransform == null)
            {
                // Falls back to the main camera when none is assigned.
                cameraTransform = Camera.main.transform;
            }
            cameraStartRotation = cameraTransform.localRotation;
        }

        #region Utility Methods

        private float GetSignedAngle(Quaternion rotationA, Quaternion rotationB, Vector3 directionalVector)
        {
            // Rotates the reference direction by each rotation and compares their headings in the
            // XZ plane; Atan2(x, z) gives the heading from forward in radians, converted to
            // degrees below. Example: a 30 degree turn about Y gives heading 30 against 0, and
            // DeltaAngle returns 30.
            var directionOne = rotationA * directionalVector;
            var directionTwo = rotationB * directionalVector;
            float radiansOne = Mathf.Atan2(directionOne.x, directionOne.z);
            float radiansTwo = Mathf.Atan2(directionTwo.x, directionTwo.z);
            var angleDelta = Mathf.DeltaAngle(radiansOne * 360.0f / (2.0f * Mathf.PI), radiansTwo * 360.0f / (2.0f * Mathf.PI));

            return angleDelta;
        }

        private float GetSignedRollAngle()
        {
            // Euler Z comes back in 0..360; values past 180 are shifted into the negative range,
            // so 350 reads as -10 and both tilt directions can be tested against the dead zone.
            float angle = cameraTransform.localEulerAngles.z;

            if (angle > 180.0f)
            {
                angle -= 360.0f;
            }

            return angle;
        }

        #endregion
    }
}

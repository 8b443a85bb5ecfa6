/*
 * Drives a car through its wheel colliders. Move clamps the steering, throttle, footbrake and
 * handbrake inputs. It then steers the front pair, turns the velocity toward the heading, sets
 * motor and brake torque and caps the speed. After that it sets the handbrake, updates revs and
 * the automatic gear, adds speed-scaled downforce and lets traction control retune the torque.
 * currentTorque is shared state: Awake seeds it from the full torque minus the traction share,
 * ApplyDrive spends it, and AdjustTorque moves it on every Move. Power-ups either blend the top
 * speed over time or set the torque ceiling directly, and downforce changes revert after a timed
 * delay. Every time-based step reads the Chronos Timeline fetched in Awake, so Awake must run
 * before Move or any coroutine.
 */
using System;
using System.Collections;
using Lormeren.Car.Ai;
using Chronos;
using JetBrains.Annotations;
using UnityEngine;

namespace Lormeren.Car
{
    /// <summary>
    ///     Component class that handles all driving logic.
    /// </summary>
    [RequireComponent(typeof (Rigidbody))]
    public class CarController : MonoBehaviour
    {
        /// <summary>
        /// Total motor torque split among the driven wheels. It is also the ceiling that
        /// AdjustTorque clamps currentTorque to, and the FullTorqueOverAllWheels power-up replaces
        /// it outright.
        /// </summary>
        [SerializeField, UsedImplicitly]
        private float fullTorqueOverAllWheels;

        /// <summary>
        /// Speed cap in the units chosen by speedType. Gear selection divides CurrentSpeed, which
        /// is always in mph, by this value.
        /// </summary>
        [SerializeField, UsedImplicitly]
        private float topspeed = 200;

        [SerializeField, UsedImplicitly]
        private CarDriveType carDriveType = CarDriveType.FourWheelDrive;

        [SerializeField, UsedImplicitly]
        private WheelCollider[] wheelColliders = new WheelCollider[4];

        [SerializeField, UsedImplicitly]
        private Vector3 centreOfMassOffset;

        [SerializeField, UsedImplicitly]
        private float maximumSteerAngle;

        /// <summary>
        /// At 0 velocity is left alone; at 1 velocity turns by the full yaw change since the last
        /// grounded check.
        /// </summary>
        [Range(0, 1)] [SerializeField, UsedImplicitly]
        private float steerHelper;

        /// <summary>
        /// Sets both the torque cut applied once in Awake and the step of 10*tractionControl that
        /// AdjustTorque adds or removes; at 0 both have no effect.
        /// </summary>
        [Range(0, 1)] [SerializeField, UsedImplicitly]
        private float tractionControl;

        /// <summary>
        /// Downforce per unit of speed. Awake saves its inspector value as the baseline restored
        /// after a modifier ends.
        /// </summary>
        [SerializeField, UsedImplicitly]
        private float downforce = 100;

        [SerializeField, UsedImplicitly]
        private float reverseTorque;

        [SerializeField, UsedImplicitly]
        private float maxHandbrakeTorque;

        [SerializeField, UsedImplicitly]
        private SpeedType speedType;

        /// <summary>
        /// Forward slip at or above which traction control removes torque.
        /// </summary>
        [SerializeField, UsedImplicitly]
        private float slipLimit;

        [SerializeField, UsedImplicitly]
        private float brakeTorque;

        /// <summary>
        /// Seconds over which a top-speed power-up blends in; the blend step also divides by it.
        /// </summary>
        [SerializeField, UsedImplicitly]
        private float smoothSpeedDuration;

        /// <summary>
        /// Split point of the 0..1 rev range that CalculateRevs builds each gear's rev band around.
        /// </summary>
        [SerializeField, UsedImplicitly] 
        private float revRangeBoundary = 1f;

        /// <summary>
        /// Number of equal speed bands, each 1/noOfGears of MaxSpeed, used by both gear shifting
        /// and the rev calculation.
        /// </summary>
        [SerializeField, UsedImplicitly] 
        private static int noOfGears = 5;

        /// <summary>
        /// Zero-based current gear, which GearChanging keeps between 0 and noOfGears-1.
        /// </summary>
        private int gearNum;
        /// <summary>
        /// Smoothed 0..1 position of the speed within the current gear's band.
        /// </summary>
        private float gearFactor;

        /// <summary>
        /// Yaw in degrees recorded by the previous SteerHelper call in which all four wheels were
        /// grounded.
        /// </summary>
        private float oldRotation;
        private float currentTorque;

        private Rigidbody rigidbody;
        /// <summary>
        /// Baseline downforce captured in Awake and written back by both restore paths.
        /// </summary>
        private float downForceInternal;
        private Timeline timeline;
        private const float kReversingThreshold = 0.01f;
        private readonly WaitForEndOfFrame wait = new WaitForEndOfFrame();

        public CarController(Vector3 mPrevpos, Vector3 mPos, bool skidding)
        {
            MPrevpos = mPrevpos;
            MPos = mPos;
            Skidding = skidding;
        }

        public Vector3 MPrevpos { get; private set; }

        public Vector3 MPos { get; private set; }

        public bool Skidding { get; private set; }

        public float BrakeInput { get; private set; }

        public float CurrentSteerAngle { get; private set; }

        public float CurrentSpeed
        {
            // Converts the rigidbody speed from m/s to mph whatever speedType is set to.
            get { return rigidbody.velocity.magnitude*2.2369363f; }
        }

        public float MaxSpeed
        {
            get { return topspeed; }
        }

        public float Revs { get; private set; }

        public float AccelInput { get; private set; }

        public static float KReversingThreshold
        {
            get { return kReversingThreshold; }
        }

        public void Move(float steering, float accel, float footbrake, float handbrake)
        {
            for (var i = 0; i < 4; i++)
            {
                Quaternion quat;
                Vector3 position;
                wheelColliders[i].GetWorldPose(out position, out quat);
            }

            steering = Mathf.Clamp(steering, -1, 1);
            AccelInput = accel = Mathf.Clamp(accel, 0, 1);
            // Only negative footbrake values count: -0.5 becomes a brake input of 0.5, while any
            // positive value, such as the 1 passed by CarUserControl, becomes 0.
            BrakeInput = footbrake = -1*Mathf.Clamp(footbrake, -1, 0);
            handbrake = Mathf.Clamp(handbrake, 0, 1);

            //Set the steer on the front wheels.
            //Assuming that wheels 0 and 1 are the front wheels.
            CurrentSteerAngle = steering*maximumSteerAngle;
            wheelColliders[0].steerAngle = CurrentSteerAngle;
            wheelColliders[1].steerAngle = CurrentSteerAngle;

            SteerHelper();
            ApplyDrive(accel, footbrake);
            CapSpeed();

            //Set the handbrake.
            //Assuming that wheels 2 and 3 are the rear wheels.
            if (handbrake > 0f)
            {
                // This runs after ApplyDrive, so it overwrites the footbrake torque ApplyDrive set
                // on the rear wheels. Because Awake sets maxHandbrakeTorque to float.MaxValue, any
                // positive input gives an enormous torque.
                var hbTorque = handbrake*maxHandbrakeTorque;
                wheelColliders[2].brakeTorque = hbTorque;
                wheelColliders[3].brakeTorque = hbTorque;
            }

            // Revs are computed from the gear of the previous step, and GearChanging then updates
            // gearNum for the next step.
            CalculateRevs();
            GearChanging();

            AddDownForce();
            // Runs after drive, so a torque change here takes effect on the next Move.
            TractionControl();
        }

        /// <summary>
        /// Apply the max speed. (stackable, meaning multiple power ups can change simultaneously)
        /// </summary>
        public void ApplySpeedModifierProperty(int value, Ai.TargetType targetType)
        {
            switch (targetType)
            {
                // Setting this does not change currentTorque directly; the new value only becomes
                // the cap that AdjustTorque climbs toward or clamps down to.
                case Ai.TargetType.FullTorqueOverAllWheels:
                    fullTorqueOverAllWheels = value;
                    break;
                case Ai.TargetType.TopSpeed:
                    SmoothSpeedModifications(value);
                    break;
                case Ai.TargetType.Total:
                    throw new ArgumentException("Total is not accepted", "targetType");
                default:
                    throw new ArgumentOutOfRangeException("targetType", targetType, null);
            }
        }

        internal void ApplyDownForceModifierProperty(int force, int seconds)
        {
            downforce = force;
            // The coroutine is started by name. Each call starts another independent timer, and
            // the first timer to expire restores the baseline.
            StartCoroutine("RestoreDownForceEnumerator", seconds);
        }

        /// <summary>
        /// Adds up timeline delta time once per end-of-frame wait and restores the baseline once
        /// the total exceeds seconds. For example, 3 seconds at 0.02 per frame ends after about 150
        /// frames.
        /// </summary>
        private IEnumerator RestoreDownForceEnumerator(int seconds)
        {
            var myInverter = true;
            float startTime = 0;
            while (myInverter)
            {
                startTime += timeline.deltaTime;

                if (startTime > seconds)
                {
                    myInverter = false;
                    downforce = downForceInternal;
                }

                yield return wait;
            }
        }

        /// <summary>
        /// Resets at once without stopping a running restore timer, which later writes the same
        /// baseline again.
        /// </summary>
        internal void RestoreDownForceProperty()
        {
            downforce = downForceInternal;
        }

        private void SmoothSpeedModifications(int value)
        {
            StartCoroutine("SmoothSpeedEnumerator", value);
        }

        /// <summary>
        /// t grows by deltaTime/smoothSpeedDuration and topspeed is lerped from its current value,
        /// so the change is front-loaded. With a duration of 1 and 0.1 per frame, the first frame
        /// covers 10% of the gap and the second 20% of what remains. Mathf.Lerp clamps t, so once t
        /// reaches 1 topspeed equals value.
        /// </summary>
        private IEnumerator SmoothSpeedEnumerator(int value)
        {
            var myInverter = true;
            float startTime = 0;
            float t = 0;
            while (myInverter)
            {
                startTime += timeline.deltaTime;
                t += timeline.deltaTime/smoothSpeedDuration;
                Mathf.Clamp01(t);

                topspeed = Mathf.Lerp(topspeed, value, t);

                if (startTime > smoothSpeedDuration)
                {
                    myInverter = false;
                }

                yield return wait;
            }
        }

        private void Awake()
        {
            rigidbody = GetComponent<Rigidbody>();
            // Needs wheelColliders[0] assigned and attached to a rigidbody; centreOfMassOffset
            // becomes that rigidbody's local centre of mass.
            wheelColliders[0].attachedRigidbody.centerOfMass = centreOfMassOffset;
            maxHandbrakeTorque = float.MaxValue;
            // Starts below full power by the traction share; for example, 2000 with
            // tractionControl 0.25 gives 1500.
            currentTorque = fullTorqueOverAllWheels - (tractionControl*fullTorqueOverAllWheels);
            downForceInternal = downforce;
            timeline = gameObject.transform.root.GetComponent<Timeline>();
        }

        //Simple automatic gear shifting
        private void GearChanging()
        {
            // With 5 gears each band is 0.2 of MaxSpeed. In gear 1 the car drops to gear 0 when f
            // is below 0.2 and rises to gear 2 when f is above 0.4. Each call moves at most one
            // step in each direction.
            float f = Mathf.Abs(CurrentSpeed/MaxSpeed);
            float upgearlimit = (1/(float) noOfGears)*(gearNum + 1);
            float downgearlimit = (1/(float) noOfGears)*gearNum;

            if (gearNum > 0 && f < downgearlimit)
            {
                gearNum--;
            }

            if (f > upgearlimit && (gearNum < (noOfGears - 1)))
            {
                gearNum++;
            }
        }

        // simple function to add a curved bias towards 1 for a value in the 0-1 range
        private static float CurveFactor(float factor)
        {
            // For example, 0.4 gives 1 - 0.36 = 0.64.
            return 1 - (1 - factor)*(1 - factor);
        }

        // unclamped version of Lerp, to allow value to exceed the from-to range
        private static float ULerp(float from, float to, float value)
        {
            // For example, from 0 to 10 with value 1.5 gives 15.
            return (1.0f - value)*from + value*to;
        }

        private void CalculateGearFactor()
        {
            var f = (1/(float) noOfGears);
            // gear factor is a normalised representation of the current speed within the current gear's range of speeds.
            // We smooth towards the 'target' gear factor, so that revs don't instantly snap up or down when changing gear.
            var targetGearFactor = Mathf.InverseLerp(f*gearNum, f*(gearNum + 1),
                                                     Mathf.Abs(CurrentSpeed/MaxSpeed));
            // Covers 5*deltaTime of the remaining gap each step, for example 10% at 0.02 s.
            gearFactor = Mathf.Lerp(gearFactor, targetGearFactor, timeline.deltaTime*5f);
        }

        private void CalculateRevs()
        {
            // calculate engine revs (for display / sound)
            CalculateGearFactor();
            // Example with 5 gears in gear 2 and a boundary of 1: gearNumFactor is 0.4,
            // revsRangeMin is CurveFactor(0.4) = 0.64 and revsRangeMax is 1, so a gearFactor of
            // 0.5 gives Revs of 0.82.
            var gearNumFactor = gearNum/(float) noOfGears;
            var revsRangeMin = ULerp(0f, revRangeBoundary, CurveFactor(gearNumFactor));
            var revsRangeMax = ULerp(revRangeBoundary, 1f, gearNumFactor);
            Revs = ULerp(revsRangeMin, revsRangeMax, gearFactor);
        }

        private void CapSpeed()
        {
            // Compares the speed in speedType's units. When over the cap, velocity is reset to
            // exactly topspeed along its current direction and scaled by the timeline's time scale
            // clamped to 0..1. For example, Kph with a topspeed of 180 caps at 50 m/s. Any other
            // speedType value leaves velocity unchanged.
            var speed = rigidbody.velocity.magnitude;
            switch (speedType)
            {
                case SpeedType.Mph:
                    speed *= 2.2369363f;
                    if (speed > topspeed)
                    {
                        rigidbody.velocity = (topspeed/2.2369363f)*rigidbody.velocity.normalized*
                                             Mathf.Clamp(timeline.timeScale, 0, 1);
                    }

                    break;

                case SpeedType.Kph:
                    speed *= 3.6f;
                    if (speed > topspeed)
                    {
                        rigidbody.velocity = (topspeed/3.6f)*rigidbody.velocity.normalized*
                                             Mathf.Clamp(timeline.timeScale, 0, 1);
                    }

                    break;
            }
        }

        private void ApplyDrive(float accel, float footbrake)
        {
            // currentTorque is split equally among the driven wheels: quartered for four-wheel
            // drive, halved for the front or rear pair.
            switch (carDriveType)
            {
                case CarDriveType.FourWheelDrive:
                    var thrustTorque = accel*(currentTorque/4f);
                    for (var i = 0; i < 4; i++)
                    {
                        wheelColliders[i].motorTorque = thrustTorque;
                    }
                    break;

                case CarDriveType.FrontWheelDrive:
                    thrustTorque = accel*(currentTorque/2f);
                    wheelColliders[0].motorTorque = wheelColliders[1].motorTorque = thrustTorque;
                    break;

                case CarDriveType.RearWheelDrive:
                    thrustTorque = accel*(currentTorque/2f);
                    wheelColliders[2].motorTorque = wheelColliders[3].motorTorque = thrustTorque;
                    break;
            }


            for (var i = 0; i < 4; i++)
            {
                // Above 5 mph and moving within 50 degrees of the nose, the footbrake acts as
                // brake torque. Otherwise a footbrake input releases the brakes and drives all
                // four wheels backward with reverseTorque, so the same input first brakes and then
                // reverses. Slow with no footbrake, the brake torque is left untouched.
                if (CurrentSpeed > 5 && Vector3.Angle(transform.forward, rigidbody.velocity) < 50f)
                {
                    wheelColliders[i].brakeTorque = brakeTorque*footbrake;
                }
                else if (footbrake > 0)
                {
                    wheelColliders[i].brakeTorque = 0f;
                    wheelColliders[i].motorTorque = -reverseTorque*footbrake;
                }
            }
        }

        private void SteerHelper()
        {
            // Returns without updating oldRotation unless all four wheels touch the ground.
            for (var i = 0; i < 4; i++)
            {
                if (!wheelColliders[i].GetGroundHit(out TestingValues.wheelHit))
                {
                    return;
                }
            }

            // Velocity turns about world up by steerHelper times the yaw change. Changes of 10
            // degrees or more are skipped; this includes wraps past 0/360, such as 355 to 5, which
            // counts as 350.
            var turnAdjust = (transform.eulerAngles.y - oldRotation)*steerHelper;
            if (Mathf.Abs(oldRotation - transform.eulerAngles.y) < 10f)
            {
                var velRotation = Quaternion.AngleAxis(turnAdjust, Vector3.up);
                rigidbody.velocity = velRotation*rigidbody.velocity;
            }

            oldRotation = transform.eulerAngles.y;
        }

        // this is used to add more grip in relation to speed
        private void AddDownForce()
        {
            // The force grows linearly with speed: downforce 100 at 20 m/s pushes 2000 along the
            // car's down axis.
            wheelColliders[0].attachedRigidbody.AddForce(
                -transform.up*downforce*wheelColliders[0].attachedRigidbody.velocity.magnitude);
        }

        // crude traction control that reduces the power to wheel if the car is wheel spinning too much
        private void TractionControl()
        {
            // Every driven wheel's slip adjusts the one shared currentTorque, so four-wheel drive
            // can move it by up to four steps per call.
            switch (carDriveType)
            {
                case CarDriveType.FourWheelDrive:
                    // loop through all wheels
                    for (var i = 0; i < 4; i++)
                    {
                        wheelColliders[i].GetGroundHit(out TestingValues.wheelHit);

                        AdjustTorque(TestingValues.wheelHit.forwardSlip);
                    }
                    break;

                case CarDriveType.RearWheelDrive:
                    wheelColliders[2].GetGroundHit(out TestingValues.wheelHit);
                    AdjustTorque(TestingValues.wheelHit.forwardSlip);

                    wheelColliders[3].GetGroundHit(out TestingValues.wheelHit);
                    AdjustTorque(TestingValues.wheelHit.forwardSlip);
                    break;

                case CarDriveType.FrontWheelDrive:
                    wheelColliders[0].GetGroundHit(out TestingValues.wheelHit);
                    AdjustTorque(TestingValues.wheelHit.forwardSlip);

                    wheelColliders[1].GetGroundHit(out TestingValues.wheelHit);
                    AdjustTorque(TestingValues.wheelHit.forwardSlip);
                    break;
            }
        }


        private void AdjustTorque(float forwardSlip)
        {
            // Each call moves the torque by 10*tractionControl; at 0.5, slip removes 5 and
            // otherwise 5 is added up to fullTorqueOverAllWheels. Removal only happens while
            // currentTorque is at least 0, so it can dip at most one step below zero before the
            // else branch adds torque back.
            if (forwardSlip >= slipLimit && currentTorque >= 0)
            {
                currentTorque -= 10*tractionControl;
            }
            else
            {
                currentTorque += 10*tractionControl;
                if (currentTorque > fullTorqueOverAllWheels)
                {
                    currentTorque = fullTorqueOverAllWheels;
                }
            }
        }

        /// <summary>
        /// One WheelHit shared by every controller as the out target of each ground-hit query; each
        /// value is read straight after its own query.
        /// </summary>
        private static class TestingValues
        {
            internal static WheelHit wheelHit;
        }
    }
}

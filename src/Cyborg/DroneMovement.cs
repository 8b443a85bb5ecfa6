using System;
using System.Collections;
using System.Collections.Generic;
using Chronos;
using LannoLor.Application;
using LannoLor.Application.Game;
using LannoLor.Application.Pools;
using UnityEngine;

namespace Cyborg
{
	/// <summary>
	/// Drone movement logic
	/// </summary>
	[Serializable]
	[RequireComponent(typeof(Rigidbody))]
	public class DroneMovement : MonoBehaviour
	{
		#region Fields

		/// <summary>
		/// Processed holder for velocity samples when smoothing activated
		/// </summary>
		private readonly Queue<Vector3> velocitySamples = new Queue<Vector3>();

		/// <summary>
		/// Cached Separation force
		/// </summary>
		private Vector3 separation;

		/// <summary>
		/// Cached alignment force
		/// </summary>
		private Vector3 alignment;

		/// <summary>
		/// Cached cohesion force
		/// </summary>
		private Vector3 cohesion;

		/// <summary>
		/// Cached Speed Calculations of each axis
		/// </summary>
		private Vector3 bounds;

		/// <summary>
		/// Configuration bundled blue-print for drone
		/// </summary>
		[SerializeField]
		private MovementConfiguration activeConfig;

		/// <summary>
		/// Controller that this drone is assigned to
		/// </summary>
		[SerializeField]
		private SwarmController currentController = null;

		/// <summary>
		/// Current facing angle converted into cosine form
		/// </summary>
		private float facingAngle = 0f;

		/// <summary>
		/// Cached standard bounding radius depending on size of this drone
		/// </summary>
		private float boundingRadius = 0f;

		/// <summary>
		/// Cached standard delay-time for when raycast pulses on forward cast
		/// </summary>
		private WaitForEndOfFrame waitForCheckForCollision = new WaitForEndOfFrame();

		/// <summary>
		/// WaitForEndOfFrame processing time
		/// </summary>
		private WaitForEndOfFrame waitForactiveMovementProcess = new WaitForEndOfFrame();

		/// <summary>
		/// Current state of drone processing
		/// </summary>
		[SerializeField]
		private FlockState currentState = FlockState.Disabled;

		/// <summary>
		/// Cached rigidbody reference
		/// </summary>
		private Rigidbody rigidBodyComp = null;

		/// <summary>
		/// Cached and incremental averaged hit data from forward raycast
		/// </summary>
		private RaycastHit liveHitData = new RaycastHit();

		/// <summary>
		/// Cached average point of collision
		/// </summary>
		private Vector3 avoidanceTarget = Vector3.zero;

		/// <summary>
		/// Equivalent to the assigned frame count of random movement change count
		/// </summary>
		[SerializeField]
		private int randomFrameCount = 0;

		/// <summary>
		/// Cached random generated vector3 point
		/// </summary>
		[SerializeField]
		private Vector3 randomMove = Vector3.zero;

		/// <summary>
		/// Reference to pool member component
		/// </summary>
		[SerializeField]
		private PoolMember poolMember = null;

		/// <summary>
		/// Target transform to follow
		/// </summary>
		private Transform currentTarget = null;

		/// <summary>
		/// The cached movement processing loop
		/// </summary>
		private Coroutine activeMovementProcess = null;

		/// <summary>
		/// The cached collision processing loop
		/// </summary>
		private Coroutine activeCollisionDetection = null;

		/// <summary>
		/// Cached reference for position to resume attention towards
		/// </summary>
		private Vector3 resumeTarget = Vector3.zero;

		/// <summary>
		/// Cached watch that controls time for drone movement
		/// </summary>
		private Timeline timeline = null;

		/// <summary>
		/// Cached instance for current drone rigidbody
		/// </summary>
		private Rigidbody droneBody;

		/// <summary>
		/// Cached main gameplay manager instance reference
		/// </summary>
		private CyborgGameplayManager cyborgGameplaymanagerRef;

		/// <summary>
		/// Main game manager instance cached for any pause or menu processing
		/// </summary>
		public GameManager gameManager;

		#endregion Fields

		#region Methods

		/// <summary>
		/// Used to init the drone logic within the scene environment for processing
		/// </summary>
		/// <param name="controller">The controller this drone cntorls</param>
		/// <param name="config">The configuration for this drone</param>
		public void Init(SwarmController controller, MovementConfiguration config)
		{
			// Timeline drives all drone timing here, so pausing or slowing the Chronos clock also
			// slows steering and turning.
			this.timeline = GetComponent<Timeline>();
			this.droneBody = GetComponent<Rigidbody>();
			// Pooled drones may come back kinematic from an earlier attack, and velocity-based
			// steering only works on a non-kinematic body.
			this.droneBody.isKinematic = false;

			// Static event subscription; OnDisable removes it, so a despawned drone stops
			// answering DestroyAll.
			DroneSwarmManager.DestroyAllDrones += OnDestroyAllDrones;

			this.currentController = controller;
			this.activeConfig = config;

			// Paired with the unsubscribe in OnDisable; Init must run once per spawn or the
			// handler is added twice.
			this.currentController.FlockStateChanged += OnFlockStateChanged;
			this.rigidBodyComp = this.gameObject.GetComponent<Rigidbody>();

			// Stores the cosine of the configured angle, not degrees. For example, a FacingCosine
			// of 60 gives 0.5.
			this.facingAngle = Mathf.Cos(this.activeConfig.FlockingChar.FacingCosine * Mathf.Deg2Rad);
			this.boundingRadius = GetBoundingRadius(this.transform);

			// Collision checking starts before the first state change, so a drone that spawns
			// facing a wall can switch to AvoidObjects at once.
			this.StartCollisionChecking();

			// initialize drone to directly to target
			OnFlockStateChanged(controller.ActiveState);

			if (this.cyborgGameplaymanagerRef == null)
			{
				this.cyborgGameplaymanagerRef = CyborgGameplayManager.Instance;
			}

			// The game manager is read from the gameplay manager's timeManager field, so the
			// gameplay manager must exist before any drone is initialised.
			this.gameManager = this.cyborgGameplaymanagerRef.timeManager;
		}

		/// <summary>
		/// Used to force this drone back into basic flocking procedure
		/// </summary>
		public void ReturnToFlock()
		{
			// Rotation only; flocking resumes through OnFlockStateChanged once the angle falls
			// under 2 degrees. currentTarget is null until Follow has run at least once.
			StartCoroutine(SmoothLookAtTarget(currentTarget.transform.position, 3000f, 2f, true));
		}

		/// <summary>
		/// Used to start a forced attack procedure
		/// </summary>
		public void StartAttack()
		{
			OnFlockStateChanged(FlockState.Attack);
		}

		/// <summary>
		/// Used to force a drone to straight find target for imminent attack
		/// </summary>
		public void ForceDroneAttackAction()
		{
			// Kinematic stops the physics velocity while the drone turns to face the camera.
			// canResumeFlocking is false, so the drone stays in Attack.
			this.droneBody.isKinematic = true;
			StartCoroutine(SmoothLookAtTarget(Camera.main.transform.position, 2000, .1f, false));
		}

		/// <summary>
		/// Coroutine version of smoothly locking rotation towards target with optional <see cref="canResumeFlocking"/>
		/// </summary>
		/// <param name="targetPosition">Settable position to target</param>
		/// <param name="duration">The total time to wait for rotation sighting</param>
		/// <param name="searchLimit">The cut-off angle to check if drone is calculated will face target</param>
		/// <param name="canResumeFlocking">Indicates if this drone fog is available to return to flock when finished</param>
		/// <returns>Short hand of rotation velocity process</returns>
		private IEnumerator SmoothLookAtTarget(Vector3 targetPosition, float duration, float searchLimit, bool canResumeFlocking)
		{
			Vector3 directionFromObjectToTarget = targetPosition - this.gameObject.transform.position;
			// Flattening y makes the look rotation horizontal only, so the drone never pitches
			// toward a target above or below it.
			directionFromObjectToTarget.y = 0; // Ignore y value
			Quaternion lookRotation = Quaternion.LookRotation(directionFromObjectToTarget); // Create a looking rotation

			while (this.transform.rotation != lookRotation)
			{
				// Do Slerp
				this.transform.rotation = Quaternion.Lerp(this.transform.rotation, lookRotation, (this.timeline.deltaTime * (duration / 360)));
				// Without the resume flag the rotation snaps to lookRotation, and the loop then
				// ends on the while test the next frame.
				if (Quaternion.Angle(this.transform.rotation, lookRotation) < searchLimit)
				{
					// mash close to it if we get real close
					this.transform.rotation = lookRotation;
					// Only does this when we're supposed to resume flocking
					if (canResumeFlocking)
					{
						// An attack left the body kinematic; steering needs it dynamic again.
						this.droneBody.isKinematic = false;
						this.droneBody.WakeUp();
						OnFlockStateChanged(FlockState.FollowFlock);
						break;
					}
				}

				yield return null;
			}
		}

		/// <summary>
		/// Used to despawn self from pool
		/// </summary>
		public void SelfDeSpawn()
		{
			// Guards against despawning twice, since DestroyAllDrones and a health check can both
			// reach here in the same frame.
			if (this.gameObject.activeSelf == true)
			{
				this.poolMember.Pool.DeSpawn(this.poolMember);
			}
		}

		#region Steering Behaviours

		#region Flocking Steering

		/// <summary>
		/// Steers drone towards the center of mass of the drones it faces
		/// </summary>
		/// <param name="targets">List of drones in controller</param>
		/// <returns>Adjusted cohesion from all drones bound per state</returns>
		public Vector3 CohesionSteering(ICollection<DroneMovement> targets)
		{
			Vector3 centerOfMass = Vector3.zero;
			int currentSteeringCount = 0;
			foreach (DroneMovement target in targets)
			{
				// facingAngle holds a cosine, so only neighbours within FacingCosine degrees of
				// this drone's forward count.
				if (IsFacing(target.transform.position, this.facingAngle) == true)
				{
					centerOfMass += target.transform.position;
					currentSteeringCount++;
				}
			}

			// With no neighbours passing the filter there is no center of mass, and dividing by
			// zero would give NaN.
			if (currentSteeringCount == 0)
			{
				return Vector3.zero;
			}
			else
			{
				centerOfMass /= currentSteeringCount;
				return Arrive(centerOfMass);
			}
		}

		/// <summary>
		/// Steers drone to match the velocity of the drones it faces
		/// </summary>
		/// <param name="targets">List of drones to check swarm configuration</param>
		/// <returns>Gives back the adjustment to take for velocity matching</returns>
		public Vector3 VelocityMatch(ICollection<DroneMovement> targets)
		{
			Vector3 velocityBalance = Vector3.zero;
			int currentSteeringCount = 0;
			foreach (DroneMovement target in targets)
			{
				if (IsFacing(target.transform.position, this.facingAngle) == true)
				{
					// apply movement to the direction of steering
					Rigidbody otherBody = target.GetComponent<Rigidbody>();
					Vector3 targetDirection = otherBody.velocity - this.rigidBodyComp.velocity;
					// Dividing by TimeToTarget means the gap is closed over that many seconds.
					// TimeToTarget must be non-zero.
					targetDirection /= this.activeConfig.BasicMovement.TimeToTarget;
					velocityBalance += targetDirection;
					currentSteeringCount++;
				}
			}

			if (currentSteeringCount > 0)
			{
				velocityBalance /= currentSteeringCount;
				if (velocityBalance.magnitude > this.activeConfig.BasicMovement.MaxAcceluration)
				{
					velocityBalance = velocityBalance.normalized * this.activeConfig.BasicMovement.MaxAcceluration;
				}

				return velocityBalance;
			}
			else
			{
				return velocityBalance;
			}
		}

		/// <summary>
		/// Steers drone from a target the force away and faster depending on proximity
		/// </summary>
		/// <param name="targets">Drone instances within the swarm</param>
		/// <returns>Fleeing force to move this drone in the other direction from target bound to drone</returns>
		public Vector3 Separation(ICollection<DroneMovement> targets)
		{
			Vector3 fleeingForce = Vector3.zero;

			foreach (DroneMovement target in targets)
			{
				Vector3 direction = this.transform.position - target.transform.position;
				float distance = direction.magnitude;
				// The list holds this drone too; it adds nothing, because a zero direction times
				// any strength stays zero.
				if (distance < this.activeConfig.FlockingChar.MaxSeparationDistance)
				{
					float targetBoundingRadius = GetBoundingRadius(target.transform);
					// Strength falls linearly from the maximum when the bounding spheres touch to
					// 0 at MaxSeparationDistance. The divisor is zero or negative if the two radii
					// add up to the distance.
					float strength =
						this.activeConfig.FlockingChar.MaxSeparationAcceleration *
						(this.activeConfig.FlockingChar.MaxSeparationDistance - distance) /
						(this.activeConfig.FlockingChar.MaxSeparationDistance - this.boundingRadius - targetBoundingRadius);

					fleeingForce += direction * strength;
				}
			}

			return fleeingForce;
		}

		#endregion Flocking Steering

		/// <summary>
		/// Steers drone to follow the direction of the target and the velocity of it accordingly
		/// </summary>
		/// <param name="target">The transform target to follow</param>
		/// <returns>Desired Location</returns>
		public Vector3 Follow(Transform target)
		{
			this.currentTarget = target;
			Vector3 direction = target.position - this.transform.position;
			float distance = direction.magnitude;

			float speed = this.rigidBodyComp.velocity.magnitude;

			float prediction;

			// Far or slow followers look ahead by the maxPrediction cap; otherwise they look ahead
			// by their time to close the gap. For example, distance 10 at speed 5 gives 2 s.
			if (speed <= distance / this.activeConfig.BasicMovement.maxPrediction)
			{
				prediction = this.activeConfig.BasicMovement.maxPrediction;
			}
			else
			{
				prediction = distance / speed;
			}

			// The target needs a Rigidbody; its velocity is projected ahead by the prediction
			// time.
			Vector3 explicitTarget = target.position + target.GetComponent<Rigidbody>().velocity * prediction;

			// use seek for target travel of this drone
			return Seek(explicitTarget);
		}

		/// <summary>
		/// Here for subscribers to destroy all drones or self-deSpawn
		/// </summary>
		private void OnDestroyAllDrones()
		{
			SelfDeSpawn();
		}

		/// <summary>
		/// Observer for changes in FlockState
		/// </summary>
		/// <param name="obj">New state received</param>
		private void OnFlockStateChanged(FlockState obj)
		{
			// Re-entering the same state would restart its coroutine, so repeated raycast hits
			// leave AvoidObjects running as it is.
			if (this.currentState == obj)
			{
				return;
			}

			// Only one movement loop runs at a time; the old one is stopped before the state field
			// changes.
			if (this.activeMovementProcess != null)
			{
				StopCoroutine(this.activeMovementProcess);
				this.activeMovementProcess = null;
			}

			this.currentState = obj;
			// DisableDroneMovement also clears the collision loop, and any later non-Disabled
			// state brings it back.
			if (this.currentState != FlockState.Disabled)
			{
				if (this.activeCollisionDetection == null)
				{
					StartCollisionChecking();
				}
			}
			else
			{
				// disabled
				DisableDroneMovement();
				return;
			}

			switch (this.currentState)
			{
				case FlockState.FollowFlock:
					this.activeMovementProcess = StartCoroutine(FollowFlockMovement());
					break;

				case FlockState.Scatter:
					this.activeMovementProcess = StartCoroutine(ScatterMovement());
					break;

				case FlockState.AvoidObjects:
					this.activeMovementProcess = StartCoroutine(ObjectAvoidanceMovement());
					break;

				case FlockState.Attack:
					// Attack starts no loop, so activeMovementProcess stays null while the drone
					// turns to face the camera.
					ForceDroneAttackAction();
					break;
			}
		}

		/// <summary>
		/// Used internally to initiate scheduled checking for collision raycast
		/// </summary>
		private void StartCollisionChecking()
		{
			if (this.activeCollisionDetection != null)
			{
				StopCoroutine(this.activeCollisionDetection);
				this.activeCollisionDetection = null;
			}

			this.activeCollisionDetection = StartCoroutine(CheckForCollision());
		}

		/// <summary>
		/// Draws the current random move target when the drone is selected in the editor
		/// </summary>
		private void OnDrawGizmosSelected()
		{
			Gizmos.color = Color.cyan;
			Gizmos.DrawCube(this.randomMove, Vector3.one);
		}

		/// <summary>
		/// Remove drone from current swarm, clear all flags and processes then reset state to disabled
		/// </summary>
		private void OnDisable()
		{
			// Stopping coroutines first means no steering loop runs after the controller reference
			// is cleared below.
			DisableDroneMovement();

			// un-subscribe from previous controller
			DroneSwarmManager.DestroyAllDrones -= OnDestroyAllDrones;
			this.currentController.FlockStateChanged -= OnFlockStateChanged;
			// Tells the controller to drop this drone from its list before the link to it is
			// cleared.
			this.currentController.OnChildDestroyed(this);
			this.currentController = null;
			this.currentState = FlockState.Disabled;
			this.facingAngle = 0f;

			if (this.activeCollisionDetection != null)
			{
				StopCoroutine(this.activeCollisionDetection);
				this.activeCollisionDetection = null;
			}
		}

		/// <summary>
		/// Used to move in full scale flocking configuration for current swarm types
		/// </summary>
		/// <returns>Pipe-line update</returns>
		private IEnumerator FollowFlockMovement()
		{
			while (this.currentState == FlockState.FollowFlock)
			{
				Vector3 accel = Vector3.zero;
				// Each steering term is weighted separately. Follow and Arrive both aim at the
				// same target and carry no weight.
				accel += (CohesionSteering(this.currentController.ActiveDrones) * this.activeConfig.FlockingChar.CohesionWeight);
				accel += (Separation(this.currentController.ActiveDrones) * this.activeConfig.FlockingChar.SeparationWeight);
				accel += (VelocityMatch(this.currentController.ActiveDrones) * this.activeConfig.FlockingChar.VelocityMatchWeight);
				accel += Follow(this.currentController.ActiveConfiguration.Target);
				accel += Arrive(this.currentController.ActiveConfiguration.Target.position);

				// uses randomize movement before steering on frame jump
				if (this.activeConfig.BasicMovement.canRandomizeMovement)
				{
					// Using Random Movement
					this.transform.position = RandomMovement();
				}

				Steer(accel);

				// facing direction of movement
				LookWhereYoureGoing();
				yield return this.waitForactiveMovementProcess;
			}

			this.activeMovementProcess = null;
		}

		/// <summary>
		/// Used to drive drone in to random places within the play space off random generated movements
		/// </summary>
		/// <returns>Pipe-line update</returns>
		private IEnumerator ScatterMovement()
		{
			// The scatter point builds on the last randomMove rather than the current position, so
			// it can drift further each time.
			this.randomMove = GenerateRandomPoint();

			while (this.currentState == FlockState.Scatter)
			{
				Vector3 accel = Vector3.zero;
				accel += Arrive(this.randomMove);

				this.transform.position = RandomMovement();

				Steer(accel);

				// facing direction of movement
				LookWhereYoureGoing();
				yield return this.waitForactiveMovementProcess;
			}

			this.activeMovementProcess = null;
		}

		/// <summary>
		/// Used to drive drone away from object avoidance target position
		/// </summary>
		/// <returns>Pipe-line update</returns>
		private IEnumerator ObjectAvoidanceMovement()
		{
			while (this.currentState == FlockState.AvoidObjects)
			{
				Vector3 accel = Vector3.zero;
				// With no current hit, AvoidObjects returns the last avoidance point, so the drone
				// keeps heading there.
				accel += Arrive(AvoidObjects(this.liveHitData));

				Steer(accel);

				// facing direction of movement
				LookWhereYoureGoing();
				yield return this.waitForactiveMovementProcess;
			}

			this.activeMovementProcess = null;
		}

		/// <summary>
		/// Used to check forward collision if drone is on right course; use delay
		/// </summary>
		/// <returns>Pipe-line update</returns>
		private IEnumerator CheckForCollision()
		{
			// Runs every frame until stopped; it is the only way into AvoidObjects.
			while (true)
			{
				Ray activeRay = new Ray(this.transform.position, this.transform.forward);
				if (Physics.Raycast(activeRay, out this.liveHitData, this.activeConfig.CollisionAvoidance.ForwardAvoidanceDistance, this.activeConfig.CollisionAvoidance.AvoidMask))
				{
					OnFlockStateChanged(FlockState.AvoidObjects);
				}

				yield return this.waitForCheckForCollision;
			}
		}

		/// <summary>
		/// Used to halt all movement logic on current drone sent state to disable
		/// </summary>
		private void DisableDroneMovement()
		{
			// This stops every coroutine on the drone, including any SmoothLookAtTarget still
			// running.
			StopAllCoroutines();
			this.activeMovementProcess = null;
			this.activeCollisionDetection = null;
		}

		/// <summary>
		/// Generate random point for level of 'scatter chaos'
		/// </summary>
		/// <returns>Position of vector 3 point after fix on observation position</returns>
		public Vector3 RandomMovement()
		{
			// Moving randomly
			this.randomFrameCount++;
			var forwardPosition = this.transform.position;

			// Change values on assigned frame count
			if (this.randomFrameCount >= this.activeConfig.BasicMovement.RandomMovementFrameActivation)
			{
				forwardPosition += (UnityEngine.Random.onUnitSphere * this.activeConfig.BasicMovement.RandomSeparation);
				this.randomFrameCount = 0;
			}

			return forwardPosition;
		}

		/// <summary>
		/// Generates random point within defined distance
		/// </summary>
		/// <returns>Summation of random move - additionally generated</returns>
		public Vector3 GenerateRandomPoint()
		{
			this.randomMove += (UnityEngine.Random.onUnitSphere * this.activeConfig.BasicMovement.RandomPointDistance);
			return this.randomMove;
		}

		/// <summary>
		/// Used to move drone away from object
		/// </summary>
		/// <param name="activeHit">The hit transform on collision</param>
		/// <returns>Gives a continued bypass location for the drone to move towards</returns>
		public Vector3 AvoidObjects(RaycastHit activeHit)
		{
			if (activeHit.transform == null)
			{
				// targeting the last found target
				return this.avoidanceTarget;
			}

			// create the avoid target from the point of collision before semi-random
			this.avoidanceTarget = activeHit.normal + activeHit.point + UnityEngine.Random.insideUnitSphere * this.activeConfig.CollisionAvoidance.WallAvoidanceDistance;
			return this.avoidanceTarget;
		}

		/// <summary>
		/// Actually returns the 8 corners of the trigger collider on the collide object
		/// </summary>
		/// <param name="hit">The hit position data of collided raycast hit - from drone raycast</param>
		/// <returns>List, Sets of Vector3 defining 8 corners of a cube bounds</returns>
		private List<Vector3> ObjectsCorners(RaycastHit hit)
		{
			List<Vector3> triggerColliderCorners = new List<Vector3>(8);

			// bounds
			triggerColliderCorners.Add(hit.transform.TransformPoint(new Vector3(0.5f, 0.5f, 0.5f)) + new Vector3(this.activeConfig.CollisionAvoidance.WallAvoidanceDistance, 0f, 0f));
			triggerColliderCorners.Add(hit.transform.TransformPoint(new Vector3(0.5f, 0.5f, -0.5f)) + new Vector3(this.activeConfig.CollisionAvoidance.WallAvoidanceDistance, 0f, 0f));
			triggerColliderCorners.Add(hit.transform.TransformPoint(new Vector3(-0.5f, 0.5f, 0.5f)) + new Vector3(-this.activeConfig.CollisionAvoidance.WallAvoidanceDistance, 0f, 0f));
			triggerColliderCorners.Add(hit.transform.TransformPoint(new Vector3(-0.5f, 0.5f, -0.5f)) + new Vector3(-this.activeConfig.CollisionAvoidance.WallAvoidanceDistance, 0f, 0f));
			triggerColliderCorners.Add(hit.transform.TransformPoint(new Vector3(0.5f, -0.5f, 0.5f)) + new Vector3(this.activeConfig.CollisionAvoidance.WallAvoidanceDistance, 0f, 0f));
			triggerColliderCorners.Add(hit.transform.TransformPoint(new Vector3(0.5f, -0.5f, -0.5f)) + new Vector3(this.activeConfig.CollisionAvoidance.WallAvoidanceDistance, 0f, 0f));
			triggerColliderCorners.Add(hit.transform.TransformPoint(new Vector3(-0.5f, -0.5f, -0.5f)) + new Vector3(-this.activeConfig.CollisionAvoidance.WallAvoidanceDistance, 0f, 0f));
			triggerColliderCorners.Add(hit.transform.TransformPoint(new Vector3(-0.5f, -0.5f, 0.5f)) + new Vector3(-this.activeConfig.CollisionAvoidance.WallAvoidanceDistance, 0f, 0f));

			return triggerColliderCorners;
		}

		/// <summary>
		/// Applies another pass step for movement
		/// </summary>
		/// <param name="linearAcceleration">Applicable velocity movement</param>
		private void Steer(Vector3 linearAcceleration)
		{
			this.rigidBodyComp.velocity += (linearAcceleration * timeline.deltaTime);
			if (this.rigidBodyComp.velocity.magnitude > this.activeConfig.BasicMovement.MaxVelocity)
			{
				this.rigidBodyComp.velocity = this.rigidBodyComp.velocity.normalized * this.activeConfig.BasicMovement.MaxVelocity;
			}
		}

		/// <summary>
		/// Bypasses targeted movement with a set max acceleration amount
		/// </summary>
		/// <param name="targetPosition">The position to target towards</param>
		/// <param name="maxSeekAccel">The max acceleration added to the position</param>
		/// <returns>Forward line of processed drone movement</returns>
		private Vector3 Seek(Vector3 targetPosition, float maxSeekAccel)
		{
			Vector3 accel = targetPosition - this.transform.position;
			// The result grows with distance and is never capped here; Steer limits the final
			// velocity.
			accel *= maxSeekAccel;
			return accel;
		}

		/// <summary>
		/// Same as seek, additionally still bypasses defaulting to max acceleration given
		/// </summary>
		/// <param name="targetPosition">The position to target towards</param>
		/// <returns>Forward line of processed drone movement</returns>
		private Vector3 Seek(Vector3 targetPosition)
		{
			return Seek(targetPosition, this.activeConfig.BasicMovement.MaxAcceluration);
		}

		/// <summary>
		/// Rotates this drone by the direction it is moving in with turn speed
		/// </summary>
		private void LookWhereYoureGoing()
		{
			Vector3 direction = this.rigidBodyComp.velocity;
			if (this.activeConfig.BasicMovement.TurnSmoothing == true)
			{
				// Keeps a rolling window of at most SmoothingSamples velocities. The window only
				// stays within that size if SmoothingSamples is at least 1.
				if (this.velocitySamples.Count == this.activeConfig.BasicMovement.SmoothingSamples)
				{
					this.velocitySamples.Dequeue();
				}

				this.velocitySamples.Enqueue(this.rigidBodyComp.velocity);

				direction = Vector3.zero;
				foreach (Vector3 v in this.velocitySamples)
				{
					direction += v;
				}

				direction /= this.velocitySamples.Count;
			}

			LookAtDirection(direction);
		}

		/// <summary>
		/// Faces this drone to the direction it is moving in, with turn speed funnel
		/// </summary>
		/// <param name="direction">Directional velocity</param>
		private void LookAtDirection(Vector3 direction)
		{
			// no singularity
			if (direction.sqrMagnitude > 0.001f)
			{
				Quaternion targetRotation = Quaternion.LookRotation(direction);
				// slerp slow from current rotation to calculated rotation
				this.transform.rotation = Quaternion.Slerp(this.transform.rotation, targetRotation, this.timeline.fixedDeltaTime * this.activeConfig.BasicMovement.TurnSpeed);
			}
		}

		/// <summary>
		/// Full approach slow to movement to arriving location
		/// </summary>
		/// <param name="targetPosition">The location to arrive at</param>
		/// <returns>Equalized force to move with</returns>
		private Vector3 Arrive(Vector3 targetPosition)
		{
			Vector3 directionOrForce = targetPosition - this.transform.position;
			float distance = directionOrForce.magnitude;

			// Execute without the target radius if in the current FlockState machine is avoid objects
			if (this.currentState == FlockState.AvoidObjects)
			{
				// adds avoidance radius so not to avoid with the target
				if (distance < this.activeConfig.CollisionAvoidance.AvoidTargetRadius)
				{
					// Can get stuck in a loop
					OnFlockStateChanged(this.currentController.ActiveState);

					this.rigidBodyComp.velocity = Vector3.zero;
					return Vector3.zero; // arrived successfully
				}
			}
			else if (this.currentState == FlockState.Scatter)
			{
				// adds avoidance radius so not to avoid with the target
				if (distance < this.activeConfig.BasicMovement.TargetRadius)
				{
					// Can get stuck in a loop
					this.randomMove = GenerateRandomPoint();

					this.rigidBodyComp.velocity = Vector3.zero;
					return Vector3.zero; // arrived successfully
				}
			}
			else
			{
				// adds avoidance radius so not to avoid with the target
				if (distance < this.activeConfig.BasicMovement.TargetRadius)
				{
					this.rigidBodyComp.velocity = Vector3.zero;
					return Vector3.zero; // arrived successfully
				}
			}

			// process default velocity force cycle
			float targetSpeed;

			// setup slow-in and out depending on level of distance found before arriving at target
			if (distance > this.activeConfig.BasicMovement.SlowRadius)
			{
				targetSpeed = this.activeConfig.BasicMovement.MaxVelocity;
			}
			else
			{
				// Speed scales down inside SlowRadius. For example, with MaxVelocity 10 and
				// SlowRadius 5, a distance of 2 gives 4.
				targetSpeed = this.activeConfig.BasicMovement.MaxVelocity * (distance / this.activeConfig.BasicMovement.SlowRadius);
			}

			// The unnormalised direction is multiplied by speed, so the desired velocity also
			// grows with distance before the cap below.
			directionOrForce *= targetSpeed;
			Vector3 finalAccel = directionOrForce - this.rigidBodyComp.velocity;
			finalAccel *= (1.0f / this.activeConfig.BasicMovement.TimeToTarget);

			if (finalAccel.magnitude > this.activeConfig.BasicMovement.MaxAcceluration)
			{
				finalAccel = finalAccel.normalized * this.activeConfig.BasicMovement.MaxAcceluration;
			}

			return finalAccel;
		}

		/// <summary>
		/// Used to have a respective direction center separate drone positions
		/// </summary>
		/// <param name="target1">Target to use calculations from</param>
		/// <param name="target2">Target to use calculations from</param>
		/// <returns>Final location to arrive at</returns>
		private Vector3 Interpose(Rigidbody target1, Rigidbody target2)
		{
			// Aims at the midpoint both targets will reach by the time this drone gets there, then
			// steers there with Arrive.
			Vector3 midPoint = (target1.position + target2.position) / 2.0f;
			float timeToReachMidPoint = Vector3.Distance(midPoint, this.transform.position) / this.activeConfig.BasicMovement.MaxVelocity;

			// predict future positions of targets
			Vector3 predictedPositionOne = target1.position + (target1.velocity * timeToReachMidPoint);
			Vector3 predictedPositionTwo = target2.position + (target2.velocity * timeToReachMidPoint);

			// recalculate mid point
			midPoint = (predictedPositionOne + predictedPositionTwo) / 2;

			// arrive at point
			return Arrive(midPoint);
		}

		/// <summary>
		/// Overload for checking position is facing target - direction wise dictionary
		/// </summary>
		/// <param name="target">The target position to check</param>
		/// <returns>If this drone position is facing a direction towards target</returns>
		private bool IsInFront(Vector3 target)
		{
			return IsFacing(target, 0.0f);
		}

		/// <summary>
		/// Used to check angle of position relative to a target with angle limit, drone is facing target if true
		/// </summary>
		/// <param name="target">The target position to check</param>
		/// <param name="angle">The cosine of the angle limit to calculate bounds off</param>
		/// <returns>If the target lies within the angle limit of this drone's forward</returns>
		private bool IsFacing(Vector3 target, float angle)
		{
			// direction from transform position of drone to target position
			Vector3 toTarget = (target - this.transform.position).normalized;
			// Compares the cosine between this drone's forward and the direction to the target
			// with the limit.
			return Vector3.Dot(this.transform.forward, toTarget) >= angle;
		}

		/// <summary>
		/// Returns standard radius based upon the size of the drone and bounding area
		/// </summary>
		/// <param name="t">Transform of the relative drone</param>
		/// <returns>Bounding-box scale radius from the collider trigger, on the captured drone-transform</returns>
		private float GetBoundingRadius(Transform t)
		{
			SphereCollider droneCollider = t.GetComponent<SphereCollider>();
			// Uses local scale only, so a parent's scale is ignored. A SphereCollider must be
			// present.
			float meterials = Mathf.Max(t.localScale.x, t.localScale.y, t.localScale.z);
			return meterials * droneCollider.radius;
		}

		#endregion Steering Behaviours

		#endregion Methods
	}
}

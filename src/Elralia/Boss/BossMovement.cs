/*
 * Drives the boss along a waypoint path at a speed that eases toward a target set by the boss's
 * distance to the main camera and by the level's phase speed. Awake snaps the boss to its current
 * waypoint and fills in missing references. Update does nothing until a GameBeginEvent arrives
 * through EventsJunction; that handler also sets the default near and far tuning and collects the
 * dash targets. After that, each frame picks a catch-up, near or far speed, feeds the eased speed
 * to WaypointFollow, and moves and turns the boss toward the follower's transform, either exactly
 * or by slerp. Other code can retune it at runtime through setTargetDistance and setDistance.
 */
using UnityEngine;
using Elralia.EventsSystem;
using Elralia.Environment;
using Elralia.Player;
using Chronos;

namespace Elralia.Boss
{
	public class BossMovement: MonoBehaviour
	{
		[SerializeField] private Timeline timeline;

		public LevelController levelController;
		public WaypointFollow waypointFollow;
		public bool exactPosition;
		public bool exactOrientation;
		public float positionSlerpMult = 1.0f;
		public float orientationSlerpMult = 1.0f;
		public float targetSpeed;
		private float actualSpeed;
		
		public float distance = 100f;
		public float deltaMult;

		private float nearSpeed;
		private float nearDeltaMult;
		private float farSpeed;
		private float farDeltaMult;
		[HideInInspector] public float distanceToPlayer;

		public float targetDistance;
		public bool distanceReached;
		public PlayerControl playerControl;
		public float slowSpeed;
		public float fastSpeed;
		public float slowDelta = 0.1f;
		public float fastDelta = 0.1f;
		public bool matchCurrentPhaseSpeed;
		private float delta;
		private float speedTarget;
		/// <summary>
		/// distanceReached is true only while the camera distance is within this many units of
		/// targetDistance.
		/// </summary>
		private float distReachThreshold = 1f;
		private Plane bossPlane;

		private bool gameHasBegun;

		public Animator swimAnimation;

		private BossAI bossAI;

		private bool bossIsStunned = false;

		public DashTarget[] dashTargets;

		void Awake()
		{
			if (waypointFollow == null)
				waypointFollow = GetComponent<WaypointFollow>();

			if (waypointFollow.currentWaypoint != null)
			{
				transform.position = waypointFollow.currentWaypoint.transform.position;
				transform.rotation = waypointFollow.currentWaypoint.transform.rotation;
			}
			// The plane faces backwards and sits `distance` units behind the boss's starting pose.
			bossPlane.SetNormalAndPosition(-transform.forward, transform.position - transform.forward * distance);

			bossAI = GetComponent<BossAI>();

			if (playerControl == null)
				playerControl = GameObject.FindObjectOfType<PlayerControl>();

			if (swimAnimation == null)
				swimAnimation = GetComponent<Animator>();


		}

		void OnEnable()
		{
			// Paired with the removal in OnDisable, so GameBegin is registered only while the
			// component is enabled.
			EventsJunction.instance.AddListener<GameBeginEvent>(GameBegin);	

		}

		void OnDisable()
		{
			EventsJunction.instance.RemoveListener<GameBeginEvent>(GameBegin);	

		}

		private void GameBegin(GameBeginEvent ev)
		{
			// Default tuning: keep 150 units from the camera; near speed is 1.5 times phase speed
			// with delta multiplier 10, and far speed is 1 times phase speed with multiplier 10.
			setTargetDistance(150f, 1.5f, 10f, 1f, 10f);

			// Dash targets are gathered here rather than in Awake, and Update loops over this
			// array; the gameHasBegun guard keeps those loops from running before it is filled.
			dashTargets = GetComponentsInChildren<DashTarget>();

			gameHasBegun = true;
		}


		void Update()
		{
			if (!gameHasBegun)
				return;

			distanceToPlayer = Vector3.Distance(transform.position, Camera.main.transform.position);

			// Catch-up takes priority over the distance checks. This targetSpeed already includes
			// the phase speed and is multiplied by it again below, so with phase speed 10 the
			// eased target becomes 200.
			if (bossAI.playerGotInFront)
			{
				targetSpeed = levelController.currentPhaseSpeed * 2f;
				deltaMult = 15;
			}
			else if (distanceToPlayer < targetDistance && !playerControl.striking && !playerControl.dashing)
			{
				// This branch is used only when the camera is closer than targetDistance and the
				// player is neither striking nor dashing. Any strike or dash falls to the far
				// branch and marks every target as not near.
				targetSpeed = nearSpeed;
				deltaMult = nearDeltaMult;
				foreach (DashTarget target in dashTargets)
					target.SetNear(true);
			}
			else
			{
				targetSpeed = farSpeed;
				deltaMult = farDeltaMult;
				foreach (DashTarget target in dashTargets)
					target.SetNear(false);
			}

			distanceReached = Mathf.Abs(distanceToPlayer - targetDistance) < distReachThreshold;

			// targetSpeed is a multiplier on the phase speed. With phase speed 10 and nearSpeed
			// 1.5, the boss eases toward 15. The speed handed to the path is scaled by timeScale
			// a second time, on top of the already scaled deltaTime.
			actualSpeed = Mathf.SmoothStep(actualSpeed, targetSpeed * levelController.currentPhaseSpeed, timeline.deltaTime * deltaMult);
			waypointFollow.speed = actualSpeed * timeline.timeScale;
			waypointFollow.currentPhaseSpeed = levelController.currentPhaseSpeed * timeline.timeScale;
			// The boss chases the follower object's position, which WaypointFollow advances along
			// the path using the speed set just above.
			Vector3 toTarget = waypointFollow.transform.position;
			if (exactPosition)
			{
				transform.position = toTarget;
			}
			else
			{
				// The slerp rate grows with phase speed; once the product reaches 1, the boss
				// lands on the follower in that frame.
				transform.position = Vector3.Slerp(transform.position, toTarget, timeline.deltaTime * positionSlerpMult * levelController.currentPhaseSpeed);
			}

			Quaternion orientationTarget = waypointFollow.transform.rotation;
			float minThreshold = -45;
			float maxThreshold = 45;

			float y = toTarget.y - transform.position.y;

			// Maps the vertical gap from -45..45 onto 0..1 for the swim blend. For example, y = 9
			// gives (9 + 45) / 90 = 0.6, y = 0 gives 0.5, and anything at or beyond ±45 clamps to
			// 0 or 1.
			float t = Mathf.Clamp01((y - minThreshold) / (maxThreshold - minThreshold));

			swimAnimation.SetFloat("swim", t);

			if (exactOrientation)
			{
				transform.rotation = orientationTarget;
			}
			else
			{
				transform.rotation = Quaternion.Slerp(transform.rotation, orientationTarget, timeline.deltaTime * orientationSlerpMult * levelController.currentPhaseSpeed);
			}
		}

		/// <summary>
		/// Clears distanceReached, so it turns true again only after a later Update finds the
		/// camera within the threshold of the new distance.
		/// </summary>
		public void setTargetDistance(float distance, float nSpeed, float nDeltaMult, float fSpeed, float fDeltaMult)
		{
			distanceReached = false;
			targetDistance = distance;
			nearSpeed = nSpeed;
			nearDeltaMult = nDeltaMult;
			farSpeed = fSpeed;
			farDeltaMult = fDeltaMult;
		}

		public void setDistance(
			bool matchSpeed,
			float dist,
			float slowSpeedMult = 0.5f,
			float fastSpeedMult = 2.0f,
			float slowDeltaMult = 0.01f,
			float fastDeltaMult = 0.01f)
		{
			// While stunned, calls are ignored entirely; BossStunned sets and clears this flag.
			if (bossIsStunned)
			{
				return;
			}
			if (levelController != null)
			{
				// These are absolute values taken from the phase speed at call time, so a later
				// phase change does not update them. With phase speed 10 and the defaults, slow is
				// 5, fast is 20 and both deltas are 0.1.
				distance = dist;
				slowSpeed = levelController.currentPhaseSpeed * slowSpeedMult;
				slowDelta = levelController.currentPhaseSpeed * slowDeltaMult;
				fastSpeed = levelController.currentPhaseSpeed * fastSpeedMult;
				fastDelta = levelController.currentPhaseSpeed * fastDeltaMult;
				matchCurrentPhaseSpeed = matchSpeed;
			}
			else
			{
				Debug.Log("levelController is null");
			}
		}

		/// <summary>
		/// Call when the Boss is stunned by certain actions, this will prevent normal idle/speed behavior
		/// </summary>
		/// <param name="stunActivated"></param>
		/// <param name="dist"></param>
		public void BossStunned(bool stunActivated, float dist)
		{
			// In this class the flag only gates setDistance.
			if (stunActivated)
			{
				UnityEngine.Debug.Log(" BOSS STUNNED - AM_Boss_Movement");
				bossIsStunned = true;
			}
			else
			{
				UnityEngine.Debug.Log(" BOSS Done BEING STUNNED - AM_Boss_Movement");
				bossIsStunned = false;
			}
		}
	}
}

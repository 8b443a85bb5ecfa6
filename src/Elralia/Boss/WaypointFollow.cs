using UnityEngine;
using Elralia.EventsSystem;
using Elralia.Environment;
using Chronos;

namespace Elralia.Boss
{
	/// <summary>
	/// Moves this object along a chain of cubic Bezier segments, one per Waypoint, and exposes the
	/// free room blended between the current and next waypoint. Nothing moves until a
	/// GameBeginEvent arrives.
	/// </summary>
	public class WaypointFollow : MonoBehaviour
	{		
		public Waypoint currentWaypoint;
		/// <summary>
		/// Parameter t on the current segment, kept in [0, 1) by Mathf.Repeat.
		/// </summary>
		private float currentPosition = 0.0f;
        public float speed = 1.0f;
        [HideInInspector]
        public float currentPhaseSpeed = 1.0f;
        [HideInInspector]
        public Vector2 freeRoomXY;
        [HideInInspector]

        public Vector2 currentFreeRoomXY;
        [HideInInspector]
        public Vector2 nextFreeRoomXY;

        [HideInInspector]
        public ModuleType moduleType;

        private bool gameBegun = false;

        Timeline timeLine;

        private void Awake()
        {
            timeLine = gameObject.GetComponent<Timeline>();
        }

        void OnEnable()
        {
            EventsJunction.instance.AddListener<GameBeginEvent>(GameBegun);
        }

        void OnDisable()
        {
            EventsJunction.instance.RemoveListener<GameBeginEvent>(GameBegun);
        }

        private void GameBegun(GameBeginEvent ev)
        {
            gameBegun = true;
        }

        void FixedUpdate()
		{	
			if (!gameBegun)
				return;

			//move on path here
			if (currentWaypoint!=null) 
			{
				moveAlongPath();									
			}
		}
		
		void moveAlongPath()
		{
            float stepSpeed = speed * timeLine.timeScale;

			//if there is a current waypoint
			if (currentWaypoint != null)
			{
                //snap starting position to this waypoints position
                transform.position = currentWaypoint.startPoint;

                //read module type off current waypoint
                this.moduleType = currentWaypoint.moduleType;
			}
			
			//calculate the waypoints heading from first derivitive of bezier curve at the current position
			Vector3 heading = WaypointFollow.GetFirstDerivative(currentWaypoint.startPoint, currentWaypoint.midPoint1, currentWaypoint.midPoint2, currentWaypoint.endPoint, currentPosition);
						
            //calculate changePos from speed and 1/heading so that when the curve is steeper, the position will change slower
			float changePos = currentPosition + (stepSpeed * (1 / heading.magnitude));

            //change currentWaypoint based on changePos
            if (changePos < 0)
            {
                // changePos below 0 steps back one waypoint. With no previous waypoint, speed
                // becomes 0 and the follower holds its place on the segment.
                if (currentWaypoint.previousWaypoint != null)
                    currentWaypoint = currentWaypoint.previousWaypoint;
                else
                {
                    speed = 0.0f;
                    changePos = currentPosition;
                }
            }
            // Past the end of the segment, it advances only while the waypoint after next exists,
            // so the follower halts one segment before the chain's end, holding its place there.
            if (changePos > 1)
            {
                if (currentWaypoint.nextWaypoint.nextWaypoint != null)
                    currentWaypoint = currentWaypoint.nextWaypoint;
                else
                {
                    speed = 0.0f;
                    changePos = currentPosition;
                }
            }

            //if there is still a currentWaypoint by now
            if (currentWaypoint != null)
            {
                if (currentWaypoint.nextWaypoint.nextWaypoint != null)
                {
                    // Free room is scaled into world units. For example, freeRoomXY (4, 2) under
                    // lossyScale (3, 3, 1) gives (12, 6).
                    currentFreeRoomXY = Vector2.Scale(currentWaypoint.freeRoomXY, new Vector2(currentWaypoint.transform.lossyScale.x, currentWaypoint.transform.lossyScale.y));
                    nextFreeRoomXY = Vector2.Scale(currentWaypoint.nextWaypoint.freeRoomXY, new Vector2(currentWaypoint.nextWaypoint.transform.lossyScale.x, currentWaypoint.nextWaypoint.transform.lossyScale.y));
                }

            }

            //finally set currentPosition homogenously
            currentPosition = Mathf.Repeat(changePos, 1);

            //calculate the new position on the bezier curve, using the currentWaypoint's position as start point
            Vector3 newPosition = currentWaypoint.transform.position + WaypointFollow.GetPoint(currentWaypoint.startPoint, currentWaypoint.midPoint1, currentWaypoint.midPoint2, currentWaypoint.endPoint, currentPosition);
			// t was wrapped by Mathf.Repeat, so 1.25 becomes 0.25 on the new segment. Curve points
			// are offsets from the waypoint's world position.
			transform.position = newPosition;


			// The heading is the one computed before any waypoint change in this step. The up
			// vector blends toward the next waypoint's up, so roll turns gradually over the
			// segment.
			Quaternion direction = Quaternion.LookRotation(heading, Vector3.Lerp(currentWaypoint.transform.up, currentWaypoint.nextWaypoint.transform.up, currentPosition));
			transform.rotation = direction;

            // Follows t, so at t = 0.5 it is halfway between the two waypoints' free room.
            freeRoomXY = Vector2.Lerp(currentFreeRoomXY, nextFreeRoomXY, currentPosition);


        }
		
		/// <summary>
		/// Cubic Bezier point with t clamped to [0, 1]. t = 0 gives p0, t = 1 gives p3, and t = 0.5
		/// gives (p0 + 3p1 + 3p2 + p3) / 8.
		/// </summary>
		public static Vector3 GetPoint(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
		{
			t = Mathf.Clamp01(t);
			float oneMinusT = 1f - t;
			return
				oneMinusT * oneMinusT * oneMinusT * p0 +
				3f * oneMinusT * oneMinusT * t * p1 +
				3f * oneMinusT * t * t * p2 +
				t * t * t * p3;
		}
		
		/// <summary>
		/// Tangent of the same curve. Its magnitude is used in moveAlongPath so t advances more
		/// slowly where the curve covers more distance per unit t. At t = 0 it equals 3(p1 - p0).
		/// </summary>
		public static Vector3 GetFirstDerivative(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
		{
			t = Mathf.Clamp01(t);
			float oneMinusT = 1f - t;
			return
				3f * oneMinusT * oneMinusT * (p1 - p0) +
				6f * oneMinusT * t * (p2 - p1) +
				3f * t * t * (p3 - p2);
		}
	}
}

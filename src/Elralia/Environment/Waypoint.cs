using UnityEngine;

namespace Elralia.Environment
{
	/// <summary>
	/// A node in a branching route. It holds the cubic Bezier control points and rotations for the
	/// segment to its chosen next waypoint.
	/// </summary>
	public class Waypoint : MonoBehaviour
	{
		/// <summary>
		/// Collapses all four control points onto this node's position, so the segment has zero
		/// length, and drops both links.
		/// </summary>
		public void clearNextWaypoints()
		{
			startPoint = midPoint1 = midPoint2 = endPoint = Vector3.zero;
			startRotation = endRotation = transform.rotation;

			nextWaypoint = null;
			nextWaypointObjects = null;
		}

        public Waypoint[] nextWaypointObjects;  //there are multiple next waypoints for branching

        [HideInInspector]
        public Waypoint previousWaypoint, nextWaypoint; //double linked nodes for traversing
        [HideInInspector]
        public Vector3 startPoint, midPoint1, midPoint2, endPoint;  //3rd order curves control points
        [HideInInspector]
        public Quaternion startRotation, endRotation;  //3rd order curves control points

        private bool connected;
        private bool updatingLocation;
        /// <summary>
        /// Scales each curve handle as a fraction of the span length. For example, a 20 unit span
        /// with 0.5 puts the handle 10 units along forward.
        /// </summary>
        public float smoothCurve;  //0.1 - 3.5

        [HideInInspector]
        public bool ready = true;
        [HideInInspector]
        public int randomNextWaypoint;  //which one will be the next Waypoint

        private int splineSteps = 10;

        /// <summary>
        /// This is set only in Awake. OnDrawGizmos uses it to stop recomputing links during play.
        /// </summary>
        private bool gameRunning = false;   //check for when the game is running

		public ModuleType moduleType;
		public Vector2 freeRoomXY = new Vector2(1,1);

		// Use this for initialization
		private void Awake () 
		{
            // This call re-rolls the random branch.
            connectNextWaypointObjects();

            //turn off renderer
            gameObject.GetComponent<Renderer>().enabled = false;

            gameRunning = true;
		}

        // Start, awake
        void Start()
        {
            // Runs again after Awake and rolls a new branch, so the pick left after Start is the
            // one that stays.
            connectNextWaypointObjects();
        }

        /// <summary>
        /// This is used for editing so that waypoints can be moved without messing up the curve calculations- we are just updating child waypoint values
        /// </summary>
        public void updateWaypointLocation()
        {
            // Recurses into nextWaypoint so every later segment is refreshed too, stopping where
            // the route comes back to a waypoint already being refreshed. The points stay relative
            // to this node, as connectNextWaypointObjects sets them.
            if (nextWaypoint != null && !updatingLocation)
            {
                updatingLocation = true;
                midPoint1 = startPoint + transform.forward * Vector3.Distance(transform.position, nextWaypoint.transform.position) * smoothCurve;
                midPoint2 = nextWaypoint.transform.position - transform.position - nextWaypoint.transform.forward * Vector3.Distance(transform.position, nextWaypoint.transform.position) * nextWaypoint.smoothCurve;

                endPoint = nextWaypoint.transform.position - transform.position;
                endRotation = nextWaypoint.transform.rotation;

                nextWaypoint.updateWaypointLocation();
                updatingLocation = false;
            }
        } // update waypoint

        /// <summary>
        /// set up the node relationships through the tree
        /// </summary>
        public bool connectNextWaypointObjects()
        {
            //reset waypoint positions
            startPoint = midPoint1 = midPoint2 = endPoint = Vector3.zero;
            startRotation = endRotation = transform.rotation;

            //quit if we don't have any waypoints to work with
            if (nextWaypointObjects == null || nextWaypointObjects.Length <= 0) 
                return false;

            //pick randomly from the available waypoints - gives us a dungeon crawling effect
            randomNextWaypoint = Random.Range(0, nextWaypointObjects.Length);

            // If the picked slot is null, nextWaypoint keeps whatever it held before this call.
            if (nextWaypointObjects[randomNextWaypoint] != null)
            {
                nextWaypoint = nextWaypointObjects[randomNextWaypoint];
            }

            //set our connection backwards to us
            foreach (Waypoint obj in nextWaypointObjects)
            {
                //set next element how do we get to this node
                if (obj != null)
                {
                    // Every listed branch points back here, not just the picked one. If several
                    // waypoints list the same target, the last one to connect wins.
                    obj.previousWaypoint = this;

                    //if no waypoint is set, make it loop back on itself so we don't get any NULL errors
                    if (nextWaypoint == null)
                    {
                        // This only happens when some slot is non-null. A self loop gives endPoint
                        // zero.
                        nextWaypoint = this;
                    }
                }
            }

            //hook up to the next waypoint
            if (nextWaypoint != null)
            {
                // Control points are kept relative to this node: startPoint stays zero and
                // endPoint is the offset to the next node.
                endPoint = nextWaypoint.transform.position - transform.position;
                // startPoint is zero, so the distance is the span length. A next node 10 units
                // away with smoothCurve 0.5 puts midPoint1 5 units along forward.
                midPoint1 = transform.forward * Vector3.Distance(startPoint, endPoint) * smoothCurve;

                // Pulls back along the next node's forward so the curve arrives aligned with it.
                midPoint2 = endPoint - nextWaypoint.transform.forward * Vector3.Distance(startPoint, endPoint) * nextWaypoint.smoothCurve;

                endRotation = nextWaypoint.transform.rotation;
            }

            // Returns true whenever the list is non-empty, even if every entry is null.
            return true;
        } // connectNextWaypointObjects

        /// <summary>
        /// Since we are drawing our own Bezier curves, we are just going to draw wireframes of the control points and 
        /// the actual curves so we know where they are
        /// </summary>
        private void OnDrawGizmos()
        {
            //dont wont to run this if this is a game object, this should only run in prefabs
            if (gameRunning)
                return;

            //have to do this to get our gizmos to draw the way we want
            connectNextWaypointObjects();

            //clear out matrix
            Matrix4x4 cubeDraw = new Matrix4x4();
            Matrix4x4 oldMatrix = Gizmos.matrix;

            // Scales the unit sphere by freeRoomXY and lossy scale, with z at 0, so it draws as a
            // flat ellipse facing forward.
            cubeDraw = Matrix4x4.TRS(transform.position, Quaternion.LookRotation(transform.forward), Vector3.Scale(new Vector3(freeRoomXY.x, freeRoomXY.y, 0), transform.lossyScale));

            Gizmos.matrix = cubeDraw;
            Gizmos.color = new Color(0f, 0f, 1f, 1f);
            Gizmos.DrawWireSphere(Vector3.zero, 1);

            // Restore the matrix so the path lines are drawn in world space.
            Gizmos.matrix = oldMatrix;

            //draw curves
            if (nextWaypointObjects != null && nextWaypointObjects.Length > 0)
            {
                foreach (Waypoint obj in nextWaypointObjects)
                {
                    //set next element how do we get to this node
                    if (obj != null)
                    {
                        // Draws every branch in world space, not only the one picked at random.
                        drawPaths(transform.position, transform.position + transform.forward * Vector3.Distance(transform.position, obj.transform.position) * (smoothCurve),
                            obj.transform.position - obj.transform.forward * Vector3.Distance(transform.position, obj.transform.position) * (obj.smoothCurve),
                            obj.transform.position, splineSteps);
                    }
                }//foreach
            } // if null
        }//on draw gizmos

        /// <summary>
        /// Curly brackets, baby!  Good ol' Bezier path drawing math
        /// </summary>
        private void drawPaths(Vector3 a, Vector3 b, Vector3 c, Vector3 d, int steps)
        {
            // Draws steps segments between steps+1 samples. Each line starts at the previous
            // sample, so i 0 draws nothing.
            for (int i = 0; i <= steps; i++)
            {
                if (i > 0)
                {
                    float s1 = (float)(i - 1) / (float)(steps);
                    float s2 = (float)(i) / (float)(steps);

                    Vector3 v1 = GetPoint(a, b, c, d, s1);
                    Vector3 v2 = GetPoint(a, b, c, d, s2);
                    Gizmos.color = new Color(1f, 1f, 1f, 1f);
                    Gizmos.DrawLine(v1, v2);
                }
            }
        }

        /// <summary>
        /// Curly brackets, bay bay
        /// </summary>
        public static Vector3 GetPoint(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            // Bernstein form of a cubic: t 0 gives p0 and t 1 gives p3.
            t = Mathf.Clamp01(t);
            float oneMinusT = 1f - t;
            return
            oneMinusT * oneMinusT * oneMinusT * p0 +
            3f * oneMinusT * oneMinusT * t * p1 +
            3f * oneMinusT * t * t * p2 +
            t * t * t * p3;
        }

        /// <summary>
        /// Tangent of the same curve. At t 0 it equals 3(p1 - p0).
        /// </summary>
        public static Vector3 GetFirstDerivative(
            Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t
            )
        {
            t = Mathf.Clamp01(t);
            float oneMinusT = 1f - t;
            return
            3f * oneMinusT * oneMinusT * (p1 - p0) +
            6f * oneMinusT * t * (p2 - p1) +
            3f * t * t * (p3 - p2);
        }
    }//class
}//ns

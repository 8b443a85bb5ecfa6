// Stand-in for the engine (UnityEngine.AI): a plain agent that walks straight (level) toward its destination.
namespace UnityEngine.AI {

    /// <summary>Each frame, while enabled and not stopped, moves its transform on the level plane toward the destination at speed (times its timeline's scale).</summary>
    public sealed class NavMeshAgent : Behaviour {
        private bool hasPath;

        /// <summary>Set by a Chronos Timeline on the agent's object: the agent steps at its pace.</summary>
        internal float timeScale = 1f;

        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public bool isStopped { get; set; }
        public Vector3 destination { get; private set; }
        public Vector3 velocity { get; private set; }

        /// <summary>There is no NavMesh here: an enabled agent on an active object counts as standing on it.</summary>
        public bool isOnNavMesh { get { return isActiveAndEnabled; } }

        public float remainingDistance { get { return hasPath ? Level( destination - transform.position ).magnitude : 0f; } }

        public bool SetDestination( Vector3 target ) {
            destination = target;
            hasPath = true;
            return true;
        }

        private static Vector3 Level( Vector3 v ) { return new Vector3( v.x, 0f, v.z ); }

        private void Update() {
            velocity = Vector3.zero;
            float dt = Time.deltaTime * timeScale;
            if ( !hasPath || isStopped || dt <= 0f ) return;
            float left = remainingDistance - stoppingDistance;
            if ( left <= 0f ) return;
            Vector3 step = Level( destination - transform.position ).normalized * Mathf.Min( speed * dt, left );
            transform.position += step;
            velocity = step / Time.deltaTime;
        }
    }
}

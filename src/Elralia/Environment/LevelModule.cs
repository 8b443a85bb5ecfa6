/*
 * Describes one pooled track segment: snap transforms for placement, entry and exit waypoints for
 * the path, world bounds for camera tests, and colliders under its geometry group. LevelBuilder
 * places it with connectToPreviousLevelModule after spawning and calls clearConnections before
 * despawning it.
 */
using UnityEngine;
using LannoLor.Application.Pools;

namespace Elralia.Environment
{
	public class LevelModule : MonoBehaviour
	{
		public int used;

		public Waypoint entryWaypoint;
		public Waypoint exitWaypoint;

		[HideInInspector]
		public LevelModule previousModule;
		[HideInInspector]
		public LevelModule nextModule;


		[SerializeField]
		private Transform GeoGroup;
		public Transform entrySnap;
		public Transform exitSnap;

		[HideInInspector]
		public Bounds moduleBounds;

		[HideInInspector]
		public bool reached;

		[HideInInspector]
		public bool ready;

		[SerializeField]
		private SpeedBoostTrigger boostTrigger;
		[SerializeField]
		private Transform[] boostPositions;

		private Collider[] geoColliders;

		[HideInInspector]
		public Pool poolOwner;

		void Awake()
		{

			// Children are looked up by name only when GeoGroup was not assigned; snaps set in the
			// inspector are then overwritten.
			if (GeoGroup == null)
			{
				GeoGroup = transform.Find("GeoGroup");
				entrySnap = transform.Find("entrySnap");
				exitSnap = transform.Find("exitSnap");
			}

			if (boostTrigger != null)
			{
				Transform boostPos = null;
				if (boostPositions != null && boostPositions.Length > 0)
				{
					// Random.Range with ints excludes the upper bound, so any boost position or
					// child waypoint can be picked.
					boostPos = boostPositions[Random.Range(0, boostPositions.Length)];
				}else
				{
					Waypoint[] waypoints = GetComponentsInChildren<Waypoint>();
					boostPos = waypoints[Random.Range(0, waypoints.Length)].transform;
				}
				boostTrigger.transform.position = boostPos.position;
				
			}

		}

		// Use this for initialization
		void Start()
		{
			used++;

			geoColliders = GeoGroup.GetComponentsInChildren<Collider>();

			moduleBounds = calculateTotalBounds();

		}

		Bounds calculateTotalBounds()
		{
			Bounds bounds;
			// Starts as a zero-size box at the module origin, so the result contains that point as
			// well as every renderer under GeoGroup.
			bounds = new Bounds();
			bounds.center = transform.position;

			Renderer[] renderer = GeoGroup.transform.GetComponentsInChildren<Renderer>();
			foreach (Renderer childRenderer in renderer)
			{
				bounds.Encapsulate(childRenderer.bounds);
			}

			return bounds;
		}

		//this places the room at the end of the connected waypoints
		public void connectToPreviousLevelModule()
		{
			if (previousModule != null)
			{
				transform.rotation = Quaternion.LookRotation(previousModule.exitSnap.transform.forward, previousModule.exitSnap.transform.up);
				transform.position = previousModule.exitSnap.transform.position - (entrySnap.transform.position - transform.position);

				//set the exit waypoint from the previous module as the entry
				Waypoint prevExitWay = previousModule.exitWaypoint;
				// This module's exit is cut off so it ends the chain until a later module attaches
				// to it.
				exitWaypoint.nextWaypointObjects = null;
				prevExitWay.nextWaypointObjects = new Waypoint[1];
				prevExitWay.nextWaypointObjects[0] = entryWaypoint;
				
				// The previous exit is marked ready only if connectNextWaypointObjects reports
				// success.
				prevExitWay.ready=prevExitWay.connectNextWaypointObjects();


				entryWaypoint.ready = true;
			}
		}

		public void toggleColliders(bool toggle)
		{
			// geoColliders is filled in Start, so this needs Start to have run.
			foreach (Collider c in geoColliders)
				c.enabled = toggle;
		}

		public void clearConnections()
		{
			ready = false;

			previousModule = null;
			nextModule = null;

			exitWaypoint.nextWaypointObjects = null;
			exitWaypoint.nextWaypoint = null;
			entryWaypoint.previousWaypoint = null;

			entryWaypoint.ready = false;
			exitWaypoint.ready = false;
		}
	}
}

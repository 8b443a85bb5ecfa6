using System;
using UnityEngine;

using Object = UnityEngine.Object;

namespace PathologicalGames
{
	public static class PoolManager
	{
		/// <summary>
		/// A single shared registry that is created with the class. Being readonly, it cannot be
		/// replaced.
		/// </summary>
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	/// <summary>
	/// The static hook to provide custom instantiation and destruction.
	/// </summary>
	public static class InstanceHandler
	{
		/// <summary>
		/// A handler gets the same arguments as Object.Instantiate and must return the new
		/// GameObject that the pool will use.
		/// </summary>
		public delegate GameObject InstantiateDelegate(GameObject prefab, Vector3 pos, Quaternion rot);
		/// <summary>
		/// If several handlers are combined, only the last one's return value is used.
		/// </summary>
		public static InstantiateDelegate InstantiateDelegates;

		public delegate void DestroyDelegate(GameObject instance);
		/// <summary>
		/// When this is set, Object.Destroy is never called for the instance, so the handler must
		/// dispose of it itself.
		/// </summary>
		public static DestroyDelegate DestroyDelegates;

		///<summary>This method mimics UnityEngine.Object.Instantiate and is the method 
		///that Pools use to Instantiate instances.  You can set the custom delegate using 
		///InstantiateDelegates.</summary>
		internal static GameObject InstantiatePrefab(GameObject prefab, Vector3 pos, Quaternion rot)
		{
			// Use the custom delegates if they were set
			if (InstanceHandler.InstantiateDelegates != null)
				return InstanceHandler.InstantiateDelegates(prefab, pos, rot);

			// Otherwise just Instantiate normally
			return (GameObject)Object.Instantiate(prefab, pos, rot);
		}


		///<summary>This method mimics UnityEngine.Object.Destroy and is the method 
		///that Pools use to Despawn or Destroy instances.  You can set the custom delegate using 
		///DestroyDelegates.</summary>
		internal static void DestroyInstance(GameObject instance)
		{
			// Use the custom delegaes if they were set
			if (InstanceHandler.DestroyDelegates != null)
				InstanceHandler.DestroyDelegates(instance);
			else
				// Otherwise just Destroy normally
				Object.Destroy(instance);
		}
	}
}

/*
 * On contact with any object that has a rigidbody, subtracts the configured damage from that
 * object's ObjectHealth if it has one. It then returns this object to its pool if it is a pool
 * member.
 */
using LannoLor.Application.Game;
using LannoLor.Application.Pools;
using JetBrains.Annotations;
using UnityEngine;

namespace Lormeren.Car.Health
{
	/// <summary>
	/// Component class that handles the cars collisions against objects.
	/// </summary>
	[RequireComponent(typeof(Rigidbody))]
	public class CollisionDamage : MonoBehaviour
	{
		[SerializeField, UsedImplicitly]
		private int damage;

		private void OnCollisionEnter(Collision other)
		{
			if (other.collider.attachedRigidbody == null)
			{
				return;
			}

			var collidingObject = other.rigidbody.gameObject.GetComponent<ObjectHealth>();
			if(collidingObject != null) collidingObject.Health -= damage;

			var poolTest = GetComponent<PoolMember>();
			// The despawn happens on every rigidbody contact, whether or not the other object had
			// health.
			if(poolTest != null) poolTest.Pool.DeSpawn(poolTest);
		}
	}
}

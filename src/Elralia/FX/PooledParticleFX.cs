/*
 * Returns a pooled particle effect to its pool when it finishes. Each enable finds the parent
 * Pool, plays the system, and polls once per frame until it stops playing, then despawns itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using LannoLor.Application.Pools;

namespace Elralia.FX
{
	public class PooledParticleFX : MonoBehaviour
	{
		private Pool poolOwner;
		private PoolMember poolMember;

		private ParticleSystem particle;


		void Awake()
		{
			particle = GetComponent<ParticleSystem>();
			poolMember = GetComponent<PoolMember>();
		}

		void OnEnable()
		{
			poolOwner = GetComponentInParent<Pool>();
			particle.Play();
			StartCoroutine(WaitForDespawn());
		}

		IEnumerator WaitForDespawn()
		{
			while (particle.isPlaying)
			{
				yield return new WaitForEndOfFrame();
			}

			poolOwner.DeSpawn(poolMember);
		}
	}
}

/*
 * Tracks an enemy's hit points, either its own or those of the EnemyHealth on mainObject. OnEnable
 * resets health and the one-time thresholds. takeDamage lowers the referenced health. Each frame,
 * Update compares that health against InstanceList to hide or show objects. Once health is at or
 * below zero, it despawns the enemy's parent or starts its regeneration.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cyborg
{
	public class EnemyHealth : MonoBehaviour
	{
		public GameObject mainObject;
		public int startingHealth = 50;
		public int currentHealth;
		/// <summary>
		/// When set, every takeDamage call turns off usingObject's collider, even when health is
		/// already zero.
		/// </summary>
		public bool disableColliderOnHit;
		private TextMesh healthDisplay;
		GameObject usingObject;
		EnemyHealth componentRef;

		/* place items for particular health count */
		[System.Serializable]
		public class instanceList
		{
			public string note = string.Empty;
			public int atHealth;
			public GameObject[] hideObjects;
			public GameObject[] showObjects;
			/// <summary>
			/// Set after a oneTime entry has fired, so Update skips it until the next OnEnable.
			/// </summary>
			[HideInInspector]
			public bool alreadyDid;
			public bool oneTime = true;
		}
		
		public List<instanceList> InstanceList;
		
		CyborgGameplayManager cyborgGameplaymanagerRef;
		Coroutine currentProcess;

		// Applies damage to this enemy
		public void takeDamage(int amount)
		{
			if (disableColliderOnHit)
			{
				usingObject.GetComponent<Collider>().enabled = false;
			}
			// Damage lands only while health is positive but is not clamped. For example, 10
			// health hit for 25 becomes -15, which still passes Update's death check.
			if (componentRef.currentHealth > 0)
			{
				componentRef.currentHealth -= amount;
				// healthDisplay is assigned in OnEnable only when a child TextMesh exists.
				// Repeating the check here avoids using it while unassigned.
				if (GetComponentInChildren<TextMesh>())
				{
					// Shows the damaged component's health, which is another object's when
					// mainObject is set.
					healthDisplay.text = componentRef.currentHealth.ToString();
				}
			}
		}
		
		// Use this for initialization
		void OnEnable()
		{
			if (mainObject == null)
			{
				usingObject = this.gameObject;
			}
			else
			{
				usingObject = mainObject;
			}
			// When mainObject is null, componentRef is this same component; otherwise damage and
			// thresholds use mainObject's health.
			componentRef = usingObject.GetComponent<EnemyHealth>();
			// One-time thresholds are reset with the health, so a pooled enemy shows them again.
			foreach (instanceList ie in InstanceList)
			{
				ie.alreadyDid = false;
			}
			// This resets this component's own currentHealth, not componentRef's.
			currentHealth = startingHealth;
			if (GetComponentInChildren<TextMesh>())
			{
				healthDisplay = GetComponentInChildren<TextMesh>();
				healthDisplay.text = currentHealth.ToString();
			}
		}

		void OnDisable()
		{
			if (this.currentProcess != null)
			{
				StopCoroutine(this.currentProcess);
				this.currentProcess = null;
			}
		}

		
		// Update is called once per frame
		void Update()
		{
			foreach (instanceList ie in InstanceList)
			{
				// An entry fires once health is at or below atHealth. Entries with oneTime false
				// fire again every frame while that holds.
				if ((componentRef.currentHealth <= ie.atHealth) && !ie.alreadyDid)
				{

					foreach (GameObject ho in ie.hideObjects)
					{
						ho.SetActive(false);
					}
					foreach (GameObject so in ie.showObjects)
					{
						so.SetActive(true);
					}

					if (ie.oneTime) { ie.alreadyDid = true; }
				}
			}

			//Do death stuff when health is 0 or below
			if (componentRef.currentHealth <= 0)
			{
				// This branch runs every frame while health stays at or below zero.
				// RegenerationProcess gets true when the enemy regenerates normally and false when
				// killRendererInstead is set.
				if (usingObject.GetComponent<CyborgEnemy>().killRendererInstead == false)
				{
					if (usingObject.GetComponent<CyborgEnemy>().regenerationTime == 0f)
					{
						// The parent is read from this object's CyborgEnemy, not usingObject's.
						// DroneMovement is checked before PoolEvents.
						if (this.gameObject.GetComponent<CyborgEnemy>().parentObject.GetComponent<DroneMovement>())
						{
							this.gameObject.GetComponent<CyborgEnemy>().parentObject.GetComponent<DroneMovement>().SelfDeSpawn();
						}
						else if (this.gameObject.GetComponent<CyborgEnemy>().parentObject.GetComponent<PoolEvents>())
						{
							this.gameObject.GetComponent<CyborgEnemy>().parentObject.GetComponent<PoolEvents>().SelfDeSpawn();
						}

					}
					else
					{
						usingObject.GetComponent<CyborgEnemy>().RegenerationProcess(true);
					}
				}
				else
				{
					usingObject.GetComponent<CyborgEnemy>().RegenerationProcess(false);
				}
			}
		}
	}
}

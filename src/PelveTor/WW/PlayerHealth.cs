using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Chronos;

namespace PelveTor.WW
{
	/// <summary>
	/// Singleton that owns the player's health, the damage flash and the lose sequence; other
	/// scripts reach it through Instance.
	/// </summary>
	public class PlayerHealth : Common.Singleton<PlayerHealth> 
	{
		Timeline timeline;
		public int startingHealth = 100;                            // The amount of health the player starts the game with.
		[HideInInspector]public int currentHealth;                                   // The current health the player has.
		TextMesh healthDisplay;                // Number canvas of the health appears on.
		public TextMesh loseText;                                 // Text displayed at the end of the game, displaying the result.
        Dash dashRef;
        WWManager wwManagerRef;
        DemiGoddess demiGoddessRef;

		float flashSpeed = 5f;                                      // The speed the damageImage will fade at.
		Color flashColor = new Color(1f, 0f, 0f, 0.25f);        // The colour the damageImage is set to, to flash.


        public delegate void WWHealthEvent(int health);
        public static event WWHealthEvent WWHealthUpdated;

        public delegate void WWDeadEvent();
        public static event WWDeadEvent playerDied;

		bool damaged;   // True when the player gets damaged.
		[HideInInspector]public bool dead;    // True when the player is dead.
		public Image damageImage;       // Image that flashes on screen when the player gets damaged.

		public PelveTorManager wwManager;

		void OnEnable()
		{
			// A no-op handler keeps WWHealthUpdated from being null while this object is enabled,
			// so the raise in takeDamage does not throw for lack of listeners.
			WWHealthUpdated += emptySubscribe;
		}
		void OnDisable()
		{
			WWHealthUpdated -= emptySubscribe;
		}

		void Start()
		{
			timeline = GetComponentInParent<Timeline> ();
			// Set the initial health of the player.
			currentHealth = startingHealth;
			// The health readout is the first TextMesh found on this object or its children, so
			// loseText must not be placed earlier in that search.
			healthDisplay = GetComponentInChildren<TextMesh>();
			healthDisplay.text = currentHealth.ToString ();
            dashRef = transform.root.GetComponent<Dash>();
            wwManagerRef = WWManager.Instance;
            demiGoddessRef = DemiGoddess.Instance;
        }

		void emptySubscribe(int i)
		{

		}


		public void takeDamage(int amount)
		{
			// Damage is ignored while dashing or once health has reached zero, so a dead player
			// cannot trigger the death sequence a second time.
			if (currentHealth > 0 && !dashRef.IsDashing) {
                //ignore damage reduction in WWform
                if (wwManagerRef.CurrentForm == PlayerForm.human) {
                    currentHealth -= amount;
                }
                else {
                    // In the other form the hit is scaled by damageReduction and rounded, e.g. 25
                    // damage at 0.6 becomes 15.
                    currentHealth -= Mathf.RoundToInt(amount * demiGoddessRef.damageReduction);
                }

				damaged = true;
				healthDisplay.text = currentHealth.ToString ();
				// If the player has lost all its health...
				if (currentHealth <= 0) 
				{
					// It is now dead.
					dead = true;
                    // playerDied has no default subscriber, so at least one listener must be
                    // attached before the player can die.
                    playerDied();
					healthDisplay.text = "You're Dead";
					loseText.text = "YOU LOSE";
					StartCoroutine (closeApp ());

				}
					// Raised on every accepted hit, including the fatal one, after the death
					// handling.
					WWHealthUpdated(currentHealth);

			}
		}


		void Update()
		{
			// If the player has just been damaged...
			if (damaged)
			{
				// ... set the colour of the damageImage to the flash colour.
				damaged = false;
				// The flash is set for one frame only; the next Update starts fading it.
				damageImage.color = flashColor;
			}
			// Otherwise...
			else
			{
				// ... transition the colour back to clear.
				damageImage.color = Color.Lerp (damageImage.color, Color.clear, flashSpeed * timeline.deltaTime);
			}

		}

        /// <summary>
        /// Waits two seconds of timeline time so the lose text can be seen before the game quits.
        /// </summary>
        IEnumerator closeApp()
        {
            yield return timeline.WaitForSeconds(2);
            wwManager.GameQuit();

        }
    }
}

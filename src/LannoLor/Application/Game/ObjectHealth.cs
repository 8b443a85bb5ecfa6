using UnityEngine;
using UnityEngine.Events;

namespace LannoLor.Application.Game {

    /// <summary>
    /// The health of an object, e.g. a car. It starts full at TotalHealth; setting Health clamps it
    /// to 0..TotalHealth and raises the scene's events: damaged on every drop, lowOnHealth when it
    /// first falls to lowHealth or below, and died when it reaches 0.
    /// </summary>
    public class ObjectHealth : MonoBehaviour {

        #region Editor Fields

        [SerializeField] private int totalHealth = 1000;
        [SerializeField] private int lowHealth = 250;
        [SerializeField] private UnityEvent damaged = new UnityEvent();
        [SerializeField] private UnityEvent lowOnHealth = new UnityEvent();
        [SerializeField] private UnityEvent died = new UnityEvent();

        #endregion

        #region Private Fields

        private int health;

        #endregion

        #region Properties

        /// <summary>
        /// The full health the object starts with.
        /// </summary>
        public int TotalHealth {
            get { return totalHealth; }
        }

        /// <summary>
        /// The current health. Each event fires when the new value crosses its mark, so damage
        /// after death changes nothing and raises nothing; e.g. 300 minus 100 of 1000 raises
        /// damaged, then lowOnHealth.
        /// </summary>
        public int Health {
            get { return health; }
            set {
                var previous = health;
                health = Mathf.Clamp( value, 0, totalHealth );
                if ( health >= previous ) return;
                damaged.Invoke();
                if ( previous > lowHealth && health <= lowHealth ) {
                    lowOnHealth.Invoke();
                }
                if ( health == 0 ) {
                    died.Invoke();
                }
            }
        }

        #endregion

        #region Unity Messages

        private void Awake () {
            health = totalHealth;
        }

        #endregion
    }
}

using UnityEngine;

namespace Cyborg
{
    /**
     * CyborgInteractableObject.cs
     * 
     * CONNECTIONS: Cyborg.Drones
     *              Cyborg.Weapons  
     *                             
     * DESCRIPTION: The base class for anything the player can find in the game.
     *              This class is what can be detected by a ThrowableCaster.
     *              Any children of this class will(should) have the tag
     *              "Interactable", which will cause them to react to the
     *              ThrowableCaster.
     */
    public abstract class CyborgInteractableObject : MonoBehaviour
    {
        /// <summary>
        /// Upper bound for health; subclasses decide how currentHealth moves toward it.
        /// </summary>
        [SerializeField]
        protected int maxHealth;

        /// <summary>
        /// Serialized so a starting value can be set per object and seen while the game runs.
        /// </summary>
        [SerializeField]
        protected int currentHealth;

        /**
         * Simply how we inherit functionality from the base class.  This is here so that 
         * all other child classes have to have it's own code for this.
         * THis returns void because no other scripts need this information between these objects at the moment.
         */
        public abstract void OnHit(int hitValue);

        /// <summary>
        /// Each subclass defines what happens when its task is finished.
        /// </summary>
        protected abstract void TaskComplete();
    }
}

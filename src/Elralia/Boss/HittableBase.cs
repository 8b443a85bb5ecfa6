/*
 * Base for boss parts that take hits. Each Hit adds to a count, raises a BossTargetHitEvent, and
 * deactivates the object once the count reaches numHitsToKill, unless overrideKilled is set.
 * ToggleEnableHits switches the collider only while the part has not been killed.
 */
using UnityEngine;
using Elralia.EventsSystem;

namespace Elralia.Boss
{
    public class HittableBase : MonoBehaviour
    {
        public int numHitsToKill = 1;
        int numHits = 0;
        [HideInInspector]
        public bool overrideKilled = false;
        /// <summary>
        /// One event instance is reused for every raise, and its fields are overwritten before each
        /// one.
        /// </summary>
        BossTargetHitEvent bossHitEvent;
        bool hittableKilled = false;
        Collider hitCollider;

        public virtual void Awake()
        {
            bossHitEvent = new BossTargetHitEvent(gameObject.name,transform.position, 
                                                  hittableKilled);
            hitCollider = GetComponent<Collider>();
        }
        public virtual void Hit()
        {
            numHits++;

            // With numHitsToKill 3, the third and every later hit report killed. When
            // overrideKilled is set, the event still says killed but the object stays active.
            bool isKilled = numHits >= numHitsToKill ? true : false;
            bossHitEvent.hitObjectName = gameObject.name;
            bossHitEvent.hitObjPosition = transform.position;
            bossHitEvent.isKilled = isKilled;
            EventsJunction.instance.Raise(bossHitEvent);

            if (isKilled && !overrideKilled)
                Killed();
        }

        public virtual void Killed()
        {
            hittableKilled = true;
            gameObject.SetActive(false);
        }

        public virtual void ToggleEnableHits(bool enabled)
        {
            // Once a part is killed, its collider keeps whatever state it had.
            if (hitCollider != null&&!hittableKilled)
                hitCollider.enabled = enabled;
        }
    }
}

/*
 * Passes each BossTargetHitEvent on to BossAI.BossDamaged and then fires the serialized hitEvent,
 * and lets other code raise a CollisionEvent that names this object. BossAI comes from the
 * inspector or else from this object. Hit events are received only while the component is enabled.
 */
using UnityEngine;

namespace Elralia.Boss
{
    public class BossDamage : MonoBehaviour
    {
        public BossAI bossAI;

        [SerializeField]
        private UnityEngine.Events.UnityEvent hitEvent;

		EventsSystem.CollisionEvent collisionEvent;

		void Awake()
        {
			collisionEvent = new EventsSystem.CollisionEvent(gameObject.name, transform.position);

			if(!bossAI)
            {
                bossAI = GetComponent<BossAI>();
            }

        }

		// Be able to call from events
		public void CallCollision()
		{

			// A single event instance is reused, so name and position are refreshed on each call
			// because the object may have moved.
			collisionEvent.hitObjectName = gameObject.name;
			collisionEvent.hitObjPosition = transform.position;
			EventsSystem.EventsJunction.instance.Raise<EventsSystem.CollisionEvent>(collisionEvent);
		}

		void OnEnable()
        {
            EventsSystem.EventsJunction.instance.AddListener<EventsSystem.BossTargetHitEvent>(HandleHitEvent);
        }

        void OnDisable()
        {
            EventsSystem.EventsJunction.instance.RemoveListener<EventsSystem.BossTargetHitEvent>(HandleHitEvent);
        }


        void HandleHitEvent(EventsSystem.BossTargetHitEvent ev)
        {
            if(bossAI)
            {
                bossAI.BossDamaged(ev);
            }


            hitEvent.Invoke();
        }
    }
}

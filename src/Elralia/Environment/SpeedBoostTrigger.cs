/*
 * A trigger volume that raises a BoostPlayerEvent when the player leaves it, and shrinks itself
 * away once the game passes phase 1.
 */
using UnityEngine;
using System.Collections;
using Elralia.EventsSystem;
using Chronos;

namespace Elralia.Environment
{
    public class SpeedBoostTrigger : MonoBehaviour
    {
        private BoostPlayerEvent boostEvent;

        public ParticleSystem boostEffect;

        public float dashDuration = 3.0f;
        public float dashSpeed = 2.0f;
        public float dashDeltaMult = 10.0f;

        Timeline timeline;

        void Awake()
        {
            // The event is built once here, so changes to the dash fields after Awake do not reach
            // it.
            boostEvent = new BoostPlayerEvent(dashDuration, dashSpeed, dashDeltaMult);
            timeline = gameObject.GetComponent<Timeline>();
        }

        void OnEnable()
        {
            EventsJunction.instance.AddListener<PhaseChangeEvent>(HandlePhaseChange);
        }

        void OnDisable()
        {
            EventsJunction.instance.RemoveListener<PhaseChangeEvent>(HandlePhaseChange);
        }

        void OnTriggerExit(Collider other)
        {
            // Fires on exit rather than entry, and only for objects on the player layer.
            if (other.gameObject.layer == LayerMask.NameToLayer(ElraliaGameManager.PlayerLayerName))
            {
                EventsJunction.instance.Raise<BoostPlayerEvent>(boostEvent);
                if (boostEffect != null)
                    boostEffect.Play();
            }
        }

        private void HandlePhaseChange(PhaseChangeEvent ev)
        {
            if (ev.currentPhase > 1)
            {
                // The collider goes off first so the player cannot trigger a boost while it
                // shrinks.
                gameObject.GetComponent<Collider>().enabled = false;
                StartCoroutine(ShrinkAndDestroy());
            }
        }

        IEnumerator ShrinkAndDestroy()
        {
            float t = 0.0f;
            float dur = 1.0f;
            Vector3 startScale = transform.localScale;
            // Scale reaches zero after one second of timeline time, and destruction is then
            // delayed another 0.25 seconds.
            while (t < dur)
            {
                transform.localScale = Vector3.Lerp(startScale, Vector3.zero, t / dur);
                yield return new WaitForEndOfFrame();
                t += timeline.deltaTime;
            }
            Object.DestroyObject(gameObject, 0.25f);
        }
    }
}

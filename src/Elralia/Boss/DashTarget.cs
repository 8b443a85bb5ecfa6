/*
 * A pointer-driven target on the boss that forwards enter, click and exit events to static
 * delegates shared by every instance, passing itself so listeners know which target fired. It
 * gives the reticle system its own dwell time through ICustomDwellTime. BossMovement reports each
 * frame whether the player is near through SetNear.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using LannoLor.Application.Input.ReticleSystem;

namespace Elralia.Boss
{
    public class DashTarget : MonoBehaviour, ISelectHandler, IPointerEnterHandler, IPointerClickHandler, ICustomDwellTime, IPointerExitHandler
    {
        public delegate void OnDashTargeted(DashTarget target);

        /// <summary>
        /// The delegates are static, so a listener subscribes once and hears every target. Each
        /// call is null-checked because a delegate with no subscribers is null.
        /// </summary>
        public static OnDashTargeted OnTargeted;
        public static OnDashTargeted OnHit;
        public static OnDashTargeted OnExit;

        public float customDwellTime = 1f;
        public Vector3 farColliderSize;
        public Vector3 nearColliderSize;

        bool isNear;

        public Transform playerTransform;

        void Awake()
        {
            playerTransform = Camera.main.transform;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (OnHit != null)
                OnHit(this);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (OnTargeted != null)
                OnTargeted(this);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (OnExit != null)
                OnExit(this);
        }

        public void OnSelect(BaseEventData eventData)
        {

        }

        float ICustomDwellTime.CustomDwellTime
        {
            get { return customDwellTime; }
        }

        public void SetNear(bool near)
        {
            // Only records the state in isNear.
            if (near != isNear)
            {
                isNear = near;
            }
        }
    }
}

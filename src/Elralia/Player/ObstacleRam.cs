/*
 * Stuns the boss when PlayerStunsBoss is called. It spawns the optional ram effect, then raises a
 * boss-stun event that carries timerForStun as the stun length.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using Elralia.FX;
using Elralia.EventsSystem;

namespace Elralia.Player
{
    public class ObstacleRam : MonoBehaviour
    {
        public GameObject ramEffectPrefab;

        BossStunEffectEvent bossStunEvent;

        public float timerForStun = 4f;

        void Awake()
        {
            // One event object is built once and reused. Its timeStun is overwritten before every
            // raise.
            bossStunEvent = new BossStunEffectEvent(0);
        }

        public void PlayerStunsBoss()
        {
            Debug.Log("Player stuns Boss!");
            if (ramEffectPrefab != null)
            {
                GameObject ramEffect = Instantiate(ramEffectPrefab);
                ramEffect.SetActive(true);
            }

            bossStunEvent.timeStun = timerForStun;
            EventsJunction.instance.Raise<BossStunEffectEvent>(bossStunEvent);
        }
    }
}

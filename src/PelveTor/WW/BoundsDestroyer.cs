/*
 * Deals 10000 damage of type none to anything tagged Enemy that enters this trigger, so that
 * object must carry an EnemyHealth.
 */
using UnityEngine;

namespace PelveTor.WW
{
    public class BoundsDestroyer : MonoBehaviour
    {
        private void OnTriggerEnter(Collider col)
        {
            if (col.transform.CompareTag("Enemy"))
            {
                col.gameObject.GetComponent<EnemyHealth>().takeDamage(10000, DamageType.none);
            }

        }

    }
}

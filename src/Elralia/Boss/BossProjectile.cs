/*
 * A homing projectile that flies forward at a fixed speed, plus the velocity the boss had at
 * launch, and turns toward the main camera on each physics step. Counting hits and removing it are
 * handled by HittableBase.
 */
using UnityEngine;
namespace Elralia.Boss
{
    public class BossProjectile :HittableBase
    {
        private Vector3 _bossVelocity;
        private Transform _target;
        private Rigidbody _rigidbody;
        private Transform _thisTransform;
        private float _velocity= 100;
        /// <summary>
        /// The largest turn in degrees per FixedUpdate; at 50 physics steps per second that is 500
        /// degrees per second.
        /// </summary>
        private float _torque = 10;

        public override void Awake()
        {
            base.Awake();
            _thisTransform = transform;
            _rigidbody = _thisTransform.GetComponent<Rigidbody>();
            _target = Camera.main.transform;
        }
        private void Start()
        {
         
        }
        public void LaunchHoming(Vector3 bossVelocity)
        {
            _bossVelocity = bossVelocity;
            Debug.Log(" LaunchHoming! velocity of boss: "+bossVelocity);
        }
        void FixedUpdate()
        {
            if (_target == null ||_rigidbody==null) return;
            // Velocity is overwritten on every step, so forces never build up. The boss velocity
            // stays zero until LaunchHoming is called.
            _rigidbody.velocity = (_thisTransform.forward * _velocity )+_bossVelocity;
            Quaternion _targetRotation = Quaternion.LookRotation(_target.position - _thisTransform.position);
            _rigidbody.MoveRotation(Quaternion.RotateTowards(_thisTransform.rotation, _targetRotation, _torque));
        }
    }
}

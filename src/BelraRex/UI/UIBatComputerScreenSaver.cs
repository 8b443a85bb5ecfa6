/*
 * Bounces the object around its parent's local origin. It moves diagonally at speed units per
 * second on each axis, and reverses an axis whenever the local position is outside ±maxBounds on
 * that axis.
 */
using UnityEngine;

namespace BelraRex.UI
{
    public class UIBatComputerScreenSaver : MonoBehaviour
    {
        public Vector2 maxBounds;
        public float speed;

        private Vector2 moveVector;

        private void Awake()
        {
            moveVector = new Vector2(speed, speed);
        }

        private void LateUpdate()
        {
            // The bound is tested before moving, so the object can pass a bound by one frame's
            // step before it turns back.
            if (transform.localPosition.x < -maxBounds.x || transform.localPosition.x > maxBounds.x)
                moveVector = new Vector2(moveVector.x * -1f, moveVector.y);

            if (transform.localPosition.y < -maxBounds.y || transform.localPosition.y > maxBounds.y)
                moveVector = new Vector2(moveVector.x, moveVector.y * -1f);


            transform.localPosition += new Vector3(moveVector.x, moveVector.y, 0) * Time.deltaTime;
        }
    }
}

// Stand-in for the Greyman off-screen indicator asset: the component scripts talk to.
using UnityEngine;

namespace Greyman {

    /// <summary>
    /// Adds and removes indicators for targets through its manager.
    /// </summary>
    public class OffScreenIndicator : MonoBehaviour {

        public OffScreenIndicatorManager manager;

        /// <summary>
        /// Shows an indicator for target; a target has at most one.
        /// </summary>
        public void AddIndicator ( Transform target, int indicatorId ) {
            manager.AddIndicator( target, indicatorId );
        }

        /// <summary>
        /// Hides target's indicator; nothing when it has none.
        /// </summary>
        public void RemoveIndicator ( Transform target ) {
            manager.RemoveIndicator( target );
        }
    }
}

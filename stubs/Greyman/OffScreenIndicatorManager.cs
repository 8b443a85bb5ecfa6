// Stand-in for the Greyman off-screen indicator asset: the base of the indicator managers.
using UnityEngine;

namespace Greyman {

    /// <summary>
    /// Keeps the indicators, one per target.
    /// </summary>
    public abstract class OffScreenIndicatorManager : MonoBehaviour {

        public abstract void AddIndicator ( Transform target, int indicatorId );

        public abstract void RemoveIndicator ( Transform target );
    }
}

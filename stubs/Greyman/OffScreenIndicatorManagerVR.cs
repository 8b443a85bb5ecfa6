// Stand-in for the Greyman off-screen indicator asset: the VR manager, with indicators on a circle.
using System.Collections.Generic;
using UnityEngine;

namespace Greyman {

    /// <summary>
    /// Each indicator is an object under indicatorsParentObj, kept on a circle of the given radius
    /// around it, in the target's direction across the parent's forward axis.
    /// </summary>
    public class OffScreenIndicatorManagerVR : OffScreenIndicatorManager {

        #region Editor Fields

        public GameObject indicatorsParentObj;
        public float radius = 1f;

        #endregion

        #region Fields

        private readonly Dictionary<Transform, GameObject> indicators = new Dictionary<Transform, GameObject>();

        #endregion

        #region Public Methods

        public override void AddIndicator ( Transform target, int indicatorId ) {
            if ( indicators.ContainsKey( target ) ) return;
            var indicator = new GameObject( "Indicator " + indicatorId + " " + target.name );
            indicator.transform.SetParent( indicatorsParentObj.transform, false );
            indicators.Add( target, indicator );
            Place( target, indicator.transform );
        }

        public override void RemoveIndicator ( Transform target ) {
            GameObject indicator;
            if ( !indicators.TryGetValue( target, out indicator ) ) return;
            indicators.Remove( target );
            Destroy( indicator );
        }

        #endregion

        #region Unity Messages

        private void LateUpdate () {
            foreach ( var entry in new List<KeyValuePair<Transform, GameObject>>( indicators ) ) {
                if ( entry.Key == null ) {
                    indicators.Remove( entry.Key );
                    Destroy( entry.Value );
                } else if ( entry.Value != null ) {
                    Place( entry.Key, entry.Value.transform );
                }
            }
        }

        #endregion

        #region Helpers

        private void Place ( Transform target, Transform indicator ) {
            var centre = indicatorsParentObj.transform;
            var toTarget = target.position - centre.position;
            var across = toTarget - Vector3.Dot( toTarget, centre.forward ) * centre.forward;
            indicator.position = centre.position + across.normalized * radius;
        }

        #endregion
    }
}

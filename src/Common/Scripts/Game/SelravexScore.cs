using LannoLor.Application.Game.Scoring;
using UnityEngine.Assertions;

namespace Common.Scripts.Game {
    /// <summary>
    /// Trials specific score container.
    /// </summary>
    public class SelravexScore : Score {
        /// <summary>
        /// Adds the win flag and efficiency value to the shared score.
        /// </summary>
        public bool Win;
        public int EfficiencyValue;
    }
}

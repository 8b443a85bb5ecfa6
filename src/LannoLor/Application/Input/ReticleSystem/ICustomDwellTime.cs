namespace LannoLor.Application.Input.ReticleSystem {

    /// <summary>
    /// A gaze target that gives the reticle its own dwell time in place of the default.
    /// </summary>
    public interface ICustomDwellTime {

        /// <summary>
        /// Seconds of gaze before the click; 0 clicks on the first frame.
        /// </summary>
        float CustomDwellTime { get; }
    }
}

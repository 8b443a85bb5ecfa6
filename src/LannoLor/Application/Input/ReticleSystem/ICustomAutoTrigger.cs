namespace LannoLor.Application.Input.ReticleSystem {

    /// <summary>
    /// A gaze target that the reticle clicks again while the gaze stays on it: after each click it
    /// waits ResetDelay seconds, then runs the dwell anew.
    /// </summary>
    public interface ICustomAutoTrigger {

        float ResetDelay { get; }
    }
}

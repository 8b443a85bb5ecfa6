namespace LannoLor.Application.UI.Pausing {

    /// <summary>
    /// Normal: the pause menu follows the head. Frozen: it holds still, e.g. while its button is
    /// looked at. Menu: it is open and holds still.
    /// </summary>
    public enum PauseMode {
        Normal,
        Frozen,
        Menu
    }
}

namespace LannoLor.Application.Game.Scoring {

    /// <summary>
    /// Base of a game's score container; a game adds its own fields. One instance lives for one
    /// level (see GameManager.GetScore) and is handed to the ScoringManager when the level ends.
    /// </summary>
    public class Score {
    }
}

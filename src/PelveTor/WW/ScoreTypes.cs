/*
 * Scoring events numbered from zero, running from a single hit to clearing a wave.
 */
namespace PelveTor.WW
{
    public enum ScoreTypes
    {
        hit = 0,
        shieldDash,
        swordDash,
        boosh,
        punch,
        kill,
        waveClear
    }
}

/*
 * Names the clocks; Total comes last, so its value equals the number of clocks before it.
 */
namespace Common.Time
{
    public enum ClockId
    {
        Root,
        SystemUI,
        UI,
        Game,
        Level,
        Total
    }
}

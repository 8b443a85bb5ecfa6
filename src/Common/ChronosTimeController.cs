/*
 * Static helpers that look up a Chronos global clock by key through the Timekeeper singleton, then
 * either set its local time scale or read its current time.
 */
using Chronos;
using JetBrains.Annotations;

namespace Common
{
    [UsedImplicitly]
    public class ChronosTimeController
    {
        public static void TimeScale(string clock, float timeScale)
        {
            Clock aClock = Timekeeper.instance.Clock(clock);
            aClock.localTimeScale = timeScale;
        }

        public static float Time(string clock)
        {
            Clock aCLock = Timekeeper.instance.Clock(clock);
            return aCLock.time;
        }
    }
}

// Stand-in for Chronos (time control asset): a clock of one object.
namespace Chronos {

    /// <summary>
    /// A clock on an object, followed by the Timeline on that object; its parent is the global clock
    /// named by globalClockKey (none when empty).
    /// </summary>
    public class LocalClock : Clock {

        #region Editor Fields

        public string globalClockKey;

        #endregion

        #region Fields

        private GlobalClock parentClock;

        #endregion

        #region Properties

        public override Clock parent {
            get { return GlobalClock.Resolve( ref parentClock, globalClockKey ); }
        }

        #endregion
    }
}

using System;

namespace LannoLor.Application.Game {

    /// <summary>
    /// Describes the level that is loaded or being loaded: the game's index (the scene number, the
    /// hub is 0) and the level within it.
    /// </summary>
    public abstract class ActiveLevel {

        #region Properties

        public int GameIndex { get; internal set; }

        public int LevelIndex { get; internal set; }

        #endregion
    }

    /// <summary>
    /// An active level whose game index is read as a value of the application's game enum.
    /// </summary>
    public class ActiveLevel<T> : ActiveLevel where T : struct, Enum {

        #region Properties

        /// <summary>
        /// The game index as a T; e.g. index 2 gives the enum value 2.
        /// </summary>
        public T Game {
            get { return (T)Enum.ToObject( typeof( T ), GameIndex ); }
        }

        #endregion
    }
}

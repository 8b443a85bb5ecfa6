using LannoLor.Application.Game;

namespace Common.Game {

    /// <summary>
    /// Binds the generic active level to the Selravex game type.
    /// </summary>
    public class SelravexActiveLevel : ActiveLevel<SelravexGame> {
    }
}

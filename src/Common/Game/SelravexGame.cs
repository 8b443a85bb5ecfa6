/*
 * Lists the games in the collection; Total comes last, so its value equals the number of games.
 */
namespace Common.Game
{
    public enum SelravexGame
    {
        BelraRex,
        Cyborg,
        Lormeren,
        ElraLia,
        Flash,
        PelveTor,
        Total
    }
}

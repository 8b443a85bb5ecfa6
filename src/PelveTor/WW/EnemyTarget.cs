/*
 * What an enemy aims at: the player (zero) or the crystal (one).
 */
namespace PelveTor.WW
{
    public enum EnemyTarget
    {
        Player = 0,
        Crystal
    }
}

/*
 * The player's two forms; human is zero, and WWManager sets it on enable.
 */
namespace PelveTor.WW
{
    public enum PlayerForm
    {
        human = 0,
        goddess
    }
}

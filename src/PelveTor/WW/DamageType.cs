/*
 * Damage sources numbered from zero, with none as the last value.
 */
namespace PelveTor.WW
{
    public enum DamageType
    {
        sword = 0,
        shield,
        boosh,
        punch,
        dash,
        none
    }
}

/*
 * Animation kinds numbered from zero: Idle, Attack, two dashes and Boosh.
 */
namespace PelveTor.WW {
    public enum AnimTypes {
        Idle = 0,
        Attack,
        SwordDash,
        ShieldDash,
        Boosh
    }
}

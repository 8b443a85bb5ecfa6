/*
 * The two dash variants: SwordDash is zero and ShieldDash is one.
 */
namespace PelveTor.WW {
    public enum DashVar {
        SwordDash = 0,
        ShieldDash
    }
}

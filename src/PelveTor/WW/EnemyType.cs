/*
 * Enemy kinds numbered from zero: Melee, Shooter, then Flyer.
 */
namespace PelveTor.WW
{
    public enum EnemyType { 
        Melee = 0,
        Shooter,
        Flyer
    }
}

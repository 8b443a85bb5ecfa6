/*
 * Three enums of enemy group layouts, each numbered from zero. The first holds melee-only groups
 * and SpawnConfigShooter holds flyer-only groups. SpawnConfigMixed lists nine combinations ordered
 * by group size, from one to three enemies.
 */
namespace PelveTor.WW {
    public enum SpawnConfigMelee {
        OneMelee = 0,
        TwoMelee,
        ThreeMelee
    }

    public enum SpawnConfigShooter {
        OneFlyer = 0,
        TwoFlyers,
        ThreeFlyers
    }

    public enum SpawnConfigMixed {
        OneMelee = 0,
        OneFlyer,
        TwoMelee,
        OneMeleeOneFlyer,
        TwoFlyers,
        ThreeMelee,
        ThreeFlyers,
        TwoMeleeOneFlyer,
        OneMeleeTwoFlyer
    }
}

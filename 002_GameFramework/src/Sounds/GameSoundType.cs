/*
 * Sound selection modes: random, consistent, or consistent with repeat.
 */
namespace GameFramework.Sounds {
    public enum GameSoundType {
        Random,
        Consistent,
        ConsistentRepeat
    }
}

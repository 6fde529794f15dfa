/*
 * Enumerates stat kinds with implicit values, so Endurance is 0 and ATTACK is 15; inserting or
 * reordering members shifts every later value.
 */
namespace CCGKit
{
    public enum StatType
    {
        Endurance,
        Fitigue,
        Expirience,
        Level,
        UpgradePoints,
        EnduranceRecoveryTime,
        FatigueRecoveryTime,
        DefeatedBosses,
        MaxArenasSeries,
        ArenaSeries,
        WinStricks,
        ArenaseriesBonusExpaired,
        UniqueCardsCollecterd,
        BlessedTime,
        HEALTH,
        ATTACK
    }
}

// Stand-in for the tactical game (Bannerlord)'s assembly TaleWorlds.MountAndBlade, written from
// this project's callers; it is not the game.

namespace TaleWorlds.Core
{
    /// <summary>
    /// The values index the per-side arrays of a mission, so Defender is 0 and Attacker 1.
    /// </summary>
    public enum BattleSideEnum
    {
        Defender = 0,
        Attacker = 1
    }

    public enum BattleState
    {
        None,
        AttackerVictory,
        DefenderVictory
    }

    public enum FormationClass
    {
        NumberOfRegularFormations
    }

    /// <summary>
    /// A party that takes part in a battle.
    /// </summary>
    public interface IBattleCombatant
    {
    }

    public class AtmosphereInfo
    {
        public string AtmosphereName { get; set; }

        public TimeInformation TimeInfo { get; set; }
    }

    public class TimeInformation
    {
        public int Season { get; set; }
    }
}

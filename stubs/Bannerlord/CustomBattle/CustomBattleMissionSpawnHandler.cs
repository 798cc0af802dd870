// Stand-in for the tactical game (Bannerlord)'s assembly TaleWorlds.MountAndBlade.CustomBattle,
// written from this project's callers; it is not the game.

using TaleWorlds.MountAndBlade.CustomBattle;

namespace TaleWorlds.MountAndBlade.MissionSpawnHandlers
{
    /// <summary>
    /// Spawns the two combatants of a custom battle.
    /// </summary>
    public class CustomBattleMissionSpawnHandler : MissionBehavior
    {
        public CustomBattleMissionSpawnHandler(CustomBattleCombatant defenderParty, CustomBattleCombatant attackerParty)
        {
        }
    }
}

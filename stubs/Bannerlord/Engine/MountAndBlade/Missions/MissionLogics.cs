// Stand-in for the tactical game (Bannerlord)'s assembly TaleWorlds.MountAndBlade, written from
// this project's callers; it is not the game.

using System.Collections.Generic;
using TaleWorlds.Core;

namespace TaleWorlds.MountAndBlade
{
    /// <summary>
    /// Spawns the troops of both sides. The suppliers are indexed by BattleSideEnum.
    /// </summary>
    public class MissionAgentSpawnLogic : MissionBehavior
    {
        public MissionAgentSpawnLogic(IMissionTroopSupplier[] suppliers, BattleSideEnum playerSide, bool isSiege)
        {
            TroopSuppliers = suppliers;
            PlayerSide = playerSide;
        }

        public IMissionTroopSupplier[] TroopSuppliers { get; }

        public BattleSideEnum PlayerSide { get; }
    }

    /// <summary>
    /// Sets up the teams of a battle from its combatants.
    /// </summary>
    public class MissionCombatantsLogic : MissionBehavior
    {
        public MissionCombatantsLogic(IEnumerable<IBattleCombatant> battleCombatants, IBattleCombatant playerBattleCombatant, IBattleCombatant defenderLeaderBattleCombatant, IBattleCombatant attackerLeaderBattleCombatant, Mission.MissionTeamAITypeEnum teamAIType, bool isPlayerSergeant)
        {
        }
    }

    public class BattleEndLogic : MissionBehavior
    {
    }

    public class AgentHumanAILogic : MissionBehavior
    {
    }

    public class AgentVictoryLogic : MissionBehavior
    {
    }

    public class MissionOptionsComponent : MissionBehavior
    {
    }

    public class MissionHardBorderPlacer : MissionBehavior
    {
    }

    public class MissionBoundaryPlacer : MissionBehavior
    {
    }

    public class HighlightsController : MissionBehavior
    {
    }

    public class BattleHighlightsController : MissionBehavior
    {
    }
}

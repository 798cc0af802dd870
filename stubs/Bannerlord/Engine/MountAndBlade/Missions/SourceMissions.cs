// Stand-in for the tactical game (Bannerlord)'s assembly TaleWorlds.MountAndBlade, written from
// this project's callers; it is not the game.

using System.Collections.Generic;
using TaleWorlds.Core;
using TaleWorlds.Localization;

namespace TaleWorlds.MountAndBlade.Source.Missions
{
    /// <summary>
    /// The constructors in this stub drop their arguments and these classes add no behaviour,
    /// unlike the game's, which keep their settings and act on mission events.
    /// </summary>
    public class AssignPlayerRoleInTeamMissionController : MissionBehavior
    {
        public AssignPlayerRoleInTeamMissionController(bool isPlayerGeneral, bool isPlayerSergeant, bool isPlayerInArmy, List<string> charactersInPlayerSideByPriority, FormationClass preassignedFormationClass)
        {
        }
    }

    public class DeploymentMissionController : MissionBehavior
    {
        public DeploymentMissionController(bool isPlayerAttacker)
        {
        }
    }

    public class CreateBodyguardMissionBehavior : MissionBehavior
    {
        public CreateBodyguardMissionBehavior(TextObject attackerGeneralName, TextObject defenderGeneralName, TextObject attackerBodyguardName, TextObject defenderBodyguardName, bool allowGeneralsBodyguards)
        {
        }
    }
}

namespace TaleWorlds.MountAndBlade.Source.Missions.Handlers
{
    public class BattleObserverMissionLogic : MissionBehavior
    {
    }

    public class EquipmentControllerLeaveLogic : MissionBehavior
    {
    }
}

namespace TaleWorlds.MountAndBlade.Source.Missions.Handlers.Logic
{
    public class BattleMissionAgentInteractionLogic : MissionBehavior
    {
    }

    public class AgentMoraleInteractionLogic : MissionBehavior
    {
    }
}

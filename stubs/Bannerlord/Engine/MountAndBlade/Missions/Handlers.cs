// Stand-in for the tactical game (Bannerlord)'s assembly TaleWorlds.MountAndBlade, written from
// this project's callers; it is not the game.

namespace TaleWorlds.MountAndBlade.Missions.Handlers
{
    public class MissionAgentPanicHandler : MissionBehavior
    {
    }

    public class MissionBoundaryCrossingHandler : MissionBehavior
    {
    }

    public class BattleDeploymentHandler : MissionBehavior
    {
        public BattleDeploymentHandler(bool isPlayerAttacker)
        {
        }
    }
}

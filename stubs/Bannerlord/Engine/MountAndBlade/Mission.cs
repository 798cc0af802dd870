// Stand-in for the tactical game (Bannerlord)'s assembly TaleWorlds.MountAndBlade, written from
// this project's callers; it is not the game.

using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TaleWorlds.Core;

namespace TaleWorlds.MountAndBlade
{
    /// <summary>
    /// A battle on a scene, run by its behaviours. MissionState.OpenNew makes one current.
    /// </summary>
    public class Mission
    {
        public enum MissionTeamAITypeEnum
        {
            FieldBattle
        }

        public static Mission Current { get; set; }

        public Mission(MissionInitializerRecord rec)
        {
            SceneName = rec.SceneName;
            TimeOfDay = rec.TimeOfDay;
        }

        public string SceneName { get; }

        public float TimeOfDay { get; }

        public List<MissionBehavior> MissionBehaviors { get; } = new List<MissionBehavior>();

        /// <summary>
        /// Null until the battle has a result.
        /// </summary>
        public MissionResult MissionResult { get; set; }

        public bool MissionEnded { get; private set; }

        /// <summary>
        /// Called when an agent leaves the battle. Patched by the module (a postfix whose
        /// parameters bind by these names), so it must not be inlined.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnAgentRemoved(Agent affectedAgent, Agent affectorAgent, AgentState agentState, KillingBlow killingBlow)
        {
            affectedAgent.State = agentState;
        }

        public void EndMission()
        {
            EndMissionInternal();
        }

        /// <summary>
        /// Patched by the module (a postfix), so it must not be inlined.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EndMissionInternal()
        {
            MissionEnded = true;
        }
    }

    public class MissionResult
    {
        public MissionResult(BattleState battleState)
        {
            BattleState = battleState;
        }

        public BattleState BattleState { get; }
    }

    /// <summary>
    /// What a mission is opened with.
    /// </summary>
    public class MissionInitializerRecord
    {
        public MissionInitializerRecord(string sceneName)
        {
            SceneName = sceneName;
        }

        public string SceneName { get; }

        public string SceneLevels { get; set; }

        public float TimeOfDay { get; set; }

        public bool DoNotUseLoadingScreen { get; set; }

        public bool PlayingInCampaignMode { get; set; }

        public AtmosphereInfo AtmosphereOnCampaign { get; set; }
    }
}

// Stand-in for the tactical game (Bannerlord)'s assembly TaleWorlds.MountAndBlade, written from
// this project's callers; it is not the game.

using System.Collections.Generic;

namespace TaleWorlds.MountAndBlade
{
    public delegate IEnumerable<MissionBehavior> InitializeMissionBehaviorsDelegate(Mission mission);

    public static class MissionState
    {
        /// <summary>
        /// Builds a mission from the record and the behaviours the delegate returns, makes it
        /// Mission.Current and returns it.
        /// </summary>
        public static Mission OpenNew(string missionName, MissionInitializerRecord rec, InitializeMissionBehaviorsDelegate handler, bool addDefaultMissionBehaviors = true, bool needsMemoryCleanup = true)
        {
            Mission mission = new Mission(rec);
            foreach (MissionBehavior behavior in handler(mission))
            {
                behavior.Mission = mission;
                mission.MissionBehaviors.Add(behavior);
            }
            Mission.Current = mission;
            return mission;
        }
    }

    /// <summary>
    /// A part of a mission's logic or view.
    /// </summary>
    public abstract class MissionBehavior
    {
        public Mission Mission { get; set; }
    }

    /// <summary>
    /// Gives a mission the troops of one side.
    /// </summary>
    public interface IMissionTroopSupplier
    {
    }
}

// Stand-in for the tactical game (Bannerlord)'s assembly TaleWorlds.MountAndBlade, written from
// this project's callers; it is not the game.

using TaleWorlds.Core;

namespace TaleWorlds.MountAndBlade
{
    public class Agent
    {
        public BasicCharacterObject Character { get; set; }

        public AgentState State { get; set; }
    }

    public enum AgentState
    {
        Active,
        Unconscious,
        Killed
    }

    /// <summary>
    /// The blow that removed an agent.
    /// </summary>
    public struct KillingBlow
    {
    }
}

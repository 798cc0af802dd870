// Stand-in for the tactical game (Bannerlord)'s assembly TaleWorlds.MountAndBlade, written from
// this project's callers; it is not the game.

using System.Collections.Generic;
using TaleWorlds.Core;
using TaleWorlds.Library;

namespace TaleWorlds.MountAndBlade.ViewModelCollection.Scoreboard
{
    /// <summary>
    /// The battle scoreboard: one side for the attackers and one for the defenders.
    /// </summary>
    public class SPScoreboardVM : ViewModel
    {
        public SPScoreboardSideVM Attackers { get; } = new SPScoreboardSideVM();

        public SPScoreboardSideVM Defenders { get; } = new SPScoreboardSideVM();
    }

    public class SPScoreboardSideVM : ViewModel
    {
        public List<SPScoreboardPartyVM> Parties { get; } = new List<SPScoreboardPartyVM>();
    }

    public class SPScoreboardPartyVM : ViewModel
    {
        public List<SPScoreboardUnitVM> Members { get; } = new List<SPScoreboardUnitVM>();
    }

    /// <summary>
    /// One troop type of a party and its tallies.
    /// </summary>
    public class SPScoreboardUnitVM : ViewModel
    {
        public SPScoreboardUnitVM(BasicCharacterObject character)
        {
            Character = character;
        }

        public BasicCharacterObject Character { get; }

        public SPScoreboardStatsVM Score { get; } = new SPScoreboardStatsVM();
    }

    public class SPScoreboardStatsVM : ViewModel
    {
        public int Remaining { get; set; }

        public int Routed { get; set; }

        public int Wounded { get; set; }

        public int Dead { get; set; }

        public int Kill { get; set; }
    }
}

// Stand-in for the tactical game (Bannerlord)'s assembly TaleWorlds.MountAndBlade.CustomBattle,
// written from this project's callers; it is not the game.

using System.Collections.Generic;
using TaleWorlds.Core;
using TaleWorlds.Localization;

namespace TaleWorlds.MountAndBlade.CustomBattle
{
    /// <summary>
    /// One side's party in a custom battle and the troops it holds.
    /// </summary>
    public class CustomBattleCombatant : IBattleCombatant
    {
        private readonly List<BasicCharacterObject> _characters = new List<BasicCharacterObject>();
        private readonly List<int> _counts = new List<int>();

        public CustomBattleCombatant(TextObject name, BasicCultureObject culture, Banner banner)
        {
            Name = name;
            Culture = culture;
            Banner = banner;
        }

        public TextObject Name { get; }

        public BasicCultureObject Culture { get; }

        public Banner Banner { get; }

        public BattleSideEnum Side { get; set; }

        /// <summary>
        /// The characters in the order they were added; Counts holds each one's number at the
        /// same index.
        /// </summary>
        public IReadOnlyList<BasicCharacterObject> Characters
        {
            get { return _characters; }
        }

        public IReadOnlyList<int> Counts
        {
            get { return _counts; }
        }

        public void AddCharacter(BasicCharacterObject characterObject, int number)
        {
            _characters.Add(characterObject);
            _counts.Add(number);
        }
    }

    /// <summary>
    /// Gives a mission the troops of one combatant.
    /// </summary>
    public class CustomBattleTroopSupplier : IMissionTroopSupplier
    {
        public CustomBattleTroopSupplier(CustomBattleCombatant customBattleCombatant, bool isPlayerSide)
        {
            Combatant = customBattleCombatant;
            IsPlayerSide = isPlayerSide;
        }

        public CustomBattleCombatant Combatant { get; }

        public bool IsPlayerSide { get; }
    }

    public class CustomGameManager : MBGameManager
    {
    }

    public class CustomBattleAgentLogic : MissionBehavior
    {
    }
}

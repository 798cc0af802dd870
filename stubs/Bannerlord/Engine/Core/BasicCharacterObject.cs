// Stand-in for the tactical game (Bannerlord)'s assembly TaleWorlds.MountAndBlade, written from
// this project's callers; it is not the game.

using TaleWorlds.Localization;
using TaleWorlds.ObjectSystem;

namespace TaleWorlds.Core
{
    /// <summary>
    /// A troop or hero. The private members are the ones the module reaches by reflection:
    /// _basicName, _isBasicHero, CharacterSkills, the IsSoldier backing field and
    /// InitializeHeroBasicCharacterOnAfterLoad.
    /// </summary>
    public class BasicCharacterObject : MBObjectBase
    {
        // Set by the module through reflection.
#pragma warning disable CS0649
        private TextObject _basicName;
#pragma warning restore CS0649
        private bool _isBasicHero;
        private MBCharacterSkills CharacterSkills = new MBCharacterSkills();

        public BasicCultureObject Culture { get; set; }

        public int Level { get; set; }

        public bool IsHero
        {
            get { return _isBasicHero; }
        }

        public bool IsSoldier { get; private set; }

        public TextObject GetName()
        {
            return _basicName;
        }

        public int GetSkillValue(SkillObject skill)
        {
            return CharacterSkills.Skills.GetPropertyValue(skill);
        }

        /// <summary>
        /// Fills this character from a template: culture, level, skills (copied, not shared) and
        /// the hero and soldier flags.
        /// </summary>
        private void InitializeHeroBasicCharacterOnAfterLoad(BasicCharacterObject originCharacter)
        {
            Culture = originCharacter.Culture;
            Level = originCharacter.Level;
            CharacterSkills = new MBCharacterSkills(originCharacter.CharacterSkills);
            _isBasicHero = originCharacter._isBasicHero;
            IsSoldier = originCharacter.IsSoldier;
        }
    }
}

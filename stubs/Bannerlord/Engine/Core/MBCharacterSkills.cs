// Stand-in for the tactical game (Bannerlord)'s assembly TaleWorlds.MountAndBlade, written from
// this project's callers; it is not the game.

using System.Collections.Generic;

namespace TaleWorlds.Core
{
    /// <summary>
    /// A character's skill values.
    /// </summary>
    public class MBCharacterSkills
    {
        public CharacterSkills Skills { get; }

        public MBCharacterSkills()
        {
            Skills = new CharacterSkills();
        }

        internal MBCharacterSkills(MBCharacterSkills source)
        {
            Skills = new CharacterSkills(source.Skills);
        }
    }

    /// <summary>
    /// Skill values by skill; a skill never set is 0.
    /// </summary>
    public class CharacterSkills
    {
        private readonly Dictionary<SkillObject, int> _values;

        public CharacterSkills()
        {
            _values = new Dictionary<SkillObject, int>();
        }

        internal CharacterSkills(CharacterSkills source)
        {
            _values = new Dictionary<SkillObject, int>(source._values);
        }

        public void SetPropertyValue(SkillObject skill, int value)
        {
            _values[skill] = value;
        }

        public int GetPropertyValue(SkillObject skill)
        {
            int value;
            _values.TryGetValue(skill, out value);
            return value;
        }
    }
}

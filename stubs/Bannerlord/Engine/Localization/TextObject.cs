// Stand-in for the tactical game (Bannerlord)'s assembly TaleWorlds.MountAndBlade, written from
// this project's callers; it is not the game.

using System.Collections.Generic;

namespace TaleWorlds.Localization
{
    /// <summary>
    /// A piece of display text. The text is kept in the private field Value, which the module
    /// reads by reflection.
    /// </summary>
    public class TextObject
    {
        private readonly string Value;

        public TextObject(string value, Dictionary<string, object> attributes = null)
        {
            Value = value;
        }

        public override string ToString()
        {
            return Value;
        }
    }
}

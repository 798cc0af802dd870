// Stand-in for the tactical game (Bannerlord)'s assembly TaleWorlds.MountAndBlade, written from
// this project's callers; it is not the game.

using TaleWorlds.ObjectSystem;

namespace TaleWorlds.Core
{
    public class BasicCultureObject : MBObjectBase
    {
    }

    public class SkillObject : MBObjectBase
    {
    }

    public class Banner
    {
        public static Banner CreateRandomBanner()
        {
            return new Banner();
        }
    }
}

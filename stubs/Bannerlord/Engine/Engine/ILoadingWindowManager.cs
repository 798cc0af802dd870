// Stand-in for the tactical game (Bannerlord)'s assembly TaleWorlds.MountAndBlade, written from
// this project's callers; it is not the game.

namespace TaleWorlds.Engine
{
    /// <summary>
    /// The engine ends a loading window through this interface.
    /// </summary>
    public interface ILoadingWindowManager
    {
        void DisableLoadingWindow();
    }
}

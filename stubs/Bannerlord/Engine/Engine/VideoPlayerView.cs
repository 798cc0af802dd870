// Stand-in for the tactical game (Bannerlord)'s assembly TaleWorlds.MountAndBlade, written from
// this project's callers; it is not the game.

namespace TaleWorlds.Engine
{
    /// <summary>
    /// Plays the intro video; StopVideo ends it.
    /// </summary>
    public class VideoPlayerView
    {
        public bool IsStopped { get; private set; }

        public void StopVideo()
        {
            IsStopped = true;
        }
    }
}

// Stand-in for the tactical game (Bannerlord)'s assembly TaleWorlds.MountAndBlade.View, written
// from this project's callers; it is not the game.

using System.Runtime.CompilerServices;
using TaleWorlds.Engine;

namespace TaleWorlds.MountAndBlade.View.Screen
{
    /// <summary>
    /// The screen that plays the intro video through its private _videoPlayerView, which the
    /// module reaches by reflection.
    /// </summary>
    public class VideoPlaybackScreen
    {
        private readonly VideoPlayerView _videoPlayerView;

        public VideoPlaybackScreen()
        {
            _videoPlayerView = new VideoPlayerView();
        }

        /// <summary>
        /// Called once a frame. Patched by the module (a postfix), so it must not be inlined.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnFrameTick(float dt)
        {
        }
    }
}

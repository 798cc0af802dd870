/*
 * On each frame tick, logs and then stops the screen's video by reading the non-public
 * _videoPlayerView field from the screen's base type through reflection.
 */
using System.Reflection;
using TaleWorlds.MountAndBlade.GauntletUI;

namespace CrusaderBlade.CBModule.CBPatch
{
    internal static class CrVideoPlaybackScreen
    {
        internal static void CrOnFrameTick(VideoPlaybackGauntletScreen __instance)
        {
            Log.WriteLogFile("Submodules loaded successfully", "");
			((TaleWorlds.Engine.VideoPlayerView) __instance.GetType().BaseType
					.GetField("_videoPlayerView", BindingFlags.Instance | BindingFlags.NonPublic)
					.GetValue(__instance))
				.StopVideo();
        }
    }
}

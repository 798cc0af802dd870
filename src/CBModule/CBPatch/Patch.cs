/*
 * Installs Harmony hooks into game methods so mod code runs before or after them. The constructor
 * creates the shared Harmony instance and hooks Module.Initialize. PatchModules needs that
 * instance, adds prefixes and postfixes on menu, loading, scoreboard, escape-menu, mission and
 * screen-update methods, and sets isPatched once all are in place. The ScreenManager.Update hook
 * is kept in static fields so PatchTick and UnpatchTick can add and remove it later, and both need
 * PatchModules to have run first.
 */
using HarmonyLib;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using TaleWorlds.Core;
using TaleWorlds.Engine;
using TaleWorlds.Engine.Screens;
using TaleWorlds.Library;
using TaleWorlds.MountAndBlade;
using TaleWorlds.MountAndBlade.CustomBattle;
using TaleWorlds.MountAndBlade.GauntletUI;
using TaleWorlds.MountAndBlade.View;
using TaleWorlds.MountAndBlade.View.Screen;
using TaleWorlds.MountAndBlade.ViewModelCollection;
using Module = TaleWorlds.MountAndBlade.Module;

namespace CrusaderBlade.CBModule.CBPatch
{
    class Patch
    {

        internal static byte guiLoaded = 0;
        /// <summary>
        /// Becomes true only after every hook in PatchModules has been applied; nothing here sets
        /// it back to false.
        /// </summary>
        internal static bool isPatched = false;
        /// <summary>
        /// Shared by every method here and created only in the constructor, so a static method
        /// called before any instance exists finds it null.
        /// </summary>
        private static Harmony harmony;
        internal static Thread tickThread = null;
        /// <summary>
        /// Target and prefix for the ScreenManager.Update hook, kept so that hook can be added and
        /// removed repeatedly; both stay null until PatchModules fills them.
        /// </summary>
        private static MethodInfo _originalMethodTick;
        private static HarmonyMethod _newMethodTick;

        // Ref to the current CustomBattleScoreboardVM
        public static CustomBattleScoreboardVM currentCBScoreboardRef = null;

        // Ref to the current GauntletMissionSingleplayerEscapeMenu
        public static GauntletMissionSingleplayerEscapeMenu currentGMSEscMenu = null;

        internal Patch()
        {
            // add patch to Module.Initialize
            harmony = new Harmony("com.crusaderblade.app");

            var original = AccessTools.Method(typeof(Module), "Initialize");
            // SymbolExtensions.GetMethodInfo only inspects the lambda's expression tree to pick
            // out the called method; CrInitialize is not invoked here.
            var postfix = new HarmonyMethod(SymbolExtensions.GetMethodInfo(() => CrModule.CrInitialize()));

            harmony.Patch(original, postfix: postfix);
        }
        /// <summary>
        /// Needs PatchModules to have filled _originalMethodTick and _newMethodTick first.
        /// </summary>
        internal static void PatchTick()
        {
            harmony.Patch(_originalMethodTick, prefix: _newMethodTick);
        }
        internal static void UnpatchTick()
        {
            // Unpatching by owner id removes only patches made under this Harmony id, so patches
            // other owners placed on Update stay in place.
            harmony.Unpatch(_originalMethodTick, HarmonyPatchType.All, "com.crusaderblade.app");
        }

        public static void PatchModules()
        {

            // add patch to VideoPlaybackScreen OnFrameTick
            var _originalMethodOFT = AccessTools.Method(typeof(VideoPlaybackScreen), "OnFrameTick");
            // The default(...) argument only lets the lambda compile so its target method can be
            // resolved; the value is never used.
            var _newMethodOFT = new HarmonyMethod(SymbolExtensions.GetMethodInfo(() => CrVideoPlaybackScreen.CrOnFrameTick(default(VideoPlaybackGauntletScreen))));
            harmony.Patch(_originalMethodOFT, postfix: _newMethodOFT);

            // add patch to CustomBattleMenuVM SetActiveState
            var _originalMethod = AccessTools.Method(typeof(CustomBattleMenuVM), "SetActiveState");
            var _newMethod = new HarmonyMethod(SymbolExtensions.GetMethodInfo(() => CrCustomBattleMenuVM.CrSetActiveState(default(CustomBattleMenuVM))));
            harmony.Patch(_originalMethod, postfix: _newMethod);

            _originalMethod = AccessTools.Method(typeof(CustomBattleMenuVM), "ExecuteStart");
            _newMethod = new HarmonyMethod(SymbolExtensions.GetMethodInfo(() => CrCustomBattleMenuVM.CrExecuteStart()));
            // Registered as a prefix, so CrExecuteStart runs before the menu's own ExecuteStart.
            harmony.Patch(_originalMethod, prefix: _newMethod);

            // add patch to CloseLoadingScreen
            var _originalMethodCLS = AccessTools.Method(typeof(LoadingWindowManager), "TaleWorlds.Engine.ILoadingWindowManager.DisableLoadingWindow");
            // The lookup above uses the explicitly implemented interface member's metadata name,
            // which carries the interface's full name in front of the method name.
            var _newMethodCLS = new HarmonyMethod(SymbolExtensions.GetMethodInfo(() => CrLoadingWindowManager.CrDisableLoadingWindow()));
            harmony.Patch(_originalMethodCLS, postfix: _newMethodCLS);

            // add patch to CustomBattleScoreboardVM Initialize
            _originalMethod = AccessTools.Method(typeof(CustomBattleScoreboardVM), "Initialize");
            _newMethod = new HarmonyMethod(SymbolExtensions.GetMethodInfo(() => CrCustomBattleScoreboardVM.CrInitialize(default(CustomBattleScoreboardVM))));
            harmony.Patch(_originalMethod, postfix: _newMethod);

            // add patch to GauntletMissionSingleplayerEscapeMenu OnMissionScreenInitialize
            _originalMethod = AccessTools.Method(typeof(GauntletMissionSingleplayerEscapeMenu), "OnMissionScreenInitialize");
            _newMethod = new HarmonyMethod(SymbolExtensions.GetMethodInfo(() => CrGauntletMissionSingleplayerEscapeMenu.CrOnMissionScreenInitialize(default(GauntletMissionSingleplayerEscapeMenu))));
            harmony.Patch(_originalMethod, postfix: _newMethod);

            // add patch to EscapeMenuItemVM ExecuteAction
            _originalMethod = AccessTools.Method(typeof(EscapeMenuItemVM), "ExecuteAction");
            _newMethod = new HarmonyMethod(SymbolExtensions.GetMethodInfo(() => CrEscapeMenuItemVM.CrExecuteAction(default(EscapeMenuItemVM))));
            harmony.Patch(_originalMethod, prefix: _newMethod);

            // add patch to Mission to capture EndMissionInternal events
            _originalMethod = AccessTools.Method(typeof(Mission), "EndMissionInternal");
            _newMethod = new HarmonyMethod(SymbolExtensions.GetMethodInfo(() => CrMission.CrEndMissionInternal(default(Mission))));
            harmony.Patch(_originalMethod, postfix: _newMethod);


            // agentState is a local because a ref argument inside the expression needs a variable.
            // Neither it nor killingBlow reaches the game, since only the target method is taken
            // from the lambda.
            KillingBlow killingBlow = new KillingBlow();
            AgentState agentState = 0;
            _originalMethod = AccessTools.Method(typeof(Mission), "OnAgentRemoved");
            _newMethod = new HarmonyMethod(SymbolExtensions.GetMethodInfo(() => CrMission.CrOnAgentRemoved(default(Agent), default(Agent), ref agentState, killingBlow)));
            harmony.Patch(_originalMethod, prefix: _newMethod);


            // add patch to ScreenManager Update
            _originalMethodTick = AccessTools.Method(typeof(ScreenManager), "Update");
            _newMethodTick = new HarmonyMethod(SymbolExtensions.GetMethodInfo(() => CrScreenManager.CrUpdate()));
            // Applied only after both tick fields are assigned, since PatchTick reads them.
            PatchTick();


            isPatched = true;
        }
    }
}

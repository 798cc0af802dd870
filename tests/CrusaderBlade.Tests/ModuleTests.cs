using System;
using System.Linq;
using System.Reflection;
using CrusaderBlade.CBModule;
using CrusaderBlade.CBModule.CBTransfer;
using TaleWorlds.Core;
using TaleWorlds.Engine;
using TaleWorlds.Localization;
using TaleWorlds.MountAndBlade;
using TaleWorlds.MountAndBlade.CustomBattle;
using TaleWorlds.MountAndBlade.GauntletUI;
using TaleWorlds.MountAndBlade.View.Screen;
using TaleWorlds.MountAndBlade.ViewModelCollection;
using Xunit;
using Patch = CrusaderBlade.CBModule.CBPatch.Patch;

namespace CrusaderBlade.Tests
{
    /// <summary>
    /// The battle module's jobs inside the tactical game.
    /// </summary>
    public class ModuleTests
    {
        public ModuleTests()
        {
            World.Init();
        }

        [Fact]
        public void Module_initialize_puts_every_hook_in_and_the_intro_video_is_stopped()
        {
            // The test itself puts no hook in, so the flag must already be set when the
            // constructor's World.Init returns.
            Assert.True(Patch.isPatched);

            var intro = new VideoPlaybackGauntletScreen();
            // One frame, about 1/60 s, is enough for the module to stop the intro.
            intro.OnFrameTick(0.016f);

            // The player view is a private field of the base class VideoPlaybackScreen, so
            // reflection is the only way to reach it and check that it stopped.
            var player = (VideoPlayerView)typeof(VideoPlaybackScreen).GetField("_videoPlayerView", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(intro);
            Assert.True(player.IsStopped);
        }

        [Fact]
        public void A_field_battle_is_read_from_the_strategy_game_and_opened_on_a_scene_of_the_province_terrain()
        {
            // The templates get levels 3 and 4 here so that the level check further down can show
            // that soldiers copy their template's level.
            Game.Current.ObjectManager.GetObject<BasicCharacterObject>("vlandian_footman").Level = 3;
            Game.Current.ObjectManager.GetObject<BasicCharacterObject>("vlandian_spearman").Level = 4;

            // 100 is the battle size that the counts below share out.
            Mission mission = World.StartBattle(100);

            // The siege test expects this same status after its battle opens.
            Assert.Equal(4, World.Status);
            Assert.Contains(mission.SceneName, CKTerrainToMB.Forest);
            // The spawn logic is the mission's first behaviour, and its suppliers are indexed by
            // BattleSideEnum.
            var spawn = (MissionAgentSpawnLogic)mission.MissionBehaviors[0];
            var attacker = (CustomBattleTroopSupplier)spawn.TroopSuppliers[(int)BattleSideEnum.Attacker];
            var defender = (CustomBattleTroopSupplier)spawn.TroopSuppliers[(int)BattleSideEnum.Defender];
            Assert.Equal(BattleSideEnum.Attacker, spawn.PlayerSide);
            Assert.True(attacker.IsPlayerSide);
            Assert.Equal("vlandia", attacker.Combatant.Culture.StringId);
            Assert.Equal("sturgia", defender.Combatant.Culture.StringId);
            // Each list is ordered levies, men-at-arms or champions, then heroes, and the counts
            // and levels below follow the same order.
            Assert.Equal(new[] { "Levies", "Spearmen", "Ragnar Lothbrok" }, attacker.Combatant.Characters.Select(c => c.GetName().ToString()));
            Assert.Equal(new[] { "Levies", "Bjorn Ironside the Younger", "Harald Fairhair" }, defender.Combatant.Characters.Select(c => c.GetName().ToString()));
            // 181 000 against 62 000 men share the 100 soldiers of the battle size.
            Assert.Equal(new[] { 61, 12, 1 }, attacker.Combatant.Counts);
            // 61 + 12 + 1 and 24 + 1 + 1 together make exactly the 100 of the battle size.
            Assert.Equal(new[] { 24, 1, 1 }, defender.Combatant.Counts);
            // Soldiers take their template's level; champions, heroes, their prowess.
            Assert.Equal(new[] { 3, 4, 12 }, attacker.Combatant.Characters.Select(c => c.Level));
            // Skip(1) leaves out the defender's levies, whose template level this test does not
            // set, so only the two prowess-based levels are checked.
            Assert.Equal(new[] { 20, 8 }, defender.Combatant.Characters.Skip(1).Select(c => c.Level));
            Assert.True(attacker.Combatant.Characters[2].IsHero);
            // The hero's Tactics is set to 200, and the same hero becomes the player's troop.
            Assert.Equal(200, attacker.Combatant.Characters[2].GetSkillValue(Game.Current.ObjectManager.GetObject<SkillObject>("Tactics")));
            Assert.Same(attacker.Combatant.Characters[2], Game.Current.PlayerTroop);
        }

        [Fact]
        public void A_side_with_no_commander_entry_is_led_by_its_first_entry()
        {
            World.LayBattle();
            // The defender's result entries end before Harald's.
            World.Put(0x100A3C, 2);

            // Tick(6) advances the laid battle until the mission opens, and Mission.Current then
            // holds it.
            World.Tick(6);

            var defender = (CustomBattleTroopSupplier)((MissionAgentSpawnLogic)Mission.Current.MissionBehaviors[0]).TroopSuppliers[(int)BattleSideEnum.Defender];
            Assert.Equal(new[] { "Levies", "Bjorn Ironside the Younger" }, defender.Combatant.Characters.Select(c => c.GetName().ToString()));
        }

        [Fact]
        public void A_siege_opens_on_a_siege_scene()
        {
            World.LayBattle();

            // This is the same laid battle as in the test above, advanced with 11 instead of 6,
            // and it ends on a siege scene rather than one from a terrain group.
            World.Tick(11);

            Assert.Equal(4, World.Status);
            Assert.Equal("siege_castle", Mission.Current.SceneName);
        }

        [Fact]
        public void An_agent_that_the_game_kills_dies_as_the_dying_chance_says()
        {
            var mission = new Mission(new MissionInitializerRecord("scene"));
            // A fixed seed makes the counts of the random deaths repeat from run to run.
            CBMissonManager.randomKill = new Random(7);
            // remove builds an agent of the given id, reports it as removed in the given state,
            // and returns the state the module left it in.
            Func<string, AgentState, AgentState> remove = (id, state) =>
            {
                var agent = new Agent { Character = new BasicCharacterObject { StringId = id } };
                mission.OnAgentRemoved(agent, null, state, new KillingBlow());
                return agent.State;
            };

            Starter.dyingChance = 100;
            // At 100, all 100 kills stay kills.
            Assert.All(Enumerable.Range(0, 100), i => Assert.Equal(AgentState.Killed, remove("w1", AgentState.Killed)));
            // An unconscious agent stays unconscious even at 100.
            Assert.Equal(AgentState.Unconscious, remove("w1", AgentState.Unconscious));
            Starter.dyingChance = 40;
            // At 40, about 400 of 1000 are expected to die, and the range allows for the seed's
            // spread.
            Assert.InRange(Enumerable.Range(0, 1000).Count(i => remove("w1", AgentState.Killed) == AgentState.Killed), 350, 470);
            // Heroes die about 6% of the time, whatever the setting.
            Assert.InRange(Enumerable.Range(0, 1000).Count(i => remove("m3", AgentState.Killed) == AgentState.Killed), 35, 90);
        }

        [Fact]
        public void The_end_of_a_battle_writes_counts_kills_dead_phase_and_winner_back()
        {
            Mission mission = World.StartBattle(100);
            // The scoreboard supplies the per-troop dead, routed and remaining counts that the
            // write-back turns into men.
            World.AddScoreboard(mission);
            mission.MissionResult = new MissionResult(BattleState.AttackerVictory);
            // The first levy regiment's chunk lies above the low 4 GB, outside the stand-in's memory.
            World.Put(0x500008, 0x100000000 + World.Chunks, 8);
            // The chunk starts at 0, so the value read from Chunks + 16 afterwards can only have
            // come from the module's write through the 64-bit pointer.
            World.Put(World.Chunks, 0);

            mission.EndMission();

            // The attacker's levies: 5 dead and 6 routed or wounded soldiers at 2466 men each, the
            // dead added to the earlier ones. The survivors fill the first regiment before the
            // second.
            Assert.Equal(24658ul, World.Read(World.AttackResults + 0x18));
            Assert.Equal(13329ul, World.Read(World.AttackResults + 0x20));
            // The first levy regiment is filled to 100 000 men, and the second holds the rest: 100
            // 000 + 22 876 = 122 876, the value at BattleAdress + 0xD8.
            Assert.Equal(100000ul, World.Read(World.AttackLevy + 16));
            Assert.Equal(0ul, World.Read(World.AttackLevy + 20));
            Assert.Equal(22876ul, World.Read(World.AttackLevy + 56 + 16));
            Assert.Equal(14795ul, World.Read(World.AttackLevy + 56 + 20));
            // The regiment object and its chunk receive the same casualty figure.
            Assert.Equal(37671ul, World.Read(World.RegimentObjects + 0x100 + 0x40));
            Assert.Equal(37671ul, World.Read(World.Chunks + 16));
            Assert.Equal(0ul, World.Read(World.Chunks));
            Assert.Equal(7397ul, World.Read(World.AttackResults + 0x28 + 0x18));
            Assert.Equal(30000ul, World.Read(World.AttackMens + 16));
            // The defeated levies: the dead at 2500 men a soldier, every survivor of this battle a
            // casualty.
            Assert.Equal(12500ul, World.Read(World.DefendResults + 0x18));
            Assert.Equal(30000ul, World.Read(World.DefendResults + 0x20));
            Assert.Equal(0ul, World.Read(World.DefendLevy + 16));
            Assert.Equal(35000ul, World.Read(World.DefendLevy + 20));

            // 122 876 surviving levies plus 30 000 men-at-arms gives the 152 876 here.
            Assert.Equal(152876ul, World.Read(World.BattleAdress + 0xD4));
            Assert.Equal(122876ul, World.Read(World.BattleAdress + 0xD8));
            Assert.Equal(0ul, World.Read(World.BattleAdress + 0x1A4));
            // This offset also reads 2 after the escape menu's exit. The one below reads 0 here
            // and 1 when the player's side loses.
            Assert.Equal(2ul, World.Read(World.BattleAdress + 0x1D0));
            Assert.Equal(0ul, World.Read(World.BattleAdress + 0x1F8));
        }

        [Fact]
        public void A_winner_that_loses_more_than_its_men_has_this_battles_dead_and_the_rest_as_casualties()
        {
            Mission mission = World.StartBattle(100);
            World.AddScoreboard(mission);
            // All 61 levy soldiers, 2466 men each, fall or flee: more than the 150 000 men.
            var levies = mission.MissionBehaviors.OfType<MissionGauntletBattleScoreUI>().Single().DataSource.Attackers.Parties[0].Members[0].Score;
            // With Remaining at 0, no soldier of the levies survives.
            levies.Remaining = 0;
            levies.Routed = 54;
            mission.MissionResult = new MissionResult(BattleState.AttackerVictory);

            mission.EndMission();

            // The casualty figure matches the previous test, while the second regiment is emptied
            // and its whole 37 671 moves to its other field.
            Assert.Equal(13329ul, World.Read(World.AttackResults + 0x20));
            Assert.Equal(0ul, World.Read(World.AttackLevy + 56 + 16));
            Assert.Equal(37671ul, World.Read(World.AttackLevy + 56 + 20));
        }

        [Theory]
        [InlineData(BattleState.DefenderVictory)]
        [InlineData(BattleState.None)]
        public void A_lost_or_drawn_battle_is_lost_by_the_player_and_leaves_none_of_the_losers_standing(BattleState result)
        {
            Mission mission = World.StartBattle(100);
            World.AddScoreboard(mission);
            // A null result stands for a battle without a winner, and it must be written back
            // exactly like a defender victory.
            mission.MissionResult = result == BattleState.None ? null : new MissionResult(result);

            mission.EndMission();

            Assert.Equal(1ul, World.Read(World.BattleAdress + 0x1F8));
            Assert.Equal(0ul, World.Read(World.BattleAdress + 0xD4));
            // The player's men-at-arms are all moved to the second field: 0 remain and all 30 000
            // are counted there.
            Assert.Equal(0ul, World.Read(World.AttackMens + 16));
            Assert.Equal(30000ul, World.Read(World.AttackMens + 20));
        }

        [Fact]
        public void Exit_to_main_menu_quits_the_battle_through_the_scoreboard()
        {
            Mission mission = World.StartBattle(100);
            World.AddScoreboard(mission);
            // The scoreboard view model must be initialised before the menu so that the exit can
            // go through it.
            new CustomBattleScoreboardVM().Initialize();
            var menu = new GauntletMissionSingleplayerEscapeMenu { IsOpen = true };
            menu.OnMissionScreenInitialize();
            bool options = false, exit = false;

            new EscapeMenuItemVM(new TextObject("Options", null), () => options = true).ExecuteAction();
            Assert.True(options);
            // An ordinary item runs its own action and leaves the menu open.
            Assert.True(menu.IsOpen);

            new EscapeMenuItemVM(new TextObject("Exit to Main Menu", null), () => exit = true).ExecuteAction();
            // Exit to Main Menu never runs the action it was given. Instead it closes the menu,
            // ends the mission, and leaves the same value at 0x1D0 as a normal end of battle.
            Assert.False(exit);
            Assert.False(menu.IsOpen);
            Assert.True(mission.MissionEnded);
            Assert.Equal(2ul, World.Read(World.BattleAdress + 0x1D0));
        }
    }
}

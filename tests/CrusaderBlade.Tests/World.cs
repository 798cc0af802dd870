using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CrusaderBlade.CBModule;
using CrusaderBlade.CBModule.CBTransfer;
using HarmonyLib;
using Patch = CrusaderBlade.CBModule.CBPatch.Patch;
using TaleWorlds.Core;
using TaleWorlds.Engine.Screens;
using TaleWorlds.MountAndBlade;
using TaleWorlds.MountAndBlade.CustomBattle;
using TaleWorlds.MountAndBlade.GauntletUI;
using TaleWorlds.MountAndBlade.ViewModelCollection.Scoreboard;

namespace CrusaderBlade.Tests
{
    /// <summary>
    /// What the tests share, made once: the strategy game's files, the module hooked into the
    /// stand-in game as Module.Initialize hooks it, and the launcher's domain, whose WPF windows
    /// can't run here: the calls into it (Bridge) are recorded instead.
    /// </summary>
    internal static class World
    {
        internal static readonly string Root = Path.Combine(Path.GetTempPath(), "cb-tests-" + Guid.NewGuid().ToString("N"));
        internal static readonly string Ck3Exe = Path.Combine(Root, "binaries", "ck3.exe");
        internal static readonly List<string> LauncherCalls = new List<string>();
        internal static readonly List<string> BattleMaps = CKTerrainToMB.Forest.Concat(CKTerrainToMB.Plain).ToList();
        internal static readonly List<string> SiegeMaps = new List<string> { "siege_castle" };

        // The battle's memory, laid out as ../shared/ck3-layout.md says
        internal const ulong Player = 0x100000, DefendGeneral = 0x100100, Knight = 0x100200, BattleAdress = 0x200000;
        internal const ulong AttackLevy = 0x300000, AttackMens = 0x300100, DefendLevy = 0x300200, AttackResults = 0x100800, DefendResults = 0x100B00;
        internal const ulong RegimentObjects = 0x400000, Chunks = 0x600000;

        static World()
        {
            string binaries = Path.GetDirectoryName(Ck3Exe);
            // On Linux a backslash is part of a file name, so the game's relative paths name files
            // in the binaries folder itself.
            Directory.CreateDirectory(Path.Combine(binaries, @"..\game\common\culture\cultures\"));
            File.WriteAllText(Path.Combine(binaries, @"..\game\common\culture\cultures\", "00_cultures.txt"),
                "north_group = {\n\tgraphical_cultures = { african_clothing_gfx }\n\tmercenary_names = { a = { b } }\n"
                + "\tnorse = {\n\t\tclothing_gfx = { northern_clothing_gfx }\n\t}\n\tfrench = {\n\t\tclothing_gfx = { western_clothing_gfx }\n\t}\n"
                + "\tsomali = {\n\t\tcolor = red\n\t}\n\tmongol = {\n\t\tclothing_gfx = { mongol_clothing_gfx }\n\t}\n"
                + "\tgreek = {\n\t\tclothing_gfx = { byzantine_clothing_gfx }\n\t}\n}\n");
            string english = @"..\game\localization\english\";
            File.WriteAllText(Path.Combine(binaries, english + @"names\character_names_l_english.yml"), "l_english:\n Ragnar: \"Ragnar Lothbrok\"\n Harald:0 \"Harald Fairhair\"\n");
            File.WriteAllText(Path.Combine(binaries, english + "regiment_l_english.yml"), "l_english:\n spearmen:0 \"Spearmen\"\n");
            File.WriteAllText(Path.Combine(binaries, english + @"dlc\fp1\dlc_fp1_regiment_l_english.yml"), "l_english:\n huscarl: \"Huscarl\"\n");
            File.WriteAllText(Path.Combine(binaries, english + "game_concepts_l_english.yml"), "l_english:\n game_concept_levies: \"Levies\"\n");
            File.WriteAllText(Path.Combine(binaries, @"..\game\common\province_terrain\00_province_terrain.txt"),
                "1=mountains\n2=taiga\n3=floodplains\n4=oasis\n5=farmlands\n42=forest\n");

            Starter.ck3ExePath = Ck3Exe;
            Starter.language = "en";
            Starter.mainDomain = AppDomain.CurrentDomain;
            CBManager.valueTable = NativeMethods.HookManager(0);

            new Harmony("crusaderblade.tests").Patch(AccessTools.Method(typeof(AppDomain), "DoCallBack"), new HarmonyMethod(typeof(World), nameof(RecordLauncherCall)));

            // The game creates its module and initializes it, where the module's hooks go in.
            new Patch();
            Module.CurrentModule = new Module();
            Module.CurrentModule.Initialize();
            MBGameManager.StartNewGame(new CustomGameManager());
            new CustomBattleMenuVM(BattleMaps, SiegeMaps).SetActiveState(true);
        }

        /// <summary>
        /// Makes the world once, before a test's first use of it.
        /// </summary>
        internal static void Init()
        {
        }

        internal static int Status
        {
            get { return (int)AppDomain.CurrentDomain.GetData("status"); }
        }

        private static bool RecordLauncherCall(CrossAppDomainDelegate callBackDelegate)
        {
            if (callBackDelegate.Method.DeclaringType.Name != "Bridge")
            {
                return true;
            }
            lock (LauncherCalls)
            {
                LauncherCalls.Add(callBackDelegate.Method.Name);
            }
            return false;
        }

        /// <summary>
        /// One tick of the game with the module's tick hook in, as the module patches it.
        /// </summary>
        internal static void Tick(int status)
        {
            AppDomain.CurrentDomain.SetData("status", status);
            Patch.UnpatchTick();
            Patch.PatchTick();
            ScreenManager.Update();
        }

        internal static ulong Read(ulong adress, int size = 4)
        {
            return NativeMethods.WriteReadMem(0, adress, 0, false, size);
        }

        internal static void Put(ulong adress, ulong value, int size = 4)
        {
            NativeMethods.WriteReadMem(0, adress, value, true, size);
        }

        /// <summary>
        /// An MSVC std::string: short text inside it, longer text behind a pointer.
        /// </summary>
        private static void PutString(ulong adress, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            ulong textAdress = bytes.Length < 16 ? adress : adress + 0x70;
            for (int i = 0; i < bytes.Length; i++)
            {
                Put(textAdress + (ulong)i, bytes[i], 1);
            }
            if (bytes.Length >= 16)
            {
                Put(adress, textAdress, 8);
            }
            Put(adress + 0x10, (ulong)bytes.Length, 8);
            Put(adress + 0x18, bytes.Length < 16 ? 15ul : (ulong)bytes.Length, 8);
        }

        private static void PutCharacter(ulong adress, uint id, string name, uint culture, byte prowess)
        {
            Put(adress + 0x18, id);
            PutString(adress + 0x20, name);
            Put(adress + 0x78, culture);
            Put(adress + 0x8B, prowess, 1);
        }

        private static void PutRegiment(int k, ulong entry, uint id, int count, ulong type)
        {
            ulong regiment = RegimentObjects + (ulong)k * 0x100;
            Put(entry + 8, id);
            Put(entry + 12, (ulong)count);
            Put(entry + 16, (ulong)count);
            Put(entry + 20, 0);
            Put(0x20000 + 8 + (ulong)k * 16, regiment, 8);
            Put(regiment + 16, id);
            Put(regiment + 24, type, 8);
            Put(regiment + 0x20, 0x500000 + (ulong)k * 16, 8);
            Put(0x500000 + (ulong)k * 16 + 8, Chunks + (ulong)k * 16, 8);
        }

        private static void PutResult(ulong entry, uint type, ulong reference, int initial, int dead = 0)
        {
            Put(entry, type);
            Put(entry + 8, reference, 8);
            Put(entry + 0x10, (ulong)initial);
            Put(entry + 0x18, 0);
            Put(entry + 0x20, (ulong)dead);
        }

        /// <summary>
        /// The player (Ragnar, french) attacks Harald (norse) in province 42: 150 000 levies in two
        /// regiments and 30 000 pikemen with Ragnar leading, against 60 000 levies, the knight
        /// Bjorn and Harald. The levies lost 1000 and 5000 dead in earlier battles.
        /// </summary>
        internal static void LayBattle()
        {
            Init();
            PutCharacter(Player, 100, "Ragnar", 1, 12);
            PutCharacter(DefendGeneral, 200, "Harald", 0, 8);
            PutCharacter(Knight, 300, "Bjorn Ironside the Younger", 0, 20);
            Put(0x10000, Player, 8);
            Put(0x10008, BattleAdress, 8);
            Put(0x10010, Player, 8);
            Put(0x10018, DefendGeneral, 8);
            Put(0x10030, 0x100400, 8);
            Put(0x100400, 3);
            Put(0x100408, Player, 8);
            Put(0x100410, DefendGeneral, 8);
            Put(0x100418, Knight, 8);
            Put(0x100510, 42);
            Put(0x100610, 7);
            PutString(0x100620, "pikemen");

            PutRegiment(0, AttackLevy, 11, 100000, 0);
            PutRegiment(1, AttackLevy + 56, 12, 50000, 0);
            PutRegiment(2, AttackMens, 13, 30000, 0x100600);
            PutRegiment(3, DefendLevy, 14, 60000, 0);
            // Men-at-arms of another type, which the pikemen's entry does not count
            Put(0x100690, 8);
            PutRegiment(4, AttackMens + 56, 15, 20000, 0x100680);

            Put(0x100730, AttackResults, 8);
            Put(0x10073C, 3);
            PutResult(AttackResults, 0, 0, 150000, 1000);
            PutResult(AttackResults + 0x28, 1, 0x100600, 30000);
            PutResult(AttackResults + 0x50, 3, 0, 0);
            Put(0x100A30, DefendResults, 8);
            Put(0x100A3C, 3);
            PutResult(DefendResults, 0, 0, 60000, 5000);
            PutResult(DefendResults + 0x28, 2, 300, 0);
            PutResult(DefendResults + 0x50, 3, 0, 0);

            ulong b = BattleAdress;
            Put(b + 0xB0, 100);
            Put(b + 0xB4, 100);
            Put(b + 0x68, AttackLevy, 8);
            Put(b + 0x74, 2);
            Put(b + 0x80, AttackMens, 8);
            Put(b + 0x8C, 2);
            Put(b + 0xF0, 0x100700, 8);
            Put(b + 0x180, 200);
            Put(b + 0x184, 200);
            Put(b + 0x138, DefendLevy, 8);
            Put(b + 0x144, 1);
            Put(b + 0x150, 0x300300, 8);
            Put(b + 0x15C, 0);
            Put(b + 0x1C0, 0x100A00, 8);
            Put(b + 0x1D0, 0);
            Put(b + 0x1D8, 0x100500, 8);
            Put(b + 0x1F8, 0);
        }

        /// <summary>
        /// The standard battle, started by the tick as a click on the battle button starts it.
        /// </summary>
        internal static Mission StartBattle(int maxBattleSize = 100)
        {
            LayBattle();
            Starter.maxBattleSize = maxBattleSize;
            Tick(6);
            return Mission.Current;
        }

        /// <summary>
        /// The scores of the standard battle's units, by their ids: remaining, routed, wounded,
        /// dead and kills.
        /// </summary>
        internal static readonly Dictionary<string, int[]> Scores = new Dictionary<string, int[]>
        {
            { "w1", new[] { 50, 4, 2, 5, 10 } }, { "w2", new[] { 12, 0, 0, 0, 3 } }, { "m3", new[] { 1, 0, 0, 0, 0 } },
            { "w4", new[] { 0, 10, 4, 10, 5 } }, { "m5", new[] { 0, 0, 0, 1, 0 } }, { "m6", new[] { 0, 0, 1, 0, 0 } },
        };

        /// <summary>
        /// The game's scoreboard at the end of a battle, with each side's units and their Scores.
        /// </summary>
        internal static void AddScoreboard(Mission mission)
        {
            var ui = new MissionGauntletBattleScoreUI { Mission = mission, DataSource = new SPScoreboardVM() };
            foreach (var supplier in ((MissionAgentSpawnLogic)mission.MissionBehaviors[0]).TroopSuppliers.Cast<CustomBattleTroopSupplier>())
            {
                var party = new SPScoreboardPartyVM();
                foreach (var character in supplier.Combatant.Characters)
                {
                    var unit = new SPScoreboardUnitVM(character);
                    int[] s = Scores[character.StringId];
                    unit.Score.Remaining = s[0];
                    unit.Score.Routed = s[1];
                    unit.Score.Wounded = s[2];
                    unit.Score.Dead = s[3];
                    unit.Score.Kill = s[4];
                    party.Members.Add(unit);
                }
                (supplier.Combatant.Side == BattleSideEnum.Attacker ? ui.DataSource.Attackers : ui.DataSource.Defenders).Parties.Add(party);
            }
            mission.MissionBehaviors.Add(ui);
        }
    }
}

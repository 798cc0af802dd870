using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CrusaderBlade.CBModule;
using CrusaderBlade.CBModule.CBData;
using CrusaderBlade.CBModule.CBTransfer;
using TaleWorlds.MountAndBlade.CustomBattle;
using Xunit;

namespace CrusaderBlade.Tests
{
    /// <summary>
    /// The rules the battle module's jobs rest on.
    /// </summary>
    public class RuleTests
    {
        public RuleTests()
        {
            World.Init();
        }

        [Fact]
        public void Levies_and_men_at_arms_fill_what_the_champions_leave_of_the_battle_size()
        {
            // BattleTable reads the laid battle when it is constructed, so each setting below must
            // be in place before new BattleTable().
            World.LayBattle();

            // No room beyond the three champions: only they take part.
            Starter.maxBattleSize = 3;
            // Champions are placed first: with a size of 3 the attacker's one champion and the
            // defender's two heroes fill every place.
            var table = new BattleTable();
            Assert.Equal(new[] { 0, 0, 1 }, table.battleTableData.AttackWarriors.list.Select(w => w.MbCount.CurrentCount));
            Assert.Equal(new[] { 0, 1, 1 }, table.battleTableData.DefendWarriors.list.Select(w => w.MbCount.CurrentCount));

            // Everyone fits: a soldier for each thousand men.
            Starter.maxBattleSize = 1000;
            // Kills are read in thousands as well, so the 4000 written here becomes 4.
            World.Put(World.AttackResults + 0x18, 4000);
            table = new BattleTable();
            Assert.Equal(4, table.battleTableData.AttackWarriors.list[0].CkCount.Kills);
            // At 1000 the ratio is 1, so 150 000 levies, 30 000 men-at-arms and the champion give
            // 150, 30 and 1, for 181 in all.
            Assert.Equal(new[] { 150, 30, 1 }, table.battleTableData.AttackWarriors.list.Select(w => w.MbCount.CurrentCount));
            Assert.Equal(new[] { 60, 1, 1 }, table.battleTableData.DefendWarriors.list.Select(w => w.MbCount.CurrentCount));
            Assert.Equal(1, BattleTable.attackerSideRatio);
            Assert.Equal(181, table.battleTableData.AttackWarriorAllCurrentCount);
            Assert.Equal(150, table.battleTableData.AttackWarriorLevyCurrentCount);
        }

        [Fact]
        public void Cultures_are_counted_across_the_culture_files_and_their_clothing_picks_the_tactical_culture()
        {
            List<CKCultureToMB.CultureStruct> cultures = new CKCultureToMB().cultures;

            Assert.Equal(new[] { "norse", "french", "somali", "mongol", "greek" }, cultures.Select(c => c.Name));
            // Ids are given in the order cultures appear across all files, starting at 0.
            Assert.Equal(new uint[] { 0, 1, 2, 3, 4 }, cultures.Select(c => c.Id));
            // Somali has no clothing of its own: it takes the last one seen outside a culture.
            Assert.Equal("african_clothing", cultures[2].ClotheId);
            Assert.Equal(new[] { "sturgia", "vlandia", "aserai", "khuzait", "empire", "empire" },
                new uint[] { 0, 1, 2, 3, 4, 99 }.Select(id => ChampionTable.GetBasicCulture(id).StringId));
        }

        [Fact]
        public void Unknown_factions_and_types_fall_back_to_imperial_troops_and_prowess_picks_the_champion()
        {
            Assert.Equal("imperial_infantryman", CKLevyToMB.GetBaseLevy("norse"));
            // A null faction falls back to the imperial troops as well.
            Assert.Equal("imperial_trained_infantryman", CKMenToMB.GetBaseMen(null, "pikemen"));
            Assert.Equal("imperial_heavy_horseman", CKMenToMB.GetBaseMen("vlandia", "war_elephants"));
            Assert.Equal("imperial_elite_cataphract", CKChampionToMB.GetBaseChampion("greek", 30));
            // Prowess picks a rank in bands of four: 4 gives squire, 5–8 gallant, 9–12 knight,
            // 13–16 champion, and 17 banner knight.
            Assert.Equal(new[] { "vlandian_squire", "vlandian_gallant", "vlandian_gallant", "vlandian_knight", "vlandian_knight", "vlandian_champion", "vlandian_champion", "vlandian_banner_knight" },
                new uint[] { 4, 5, 8, 9, 12, 13, 16, 17 }.Select(prowess => CKChampionToMB.GetBaseChampion("vlandia", prowess)));
        }

        [Fact]
        public void The_province_terrain_picks_the_scene_group_and_a_scene_the_menu_lacks_falls_back_to_its_list()
        {
            World.LayBattle();
            CBMissonManager.battleTable = new BattleTable();
            // GetMapId is private and static, so it is reached by reflection. It takes the
            // province from the static battleTable set just above.
            MethodInfo getMapId = typeof(CBMissonManager).GetMethod("GetMapId", BindingFlags.NonPublic | BindingFlags.Static);
            var everyScene = new[] { CKTerrainToMB.Hills, CKTerrainToMB.Forest, CKTerrainToMB.Wetlands, CKTerrainToMB.Desert, CKTerrainToMB.Plain }
                .SelectMany(group => group).Select(id => new CustomBattle.SelectionItem.MapItemVM(id)).ToList();
            System.Func<uint, List<CustomBattle.SelectionItem.MapItemVM>, string> mapOf = (province, maps) =>
            {
                CBMissonManager.battleTable.battleTableData.ProvinceID = province;
                return (string)getMapId.Invoke(null, new object[] { maps });
            };

            // Provinces 1–5 map to the five terrain groups in order, and any other province, such
            // as 77, falls back to Plain.
            Assert.Contains(mapOf(1, everyScene), CKTerrainToMB.Hills);
            Assert.Contains(mapOf(2, everyScene), CKTerrainToMB.Forest);
            Assert.Contains(mapOf(3, everyScene), CKTerrainToMB.Wetlands);
            Assert.Contains(mapOf(4, everyScene), CKTerrainToMB.Desert);
            Assert.Contains(mapOf(5, everyScene), CKTerrainToMB.Plain);
            Assert.Contains(mapOf(77, everyScene), CKTerrainToMB.Plain);
            // When the menu's list has none of the group's scenes, the scene is taken from that
            // list.
            Assert.Equal("only_scene", mapOf(1, new List<CustomBattle.SelectionItem.MapItemVM> { new CustomBattle.SelectionItem.MapItemVM("only_scene") }));
        }
    }
}

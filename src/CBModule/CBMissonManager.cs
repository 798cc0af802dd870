/*
 * Turns the battle table into a custom-battle mission. CBMissonManagerStart loads a new
 * BattleTable, picks a scene from the province's terrain through GetMapId, builds one combatant
 * per side from the table's warriors, and passes both parties and their commanders to
 * OpenCrusaderBladeMission, which opens the mission with a fixed list of behaviors. The menu view
 * model must already be stored in customBattleMenuVM, since the scene list is read from it.
 * battleTable and randomKill are replaced on every start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using CrusaderBlade.CBModule.CBData;
using static CrusaderBlade.CBModule.CBData.CBWarriorTable;
using CrusaderBlade.CBModule.CBTransfer;
using TaleWorlds.Core;
using TaleWorlds.Library;
using TaleWorlds.Localization;
using TaleWorlds.MountAndBlade;
using TaleWorlds.MountAndBlade.CustomBattle;
using TaleWorlds.MountAndBlade.Missions.Handlers;
using TaleWorlds.MountAndBlade.MissionSpawnHandlers;
using TaleWorlds.MountAndBlade.Source.Missions;
using TaleWorlds.MountAndBlade.Source.Missions.Handlers;
using TaleWorlds.MountAndBlade.Source.Missions.Handlers.Logic;

namespace CrusaderBlade.CBModule
{
    [MissionManager]
    internal static class CBMissonManager
    {
        /// <summary>
        /// Set from the custom battle menu by CrSetActiveState; its map selection group supplies
        /// the scene lists.
        /// </summary>
        public static CustomBattleMenuVM customBattleMenuVM;
        /// <summary>
        /// Replaced on each start; GetMapId reads the province id from it.
        /// </summary>
        public static BattleTable battleTable;
        public static Random randomKill;

        #region MainCB

        #region StartBattle
        internal static void CBMissonManagerStart(string maps = "_battleMaps")
        {
            battleTable = new BattleTable();

            // Reads the private list field named from maps, so the default gives
            // "<_battleMaps>k__BackingField" and a siege gives "<_siegeMaps>k__BackingField"; if
            // no such field exists, GetField returns null and the GetValue call throws.
            string mapId = GetMapId((List<CustomBattle.SelectionItem.MapItemVM>)customBattleMenuVM.MapSelectionGroup.GetType().GetField("<" + maps + ">k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(customBattleMenuVM.MapSelectionGroup));

            // With several commander entries the last one's name is used; with none the side keeps
            // "Attack" or "Defend".
            string attackSName = "Attack";
            foreach (CBWarriorTableSt item in battleTable.battleTableData.AttackWarriors.list)
            {
                if (item.ResultTable.TypeArmy == (uint)ResultTable.RT.commander)
                {
                    attackSName = item.Name;
                }
            }

            string defendSName = "Defend";
            foreach (CBWarriorTableSt item in battleTable.battleTableData.DefendWarriors.list)
            {
                if (item.ResultTable.TypeArmy == (uint)ResultTable.RT.commander)
                {
                    defendSName = item.Name;
                }
            }

            // The label is the commander's name behind a fixed text id, and each side gets a fresh
            // random banner.
            CustomBattleCombatant attacker = new CustomBattleCombatant(new TextObject("{=sSqSTe5q}" + attackSName, null), battleTable.battleTableData.AttackCulture, Banner.CreateRandomBanner());
            CustomBattleCombatant defender = new CustomBattleCombatant(new TextObject("{=sSqSTe5d}" + defendSName, null), battleTable.battleTableData.DefendCulture, Banner.CreateRandomBanner());
            attacker.Side = BattleSideEnum.Attacker;
            defender.Side = BattleSideEnum.Defender;

            BasicCharacterObject attackCommander = null;
            BasicCharacterObject defendCommander = null;

            // Every entry is added at its current count, including the commander entry itself. A
            // side with no commander entry is led by its first entry.
            foreach (CBWarriorTableSt item in battleTable.battleTableData.AttackWarriors.list)
            {
                attacker.AddCharacter(item.CharacterObject, item.MbCount.CurrentCount);
                // A commander entry overrides whatever was taken before, so the last commander
                // entry wins, the same one whose name labels the side.
                if (item.ResultTable.TypeArmy == (uint)ResultTable.RT.commander || attackCommander == null)
                {
                    attackCommander = item.CharacterObject;
                }
            }

            foreach (CBWarriorTableSt item in battleTable.battleTableData.DefendWarriors.list)
            {
                defender.AddCharacter(item.CharacterObject, item.MbCount.CurrentCount);
                if (item.ResultTable.TypeArmy == (uint)ResultTable.RT.commander || defendCommander == null)
                {
                    defendCommander = item.CharacterObject;
                }
            }

            BasicCharacterObject playerCharacter;
            CustomBattleCombatant playerParty;
            BasicCharacterObject enemyCharacter;
            CustomBattleCombatant enemyParty;

            // The mission setup later calls GetName on both characters.
            if (battleTable.battleTableData.IsPlayerAttacker)
            {
                playerCharacter = attackCommander;
                playerParty = attacker;
                enemyCharacter = defendCommander;
                enemyParty = defender;
            }
            else
            {
                playerCharacter = defendCommander;
                playerParty = defender;
                enemyCharacter = attackCommander;
                enemyParty = attacker;
            }

            // Both the player's troop and the player party follow IsPlayerAttacker, so the player
            // commands whichever side the table marks.
            Game.Current.PlayerTroop = playerCharacter;

            BannerlordConfig.BattleSize = 6;

            // Re-created on every start, so each battle gets a newly seeded generator.
            randomKill = new Random();

            // Passes isPlayerGeneral true, so the player is not treated as a sergeant, with an
            // empty scene-level string and time of day 6.0.
            OpenCrusaderBladeMission(mapId, playerCharacter, playerParty, enemyCharacter, enemyParty, true, "", 6.0f);
        }

        /// <summary>
        /// A siege is the same battle on one of the menu's siege scenes.
        /// </summary>
        internal static void CBSiegeManagerStart()
        {
            CBMissonManagerStart("_siegeMaps");
        }

        /// <summary>
        /// Maps the province's terrain to a scene id in three steps: find the province's line in
        /// the terrain file, pick a random scene from the terrain group its text matches, then fall
        /// back to a random scene from maps if the menu does not offer that one.
        /// </summary>
        private static string GetMapId(List<CustomBattle.SelectionItem.MapItemVM> maps)
        {
            string mapId = "";
            // Relative to the directory of ck3ExePath; each matching line has the form id=terrain.
            string mapPath = @"..\game\common\province_terrain\00_province_terrain.txt";

            string line;
            StreamReader file = new StreamReader(Path.Combine(Path.GetDirectoryName(Starter.ck3ExePath), mapPath));
            while ((line = file.ReadLine()) != null)
            {
                // The line must start with the id, so province 12 does not match a line for 112.
                if (line.StartsWith(battleTable.battleTableData.ProvinceID + "="))
                {
                    // Keeps everything after the first '=', so "12=forest" gives "forest".
                    mapId = line.Remove(0, line.IndexOf("=") + 1);
                    break;
                }
            }
            file.Close();

            Random random = new Random();

            // Checks run in this order and match substrings, so text naming both mountains and
            // forest counts as hills; a province with no line leaves mapId empty, which falls
            // through to Plain.
            if (mapId.Contains("mountains") || mapId.Contains("hills"))
            {
                mapId = CKTerrainToMB.Hills[random.Next(0, CKTerrainToMB.Hills.Count)];
            }
            else if (mapId.Contains("forest") || mapId.Contains("taiga") || mapId.Contains("jungle"))
            {
                mapId = CKTerrainToMB.Forest[random.Next(0, CKTerrainToMB.Forest.Count)];
            }
            else if (mapId.Contains("wetlands") || mapId.Contains("flood"))
            {
                mapId = CKTerrainToMB.Wetlands[random.Next(0, CKTerrainToMB.Wetlands.Count)];
            }
            else if (mapId.Contains("desert") || mapId.Contains("oasis"))
            {
                mapId = CKTerrainToMB.Desert[random.Next(0, CKTerrainToMB.Desert.Count)];
            }
            else
            {
                mapId = CKTerrainToMB.Plain[random.Next(0, CKTerrainToMB.Plain.Count)];
            }

            // The chosen scene must be one the menu offers for the requested kind of battle;
            // otherwise an offered scene is taken at random.
            bool hasMap = false;
            foreach (CustomBattle.SelectionItem.MapItemVM item in maps)
            {
                if (mapId == item.MapId)
                {
                    hasMap = true;
                    break;
                }
            }
            if (!hasMap)
            {
                int randomMap = random.Next(0, maps.Count);
                mapId = maps[randomMap].MapId;
            }

            return mapId;
        }
        #endregion StartBattle

        #region MissionHandler

        /// <summary>
        /// Each party's supplier goes in the slot given by its side's enum value, so the two
        /// parties must be on different sides, or the second overwrites the first. Several
        /// behaviors take the defender party first and the attacker second, which the
        /// isPlayerAttacker conditionals arrange; CreateBodyguardMissionBehavior likewise gets the
        /// attacking commander's name first.
        /// </summary>
        [MissionMethod]
        public static Mission OpenCrusaderBladeMission(string scene, BasicCharacterObject playerCharacter, CustomBattleCombatant playerParty, BasicCharacterObject enemyCharacter, CustomBattleCombatant enemyParty, bool isPlayerGeneral, string sceneLevels = "", float timeOfDay = 6.0f)
        {
            BattleSideEnum playerSide = playerParty.Side;
            bool isPlayerAttacker = playerSide == BattleSideEnum.Attacker;
            IMissionTroopSupplier[] troopSuppliers = new IMissionTroopSupplier[2];
            CustomBattleTroopSupplier playerSupplier = new CustomBattleTroopSupplier(playerParty, true);
            troopSuppliers[(int)playerParty.Side] = playerSupplier;
            CustomBattleTroopSupplier enemySupplier = new CustomBattleTroopSupplier(enemyParty, false);
            troopSuppliers[(int)enemyParty.Side] = enemySupplier;
            // False when called from CBMissonManagerStart, which passes isPlayerGeneral true; the
            // sergeant list below is then empty.
            bool isPlayerSergeant = !isPlayerGeneral;

            // The atmosphere is fixed, so only timeOfDay and sceneLevels vary with the call.
            return MissionState.OpenNew("CustomBattle", new MissionInitializerRecord(scene)
            {
                DoNotUseLoadingScreen = false,
                PlayingInCampaignMode = false,
                AtmosphereOnCampaign = new AtmosphereInfo()
                {
                    AtmosphereName = "TOD_06_00_SemiCloudy",
                    TimeInfo = new TimeInformation()
                    {
                        Season = 1
                    }
                },
                SceneLevels = sceneLevels,
                TimeOfDay = timeOfDay
            }, missionController => new MissionBehavior[]{
                new MissionAgentSpawnLogic(troopSuppliers, playerSide, false),
                new CustomBattleAgentLogic(),
                new CustomBattleMissionSpawnHandler(isPlayerAttacker ? enemyParty : playerParty, isPlayerAttacker ? playerParty : enemyParty),
                new MissionOptionsComponent(),
                new BattleEndLogic(),
                new MissionCombatantsLogic(null, playerParty,isPlayerAttacker ? enemyParty : playerParty, isPlayerAttacker ? playerParty : enemyParty, Mission.MissionTeamAITypeEnum.FieldBattle, isPlayerSergeant),
                new BattleObserverMissionLogic(),
                new AgentHumanAILogic(),
                new AgentVictoryLogic(),
                new MissionAgentPanicHandler(),
                new BattleMissionAgentInteractionLogic(),
                new AgentMoraleInteractionLogic(),
                new AssignPlayerRoleInTeamMissionController(true, false, false, isPlayerSergeant ? Enumerable.Repeat(playerCharacter.StringId, 1).ToList() : new List<string>(), FormationClass.NumberOfRegularFormations),
                new CreateBodyguardMissionBehavior(isPlayerAttacker ? playerCharacter.GetName() : enemyCharacter.GetName(),isPlayerAttacker ? enemyCharacter.GetName() : playerCharacter.GetName(), null, null, true),
                new EquipmentControllerLeaveLogic(),
                new MissionHardBorderPlacer(),
                new MissionBoundaryPlacer(),
                new MissionBoundaryCrossingHandler(),
                new HighlightsController(),
                new BattleHighlightsController(),
                new DeploymentMissionController(isPlayerAttacker),
                new BattleDeploymentHandler(isPlayerAttacker)
            }, true, true);
        }

        #endregion MissionHandler
        #endregion MainCB
    }
}

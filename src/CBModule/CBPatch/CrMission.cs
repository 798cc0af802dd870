/*
 * Changes how agents die during a mission and, when a mission ends, turns its scoreboard into
 * counts on the shared CBMissonManager.battleTable. At mission end, scoreboard figures are first
 * stored per warrior as MbCount. They are then scaled by the side ratio into CkCount on top of the
 * earlier regiment totals, with Dead and Kills copied to each ResultTable. The counts are spread
 * back over the regiments and summed into side totals before WriteBattleData runs. Each step reads
 * what the one before it stored, so the call order in CrEndMissionInternal has to be kept.
 */
using System;
using System.Linq;
using CrusaderBlade.CBModule.CBData;
using TaleWorlds.Core;
using TaleWorlds.MountAndBlade;
using TaleWorlds.MountAndBlade.GauntletUI;
using TaleWorlds.MountAndBlade.ViewModelCollection.Scoreboard;

namespace CrusaderBlade.CBModule.CBPatch
{
    internal class CrMission
    {

        /// <summary>
        /// Outcome from one side's view; a draw is turned into Victory or Defeat before counts are
        /// computed, so only the first two values reach the casualty switch.
        /// </summary>
        private enum BattleState : uint
        {
            Victory = 0,
            Defeat = 1,
            Draw = 2
        };

        /// <summary>
        /// Only a Killed state is rewritten, to Unconscious by chance; any other state passes
        /// through the ref parameter unchanged.
        /// </summary>
        internal static void CrOnAgentRemoved(Agent affectedAgent, Agent affectorAgent, ref AgentState agentState,
            KillingBlow killingBlow)
        {
            // Stays true unless the character's StringId contains "w"; a missing character or a
            // thrown exception also leaves it true.
            var isHasHero = true;
            try
            {
                if (affectedAgent.Character != null)
                    isHasHero = !affectedAgent.Character.StringId.Contains("w");
            }
            catch (Exception)
            {
                isHasHero = true;
            }

            // For agents where isHasHero is false, the threshold is Starter.dyingChance: with 30,
            // values 0 to 30 keep Killed, a 31 in 100 chance; 99 or more always kills, and below 0
            // never does.
            var chance = Starter.dyingChance;

            if ((agentState == AgentState.Killed) & isHasHero)
            {
                // Next(0, 100) yields 0 to 99, so these agents stay Killed on 6 of 100 values (0
                // to 5) and become Unconscious otherwise.
                agentState = CBMissonManager.randomKill.Next(0, 100) <= 5 ? AgentState.Killed : AgentState.Unconscious;
            }
            else if ((agentState == AgentState.Killed) & !isHasHero)
                agentState = CBMissonManager.randomKill.Next(0, 100) <= chance
                    ? AgentState.Killed
                    : AgentState.Unconscious;
        }

        /// <summary>
        /// Needs a MissionGauntletBattleScoreUI among the mission behaviors and at least one
        /// scoreboard party on each side.
        /// </summary>
        internal static void CrEndMissionInternal(Mission __instance)
        {
            // The loading window is opened in the main domain before any results are processed.
            Starter.mainDomain.DoCallBack(Bridge.OpenCBLoadingWindow);
            var mission = __instance;
            MissionGauntletBattleScoreUI battleScoreUi = null;
            // Behaviors are matched by their ToString text; if several match, the last one is
            // kept.
            foreach (var missionBehavior in mission.MissionBehaviors)
            {
                if (missionBehavior.ToString() != "TaleWorlds.MountAndBlade.GauntletUI.MissionGauntletBattleScoreUI")
                    continue;
                battleScoreUi = (MissionGauntletBattleScoreUI)missionBehavior;
            }

            // Only the first scoreboard party on each side is read.
            SetPartyMbCount(battleScoreUi.DataSource.Attackers.Parties.First(), true);
            SetPartyMbCount(battleScoreUi.DataSource.Defenders.Parties.First(), false);
            // Must follow both SetPartyMbCount calls, since it scales the MbCount values they
            // store.
            SetPartyCkCount(battleScoreUi.Mission);

            CBMissonManager.battleTable.battleTableData.AttackWarriors =
                SetResultData(CBMissonManager.battleTable.battleTableData.AttackWarriors);
            CBMissonManager.battleTable.battleTableData.DefendWarriors =
                SetResultData(CBMissonManager.battleTable.battleTableData.DefendWarriors);

            // Spreads each warrior's CkCount current and soft casualty counts over its regiments;
            // this uses up CkCount, leaving only what no regiment could hold.
            CBMissonManager.battleTable.battleTableData.AttackWarriors =
                SetRegimentData(CBMissonManager.battleTable.battleTableData.AttackWarriors);
            CBMissonManager.battleTable.battleTableData.DefendWarriors =
                SetRegimentData(CBMissonManager.battleTable.battleTableData.DefendWarriors);

            // The side totals rely on the regiment counts set just above.
            SetBattleData();
            CBMissonManager.battleTable.WriteBattleData();
        }

        /// <summary>
        /// Sets phase 2, then for attackers (i = 0) and defenders (i = 1) sums CurrentCount over
        /// every regiment into the side total, and for levy warriors only, also into the levy
        /// total.
        /// </summary>
        private static void SetBattleData()
        {
            CBMissonManager.battleTable.battleTableData.Phase = 2;
            for (var i = 0; i < 2; i++)
            {
                var allCount = 0;
                var levyCount = 0;
                var warriors = i == 0
                    ? CBMissonManager.battleTable.battleTableData.AttackWarriors
                    : CBMissonManager.battleTable.battleTableData.DefendWarriors;
                foreach (var warrior in warriors.list)
                {
                    var resultTable = warrior.ResultTable;
                    // Warriors without regiment tables add nothing to either total.
                    if (resultTable.RegimentTables == null) continue;
                    foreach (var regimentTable in resultTable.RegimentTables)
                    {
                        allCount += regimentTable.CurrentCount;
                        if (resultTable.TypeArmy == (uint)ResultTable.RT.levy)
                            levyCount += regimentTable.CurrentCount;
                    }
                }

                if (i == 0)
                {
                    CBMissonManager.battleTable.battleTableData.CurrentAttackAll = allCount;
                    CBMissonManager.battleTable.battleTableData.CurrentAttackLevy = levyCount;
                }
                else
                {
                    CBMissonManager.battleTable.battleTableData.CurrentDefendAll = allCount;
                    CBMissonManager.battleTable.battleTableData.CurrentDefendLevy = levyCount;
                }
            }
        }

        /// <summary>
        /// Fills regiments in list order, each up to its InitialCount, from CkCount.CurrentCount,
        /// then gives each regiment soft casualties up to its shortfall from
        /// CkCount.SoftCasualties. Example: a pool of 150 over two regiments of 100 gives 100 and
        /// 50; with 30 soft casualties the first (shortfall 0) gets 0 and the second (shortfall 50)
        /// gets 30.
        /// </summary>
        private static CBWarriorTable SetRegimentData(CBWarriorTable warriors)
        {
            for (var i = 0; i < warriors.list.Count; i++)
            {
                var warrior = warriors.list[i];
                var resultTable = warrior.ResultTable;
                // Warriors without regiment tables keep their CkCount untouched.
                if (resultTable.RegimentTables != null)
                {
                    var regimentTables = resultTable.RegimentTables;
                    for (var j = 0; j < regimentTables.Count; j++)
                    {
                        var regimentTable = regimentTables[j];
                        var countTable = warrior.CkCount;
                        // Each regiment takes what fits, and the pool shrinks by that amount; once
                        // it is empty, later regiments get 0.
                        if (regimentTable.InitialCount <= countTable.CurrentCount)
                        {
                            regimentTable.CurrentCount = regimentTable.InitialCount;
                            countTable.CurrentCount -= regimentTable.InitialCount;
                        }
                        else
                        {
                            regimentTable.CurrentCount = countTable.CurrentCount;
                            countTable.CurrentCount = 0;
                        }

                        // The shortfall caps this regiment's soft casualties, so CurrentCount plus
                        // SoftCasualties never exceeds InitialCount.
                        var softCas = regimentTable.InitialCount - regimentTable.CurrentCount;

                        if (softCas <= countTable.SoftCasualties)
                        {
                            regimentTable.SoftCasualties = softCas;
                            countTable.SoftCasualties -= regimentTable.SoftCasualties;
                        }
                        else
                        {
                            regimentTable.SoftCasualties = countTable.SoftCasualties;
                            countTable.SoftCasualties = 0;
                        }

                        // Stored back on every pass because the pool is read again from
                        // warrior.CkCount at the top of the next pass.
                        warrior.CkCount = countTable;
                        regimentTables[j] = regimentTable;
                    }

                    resultTable.RegimentTables = regimentTables;
                    warrior.ResultTable = resultTable;
                    warriors.list[i] = warrior;
                }
            }

            return warriors;
        }

        /// <summary>
        /// Copies Dead and Kills from each warrior's CkCount into its ResultTable; current and soft
        /// counts are handled by SetRegimentData.
        /// </summary>
        private static CBWarriorTable SetResultData(CBWarriorTable warriors)
        {
            for (var i = 0; i < warriors.list.Count; i++)
            {
                var warrior = warriors.list[i];
                var resultTable = warrior.ResultTable;
                resultTable.Dead = warrior.CkCount.Dead;
                resultTable.Kills = warrior.CkCount.Kills;
                warrior.ResultTable = resultTable;
                warriors.list[i] = warrior;
            }

            return warriors;
        }

        /// <summary>
        /// Copies each scoreboard member's figures into the MbCount of the first warrior on the
        /// chosen side with the same StringId; members with no match are skipped.
        /// </summary>
        private static void SetPartyMbCount(SPScoreboardPartyVM party, bool isAttacker)
        {
            CBWarriorTable warriors;
            if (isAttacker)
                warriors = CBMissonManager.battleTable.battleTableData.AttackWarriors;
            else
                warriors = CBMissonManager.battleTable.battleTableData.DefendWarriors;

            foreach (var unit in party.Members)
                for (var i = 0; i < warriors.list.Count; i++)
                    if (warriors.list[i].StringId == unit.Character.StringId)
                    {
                        var warrior = warriors.list[i];
                        var remaining = unit.Score.Remaining;
                        var countTable = warrior.MbCount;
                        countTable.CurrentCount = remaining;
                        // Routed and wounded are merged into one soft casualty figure.
                        countTable.SoftCasualties = unit.Score.Routed + unit.Score.Wounded;
                        countTable.Dead = unit.Score.Dead;
                        countTable.Kills = unit.Score.Kill;
                        warrior.MbCount = countTable;
                        warriors.list[i] = warrior;

                        // The break leaves only the warrior search, so the next member is still
                        // processed; the side's table is reassigned after every match.
                        if (isAttacker)
                        {
                            CBMissonManager.battleTable.battleTableData.AttackWarriors = warriors;
                            break;
                        }

                        CBMissonManager.battleTable.battleTableData.DefendWarriors = warriors;
                        break;
                    }
        }

        /// <summary>
        /// For attackers and then defenders, rebuilds each warrior's CkCount from its regiment
        /// totals plus the scaled scoreboard losses, applied according to that side's outcome.
        /// </summary>
        private static void SetPartyCkCount(Mission mission)
        {
            for (var i = 0; i < 2; i++)
            {
                CBWarriorTable warriors;
                double sideRatio;
                uint winnningSide;
                if (i == 0)
                {
                    warriors = CBMissonManager.battleTable.battleTableData.AttackWarriors;
                    sideRatio = BattleTable.attackerSideRatio;
                    // With no mission result the battle is a draw, resolved below.
                    winnningSide = mission.MissionResult != null
                        ? (mission.MissionResult.BattleState == TaleWorlds.Core.BattleState.AttackerVictory
                            ? (uint)BattleState.Victory
                            : (uint)BattleState.Defeat)
                        : (uint)BattleState.Draw;
                }
                else
                {
                    warriors = CBMissonManager.battleTable.battleTableData.DefendWarriors;
                    sideRatio = BattleTable.defenderSideRatio;
                    winnningSide = mission.MissionResult != null
                        ? (mission.MissionResult.BattleState == TaleWorlds.Core.BattleState.DefenderVictory
                            ? (uint)BattleState.Victory
                            : (uint)BattleState.Defeat)
                        : (uint)BattleState.Draw;
                }

                // A draw counts as a defeat for the player's side and a victory for the other:
                // with the player attacking, attackers get Defeat and defenders get Victory.
                if (winnningSide == (uint)BattleState.Draw)
                {
                    if (CBMissonManager.battleTable.battleTableData.IsPlayerAttacker)
                    {
                        if (i == 0)
                            winnningSide = (uint)BattleState.Defeat;
                        else
                            winnningSide = (uint)BattleState.Victory;
                    }
                    else
                    {
                        if (i == 0)
                            winnningSide = (uint)BattleState.Victory;
                        else
                            winnningSide = (uint)BattleState.Defeat;
                    }
                }

                // Only the attackers' outcome is stored, so a WinnningSide of Victory means the
                // attackers won.
                if (i == 0)
                    CBMissonManager.battleTable.battleTableData.WinnningSide = winnningSide;

                for (var j = 0; j < warriors.list.Count; j++)
                {
                    var warrior = warriors.list[j];
                    var mbCount = warrior.MbCount;
                    // Losses are scaled by sideRatio only for levy and men warriors; other types
                    // use 1.
                    var calcRatio = warrior.ResultTable.TypeArmy == (uint)ResultTable.RT.levy || warrior.ResultTable.TypeArmy == (uint)ResultTable.RT.men
                        ? sideRatio
                        : 1;
                    var currentCount = 0;
                    var softCasualties = 0;
                    // Starting strength is the sum over the regiments; a warrior without regiments
                    // starts from 1000.
                    if (warrior.ResultTable.RegimentTables != null)
                        foreach (var regimentTable in warrior.ResultTable.RegimentTables)
                        {
                            currentCount += regimentTable.CurrentCount;
                            softCasualties += regimentTable.SoftCasualties;
                        }
                    else
                        currentCount += 1000;

                    {
                        var countTable = new CountTable();
                        countTable.InitialCount = warrior.ResultTable.InitialCount;
                        countTable.CurrentCount = currentCount;
                        countTable.SoftCasualties = softCasualties;
                        // Dead and Kills build on the ResultTable values, and kills always use
                        // sideRatio, even for warriors whose losses use 1.
                        countTable.Dead = warrior.ResultTable.Dead;
                        countTable.Kills = warrior.ResultTable.Kills +
                                           (int)Math.Round(mbCount.Kills * sideRatio * 1000d);

                        // Scoreboard losses are multiplied by calcRatio and 1000, then rounded.
                        // Example: sideRatio 0.05 on a levy warrior with 4 dead and 6 routed or
                        // wounded gives deadCasualty 200 and resCasualty 300.
                        var resCasualty = (int)Math.Round(mbCount.SoftCasualties * calcRatio * 1000d);
                        var deadCasualty = (int)Math.Round(mbCount.Dead * calcRatio * 1000d);
                        // Continuing the example with 2000 men, curCount is 1800.
                        var curCount = countTable.CurrentCount - deadCasualty;
                        switch (winnningSide)
                        {
                            case (uint)BattleState.Victory:
                            {
                                    // When the dead exceed the men present, every remaining man is
                                    // counted dead and no soft casualties are added: 150 men with
                                    // deadCasualty 200 adds 150 to Dead.
                                    if (curCount < 0)
                                    {
                                        countTable.Dead += countTable.CurrentCount;


                                        countTable.CurrentCount = 0;
                                    }
                                    else
                                    {
                                        // Winners lose only the scaled casualties: 1800 minus 300
                                        // leaves 1500 men, while Dead gains 200 and SoftCasualties
                                        // gains 300.
                                        curCount -= resCasualty;
                                        countTable.Dead += deadCasualty;
                                        // Example of overrun: 400 men, 200 dead and 300 soft give
                                        // curCount -100, so soft casualties gain only 200.
                                        if (curCount < 0)
                                        {
                                            // The remainder after this battle's dead goes to
                                            // soft casualties.
                                            countTable.SoftCasualties += (countTable.CurrentCount - deadCasualty);
                                            countTable.CurrentCount = 0;
                                        }
                                        else
                                        {
                                            countTable.SoftCasualties += resCasualty;
                                            countTable.CurrentCount = curCount;
                                        }
                                    }

                                break;
                            }
                            case (uint)BattleState.Defeat:
                            {
                                    // Losers keep no men: with 2000 men and deadCasualty 200, Dead
                                    // gains 200 and SoftCasualties gains 1800.
                                    if (curCount < 0)
                                    {
                                        countTable.Dead += countTable.CurrentCount;
                                        countTable.CurrentCount = 0;
                                    }
                                    else
                                    {
                                        countTable.Dead += deadCasualty;
                                        countTable.SoftCasualties += (countTable.CurrentCount - deadCasualty);
                                        countTable.CurrentCount = 0;
                                    }
                                    break;
                            }
                        }

                        warrior.CkCount = countTable;
                        warriors.list[j] = warrior;
                    }
                }

                // The side's table is written back before the next side is processed.
                if (i == 0)
                    CBMissonManager.battleTable.battleTableData.AttackWarriors = warriors;
                else
                    CBMissonManager.battleTable.battleTableData.DefendWarriors = warriors;
            }
        }
    }
}

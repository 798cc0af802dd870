/*
 * Builds a snapshot of one battle by reading a table out of the process identified by
 * CBManager.ckProcID, turns each side's combatants into CBWarriorTable entries, scales their spawn
 * counts to fit Starter.maxBattleSize, and later writes updated counts back. The constructor reads
 * in a fixed order: the battle table pointer, the side totals, the user king and both generals,
 * the regiment and result tables, then the warrior tables, and finally runs CalculateWarriorCount.
 * WriteBattleData goes the other way, using the addresses captured during construction and stored
 * in each ResultTable and RegimentTable entry. The static id counter and the two side ratios are
 * shared with other code rather than kept per instance.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using TaleWorlds.Core;
using TaleWorlds.Library;
using TaleWorlds.ObjectSystem;

namespace CrusaderBlade.CBModule.CBData
{
    class BattleTable
    {
        /// <summary>
        /// BattleTableSt is a struct held in a field, so its properties can be assigned in place
        /// through battleTableData. WriteBattleData sends back only the Current* totals, Phase and
        /// WinnningSide from it.
        /// </summary>
        internal BattleTableSt battleTableData;

        /// <summary>
        /// Attacker and defender fields mirror each other. The *WarriorAllCurrentCount and
        /// *WarriorLevyCurrentCount pairs are sums of scaled CkCount values computed in the
        /// constructor, while Current*, Start*, the king and general ids are raw values read from
        /// the battle table.
        /// </summary>
        internal struct BattleTableSt
        {
            //attacker
            public uint AttackKingId { get; set; }
            public uint AttackGeneralId { get; set; }
            public CBWarriorTable AttackWarriors { get; set; }
            public BasicCultureObject AttackCulture { get; set; }
            public int AttackWarriorAllCurrentCount { get; set; }
            public int AttackWarriorLevyCurrentCount { get; set; }
            /// <summary>
            /// CurrentAttackAll and CurrentAttackLevy are the only attacker totals written back;
            /// StartAttackAll and StartAttackLevy are only read.
            /// </summary>
            public int CurrentAttackAll { get; set; }
            public int CurrentAttackLevy { get; set; }
            public int StartAttackAll { get; set; }
            public int StartAttackLevy { get; set; }

            //defender
            public uint DefendKingId { get; set; }
            public uint DefendGeneralId { get; set; }
            public CBWarriorTable DefendWarriors { get; set; }
            public BasicCultureObject DefendCulture { get; set; }
            public int DefendWarriorAllCurrentCount { get; set; }
            public int DefendWarriorLevyCurrentCount { get; set; }
            public int CurrentDefendAll { get; set; }
            public int CurrentDefendLevy { get; set; }
            public int StartDefendAll { get; set; }
            public int StartDefendLevy { get; set; }

            //winner
            public bool IsPlayerAttacker { get; set; }
            /// <summary>
            /// ProvinceID is not in the battle table itself: it is read at offset 0x10 of the
            /// province table that the battle table points to.
            /// </summary>
            public uint ProvinceID { get; set; }
            public uint Phase { get; set; }
            /// <summary>
            /// PhaseDay is only read, while Phase and WinnningSide are written back by
            /// WriteBattleData.
            /// </summary>
            public uint PhaseDay { get; set; }
            public uint WinnningSide { get; set; }
        }

        /// <summary>
        /// Static counter that CBWarriorTable increments to build unique StringIds. It is reset to
        /// 0 by each new BattleTable before either warrior table is built, so numbering runs on
        /// from the attacker entries into the defender entries; with three attacker entries, the
        /// first defender entry gets number 4.
        /// </summary>
        internal static int id;
        /// <summary>
        /// Pointer read from valueTable + VT.battleTable; every BT offset is added to it, both when
        /// reading here and when writing in WriteBattleData.
        /// </summary>
        internal ulong battleTableAdress;
        /// <summary>
        /// Set by the constructor from NativeMethods.GetAllRegimentAdress before any RegimentTable
        /// is created; being static, it keeps the value from the most recent battle.
        /// </summary>
        public static ulong allRegimentTableAddress;
        internal BattleTable()
        {
            // Reads the 8-byte pointer stored at valueTable + VT.battleTable. Reads in this class
            // pass a value of 0, the write flag false and a byte size of 1, 4 or 8.
            battleTableAdress = NativeMethods.WriteReadMem(CBManager.ckProcID, CBManager.valueTable + (ulong)VT.battleTable, 0, false, 8);

            // Resetting here, before the CBWarriorTable constructors below increment it, restarts
            // StringId numbering at 1 for each battle.
            id = 0;

            // The king ids are compared with the user king's id further down to decide which side
            // the player is on.
            battleTableData.AttackKingId = (uint)NativeMethods.WriteReadMem(CBManager.ckProcID, battleTableAdress + (ulong)BT.attackKingId, 0, false, 4);
            battleTableData.AttackGeneralId = (uint)NativeMethods.WriteReadMem(CBManager.ckProcID, battleTableAdress + (ulong)BT.attackGeneralId, 0, false, 4);

            // Side totals are 4-byte values, reinterpreted as int so the struct can hold them as
            // signed counts.
            battleTableData.CurrentAttackAll = (int)NativeMethods.WriteReadMem(CBManager.ckProcID, battleTableAdress + (ulong)BT.currentAttackAll, 0, false, 4);
            battleTableData.CurrentAttackLevy = (int)NativeMethods.WriteReadMem(CBManager.ckProcID, battleTableAdress + (ulong)BT.currentAttackLevy, 0, false, 4);
            battleTableData.StartAttackAll = (int)NativeMethods.WriteReadMem(CBManager.ckProcID, battleTableAdress + (ulong)BT.startAttackAll, 0, false, 4);
            battleTableData.StartAttackLevy = (int)NativeMethods.WriteReadMem(CBManager.ckProcID, battleTableAdress + (ulong)BT.startAttackLevy, 0, false, 4);

            battleTableData.DefendKingId = (uint)NativeMethods.WriteReadMem(CBManager.ckProcID, battleTableAdress + (ulong)BT.defendKingId, 0, false, 4);
            battleTableData.DefendGeneralId = (uint)NativeMethods.WriteReadMem(CBManager.ckProcID, battleTableAdress + (ulong)BT.defendGeneralId, 0, false, 4);

            battleTableData.CurrentDefendAll = (int)NativeMethods.WriteReadMem(CBManager.ckProcID, battleTableAdress + (ulong)BT.currentDefendAll, 0, false, 4);
            battleTableData.CurrentDefendLevy = (int)NativeMethods.WriteReadMem(CBManager.ckProcID, battleTableAdress + (ulong)BT.currentDefendLevy, 0, false, 4);
            battleTableData.StartDefendAll = (int)NativeMethods.WriteReadMem(CBManager.ckProcID, battleTableAdress + (ulong)BT.startDefendAll, 0, false, 4);
            battleTableData.StartDefendLevy = (int)NativeMethods.WriteReadMem(CBManager.ckProcID, battleTableAdress + (ulong)BT.startDefendLevy, 0, false, 4);

            battleTableData.Phase = (uint)NativeMethods.WriteReadMem(CBManager.ckProcID, battleTableAdress + (ulong)BT.phase, 0, false, 4);
            battleTableData.PhaseDay = (uint)NativeMethods.WriteReadMem(CBManager.ckProcID, battleTableAdress + (ulong)BT.phaseDay, 0, false, 4);

            battleTableData.WinnningSide = (uint)NativeMethods.WriteReadMem(CBManager.ckProcID, battleTableAdress + (ulong)BT.winnningSide, 0, false, 4);

            battleTableData.AttackCulture = Game.Current.ObjectManager.GetObject<BasicCultureObject>("vlandia");
            battleTableData.DefendCulture = Game.Current.ObjectManager.GetObject<BasicCultureObject>("vlandia");

            // These VT slots are read from valueTable, not from the battle table: the user king at
            // +0x0 and the two generals at +0x10 and +0x18. Each yields the address of a champion
            // record that GetChampion decodes.
            ulong userKingAdress = NativeMethods.WriteReadMem(CBManager.ckProcID, CBManager.valueTable + (ulong)VT.userKing, 0, false, 8);
            ChampionTable.ChampionTableSt userKing = GetChampion(userKingAdress);
            ulong attackGeneralAdress = NativeMethods.WriteReadMem(CBManager.ckProcID, CBManager.valueTable + (ulong)VT.attackGeneral, 0, false, 8);
            ChampionTable.ChampionTableSt attackGeneral = GetChampion(attackGeneralAdress);
            ulong defendGeneralAdress = NativeMethods.WriteReadMem(CBManager.ckProcID, CBManager.valueTable + (ulong)VT.defendGeneral, 0, false, 8);
            ChampionTable.ChampionTableSt defendGeneral = GetChampion(defendGeneralAdress);

            // The player is the attacker only when the user king's id equals AttackKingId. Either
            // way the player's side takes the user king's culture and the opposing side takes its
            // general's culture; these cultures later choose the levy and men templates in
            // CBWarriorTable.
            if (userKing.Id == battleTableData.AttackKingId)
            {
                battleTableData.IsPlayerAttacker = true;
                battleTableData.AttackCulture = userKing.Culture;
                battleTableData.DefendCulture = defendGeneral.Culture;
            }
            else
            {
                battleTableData.IsPlayerAttacker = false;
                battleTableData.AttackCulture = attackGeneral.Culture;
                battleTableData.DefendCulture = userKing.Culture;
            }

            // Captured before the four regiment tables below are built.
            allRegimentTableAddress = NativeMethods.GetAllRegimentAdress(CBManager.ckProcID);

        // Each side has two regiment lists, levy and men, each located by a table pointer (8
        // bytes) and an entry count (4 bytes) at separate BT offsets.
        uint attackLevyCount = (uint)NativeMethods.WriteReadMem(CBManager.ckProcID, battleTableAdress + (ulong)BT.attackLevyCount, 0, false, 4);
            RegimentTable attackLevy = new RegimentTable(NativeMethods.WriteReadMem(CBManager.ckProcID, battleTableAdress + (ulong)BT.attackLevyTable, 0, false, 8), attackLevyCount);
            uint defendLevyCount = (uint)NativeMethods.WriteReadMem(CBManager.ckProcID, battleTableAdress + (ulong)BT.defendLevyCount, 0, false, 4);
            RegimentTable defendLevy = new RegimentTable(NativeMethods.WriteReadMem(CBManager.ckProcID, battleTableAdress + (ulong)BT.defendLevyTable, 0, false, 8), defendLevyCount);
            uint attackMensCount = (uint)NativeMethods.WriteReadMem(CBManager.ckProcID, battleTableAdress + (ulong)BT.attackMensCount, 0, false, 4);
            RegimentTable attackMens = new RegimentTable(NativeMethods.WriteReadMem(CBManager.ckProcID, battleTableAdress + (ulong)BT.attackMensTable, 0, false, 8), attackMensCount);
            uint defendMensCount = (uint)NativeMethods.WriteReadMem(CBManager.ckProcID, battleTableAdress + (ulong)BT.defendMensCount, 0, false, 4);
            RegimentTable defendMens = new RegimentTable(NativeMethods.WriteReadMem(CBManager.ckProcID, battleTableAdress + (ulong)BT.defendMensTable, 0, false, 8), defendMensCount);
            // A single ChampionTable instance is passed to both ResultTable constructors.
            ChampionTable championTable = new ChampionTable();

            // A result side is a separate block reached through a pointer in the battle table; the
            // RS offsets inside it give the result table pointer and its entry count. Each
            // ResultTable also receives that side's general and the side's own men and levy
            // regiment tables.
            ulong attackResultSideAdress = NativeMethods.WriteReadMem(CBManager.ckProcID, battleTableAdress + (ulong)BT.attackResultSide, 0, false, 8);
            uint attackResultCount = (uint)NativeMethods.WriteReadMem(CBManager.ckProcID, attackResultSideAdress + (ulong)RS.resultCount, 0, false, 4);
            ResultTable attackResult = new ResultTable(NativeMethods.WriteReadMem(CBManager.ckProcID, attackResultSideAdress + (ulong)RS.resultTable, 0, false, 8), attackResultCount, attackGeneral, attackMens, attackLevy, championTable);
            ulong defendResultSideAdress = NativeMethods.WriteReadMem(CBManager.ckProcID, battleTableAdress + (ulong)BT.defendResultSide, 0, false, 8);
            uint defendResultCount = (uint)NativeMethods.WriteReadMem(CBManager.ckProcID, defendResultSideAdress + (ulong)RS.resultCount, 0, false, 4);
            ResultTable defendResult = new ResultTable(NativeMethods.WriteReadMem(CBManager.ckProcID, defendResultSideAdress + (ulong)RS.resultTable, 0, false, 8), defendResultCount, defendGeneral, defendMens, defendLevy, championTable);

            ulong provinceTableAdress = NativeMethods.WriteReadMem(CBManager.ckProcID, battleTableAdress + (ulong)BT.provinceTable, 0, false, 8);
            battleTableData.ProvinceID = (uint)NativeMethods.WriteReadMem(CBManager.ckProcID, provinceTableAdress + 0x10, 0, false, 4);

            // Cultures are passed as StringId strings; CBWarriorTable stores them as Faction and
            // uses them to pick levy and men templates.
            battleTableData.AttackWarriors = new CBWarriorTable(attackResult, battleTableData.AttackCulture.StringId);
            battleTableData.DefendWarriors = new CBWarriorTable(defendResult, battleTableData.DefendCulture.StringId);

            // current count
            battleTableData.AttackWarriorAllCurrentCount = 0;
            battleTableData.AttackWarriorLevyCurrentCount = 0;
            // Sums are over CkCount, already scaled to units of 1000 in CBWarriorTable. The levy
            // sum counts only RT.levy entries, unlike CalculateWarriorCount, which groups RT.men
            // with levy. Example: entries with CurrentCount 3 (levy), 2 (men) and 1 (knight) give
            // an all count of 6 and a levy count of 3.
            foreach (CBWarriorTable.CBWarriorTableSt attackTable in battleTableData.AttackWarriors.list)
            {
                battleTableData.AttackWarriorAllCurrentCount += attackTable.CkCount.CurrentCount;
                if(attackTable.ResultTable.TypeArmy == (uint)ResultTable.RT.levy)
                {
                    battleTableData.AttackWarriorLevyCurrentCount += attackTable.CkCount.CurrentCount;
                }
            } 
            battleTableData.DefendWarriorAllCurrentCount = 0;
            battleTableData.DefendWarriorLevyCurrentCount = 0;
            foreach (CBWarriorTable.CBWarriorTableSt defendTable in battleTableData.DefendWarriors.list)
            {
                battleTableData.DefendWarriorAllCurrentCount += defendTable.CkCount.CurrentCount;
                if (defendTable.ResultTable.TypeArmy == (uint)ResultTable.RT.levy)
                {
                    battleTableData.DefendWarriorLevyCurrentCount += defendTable.CkCount.CurrentCount;
                }
            }

            // Runs last because it needs both finished warrior lists and overwrites their MbCount
            // values.
            CalculateWarriorCount();
        }

        /// <summary>
        /// Writes the edited battle back: side totals, phase and winner into the battle table, then
        /// for each result entry its kills and dead, and for each of its regiments the current
        /// count and soft casualties. Each regiment's current plus soft casualties also goes to its
        /// entry in the all-regiment table at +0x40 and, when the pointer at +0x20 is non-zero, to
        /// the chunk reached through +0x8 via SetRegimentChunkCount. All addresses come from
        /// construction, so this must be called on the same instance that read the battle.
        /// </summary>
        internal void WriteBattleData()
        {
            NativeMethods.WriteReadMem(CBManager.ckProcID, battleTableAdress + (ulong)BT.currentAttackAll, (uint)battleTableData.CurrentAttackAll, true, 4);
            NativeMethods.WriteReadMem(CBManager.ckProcID, battleTableAdress + (ulong)BT.currentAttackLevy, (uint)battleTableData.CurrentAttackLevy, true, 4);
            NativeMethods.WriteReadMem(CBManager.ckProcID, battleTableAdress + (ulong)BT.currentDefendAll, (uint)battleTableData.CurrentDefendAll, true, 4);
            NativeMethods.WriteReadMem(CBManager.ckProcID, battleTableAdress + (ulong)BT.currentDefendLevy, (uint)battleTableData.CurrentDefendLevy, true, 4);

            NativeMethods.WriteReadMem(CBManager.ckProcID, battleTableAdress + (ulong)BT.phase, battleTableData.Phase, true, 4);

            NativeMethods.WriteReadMem(CBManager.ckProcID, battleTableAdress + (ulong)BT.winnningSide, battleTableData.WinnningSide, true, 4);
            // Pass 0 walks the attacker list and pass 1 the defender list, with identical write
            // logic.
            for (int i = 0; i < 2; i++)
            {
                IEnumerable<CBWarriorTable.CBWarriorTableSt> lst;
                if (i == 0)
                {
                    lst = battleTableData.AttackWarriors.list;
                }
                else
                {
                    lst = battleTableData.DefendWarriors.list;
                }
                foreach (CBWarriorTable.CBWarriorTableSt item in lst)
                {
                    var rt = item.ResultTable;
                    // Entries without regiment tables are skipped entirely, so neither their Kills
                    // nor their Dead are written.
                    if (rt.RegimentTables != null)
                    {
                        // Kills and Dead come from the ResultTableSt in raw units, not from the
                        // scaled CkCount.
                        NativeMethods.WriteReadMem(CBManager.ckProcID, rt.MemAdress + 0x18, (uint)rt.Kills, true, 4);
                        NativeMethods.WriteReadMem(CBManager.ckProcID, rt.MemAdress + 0x20, (uint)rt.Dead, true, 4);
                        foreach (RegimentTable.RegimentTableSt regimentTableSt in rt.RegimentTables)
                        {
                            NativeMethods.WriteReadMem(CBManager.ckProcID, regimentTableSt.MemAdress + 0x10, (uint)regimentTableSt.CurrentCount, true, 4);
                            NativeMethods.WriteReadMem(CBManager.ckProcID, regimentTableSt.MemAdress + 0x14, (uint)regimentTableSt.SoftCasualties, true, 4);
                            // Example: CurrentCount 700 with SoftCasualties 300 writes 1000 both
                            // to the +0x40 field and to the chunk count.
                            uint allCount = (uint)(regimentTableSt.CurrentCount + regimentTableSt.SoftCasualties);

                            NativeMethods.WriteReadMem(CBManager.ckProcID, regimentTableSt.RegimentAdressInAllTable + 0x40, allCount, true, 4);

                            ulong regimenPtr = NativeMethods.WriteReadMem(CBManager.ckProcID, regimentTableSt.RegimentAdressInAllTable + 0x20, 0, false, 8);
                            // A zero pointer means there is no chunk to follow; only the +0x40
                            // count is written then.
                            if (regimenPtr != 0)
                            {
                                ulong regimentChunkPtr = NativeMethods.WriteReadMem(CBManager.ckProcID, regimenPtr + 0x8, 0, false, 8);
                                NativeMethods.SetRegimentChunkCount(CBManager.ckProcID, regimentChunkPtr, allCount);
                            }

                        }
                    }
                }
            }
        }

        #region CalculateWarriorCount

        /// <summary>
        /// Static so other code can read the most recent ratios. Each equals that side's levy and
        /// men units (in thousands) divided by the soldiers it may spawn, so one spawned soldier
        /// stands for that many units.
        /// </summary>
        internal static double attackerSideRatio = 1;
        internal static double defenderSideRatio = 1;
        /// <summary>
        /// Decides how many troops each side spawns. Entries other than RT.levy and RT.men keep the
        /// MbCount of 1 set in CBWarriorTable and are never scaled; levy and men counts are divided
        /// by a per-side ratio so the total meets Starter.maxBattleSize, with that cap split
        /// between the sides in proportion to their current counts. Results land in each entry's
        /// MbCount through GetMBWarriorCount.
        /// </summary>
        private void CalculateWarriorCount()
        {
            int totalCurrentCount = 0;
            int totalChampionCount = 0;
            int AW_CurrentCount = 0;
            int AW_ChampionCount = 0;
            int AW_LevyUsingCount = 0;
            int DW_CurrentCount = 0;
            int DW_ChampionCount = 0;
            int DW_LevyUsingCount = 0;
            // Both loops use scaled CkCount values; RT.levy and RT.men go into the *LevyUsingCount
            // totals and every other type into the champion totals.
            foreach (CBWarriorTable.CBWarriorTableSt item in battleTableData.AttackWarriors.list)
            {
                totalCurrentCount += item.CkCount.CurrentCount;
                AW_CurrentCount += item.CkCount.CurrentCount;
                if ((ResultTable.RT)item.ResultTable.TypeArmy == ResultTable.RT.levy || (ResultTable.RT)item.ResultTable.TypeArmy == ResultTable.RT.men)
                {
                    AW_LevyUsingCount += item.CkCount.CurrentCount;
                }
                else
                {
                    totalChampionCount += item.CkCount.CurrentCount;
                    AW_ChampionCount += item.CkCount.CurrentCount;
                }
            }
            foreach (CBWarriorTable.CBWarriorTableSt defendTable in battleTableData.DefendWarriors.list)
            {
                totalCurrentCount += defendTable.CkCount.CurrentCount;
                DW_CurrentCount += defendTable.CkCount.CurrentCount;
                if ((ResultTable.RT)defendTable.ResultTable.TypeArmy == ResultTable.RT.levy || (ResultTable.RT)defendTable.ResultTable.TypeArmy == ResultTable.RT.men)
                {
                    DW_LevyUsingCount += defendTable.CkCount.CurrentCount;
                }
                else
                {
                    totalChampionCount += defendTable.CkCount.CurrentCount;
                    DW_ChampionCount += defendTable.CkCount.CurrentCount;
                }
            }

            attackerSideRatio = 1;
            defenderSideRatio = 1;

            // When the champions alone reach the cap, GetMBWarriorCount is never called, so levy
            // and men keep the MbCount of 0 from CBWarriorTable and only champions spawn.
            if (Starter.maxBattleSize <= totalChampionCount)
            {
                attackerSideRatio = 1;
                defenderSideRatio = 1;
                return;
            }
            // When everything fits, ratio 1 keeps each levy and men entry at its CkCount value,
            // except that entries rounding to 0 are raised to 1.
            if (Starter.maxBattleSize >= totalCurrentCount)
            {
                attackerSideRatio = 1;
                defenderSideRatio = 1;
                battleTableData.AttackWarriors = GetMBWarriorCount(attackerSideRatio, AW_LevyUsingCount, battleTableData.AttackWarriors);
                battleTableData.DefendWarriors = GetMBWarriorCount(defenderSideRatio, DW_LevyUsingCount, battleTableData.DefendWarriors);
                return;
            }

            int maxBattleSize = Starter.maxBattleSize;
            int attackerAllCount;
            int defenderAllCount;
            // Splits the cap in proportion to side sizes. Example: maxBattleSize 1000, attacker 30
            // and defender 10 give sideRatio 3, so the defender gets round(1000 / 4) = 250 and the
            // attacker the remaining 750. The larger side takes the remainder, so the two shares
            // add up to the cap.
            if (AW_CurrentCount > DW_CurrentCount)
            {
                double sideRatio = (double)AW_CurrentCount / (double)DW_CurrentCount;
                defenderAllCount = (int)Math.Round(maxBattleSize / (sideRatio + 1));
                attackerAllCount = maxBattleSize - defenderAllCount;
            }
            else
            {
                double sideRatio = (double)DW_CurrentCount / (double)AW_CurrentCount;
                attackerAllCount = (int)Math.Round(maxBattleSize / (sideRatio + 1));
                defenderAllCount = maxBattleSize - attackerAllCount;
            }

            // Champion slots come out of each side's share first. Continuing the example with 2
            // attacker champions and 28 levy and men units: 748 soldiers, attackerSideRatio 28 /
            // 748, so a unit with CurrentCount 14 becomes round(14 × 748 / 28) = 374 soldiers.
            int attackerSoldiersCount = attackerAllCount - AW_ChampionCount;
            int defenderSoldiersCount = defenderAllCount - DW_ChampionCount;
            attackerSideRatio = (double)AW_LevyUsingCount / (double)attackerSoldiersCount;
            defenderSideRatio = (double)DW_LevyUsingCount / (double)defenderSoldiersCount;
            battleTableData.AttackWarriors = GetMBWarriorCount(attackerSideRatio, attackerSoldiersCount, battleTableData.AttackWarriors);
            battleTableData.DefendWarriors = GetMBWarriorCount(defenderSideRatio, defenderSoldiersCount, battleTableData.DefendWarriors);
        }

        /// <summary>
        /// Sets MbCount for each RT.levy and RT.men entry to round(CkCount.CurrentCount / ratio),
        /// at least 1, then, if the sum falls short of soldiersCount, spreads the gap evenly.
        /// Example: soldiersCount 100 and four entries summing to 92 leave 8, so each gains round(8
        /// / 4) = 2. List items are structs, so each is copied out, changed and stored back by
        /// index. Returns the same table it was given.
        /// </summary>
        private CBWarriorTable GetMBWarriorCount(double ratio, int soldiersCount, CBWarriorTable warriorTable)
        {
            int currentCount = 0;
            int typeCount = 0;

            for (int i = 0; i < warriorTable.list.Count; i++)
            {
                var item = warriorTable.list[i];
                // Champion entries keep the MbCount set in CBWarriorTable.
                if ((ResultTable.RT)item.ResultTable.TypeArmy != ResultTable.RT.levy && (ResultTable.RT)item.ResultTable.TypeArmy != ResultTable.RT.men)
                {
                    continue;
                }
                CountTable count = new CountTable { InitialCount = 0, CurrentCount = 0, SoftCasualties = 0, Dead = 0, Kills = 0 };

                CBWarriorTable.CBWarriorTableSt tableSt = warriorTable.list[i];
                // An entry that would round to zero still spawns one soldier. These raised entries
                // can lift the sum above soldiersCount, and then division is not positive and no
                // top-up happens.
                if ((int)Math.Round(tableSt.CkCount.CurrentCount / ratio) != 0)
                {
                    count.InitialCount = (int)Math.Round(tableSt.CkCount.CurrentCount / ratio);
                    count.CurrentCount = count.InitialCount;
                }
                else
                {
                    count.InitialCount = 1;
                    count.CurrentCount = 1;
                }


                currentCount += count.InitialCount;
                typeCount++;
                tableSt.MbCount = count;
                warriorTable.list[i] = tableSt;
            }

            int division = soldiersCount - currentCount;
            if (division > 0)
            {
                // Each entry receives the same rounded share, added to InitialCount and copied to
                // CurrentCount.
                division = (int)Math.Round((double)division / (double)typeCount);
                for (int i = 0; i < warriorTable.list.Count; i++)
                {
                    var item = warriorTable.list[i];
                    if ((ResultTable.RT)item.ResultTable.TypeArmy != ResultTable.RT.levy && (ResultTable.RT)item.ResultTable.TypeArmy != ResultTable.RT.men)
                    {
                        continue;
                    }
                    CBWarriorTable.CBWarriorTableSt tableSt = warriorTable.list[i];
                    CountTable updatedCount = tableSt.MbCount;
                    updatedCount.InitialCount += division;
                    updatedCount.CurrentCount = updatedCount.InitialCount;
                    tableSt.MbCount = updatedCount;
                    warriorTable.list[i] = tableSt;
                }
            }

            return warriorTable;
        }
        #endregion

        /// <summary>
        /// Offsets from CBManager.valueTable; each slot used here holds an 8-byte pointer.
        /// </summary>
        internal enum VT : ulong
        {
            battleTable = 0x8,
            userKing = 0x0,
            attackGeneral = 0x10,
            defendGeneral = 0x18,
            charTable = 0x30,
        };

        /// <summary>
        /// battle table offsets (valueTable + 0x8)
        /// </summary>
        enum BT : ulong
        {
            attackKingId = 0xB0,
            attackGeneralId = 0xB4,

            attackLevyTable = 0x68,
            attackLevyCount = 0x74,
            attackMensTable = 0x80,
            attackMensCount = 0x8C,
            attackResultSide=0xF0,

            currentAttackAll = 0xD4,
            currentAttackLevy = 0xD8,
            startAttackAll = 0xDC,
            startAttackLevy = 0xE0,

            defendKingId = 0x180,
            defendGeneralId = 0x184,

            defendLevyTable = 0x138,
            defendLevyCount = 0x144,
            defendMensTable = 0x150,
            defendMensCount = 0x15C,
            defendResultSide = 0x1C0,

            currentDefendAll = 0x1A4,
            currentDefendLevy = 0x1A8,
            startDefendAll = 0x1AC,
            startDefendLevy = 0x1B0,

            provinceTable = 0x1D8,
            phase = 0x1D0,
            phaseDay = 0x1D4,
            winnningSide = 0x1F8,
        }

        /// <summary>
        /// Offsets inside a result side block, which the constructor reaches through
        /// BT.attackResultSide or BT.defendResultSide.
        /// </summary>
        internal enum RS : ulong
        {
            resultTable = 0x30,
            resultCount = 0x3C
        }

        #region get result table
        /// <summary>
        /// Decodes the champion record at the given address: a 4-byte Id, a name read by
        /// ResultTable.ReadStringMem, a one-byte Prowess and a 4-byte culture id mapped through
        /// ChampionTable.GetBasicCulture. Static, so it needs only CBManager.ckProcID and no
        /// BattleTable instance.
        /// </summary>
        internal static ChampionTable.ChampionTableSt GetChampion(ulong adress)
        {
            ChampionTable.ChampionTableSt champion = new ChampionTable.ChampionTableSt()
            {
                Id = (uint)NativeMethods.WriteReadMem(CBManager.ckProcID, adress + 0x18, 0, false, 4),
                Name = ResultTable.ReadStringMem(CBManager.ckProcID, adress + 0x20),
                Prowess = (uint)NativeMethods.WriteReadMem(CBManager.ckProcID, adress + 0x8B, 0, false, 1)
            };
          
            uint cultureId = (uint)NativeMethods.WriteReadMem(CBManager.ckProcID, adress + 0x78, 0, false, 4);
            champion.Culture = ChampionTable.GetBasicCulture(cultureId);

            return champion;
        }
        #endregion
    }
}

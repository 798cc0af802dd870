/*
 * Builds a snapshot list of regiment records from a block of fixed-size entries in the process
 * identified by CBManager.ckProcID, fetching every value through NativeMethods.WriteReadMem. Each
 * entry's counts and stats come from fixed offsets inside that entry. Its type and champion ids
 * come from a matching record in a second table at BattleTable.allRegimentTableAddress, found by
 * scanning for the same id. All reading happens once in the constructor, and nothing here
 * refreshes the list afterwards.
 */
using System.Collections.Generic;

namespace CrusaderBlade.CBModule.CBData
{
    internal class RegimentTable
    {
        // Regiments list filled with RegimentTableSt struct from RegimentTable 
        internal List<RegimentTableSt> list;

        // Constructor reads every regiment entry of the table
        internal RegimentTable(ulong adress, uint count)
        {
            list = new List<RegimentTableSt>();

            // For each regiment entry in the table
            for (int i = 0; i < count; i++)
            {
                // Entries are 56 bytes apart, so for i = 2 the offset is 112 and Id is fetched
                // from adress + 120; the field offsets below are relative to each entry's start.
                ulong index = (ulong)i * 56;

                // Populate struct RegimentTableSt with data from the regiment entry
                RegimentTableSt tRegimentTableSt = new RegimentTableSt
                {
                    Id = (uint)NativeMethods.WriteReadMem(CBManager.ckProcID, adress + 8 + index, 0, false, 4),
                    InitialCount = (int)NativeMethods.WriteReadMem(CBManager.ckProcID, adress + 12 + index, 0, false, 4),
                    CurrentCount = (int)NativeMethods.WriteReadMem(CBManager.ckProcID, adress + 16 + index, 0, false, 4),
                    SoftCasualties = (int)NativeMethods.WriteReadMem(CBManager.ckProcID, adress + 20 + index, 0, false, 4),
                    IsMen = (uint)NativeMethods.WriteReadMem(CBManager.ckProcID, adress + 32 + index, 0, false, 4),
                    Damage = (uint)NativeMethods.WriteReadMem(CBManager.ckProcID, adress + 40 + index, 0, false, 4),
                    Stamina = (uint)NativeMethods.WriteReadMem(CBManager.ckProcID, adress + 44 + index, 0, false, 4),
                    Pursuit = (uint)NativeMethods.WriteReadMem(CBManager.ckProcID, adress + 48 + index, 0, false, 4),
                    Stealth = (uint)NativeMethods.WriteReadMem(CBManager.ckProcID, adress + 52 + index, 0, false, 4),
                };
                // Finds the same regiment in the all-regiments table by Id. The record address
                // found there is the base for the type and champion lookups that follow.
                tRegimentTableSt.RegimentAdressInAllTable = GetRegimentAdress(tRegimentTableSt.Id, BattleTable.allRegimentTableAddress);
                // The 8-byte value at +24 of that record is used as a pointer, and TypeId sits 16
                // bytes into the record it points to.
                ulong tRegimentTypeAdress = NativeMethods.WriteReadMem(CBManager.ckProcID, tRegimentTableSt.RegimentAdressInAllTable + 24, 0, false, 8);
                tRegimentTableSt.TypeId = (uint)NativeMethods.WriteReadMem(CBManager.ckProcID, tRegimentTypeAdress + 16, 0, false, 4);
                tRegimentTableSt.ChampionId = (uint)NativeMethods.WriteReadMem(CBManager.ckProcID, tRegimentTableSt.RegimentAdressInAllTable + 152, 0, false, 4);

                // Records the entry's start address, which is 8 bytes before the Id field.
                tRegimentTableSt.MemAdress = adress + index;

                // Add tRegimentTableSt to list
                list.Add(tRegimentTableSt);
            }
        }

        /// <summary>
        /// Walks slots 16 bytes apart beginning at allRegimentTableAddr + 8, treats each slot's
        /// 8-byte value as a record address, and compares the 4-byte id at that record's +16 with
        /// regimentId. The bound lets i reach 0xFFF0, which is 4096 slots. The first match wins,
        /// and 0 is returned when none matches.
        /// </summary>
        private ulong GetRegimentAdress(uint regimentId, ulong allRegimentTableAddr)
        {
            ulong rAdress = 0;
            for (uint i = 0; i < 0x10000 - 0x08; i += 0x10)
            {
                ulong adr = NativeMethods.WriteReadMem(CBManager.ckProcID, allRegimentTableAddr + 8 + i, 0, false, 8);
                uint id = (uint)NativeMethods.WriteReadMem(CBManager.ckProcID, adr + 16, 0, false, 4);
                if (id == regimentId)
                {
                    rAdress = adr;
                    break;
                }
            }

            return rAdress;
        }

        // Struct storing regiment info
        internal struct RegimentTableSt
        {
            public uint Id { get; set; }
            public uint TypeId { get; set; }
            public uint ChampionId { get; set; }
            public int InitialCount { get; set; }
            public int CurrentCount { get; set; }
            public int SoftCasualties { get; set; }
            public uint IsMen { get; set; }
            public uint Damage { get; set; }
            public uint Stamina { get; set; }
            public uint Pursuit { get; set; }
            public uint Stealth { get; set; }
            /// <summary>
            /// Address of the matching record in the all-regiments table, or 0 when the scan found
            /// no record with this Id.
            /// </summary>
            public ulong RegimentAdressInAllTable { get; set; }
            public ulong MemAdress { get; set; }
        }
    }
}

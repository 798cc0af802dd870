using System.Collections.Generic;
using System.Text;

namespace CrusaderBlade.CBModule.CBData
{
    /// <summary>
    /// One side's result entries read from the strategy game's memory. Each entry is 0x28 bytes;
    /// its type decides where its regiments or its champion come from.
    /// </summary>
    internal class ResultTable
    {
        // Result entries filled with ResultTableSt struct from the side's result table
        internal List<ResultTableSt> list;

        internal ResultTable(ulong adress, uint count, ChampionTable.ChampionTableSt general, RegimentTable mens, RegimentTable levy, ChampionTable championTable)
        {
            list = new List<ResultTableSt>();

            for (int i = 0; i < count; i++)
            {
                ulong index = (ulong)i * 0x28;

                ResultTableSt tResultTableSt = new ResultTableSt
                {
                    TypeArmy = (uint)NativeMethods.WriteReadMem(CBManager.ckProcID, adress + index, 0, false, 4),
                    InitialCount = (int)NativeMethods.WriteReadMem(CBManager.ckProcID, adress + 0x10 + index, 0, false, 4),
                    Kills = (int)NativeMethods.WriteReadMem(CBManager.ckProcID, adress + 0x18 + index, 0, false, 4),
                    Dead = (int)NativeMethods.WriteReadMem(CBManager.ckProcID, adress + 0x20 + index, 0, false, 4),
                    MemAdress = adress + index
                };

                switch ((RT)tResultTableSt.TypeArmy)
                {
                    case RT.levy:
                        tResultTableSt.RegimentTables = levy.list;
                        break;
                    case RT.men:
                        // +0x08 points to the men-at-arms type: its id at +0x10, its key at +0x20.
                        ulong typeAdress = NativeMethods.WriteReadMem(CBManager.ckProcID, adress + 0x08 + index, 0, false, 8);
                        tResultTableSt.TypeId = (uint)NativeMethods.WriteReadMem(CBManager.ckProcID, typeAdress + 0x10, 0, false, 4);
                        tResultTableSt.TypeName = ReadStringMem(CBManager.ckProcID, typeAdress + 0x20);
                        tResultTableSt.Name = tResultTableSt.TypeName;
                        uint typeId = tResultTableSt.TypeId;
                        tResultTableSt.RegimentTables = mens.list.FindAll(x => x.TypeId == typeId);
                        break;
                    case RT.knight:
                    case RT.commander:
                        // A knight's +0x08 holds its character id, found in the champion table;
                        // the commander is the side's general.
                        uint championId = (uint)NativeMethods.WriteReadMem(CBManager.ckProcID, adress + 0x08 + index, 0, false, 4);
                        tResultTableSt.ChampionTable = (RT)tResultTableSt.TypeArmy == RT.commander ? general : championTable.list.Find(x => x.Id == championId);
                        tResultTableSt.Id = tResultTableSt.ChampionTable.Id;
                        tResultTableSt.Name = tResultTableSt.ChampionTable.Name;
                        break;
                }

                list.Add(tResultTableSt);
            }
        }

        /// <summary>
        /// Reads an MSVC std::string: the text sits inside the 32-byte object while its capacity is
        /// under 16, else behind the pointer at its start; its length is at +0x10.
        /// </summary>
        internal static string ReadStringMem(uint pid, ulong adress)
        {
            ulong length = NativeMethods.WriteReadMem(pid, adress + 0x10, 0, false, 8);
            ulong capacity = NativeMethods.WriteReadMem(pid, adress + 0x18, 0, false, 8);
            ulong textAdress = capacity < 16 ? adress : NativeMethods.WriteReadMem(pid, adress, 0, false, 8);

            byte[] text = new byte[length];
            for (ulong i = 0; i < length; i++)
            {
                text[i] = (byte)NativeMethods.WriteReadMem(pid, textAdress + i, 0, false, 1);
            }
            return Encoding.UTF8.GetString(text);
        }

        /// <summary>
        /// Entry types: 0 and 1 are counted as levy and men-at-arms, 2 and 3 as champions, 3 being
        /// the side's commander.
        /// </summary>
        internal enum RT : uint
        {
            levy = 0,
            men = 1,
            knight = 2,
            commander = 3
        }

        // Struct storing result entry info
        internal struct ResultTableSt
        {
            public uint Id { get; set; }
            public uint TypeId { get; set; }
            public uint TypeArmy { get; set; }
            public int InitialCount { get; set; }
            public int Kills { get; set; }
            public int Dead { get; set; }
            public string Name { get; set; }
            public string TypeName { get; set; }
            public List<RegimentTable.RegimentTableSt> RegimentTables { get; set; }
            public ChampionTable.ChampionTableSt ChampionTable { get; set; }
            public ulong MemAdress { get; set; }
        }
    }
}

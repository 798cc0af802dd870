using System.Collections.Generic;
using CrusaderBlade.CBModule.CBTransfer;
using TaleWorlds.Core;

namespace CrusaderBlade.CBModule.CBData
{
    /// <summary>
    /// The champions of the battle (both sides' knights and generals), read from the champion table
    /// that the value table points to.
    /// </summary>
    internal class ChampionTable
    {
        internal List<ChampionTableSt> list;

        // Filled from the culture files on the first champion read
        private static List<CKCultureToMB.CultureStruct> cultures;

        internal ChampionTable()
        {
            list = new List<ChampionTableSt>();

            // +0x00 holds the count, followed from +0x08 by one pointer to a character each.
            ulong tableAdress = NativeMethods.WriteReadMem(CBManager.ckProcID, CBManager.valueTable + (ulong)BattleTable.VT.charTable, 0, false, 8);
            uint count = (uint)NativeMethods.WriteReadMem(CBManager.ckProcID, tableAdress, 0, false, 4);
            for (uint i = 0; i < count; i++)
            {
                ulong championAdress = NativeMethods.WriteReadMem(CBManager.ckProcID, tableAdress + 0x08 + (ulong)i * 8, 0, false, 8);
                list.Add(BattleTable.GetChampion(championAdress));
            }
        }

        /// <summary>
        /// The value is the Id that CKCultureToMB gives a culture; its clothing picks the tactical
        /// game's culture, and an unknown culture or clothing gives empire.
        /// </summary>
        internal static BasicCultureObject GetBasicCulture(uint culture)
        {
            if (cultures == null)
            {
                cultures = new CKCultureToMB().cultures;
            }

            string basicCulture;
            switch (cultures.Find(x => x.Id == culture).ClotheId)
            {
                case "western_clothing":
                    basicCulture = "vlandia";
                    break;
                case "northern_clothing":
                    basicCulture = "sturgia";
                    break;
                case "mena_clothing":
                case "african_clothing":
                    basicCulture = "aserai";
                    break;
                case "mongol_clothing":
                    basicCulture = "khuzait";
                    break;
                default:
                    basicCulture = "empire";
                    break;
            }
            return Game.Current.ObjectManager.GetObject<BasicCultureObject>(basicCulture);
        }

        // Struct storing champion info
        internal struct ChampionTableSt
        {
            public uint Id { get; set; }
            public uint Prowess { get; set; }
            public string Name { get; set; }
            public BasicCultureObject Culture { get; set; }
        }
    }
}

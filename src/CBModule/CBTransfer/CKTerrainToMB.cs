/*
 * Groups terrain scene ids into five landscape categories held in static lists that callers use
 * without an instance.
 */
using System.Collections.Generic;

namespace CrusaderBlade.CBModule.CBTransfer
{
    internal struct CKTerrainToMB
    {
        /// <summary>
        /// The lists are ordinary mutable List instances shared by all callers, and lookups on
        /// these strings are case-sensitive, so "battle_terrain_L" differs from "battle_terrain_l".
        /// </summary>
        internal static List<string> Forest = new List<string>() { "battle_terrain_001", "battle_terrain_003", "battle_terrain_004",
                    "battle_terrain_016", "battle_terrain_023", "battle_terrain_024", "battle_terrain_025", "battle_terrain_h", "battle_terrain_k", "battle_terrain_n",
                    "battle_terrain_p", "battle_terrain_t", "battle_terrain_v"};

        internal static List<string> Wetlands = new List<string>() { "battle_terrain_005", "battle_terrain_034" };

        internal static List<string> Hills = new List<string>() { "battle_terrain_006", "battle_terrain_007", "battle_terrain_013",
                    "battle_terrain_018", "battle_terrain_019", "battle_terrain_031", "battle_terrain_033", "battle_terrain_a", "battle_terrain_L",
                    "battle_terrain_r", "battle_terrain_s", "battle_terrain_u", "battle_terrain_z" };

        /// <summary>
        /// An id can appear in more than one category: "battle_terrain_u" is listed here and in
        /// Hills.
        /// </summary>
        internal static List<string> Desert = new List<string>() { "battle_terrain_008", "battle_terrain_009", "battle_terrain_010",
                    "battle_terrain_022", "battle_terrain_b", "battle_terrain_d", "battle_terrain_e", "battle_terrain_g", "battle_terrain_017", "battle_terrain_u" };

        internal static List<string> Plain = new List<string>() { "battle_terrain_011", "battle_terrain_012", "battle_terrain_014",
                    "battle_terrain_015", "battle_terrain_020", "battle_terrain_021", "battle_terrain_026",
                    "battle_terrain_027", "battle_terrain_028", "battle_terrain_029", "battle_terrain_030", "battle_terrain_032", "battle_terrain_f", "battle_terrain_i", "battle_terrain_j",
                    "battle_terrain_m", "battle_terrain_O" };
    }
}

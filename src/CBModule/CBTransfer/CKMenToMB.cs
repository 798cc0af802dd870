/*
 * Converts a faction and a unit type name into a troop id using parallel arrays: the type's
 * position in ckTypes is the index into the faction's table. A type not found in ckTypes, null
 * included, yields "imperial_heavy_horseman", and an unmatched faction uses the empire table.
 */
namespace CrusaderBlade.CBModule.CBTransfer
{
    internal class CKMenToMB
    {
        /// <summary>
        /// Fixes the index order for every faction table, so reordering or inserting a type here
        /// shifts which troop each type receives.
        /// </summary>
        private static readonly string[] ckTypes = new string[] {"bondi", "vigmen", "varangian_veterans", "danish_huskarls", "jomsviking_pirates", "horse_archers", "camel_riders",
            "bowmen", "pikemen", "levy", "skirmishers", "heavy_infantry", "crossbowmen", "light_cavalry", "heavy_cavalry" };

        /// <summary>
        /// Every faction table has 15 entries, matching ckTypes, so any found index is in range.
        /// The first seven entries are the same in all six tables.
        /// </summary>
        private static readonly string[] empire = new string[] { "sturgian_woodsman", "sturgian_archer", "sturgian_berzerker", "sturgian_veteran_warrior", "varyag_veteran",
            "khuzait_horse_archer", "ghilman_tier_3", "imperial_trained_archer", "imperial_trained_infantryman", "imperial_recruit", "imperial_vigla_recruit",
            "imperial_legionary", "imperial_crossbowman", "imperial_equite", "imperial_cataphract" };

        private static readonly string[] vlandia = new string[] { "sturgian_woodsman", "sturgian_archer", "sturgian_berzerker", "sturgian_veteran_warrior", "varyag_veteran",
            "khuzait_horse_archer", "ghilman_tier_3", "vlandian_crossbowman", "vlandian_spearman", "vlandian_recruit", "vlandian_footman",
            "vlandian_sergeant", "vlandian_hardened_crossbowman", "vlandian_gallant", "vlandian_champion" };

        private static readonly string[] aserai = new string[] { "sturgian_woodsman", "sturgian_archer", "sturgian_berzerker", "sturgian_veteran_warrior", "varyag_veteran",
            "khuzait_horse_archer", "ghilman_tier_3", "aserai_skirmisher", "aserai_mameluke_axeman", "aserai_recruit", "aserai_tribesman",
            "mamluke_palace_guard", "aserai_archer", "aserai_tribal_horseman", "aserai_veteran_faris" };

        private static readonly string[] battania = new string[] { "sturgian_woodsman", "sturgian_archer", "sturgian_berzerker", "sturgian_veteran_warrior", "varyag_veteran",
            "khuzait_horse_archer", "ghilman_tier_3", "battanian_skirmisher", "battanian_trained_warrior", "battanian_volunteer", "battanian_woodrunner",
            "battanian_oathsworn", "battanian_veteran_skirmisher", "battanian_scout", "battanian_horseman" };

        private static readonly string[] sturgia = new string[] { "sturgian_woodsman", "sturgian_archer", "sturgian_berzerker", "sturgian_veteran_warrior", "varyag_veteran",
            "khuzait_horse_archer", "ghilman_tier_3", "sturgian_hunter", "sturgian_soldier", "sturgian_recruit", "sturgian_woodsman", "sturgian_shock_troop",
            "sturgian_archer", "sturgian_hardened_brigand", "druzhinnik" };

        private static readonly string[] khuzait = new string[] { "sturgian_woodsman", "sturgian_archer", "sturgian_berzerker", "sturgian_veteran_warrior", "varyag_veteran",
            "khuzait_horse_archer", "ghilman_tier_3", "khuzait_hunter", "khuzait_spearman", "khuzait_nomad", "khuzait_footman", "khuzait_darkhan",
            "khuzait_archer", "khuzait_tribal_warrior", "khuzait_heavy_lancer" };

        internal static string GetBaseMen(string faction, string ckType)
        {
            string baseMen = "imperial_heavy_horseman";
            string[] tMenTable;
            switch (faction)
            {
                case "vlandia":
                    tMenTable = vlandia;
                    break;
                case "battania":
                    tMenTable = battania;
                    break;
                case "sturgia":
                    tMenTable = sturgia;
                    break;
                case "khuzait":
                    tMenTable = khuzait;
                    break;
                case "aserai":
                    tMenTable = aserai;
                    break;
                default:
                    tMenTable = empire;
                    break;
            }
            // k ends at the first matching position, or at ckTypes.Length (15) when nothing
            // matches, because the loop then runs to completion. For example, "pikemen" stops at
            // 8, so "vlandia" returns "vlandian_spearman".
            int k = 0;
            foreach (string ct in ckTypes)
            {
                // String == compares ordinally and is case-sensitive, so "Pikemen" would not match
                // and would get the default troop.
                if (ct == ckType)
                    break;
                k++;
            }
            if (k < ckTypes.Length)
            {
                baseMen = tMenTable[k];
            }
            return baseMen;
        }

    }
}

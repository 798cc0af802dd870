/*
 * Turns a faction name and a prowess value into a champion troop id. The faction picks a
 * five-entry table and the prowess picks a tier within it. Any faction string not matched, null
 * included, falls back to the empire table.
 */
namespace CrusaderBlade.CBModule.CBTransfer
{
    class CKChampionToMB
    {
        /// <summary>
        /// Each table runs from the lowest tier to the highest, indexed 0 to 4 by prowess band.
        /// </summary>
        private static readonly string[] empire = new string[] { "imperial_vigla_recruit", "imperial_equite", "imperial_heavy_horseman", "imperial_cataphract", "imperial_elite_cataphract" };
        private static readonly string[] vlandia = new string[] { "vlandian_squire", "vlandian_gallant", "vlandian_knight", "vlandian_champion", "vlandian_banner_knight" };
        private static readonly string[] aserai = new string[] { "aserai_youth", "aserai_tribal_horseman", "aserai_faris", "aserai_veteran_faris", "aserai_vanguard_faris" };
        private static readonly string[] battania = new string[] { "battanian_clanwarrior", "battanian_highborn_warrior", "battanian_scout", "battanian_horseman", "battanian_fian_champion" };
        private static readonly string[] sturgia = new string[] { "sturgian_warrior", "sturgian_soldier", "sturgian_hardened_brigand", "druzhinnik", "druzhinnik_champion" };
        private static readonly string[] khuzait = new string[] { "khuzait_noble_son", "khuzait_qanqli", "khuzait_torguud", "khuzait_kheshig", "khuzait_khans_guard" };

        public static string GetBaseChampion(string faction, uint prowess)
        {
            string baseChampion;
            string[] tChampions;
            switch (faction)
            {
                case "vlandia":
                    tChampions = vlandia;
                    break;
                case "battania":
                    tChampions = battania;
                    break;
                case "sturgia":
                    tChampions = sturgia;
                    break;
                case "khuzait":
                    tChampions = khuzait;
                    break;
                case "aserai":
                    tChampions = aserai;
                    break;
                default:
                    tChampions = empire;
                    break;
            }
            // Bands use inclusive upper limits: 0–4 gives index 0, 5–8 index 1, 9–12 index 2,
            // 13–16 index 3, and 17 or more index 4. For example, "vlandia" with prowess 10 lands
            // in the third band and returns "vlandian_knight".
            if (prowess <= 4)
            {
                baseChampion = tChampions[0];
            }
            else if (prowess <= 8)
            {
                baseChampion = tChampions[1];
            }
            else if (prowess <= 12)
            {
                baseChampion = tChampions[2];
            }
            else if (prowess <= 16)
            {
                baseChampion = tChampions[3];
            }
            else
            {
                baseChampion = tChampions[4];
            }

            return baseChampion;
        }

    }
}

/*
 * Maps a faction name to its one basic levy troop id, and any unmatched name, null included, gets
 * the empire entry.
 */
namespace CrusaderBlade.CBModule.CBTransfer
{
    internal class CKLevyToMB
    {
        /// <summary>
        /// Each table holds a single entry, and only index 0 is ever read.
        /// </summary>
        private static readonly string[] empire = new string[] { "imperial_infantryman" };
        private static readonly string[] vlandia = new string[] { "vlandian_footman" };
        private static readonly string[] aserai = new string[] { "aserai_mameluke_soldier" };
        private static readonly string[] battania = new string[] { "battanian_clanwarrior" };
        private static readonly string[] sturgia = new string[] { "sturgian_warrior" };
        private static readonly string[] khuzait = new string[] { "khuzait_footman" };

        internal static string GetBaseLevy(string faction)
        {
            string[] tLeviesTable;
            switch (faction)
            {
                case "vlandia":
                    tLeviesTable = vlandia;
                    break;
                case "battania":
                    tLeviesTable = battania;
                    break;
                case "sturgia":
                    tLeviesTable = sturgia;
                    break;
                case "khuzait":
                    tLeviesTable = khuzait;
                    break;
                case "aserai":
                    tLeviesTable = aserai;
                    break;
                default:
                    tLeviesTable = empire;
                    break;
            }

            return tLeviesTable[0];
        }

    }
}

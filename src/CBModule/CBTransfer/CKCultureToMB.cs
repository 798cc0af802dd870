/*
 * Builds a list of cultures by scanning each .txt file in a culture folder resolved relative to
 * the game executable's directory. It tracks brace depth line by line. A "key =" line read at
 * depth 1 starts a culture, clothing keywords seen afterwards set its clothing id, and the closing
 * brace that leaves depth 2 adds it to the list. Depth, the pending culture, the running id and
 * the last clothing seen with no culture pending all carry over from one file to the next.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace CrusaderBlade.CBModule.CBTransfer
{
    class CKCultureToMB
    {
        internal List<CultureStruct> cultures;

        internal CKCultureToMB()
        {
            uint id = 0;
            // Relative path to cultures from game folder
            string cFolder = @"..\game\common\culture\cultures\";

            // Abosolute path to cultures
            string culturesDir = Path.Combine(Path.GetDirectoryName(Starter.ck3ExePath), cFolder);
            string line;
            // Brace depth before the current line; the name check reads it before this line's own
            // braces are counted.
            int disc = 0;
            bool isReady = false;
            // Clothing found while no culture is pending; used for a culture whose block ends
            // without one of its own.
            string lastClothe = "";
            CultureStruct culture = new CultureStruct();

            cultures = new List<CultureStruct>();

            // Query all cultures files
            DirectoryInfo dirinfo = new DirectoryInfo(culturesDir);

            // Only the top directory is searched, and files are handled in the order GetFiles
            // returns them.
            FileInfo[] fileInfos = dirinfo.GetFiles("*.txt");

            foreach (FileInfo fileInfo in fileInfos)
            {
                StreamReader sr = null;
                try
                {
                    sr = new StreamReader(fileInfo.FullName);      //file name with path
                }
                catch (Exception)
                {
                    sr?.Close();
                    // A file that cannot be opened ends the whole scan, so later files are skipped
                    // while cultures already found are kept.
                    break;
                }

                while ((line = sr.ReadLine()) != null)
                {
                    if (disc == 1)
                    {
                        // Look for culture name in buffer
                        if (!line.Contains("graphical_cultures") && !line.Contains("mercenary_names") && line.IndexOf("=") != -1)
                        {
                            int indx = line.IndexOf("=");
                            // The name is the text before the first '=', trimmed, so "  norse = {"
                            // gives "norse". Ids rise by one per name across all files.
                            culture = new CultureStruct { Id = id, Name = line.Remove(indx, line.Length - indx).Trim(), ClotheId = "" };
                            isReady = true;
                            id++;
                        }
                    }

                    // Look for clothe in buffer
                    string clothe = CheckCloth(line);
                    if (clothe != "")
                    {
                        // We found a Culture name in buffer
                        if (isReady)
                        {
                            // Set Culture clothe
                            culture.ClotheId = clothe;
                        }
                        else
                        {
                            // We didn't find a culture name
                            // Store Culture clothe in lastClothe
                            lastClothe = clothe;

                        }
                    }
                    // Contains counts at most one opening and one closing brace per line, however
                    // many the line holds.
                    if (line.Contains("{"))
                    {
                        // Opening curly bracket found, increment discriminator
                        disc++;
                    }
                    if (line.Contains("}"))
                    {
                        // Closing curly bracket found decrement, if disc reach 2 add culture to cultures
                        if (disc == 2 & isReady)
                        {
                            if (culture.ClotheId == "")
                            {
                                culture.ClotheId = lastClothe;
                            }
                            // Store culture found in cultures list
                            cultures.Add(culture);
                            isReady = false;
                        }
                        disc--;
                    }
                }
                sr.Close();
            }
        }
        internal struct CultureStruct
        {
            public string Name { get; set; }
            public uint Id { get; set; }
            public string ClotheId { get; set; }
        }

        /// <summary>
        /// Returns the first keyword, in this fixed order, that occurs anywhere in the line as a
        /// substring, or an empty string when none does.
        /// </summary>
        private string CheckCloth(string buffer)
        {
            string found = "";

            if (buffer.Contains("african_clothing"))
            {
                found = "african_clothing";
            }
            else if (buffer.Contains("mena_clothing"))
            {
                found = "mena_clothing";
            }
            else if (buffer.Contains("northern_clothing"))
            {
                found = "northern_clothing";
            }
            else if (buffer.Contains("western_clothing"))
            {
                found = "western_clothing";
            }
            else if (buffer.Contains("indian_clothing"))
            {
                found = "indian_clothing";
            }
            else if (buffer.Contains("byzantine_clothing"))
            {
                found = "byzantine_clothing";
            }
            else if (buffer.Contains("mongol_clothing"))
            {
                found = "mongol_clothing";
            }
            return found;
        }
    }
}

/*
 * Turns each entry of a ResultTable into a CBWarriorTableSt ready for spawning: a localized
 * display name, a troop template chosen from the side's culture or from the champion's own culture
 * and prowess, a new character object built from that template through reflection, and two
 * CountTable values. CkCount holds the source counts scaled to units of 1000, while MbCount holds
 * the number to spawn, which BattleTable.CalculateWarriorCount later fills in for levy and men.
 * Names are looked up in localization files found relative to Starter.ck3ExePath, in the language
 * selected by Starter.language.
 */
using CrusaderBlade.CBModule.CBTransfer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using TaleWorlds.Core;
using TaleWorlds.Localization;
using TaleWorlds.ObjectSystem;

namespace CrusaderBlade.CBModule.CBData
{
    class CBWarriorTable
    {
        /// <summary>
        /// Entries keep the order of the ResultTable list. BattleTable reads this list and replaces
        /// items in it by index.
        /// </summary>
        internal List<CBWarriorTableSt> list;
        
        /// <summary>
        /// culture is a culture StringId. It becomes Faction, which selects levy and men templates,
        /// while knights and commanders use their own ChampionTable culture instead.
        /// </summary>
        internal CBWarriorTable(ResultTable resultTable, string culture)
        {
            list = new List<CBWarriorTableSt>();
            foreach(var item in resultTable.list)
            {
                CBWarriorTableSt warrior = new CBWarriorTableSt
                {
                    Name = GetName(item),
                    Faction = culture,
                    ResultTable = item,
                };

                // Only RT.levy, RT.men, RT.knight and RT.commander get a TypeName; any other type
                // leaves it unset.
                switch (item.TypeArmy)
                {
                    case (uint)ResultTable.RT.levy:
                        warrior.TypeName = CKLevyToMB.GetBaseLevy(warrior.Faction);
                        break;
                    case (uint)ResultTable.RT.men:
                        warrior.TypeName = CKMenToMB.GetBaseMen(warrior.Faction, item.TypeName);
                        break;
                    case (uint)ResultTable.RT.knight:
                    case (uint)ResultTable.RT.commander:
                        warrior.TypeName = CKChampionToMB.GetBaseChampion(item.ChampionTable.Culture.StringId, item.ChampionTable.Prowess) ;
                        break;
                    default:
                        break;
                }
                BasicCharacterObject template;
                // If the object manager throws for this TypeName, a fixed template is used
                // instead.
                try
                {
                    template = Game.Current.ObjectManager.GetObject<BasicCharacterObject>(warrior.TypeName);
                }
                catch 
                {
                    template = Game.Current.ObjectManager.GetObject<BasicCharacterObject>("imperial_heavy_horseman");
                }

                // The shared counter gives each warrior a distinct StringId within one battle, for
                // example w1, w2, m3. The prefix is w for types ordered below RT.knight and m for
                // the rest.
                BattleTable.id++;
                if (item.TypeArmy < (uint)ResultTable.RT.knight)
                {
                    warrior.StringId = "w" + BattleTable.id.ToString();
                }
                else
                {
                    warrior.StringId = "m" + BattleTable.id.ToString();
                }

                // Levy and men get a fresh character initialized from the template and renamed to
                // warrior.Name. The reflection reaches non-public members of BasicCharacterObject
                // by name.
                switch (item.TypeArmy)
                {
                    case (uint)ResultTable.RT.levy:
                    case (uint)ResultTable.RT.men:
                        BasicCharacterObject character = new BasicCharacterObject();
                        character.GetType().GetMethod("InitializeHeroBasicCharacterOnAfterLoad", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(character, new object[1] { template });
                        character.GetType().GetField("_basicName", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(character, new TextObject(warrior.Name, null));
                        character.StringId = warrior.StringId;
                        warrior.CharacterObject = character;
                        break;
                    // For knights and commanders the template itself is marked as a hero and not a
                    // soldier, and its Tactics skill is set to 200, before a new character is
                    // built from it. That character's level is the champion's Prowess.
                    case (uint)ResultTable.RT.knight:
                    case (uint)ResultTable.RT.commander:
                        template.GetType().GetField("_isBasicHero", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(template, true);
                        template.GetType().GetField("<IsSoldier>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(template, false);

                        MBCharacterSkills characterSkills = (MBCharacterSkills)template.GetType().GetField("CharacterSkills", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(template);
                        SkillObject tacticsSkill = Game.Current.ObjectManager.GetObject<SkillObject>("Tactics");
                        characterSkills.Skills.SetPropertyValue(tacticsSkill, 200);
                        template.GetType().GetField("CharacterSkills", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(template, characterSkills);

                        BasicCharacterObject champion = new BasicCharacterObject();
                        champion.GetType().GetMethod("InitializeHeroBasicCharacterOnAfterLoad", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(champion, new object[1] { template });
                        champion.GetType().GetField("_basicName", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(champion, new TextObject(warrior.Name, null));
                        champion.StringId = warrior.StringId;

                        champion.Level = (int)warrior.ResultTable.ChampionTable.Prowess;

                        warrior.CharacterObject = champion; 
                        break;
                    default:
                        break;
                }

                // Source counts are summed over the entry's regiments. An entry with no regiment
                // tables is counted as 1000, which scales to one unit.
                int ckCount = 0;
                int ckSoftCasualties = 0;
                if(item.RegimentTables != null)
                {
                    foreach(RegimentTable.RegimentTableSt regiment in item.RegimentTables)
                    {
                        ckCount += regiment.CurrentCount;
                        ckSoftCasualties += regiment.SoftCasualties;
                    }
                }
                else
                {
                    ckCount += 1000;
                }

                //표준 유닛수는 1000명
                CountTable ckTypeCount = new CountTable
                {
                    InitialCount = (int)Math.Round((double)item.InitialCount / 1000),
                    CurrentCount = (int)Math.Round((double)ckCount / 1000),
                    SoftCasualties = (int)Math.Round((double)ckSoftCasualties / 1000),
                    Dead = (int)Math.Round((double)item.Dead / 1000),
                    Kills = (int)Math.Round((double)item.Kills / 1000),
                };
                // Example of the scaling: regiments with 1200 and 1800 current give 3000, so
                // CurrentCount is 3. Math.Round rounds halves to even, so 2500 gives 2.
                // InitialCount is kept at least 1.
                if(ckTypeCount.InitialCount == 0)
                {
                    ckTypeCount.InitialCount = 1;
                }
                warrior.CkCount = ckTypeCount;

                CountTable mbTypeCount = new CountTable
                {
                    InitialCount = 0,
                    CurrentCount = 0,
                    SoftCasualties = 0,
                    Dead = 0,
                    Kills = 0,
                };
                // Knights and commanders start with one spawn slot; levy and men start at 0 until
                // CalculateWarriorCount assigns them.
                if (item.TypeArmy == (uint)ResultTable.RT.knight || item.TypeArmy == (uint)ResultTable.RT.commander)
                {
                    mbTypeCount.InitialCount = 1;
                    mbTypeCount.CurrentCount = 1;
                }
                warrior.MbCount = mbTypeCount;
                

                list.Add(warrior);

            }
        }

        /// <summary>
        /// Struct kept in a List, so callers change an entry by copying it, editing it and
        /// assigning it back by index.
        /// </summary>
        internal struct CBWarriorTableSt
        {
            public string Name { get; set; }
            public string TypeName { get; set; }
            public BasicCharacterObject CharacterObject { get; set; }
            public string Faction { get; set; }
            public string StringId { get; set; }
            public CountTable CkCount { get; set; }
            public CountTable MbCount { get; set; }
            public ResultTable.ResultTableSt ResultTable { get; set; }
        }

        /// <summary>
        /// Picks a lookup key (levies for RT.levy, the result's Name for RT.men, the champion's
        /// name otherwise), replaces a few keys, then searches up to four localization files in
        /// order. It returns the text of the first matching line, or the key itself when no file
        /// matches.
        /// </summary>
        private string GetName(ResultTable.ResultTableSt resultTableSt)
        {
            string targetString;
            switch (resultTableSt.TypeArmy)
            {
                case (uint)ResultTable.RT.levy:
                    targetString = "levies";
                    break;
                case (uint)ResultTable.RT.men:
                    targetString = resultTableSt.Name;
                    break;
                default:
                    targetString = resultTableSt.ChampionTable.Name;
                    break;
            }
            // The search below uses the replaced key.
            switch (targetString)
            {
                case "pikemen":
                    targetString = "spearmen";
                    break;
                case "danish_huskarls":
                    targetString = "huscarl";
                    break;
                case "camel_riders":
                    targetString = "camel_rider";
                    break;

            }


            string[] filenames = GetCurrentLanguagePathes();
            bool isFinded = false;
            string currentPath = Path.GetDirectoryName(Starter.ck3ExePath);
            StreamReader reader = new StreamReader(Path.Combine(currentPath, filenames[0]));
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                // A match is any line containing a space, the key and a colon. Everything after
                // the first double quote, minus the line's last character, becomes the result; for
                // a line ending in "Spearmen" with its quotes, that yields Spearmen.
                if (line.Contains(" " + targetString + ":"))
                {
                    targetString = line.Remove(0, line.IndexOf("\"") + 1);
                    targetString = targetString.Remove((targetString.Length - 1),1);
                    isFinded = true;
                    break;
                }
            }
            reader.Close();

            if (!isFinded)
            {
                StreamReader reader2 = new StreamReader(Path.Combine(currentPath, filenames[1]));
                while ((line = reader2.ReadLine()) != null)
                {
                    if (line.Contains(" " + targetString + ":"))
                    {
                        // A match whose text contains a double quote followed by [ is not used;
                        // the search of this file stops and the next file is tried.
                        if (line.Contains("\"["))
                        {
                            break;
                        }
                        targetString = line.Remove(0, line.IndexOf("\"") + 1);
                        targetString = targetString.Remove((targetString.Length - 1), 1);
                        isFinded = true;
                        break;
                    }
                }
                reader2.Close();
            }
            if (!isFinded)
            {
                StreamReader reader3 = new StreamReader(Path.Combine(currentPath, filenames[2]));
                while ((line = reader3.ReadLine()) != null)
                {
                    if (line.Contains(" " + targetString + ":"))
                    {
                        targetString = line.Remove(0, line.IndexOf("\"") + 1);
                        targetString = targetString.Remove((targetString.Length - 1), 1);
                        isFinded = true;
                        break;
                    }
                }
                reader3.Close();
            }
            // The last file is searched with the game_concept_ prefix added to the key; if that
            // finds nothing, the key is returned unchanged.
            if(!isFinded)
            {
                StreamReader reader4 = new StreamReader(Path.Combine(currentPath, filenames[3]));
                while ((line = reader4.ReadLine()) != null)
                {
                    if (line.Contains(" game_concept_" + targetString + ":"))
                    {
                        targetString = line.Remove(0, line.IndexOf("\"") + 1);
                        targetString = targetString.Remove((targetString.Length - 1), 1);
                        break;
                    }
                }
                reader4.Close();
            }
            

            return targetString;
        }

        /// <summary>
        /// Returns four paths relative to the directory of Starter.ck3ExePath, in GetName's search
        /// order: character names, regiments, a second regiment file, game concepts. English paths
        /// are used for any language code other than fr, de, ko, ru, zh or es.
        /// </summary>
        private string[] GetCurrentLanguagePathes()
        {
            string[] names = new string[4];
            names[0] = @"..\game\localization\english\names\character_names_l_english.yml";
            names[1] = @"..\game\localization\english\regiment_l_english.yml";
            names[2] = @"..\game\localization\english\dlc\fp1\dlc_fp1_regiment_l_english.yml";
            names[3] = @"..\game\localization\english\game_concepts_l_english.yml";
            if (Starter.language == "fr")
            {
                names[0] = @"..\game\localization\french\names\character_names_l_french.yml";
                names[1] = @"..\game\localization\french\regiment_l_french.yml";
                names[2] = @"..\game\localization\french\dlc\fp1\dlc_fp1_regiment_l_french.yml";
                names[3] = @"..\game\localization\french\game_concepts_l_french.yml";
            }
            else if (Starter.language == "de")
            {
                names[0] = @"..\game\localization\german\names\character_names_l_german.yml";
                names[1] = @"..\game\localization\german\regiment_l_german.yml";
                names[2] = @"..\game\localization\german\dlc\fp1\dlc_fp1_regiment_l_german.yml";
                names[3] = @"..\game\localization\german\game_concepts_l_german.yml";
            }
            else if (Starter.language == "ko")
            {
                names[0] = @"..\game\localization\korean\names\character_names_l_korean.yml";
                names[1] = @"..\game\localization\korean\regiment_l_korean.yml";
                names[2] = @"..\game\localization\korean\dlc\fp1\dlc_fp1_regiment_l_korean.yml";
                names[3] = @"..\game\localization\korean\game_concepts_l_korean.yml";
            }
            else if (Starter.language == "ru")
            {
                names[0] = @"..\game\localization\russian\names\character_names_l_russian.yml";
                names[1] = @"..\game\localization\russian\regiment_l_russian.yml";
                names[2] = @"..\game\localization\russian\dlc\fp1\dlc_fp1_regiment_l_russian.yml";
                names[3] = @"..\game\localization\russian\game_concepts_l_russian.yml";
            }
            else if (Starter.language == "zh")
            {
                names[0] = @"..\game\localization\simp_chinese\names\character_names_l_simp_chinese.yml";
                names[1] = @"..\game\localization\simp_chinese\regiment_l_simp_chinese.yml";
                names[2] = @"..\game\localization\simp_chinese\dlc\fp1\dlc_fp1_regiment_l_simp_chinese.yml";
                names[3] = @"..\game\localization\simp_chinese\game_concepts_l_simp_chinese.yml";
            }
            else if (Starter.language == "es")
            {
                names[0] = @"..\game\localization\spanish\names\character_names_l_spanish.yml";
                names[1] = @"..\game\localization\spanish\regiment_l_spanish.yml";
                names[2] = @"..\game\localization\spanish\dlc\fp1\dlc_fp1_regiment_l_spanish.yml";
                names[3] = @"..\game\localization\spanish\game_concepts_l_spanish.yml";
            }
            return names;
        }
    }
}

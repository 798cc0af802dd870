/*
 * A debug window that reads battle data from the running strategy game and shows it in grids. The
 * constructor finds the game's process id, passes it to NativeMethods.HookManager and keeps both
 * results in CBManager statics, then parses the game's culture files into a culture grid. GetData
 * copies settings from the main window into Starter, builds a new CBData.BattleTable and fills a
 * summary grid plus attack and defend panels. SetData writes that same table back, so GetData must
 * run first. GetCulture and GetData both read the main window through a static field.
 */
using CrusaderBlade.CBModule;
using CBData = CrusaderBlade.CBModule.CBData;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Shapes;

namespace CrusaderBlade
{
    /// <summary>
    /// Логика взаимодействия для BattleTester.xaml
    /// </summary>
    public partial class BattleTester : Window
    {
        /// <summary>
        /// One row of the culture grid. The DataGrid makes a column for each public property, so
        /// these names and their order become the headers.
        /// </summary>
        private struct CultureStruct
        {
            public string Name { get; set; }
            public uint Id { get; set; }
            public string ClotheId { get; set; }
        }

        

        /// <summary>
        /// Row type for the MB Count grids, one entry per warrior with its name.
        /// </summary>
        private struct MbCountTable
        {
            public string Name { get; set; }
            public int InitialCount { get; set; }
            public int CurrentCount { get; set; }
            public int SoftCasualties { get; set; }
            public int Dead { get; set; }
            public int Kills { get; set; }
            public int AllRemain { get; set; }
        }

        /// <summary>
        /// One-row table of a warrior's CkCount. GetData fills AllRemain itself as current plus
        /// soft casualties plus dead.
        /// </summary>
        private struct CountTable
        {
            public int InitialCount { get; set; }
            public int CurrentCount { get; set; }
            public int SoftCasualties { get; set; }
            public int Dead { get; set; }
            public int Kills { get; set; }
            public int AllRemain { get; set; }
        }
        /// <summary>
        /// Name/value pair for the summary grid. Values are stored as text so ids, counts and the
        /// phase can share one column.
        /// </summary>
        private struct BT
        {
            public string Param { get; set; }
            public string Value { get; set; }
        }
        /// <summary>
        /// Row of a warrior's ResultTable, shown under that warrior's heading in the attack panel.
        /// </summary>
        private struct WT
        {
            public uint Id { get; set; }
            public uint TypeId { get; set; }
            public string Name    { get; set; }
            public string TypeName { get; set; }
            public uint TypeArmy { get; set; }
            public int InitialCount { get; set; }
            public int Kills { get; set; }
            public int Dead { get; set; }
            public int Summ { get; set; }
        }


        /// <summary>
        /// Static so that GetCulture and GetData can read the main window's path box, language list
        /// and slider. Each new tester replaces it.
        /// </summary>
        internal static MainWindow mainWindowStatic;

        public BattleTester(MainWindow mainWindow)
        {
            InitializeComponent();
            mainWindowStatic = mainWindow;

            // The process id is looked up by executable name before the hook call, and both
            // results go into CBManager's static fields.
            CBManager.ckProcID = CBManager.GetProcessId("ck3.exe");
            CBManager.valueTable = NativeMethods.HookManager(CBManager.ckProcID);

            try
            {
                GetCulture();
            }
            catch (Exception)
            {
                // Without the strategy game's culture folder the tester opens with no culture grid.
            }
        }

        /// <summary>
        /// Reads every *.txt file in the game's culture folder line by line, tracking brace depth
        /// in step, and adds a grid of the cultures it finds to the cultureData panel. Ids are
        /// numbered from 0 across all files in reading order.
        /// </summary>
        void GetCulture()
        {


            //update data
            IAddChild itemControl = this.FindName("cultureData") as StackPanel;

            List<CultureStruct> table = new List<CultureStruct>();


            // The folder is resolved from the directory of the executable named in the main
            // window's path box, one level up and then into game\common\culture\cultures.
            Starter.ck3ExePath = mainWindowStatic.ck3TextBox.Text.Trim();
            uint id = 0;
            string culturePath = "..\\game\\common\\culture\\cultures\\";
            string path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Starter.ck3ExePath), culturePath);
            string buffer;
            // Depth is counted per line, not per brace. A line holding { raises it by one and a
            // line holding } lowers it by one, however many braces the line has.
            int step = 0;
            bool isCulture = false;
            // Clothing seen outside a culture record. It is not cleared between lines or files,
            // and it is given to later records that find no clothing of their own.
            string clotheIdOriginal = "";
            CultureStruct struc = new CultureStruct();
            var directory = new DirectoryInfo(path);
            // If the folder does not exist, GetFiles throws, as the lines above do for an empty
            // path, and the constructor leaves the culture grid out.
            foreach (var file in directory.GetFiles("*.txt"))
            {
                StreamReader sr = null;
                try
                {
                    // If a file cannot be opened, the loop stops and the remaining files are
                    // skipped, but the cultures read so far are still shown.
                    sr = new StreamReader(file.FullName);
                }
                catch (Exception)
                {
                    sr?.Close();
                    break;
                }

                while ((buffer = sr.ReadLine()) != null)
                {
                    // A record starts at depth 1 on any line with = except the two listed keys.
                    // Its name is the trimmed text before the first =, so "french = {" gives
                    // "french". A new start while a record is open replaces that record without
                    // adding it.
                    if (step == 1 && !buffer.Contains("graphical_cultures") && !buffer.Contains("mercenary_names") && buffer.IndexOf("=") != -1)
                    {
                        int pos = buffer.IndexOf("=");
                        struc = new CultureStruct
                        {
                            Id = id,
                            Name = buffer.Remove(pos, buffer.Length - pos).Trim(),
                            ClotheId = "",
                        };
                        isCulture = true;
                        id++;
                    }

                    // Clothing on a line inside an open record becomes that record's clothing. A
                    // later match in the same record overwrites an earlier one.
                    var clothe = CheckCloth(buffer);
                    if (clothe != "")
                    {
                        if (isCulture)
                        {
                            struc.ClotheId = clothe;
                        }
                        else { clotheIdOriginal = clothe; }
                    }


                    // The { check runs before the } check, so a one-line block such as "foo = { a
                    // }" at depth 1 rises to 2 and is closed and added on that same line.
                    if (buffer.Contains("{")) step++;

                    if (buffer.Contains("}"))
                    {

                        // Depth 2 here is the closing line of a record opened at depth 1. Inner
                        // one-line blocks close at depth 3 and do not end the record.
                        if (step == 2 & isCulture)
                        {
                            // Example: a record with no clothing line, after an earlier top-level
                            // western_clothing match, receives western_clothing.
                            if (struc.ClotheId == "")
                            {
                                struc.ClotheId = clotheIdOriginal;
                            }
                            table.Add(struc);
                            isCulture = false;
                        }
                        step--;
                    }
                }
                sr.Close();
            }

            var dataGrid = new DataGrid
            {
                ItemsSource = table
            };

            itemControl.AddChild(dataGrid);
        }

        /// <summary>
        /// Returns the first of seven clothing names found in the line, or an empty string.
        /// Matching is by substring, so "western_clothing_gfx" yields "western_clothing". A line
        /// naming two styles yields whichever is tested first.
        /// </summary>
        private string CheckCloth(string buffer)
        {
            string clotheId = "";
            if (buffer.Contains("african_clothing"))
            {
                clotheId = "african_clothing";
            }
            else if (buffer.Contains("mena_clothing"))
            {
                clotheId = "mena_clothing";
            }
            else if (buffer.Contains("northern_clothing"))
            {
                clotheId = "northern_clothing";
            }
            else if (buffer.Contains("western_clothing"))
            {
                clotheId = "western_clothing";
            }
            else if (buffer.Contains("indian_clothing"))
            {
                clotheId = "indian_clothing";
            }
            else if (buffer.Contains("byzantine_clothing"))
            {
                clotheId = "byzantine_clothing";
            }
            else if (buffer.Contains("mongol_clothing"))
            {
                clotheId = "mongol_clothing";
            }

            return clotheId;
        }

        /// <summary>
        /// Reads a fresh battle snapshot and rebuilds all three displays. The main window's values
        /// go into Starter's static fields before the BattleTable is built.
        /// </summary>
        private void GetData(object sender, RoutedEventArgs e)
        {
            Starter.ck3ExePath = mainWindowStatic.ck3TextBox.Text.Trim();





            // The language is the Name of the selected TextBlock, or an empty string when nothing
            // is selected.
            var oLanguageText = (TextBlock)mainWindowStatic.languageBox.SelectedItem;
            string oLanguage = "";
            if (null != oLanguageText)
            {
                oLanguage = oLanguageText.Name;
            }
            Starter.language = oLanguage;

            // The slider value is truncated to an int, so 150.7 becomes 150.
            Starter.maxBattleSize = (int)mainWindowStatic.maxBattleSizeSlider.Value;






            // Kept in a field so that SetData writes back exactly this snapshot.
            bTD = new CBData.BattleTable();


            // Nineteen rows in a fixed order: attack ids and counts, defend ids and counts, then
            // phase, phase day and winning side.
            var BTData = new BT { Param = "AttackKingId", Value = bTD.battleTableData.AttackKingId.ToString() };
            var BTData1 = new BT { Param = "AttackGeneralId", Value = bTD.battleTableData.AttackGeneralId.ToString() };
            var BTData2 = new BT { Param = "AttackAll", Value = bTD.battleTableData.AttackWarriorAllCurrentCount.ToString() };
            var BTData3 = new BT { Param = "AttackLevy", Value = bTD.battleTableData.AttackWarriorLevyCurrentCount.ToString() };
            var BTData4 = new BT { Param = "CurrentAttackAll", Value = bTD.battleTableData.CurrentAttackAll.ToString() };
            var BTData5 = new BT { Param = "CurrentAttackLevy", Value = bTD.battleTableData.CurrentAttackLevy.ToString() };
            var BTData6 = new BT { Param = "StartAttackAll", Value = bTD.battleTableData.StartAttackAll.ToString() };
            var BTData7 = new BT { Param = "StartAttackLevy", Value = bTD.battleTableData.StartAttackLevy.ToString() };

            var BTData8 = new BT { Param = "DefendKingId", Value = bTD.battleTableData.DefendKingId.ToString() };
            var BTData9 = new BT { Param = "DefendGeneralId", Value = bTD.battleTableData.DefendGeneralId.ToString() };
            var BTData10 = new BT { Param = "DefendAll", Value = bTD.battleTableData.DefendWarriorAllCurrentCount.ToString() };
            var BTData11 = new BT { Param = "DefendLevy", Value = bTD.battleTableData.DefendWarriorLevyCurrentCount.ToString() };
            var BTData12 = new BT { Param = "CurrentDefendAll", Value = bTD.battleTableData.CurrentDefendAll.ToString() };
            var BTData13 = new BT { Param = "CurrentDefendLevy", Value = bTD.battleTableData.CurrentDefendLevy.ToString() };
            var BTData14 = new BT { Param = "StartDefendAll", Value = bTD.battleTableData.StartDefendAll.ToString() };
            var BTData15 = new BT { Param = "StartDefendLevy", Value = bTD.battleTableData.StartDefendLevy.ToString() };

            var BTData16 = new BT { Param = "Phase", Value = bTD.battleTableData.Phase.ToString() };
            var BTData17 = new BT { Param = "PhaseDay", Value = bTD.battleTableData.PhaseDay.ToString() };
            var BTData18 = new BT { Param = "WinnningSide", Value = bTD.battleTableData.WinnningSide.ToString() };



            List<BT> table = new List<BT>
            {
                BTData, BTData1, BTData2, BTData3, BTData4, BTData5, BTData6, BTData7,
                BTData8, BTData9, BTData10, BTData11, BTData12, BTData13, BTData14, BTData15,
                BTData16, BTData17, BTData18
            };

            // The summary grid is replaced on each click, and the attack and defend panels are
            // emptied before they are filled again.
            battleTable.ItemsSource = table;


            IAddChild attackData = this.FindName("attackData") as StackPanel;
            ((StackPanel)attackData).Children.Clear();

            WT WTStruct;
            List<WT> WTTable;
            CountTable CTStruct;
            string message;
            List<CountTable> CTTable;
            DataGrid dataGrid1;
            DataGrid dataGrid2;
            TextBlock textBlock;

            // Each attack warrior gets a numbered heading, a grid of its ResultTable, a CK Count
            // line and a grid of its CkCount.
            for (int i = 0; i < bTD.battleTableData.AttackWarriors.list.Count; i++)
            {

                textBlock = new TextBlock();
                // The heading number is 1-based for display, while i indexes the list from 0.
                textBlock.Text = $"{i+1} - {bTD.battleTableData.AttackWarriors.list[i].Name} !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!";
                attackData.AddChild(textBlock);

                WTStruct = new WT 
                { 
                    Id = bTD.battleTableData.AttackWarriors.list[i].ResultTable.Id,
                    TypeId = bTD.battleTableData.AttackWarriors.list[i].ResultTable.TypeId,
                    Name = bTD.battleTableData.AttackWarriors.list[i].Name,
                    TypeName = bTD.battleTableData.AttackWarriors.list[i].TypeName,
                    TypeArmy = bTD.battleTableData.AttackWarriors.list[i].ResultTable.TypeArmy,
                    InitialCount = bTD.battleTableData.AttackWarriors.list[i].ResultTable.InitialCount,
                    Kills = bTD.battleTableData.AttackWarriors.list[i].ResultTable.Kills,
                    Dead = bTD.battleTableData.AttackWarriors.list[i].ResultTable.Dead
                };
                WTTable = new List<WT>
                {
                    WTStruct
                };

                CTStruct = new CountTable
                {
                    InitialCount = bTD.battleTableData.AttackWarriors.list[i].CkCount.InitialCount,
                    CurrentCount = bTD.battleTableData.AttackWarriors.list[i].CkCount.CurrentCount,
                    SoftCasualties = bTD.battleTableData.AttackWarriors.list[i].CkCount.SoftCasualties,
                    Dead = bTD.battleTableData.AttackWarriors.list[i].CkCount.Dead,
                    Kills = bTD.battleTableData.AttackWarriors.list[i].CkCount.Kills
                };

                // Example: initial 100, current 70, soft 20 and dead 10 give 100, so the line gets
                // plus signs. With dead 5 the sum is 95, and minus signs mark the mismatch.
                CTStruct.AllRemain = CTStruct.CurrentCount + CTStruct.SoftCasualties + CTStruct.Dead;

                if (CTStruct.AllRemain == CTStruct.InitialCount)
                    message = "++++++++++++++++++++++++++";
                else
                    message = "--------------------------";

                CTTable = new List<CountTable>
                {
                    CTStruct
                };

                dataGrid1 = new DataGrid
                {
                    ItemsSource = WTTable,
                };

                dataGrid2 = new DataGrid
                {
                    ItemsSource = CTTable,
                };

                attackData.AddChild(dataGrid1);
                textBlock = new TextBlock
                {
                    Text = "CK Count   "+message,
                };
                attackData.AddChild(textBlock);
                attackData.AddChild(dataGrid2);
            }

            // After the per-warrior blocks, one grid lists every attack warrior's MbCount under
            // the sum of their initial counts. For example, 40 and 60 give "MB Count = 100".
            var MBTable = new List<MbCountTable>();
            var MBTableCount = 0;
            MbCountTable MBStruct;
            foreach (var item in bTD.battleTableData.AttackWarriors.list)
            {
                MBStruct = new MbCountTable
                {
                    Name = item.Name,
                    InitialCount = item.MbCount.InitialCount,
                    CurrentCount = item.MbCount.CurrentCount,
                    SoftCasualties = item.MbCount.SoftCasualties,
                    Dead = item.MbCount.Dead,
                    Kills = item.MbCount.Kills
                };
                MBTableCount += MBStruct.InitialCount;
                MBTable.Add(MBStruct);
            }

            textBlock = new TextBlock
            {
                Text = "MB Count = " + MBTableCount.ToString(),
            };
            attackData.AddChild(textBlock);
            dataGrid2 = new DataGrid
            {
                ItemsSource = MBTable,
            };

            attackData.AddChild(dataGrid2);





            // The defend panel gets only the MB table, with no per-warrior CK blocks.
            IAddChild defendData = this.FindName("defendData") as StackPanel;
            ((StackPanel)defendData).Children.Clear();

            var MBTable2 = new List<MbCountTable>();
            // Reset so the defend total does not include the attack sum.
            MBTableCount = 0;
            MbCountTable MBStruct2;
            foreach (var item in bTD.battleTableData.DefendWarriors.list)
            {
                MBStruct2 = new MbCountTable
                {
                    Name = item.Name,
                    InitialCount = item.MbCount.InitialCount,
                    CurrentCount = item.MbCount.CurrentCount,
                    SoftCasualties = item.MbCount.SoftCasualties,
                    Dead = item.MbCount.Dead,
                    Kills = item.MbCount.Kills
                };
                MBTableCount += MBStruct2.InitialCount;
                MBTable2.Add(MBStruct2);
            }

            textBlock = new TextBlock
            {
                Text = "MB Count = " + MBTableCount.ToString(),
            };
            defendData.AddChild(textBlock);
            dataGrid2 = new DataGrid
            {
                ItemsSource = MBTable2,
            };

            

            defendData.AddChild(dataGrid2);
        }

        /// <summary>
        /// The battle that GetData read last, written back by SetData.
        /// </summary>
        private CBData.BattleTable bTD;

        /// <summary>
        /// Writes back the table from the last GetData. Before any GetData the field is null, and
        /// the call throws a NullReferenceException.
        /// </summary>
        private void SetData(object sender, RoutedEventArgs e)
        {
            bTD.WriteBattleData();
        }

        
    }
}

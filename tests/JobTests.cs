/*
 * Exercises the main form and XMLReplaceClass through xUnit facts: dropping a file onto the text
 * box, saving extracted dates as CSV through the modal save dialog, filling missing dates,
 * cancelling a save, exiting, and listing route numbers. Helpers create temp files, find controls
 * by name, raise protected drag handlers through reflection, and drive the save dialog with a
 * Windows Forms timer, because the dialog blocks the calling thread. Tests build their inputs by
 * string replacements on the shared Block fixture.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

// Mono's Windows Forms crashes when forms are used from tests running side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SEMIS_PDP.Tests
{
    public class JobTests
    {
        /// <summary>
        /// Expected first CSV line; it matches the header row GetDate returns, where every cell but
        /// the last keeps its trailing comma.
        /// </summary>
        const string Header = "登録路線番号,初期工事完了日,最新工事完了日\n";

        /// <summary>
        /// One feature with route number 10001, initial completion 19850401 and latest completion
        /// 20100315, using CRLF line endings; tests derive variants from it with Replace.
        /// </summary>
        const string Block =
            "<Feature name=\"路線\"><Obj designedBy=\"TGS\">\r\n" +
            "  <Attr name=\"登録路線番号\" type=\"STR\">10001</Attr>\r\n" +
            "  <Group name=\"初期工事\">\r\n" +
            "    <Attr name=\"完了年月日\" type=\"INN\">19850401</Attr>\r\n" +
            "  </Group>\r\n" +
            "  <Group name=\"最新工事\">\r\n" +
            "    <Attr name=\"完了年月日\" type=\"INN\">20100315</Attr>\r\n" +
            "  </Group>\r\n" +
            "  <Group name=\"図形情報\"></Group>\r\n" +
            "</Obj></Feature>\r\n";

        static string TempPath(string name)
        {
            // A fresh random directory per call keeps the chosen leaf name, such as 路線.saf, from
            // colliding between tests.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name);
        }

        static IEnumerable<Control> All(Control parent)
        {
            // Each child is followed by its own descendants, so controls nested inside the
            // dialog's containers are found too.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        static T Find<T>(Form form, string name) where T : Control
        {
            // Searches nested controls as well; if nothing matches, indexing the empty result
            // throws and fails the test.
            return (T)form.Controls.Find(name, true)[0];
        }

        // Raises a protected OnXxx of the control, as Windows Forms does when a drag reaches it.
        static DragEventArgs Drag(Control target, string handler, IDataObject data)
        {
            // The initial Effect is None, so a handler that leaves it unchanged reads as a
            // refusal.
            var args = new DragEventArgs(data, 0, 0, 0, DragDropEffects.All, DragDropEffects.None);
            // OnDragEnter and OnDragDrop are protected on Control, so reflection is used to fire
            // the form's subscribed handlers.
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, new object[] { args });
            return args;
        }

        // Waits for the modal save dialog, types a path (if any) into its file name box and clicks a button.
        static Timer DriveSaveDialog(string path, string button)
        {
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // Ticks are handled by the message loop the modal dialog runs, so this polls until
                // a dialog with that title is open.
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "CSVファイルを保存");
                if (dialog == null)
                {
                    return;
                }
                // Stopped before acting so a later tick cannot touch the dialog again.
                timer.Stop();
                // Finds the name box by its default file name; with a null path that default stays
                // and is what gets saved or cancelled.
                ComboBox fileName = All(dialog).OfType<ComboBox>().First(c => c.Text == "工事年月日.csv");
                if (path != null)
                {
                    fileName.Text = path;
                }
                All(dialog).OfType<Button>().First(b => b.Text == button).PerformClick();
            };
            timer.Start();
            // Returned so the caller's using block disposes it even if the dialog never appears.
            return timer;
        }

        [Fact]
        public void DropAcceptsFilesOnlyAndReadsTheFirstAsShiftJis()
        {
            string saf = TempPath("路線.saf");
            File.WriteAllText(saf, Block, Encoding.GetEncoding("Shift_JIS"));
            using (var form = new FormSEMISPDP())
            {
                TextBox box = Find<TextBox>(form, "SaftextBox");
                // The second path does not exist; the drop is expected to read only the first.
                var files = new DataObject(DataFormats.FileDrop, new[] { saf, "/nonexistent.saf" });

                Assert.Equal(DragDropEffects.All, Drag(box, "OnDragEnter", files).Effect);
                // Plain text data is not a file drop and must be refused.
                Assert.Equal(DragDropEffects.None, Drag(box, "OnDragEnter", new DataObject(DataFormats.Text, "10001")).Effect);
                Drag(box, "OnDragDrop", files);
                Assert.Equal(Block, box.Text);
            }
        }

        [Fact]
        public void CsvButtonSavesTheBoxAsUtf8Csv()
        {
            string csv = TempPath("out.csv");
            using (var form = new FormSEMISPDP())
            {
                form.Show();
                Find<TextBox>(form, "SaftextBox").Text = Block;
                using (DriveSaveDialog(csv, "Save"))
                {
                    Find<Button>(form, "CSVbutton").PerformClick();
                }
            }

            byte[] bytes = File.ReadAllBytes(csv);
            // A UTF-8 byte order mark must open the file.
            Assert.Equal(new byte[] { 0xEF, 0xBB, 0xBF }, bytes.Take(3));
            // The trailing Environment.NewLine shows that a line break is written after the
            // returned text.
            Assert.Equal(Header + "10001,19850401,20100315\n" + Environment.NewLine, File.ReadAllText(csv, Encoding.UTF8));
        }

        [Fact]
        public void MissingBlocksAndDatesBecomeNashi()
        {
            string onlyFirst = Block.Replace("10001", "20001").Replace("最新工事", "その他");
            string noDates = Block.Replace("10001", "20002").Replace("初期工事", "その他").Replace("最新工事", "その他");
            // The route number is not the first Attr after designedBy="TGS">, so its block is never matched.
            string unmatched = Block.Replace("10001", "20003").Replace("designedBy=\"TGS\">", "designedBy=\"TGS\"><Attr name=\"名称\" type=\"STR\">x</Attr>");
            // A block without a route number still counts as a block, so there are more blocks than numbers.
            string noNumber = Block.Replace("<Attr name=\"登録路線番号\" type=\"STR\">10001</Attr>", "");
            // Four blocks are joined, yet the expected result holds only the header and three data
            // rows; missing dates appear as 無し.
            var xRC = new XMLReplaceClass { saftxt = noNumber + noDates + unmatched + onlyFirst };

            string[,] rows = xRC.GetDate();

            Assert.Equal(new[,]
            {
                { "登録路線番号,", "初期工事完了日,", "最新工事完了日\n" },
                { "20002,", "無し,", "無し\n" },
                { "20003,", "無し,", "無し\n" },
                { "20001,", "19850401,", "無し\n" },
            }, rows);
        }

        [Fact]
        public void CancelledSaveReturnsTheTextAndWritesNothing()
        {
            var xRC = new XMLReplaceClass { saftxt = Block };
            // GetDate runs first so DateToCsvFile has rows to format.
            xRC.GetDate();

            string text;
            using (DriveSaveDialog(null, "Cancel"))
            {
                text = xRC.DateToCsvFile();
            }

            Assert.Equal(Header + "10001,19850401,20100315\n", text);
            // The default name is relative, so a save would have landed in the current directory.
            Assert.False(File.Exists("工事年月日.csv"));
        }

        [Fact]
        public void CancelButtonEndsTheProgram()
        {
            var form = new FormSEMISPDP();
            // Clicking in Shown means the message loop is already running, so Application.Run
            // returns once the form closes.
            form.Shown += (s, e) => Find<Button>(form, "exitbutton").PerformClick();

            Application.Run(form);

            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void GetPIPEnumListsRouteNumbersFromSlotOne()
        {
            var xRC = new XMLReplaceClass { saftxt = Block + Block.Replace("10001", "10002") };

            // Slot zero stays null and each number keeps a trailing comma, one entry per block.
            Assert.Equal(new[] { null, "10001,", "10002," }, xRC.GetPIPEnum());
        }
    }
}

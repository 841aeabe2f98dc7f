/*
 * Starts the form and turns the .saf text into a three-column CSV using regular expressions.
 * GetDate collects every 登録路線番号 value, then scans each span from name="路線"> to the next 図形情報 for
 * its number and the values after name="初期工事"> and name="最新工事">. It joins spans to numbers by
 * string equality, writing 無し where nothing matches. DateToCsvFile concatenates the rows and saves
 * them where the user picks, reading gyoulength and DateCSVarray left by GetDate, so GetDate must
 * run first.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace SEMIS_PDP
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormSEMISPDP());
        }
    }

    /// <summary>
    /// Working values, including the loop counters i and j and gyoulength, are public fields shared
    /// by the methods, so each call overwrites what an earlier one left.
    /// </summary>
    class XMLReplaceClass
    {
        public string saftxt = null;
        public string testmessage = null;
        public string pipenum = null;
        public string[] pipenumber = null;
        public string firstdate = null;
        public string lastdate = null;
        public string arrayretsu = null;
        /// <summary>
        /// Appending to null yields just the appended text, so the first row needs no special case;
        /// the text accumulates across calls on one instance.
        /// </summary>
        public string arraytotext = null;
        public string[,] CSVarray;
        public string[,] DateCSVarray;
        public string[,] Numandfirstdate;
        public string[,] Numandlastdate;
        public int gyoulength;
        public int gyoucount;
        public int retsulength;
        public int retsucount;
        public int i;
        public int j;
        /// <summary>
        /// Slot 0 stays null and slots 1..n hold each number with a trailing comma and spaces
        /// removed; two matches give {null, "12,", "34,"}.
        /// </summary>
        public string[] GetPIPEnum()
        {
            MatchCollection matchs = Regex.Matches(this.saftxt, "<Attr name=\"登録路線番号\" type=\"STR\">[0-9]*</Attr>", RegexOptions.Singleline);
            
            gyoulength = matchs.Count + 1;
            pipenumber = new string[gyoulength];
            gyoucount = 0;

            foreach (Match match in matchs)
            {
                pipenum = match.Value;
                pipenum = Regex.Replace(pipenum, "<Attr name=\"登録路線番号\" type=\"STR\">", "");
                pipenum = Regex.Replace(pipenum, "</Attr>", "");
                pipenum = pipenum + ",";
                pipenum = Regex.Replace(pipenum, " ", "");
                pipenum = Regex.Replace(pipenum, "　", "");
                gyoucount = gyoucount + 1;
                pipenumber[gyoucount] = pipenum;
            }

            return pipenumber;
        }

        public string[,] GetDate()
        {
            // [0-9]* admits only digits between the tags, so any other value gets no row.
            MatchCollection matchsnum = Regex.Matches(this.saftxt, "<Attr name=\"登録路線番号\" type=\"STR\">[0-9]*</Attr>", RegexOptions.Singleline);
            // Lazy .*? with Singleline crosses newlines but stops at the first 図形情報, giving one
            // match per block; the identical second pattern feeds the last-date pass.
            MatchCollection matchsfirstdate = Regex.Matches(this.saftxt, "name=\"路線\">.*?(図形情報{1})", RegexOptions.Singleline);
            MatchCollection matcheslastdate = Regex.Matches(this.saftxt, "name=\"路線\">.*?(図形情報{1})", RegexOptions.Singleline);

            gyoulength = matchsnum.Count +1 ;
            retsulength = 3;
            DateCSVarray = new string[gyoulength, retsulength];
            // Sized to hold both the numbers and the blocks, so j can walk every block row; rows
            // past the block count stay null and never compare equal.
            Numandfirstdate = new string[Math.Max(gyoulength, matchsfirstdate.Count + 1), 2];
            Numandlastdate = new string[Math.Max(gyoulength, matcheslastdate.Count + 1), 2];
            DateCSVarray[0, 0] = "登録路線番号,";
            DateCSVarray[0, 1] = "初期工事完了日,";
            // Rows are later joined by plain concatenation, so columns 0 and 1 always end with a
            // comma and column 2 with \n.
            DateCSVarray[0, 2] = "最新工事完了日\n";

            gyoucount = 0;

            foreach (Match matchnum in matchsnum)
            {
                pipenum = matchnum.Value;
                pipenum = Regex.Replace(pipenum, "<Attr name=\"登録路線番号\" type=\"STR\">", "");
                pipenum = Regex.Replace(pipenum, "</Attr>", "");
                pipenum = pipenum + ",";
                pipenum = Regex.Replace(pipenum, " ", "");
                pipenum = Regex.Replace(pipenum, "　", "");
                // Incrementing first leaves row 0 for the header; 123 becomes "123," in row 1.
                gyoucount = gyoucount + 1;
                DateCSVarray[gyoucount, 0] = pipenum;
            }

            gyoucount = 0;
                        
            foreach (Match matchfirstdate in matchsfirstdate)
            {
                pipenum = matchfirstdate.Value;
                // Newlines go first because the later Replace calls lack Singleline, so . would
                // not cross them.
                pipenum = Regex.Replace(pipenum, "\n", "");
                pipenum = Regex.Replace(pipenum, "\r", "");
                pipenum = Regex.Replace(pipenum, "\n\r", "");
                // For name="路線">…designedBy="TGS"><Attr name="登録路線番号" type="STR">123</Attr>…図形情報
                // these steps leave "123", then "123,", matching column 0; any other layout gives
                // a key that matches nothing.
                pipenum = Regex.Replace(pipenum, "name=\"路線\">.*?(designedBy=\"TGS\">{1})", "");
                pipenum = Regex.Replace(pipenum, "<Attr name=\"登録路線番号\" type=\"STR\">", "");
                pipenum = Regex.Replace(pipenum, "</Attr>.*?(図形情報{1})", "");
                pipenum = pipenum + ",";
                pipenum = Regex.Replace(pipenum, " ", "");
                pipenum = Regex.Replace(pipenum, "　", "");
                gyoucount = gyoucount + 1;
                Numandfirstdate[gyoucount, 0] = pipenum;
                firstdate = matchfirstdate.Value;

                // The kept value is the text after name="初期工事"> up to the next </Attr>, minus the
                // 完了年月日 opening tag.
                if (firstdate.Contains("初期工事"))
                {
                    firstdate = Regex.Replace(firstdate, "\n", "");
                    firstdate = Regex.Replace(firstdate, "\r", "");
                    firstdate = Regex.Replace(firstdate, "\n\r", "");
                    firstdate = Regex.Replace(firstdate, "name=\"路線\">.*?(name=\"初期工事\">{1})", "");
                    firstdate = Regex.Replace(firstdate, "<Attr name=\"完了年月日\" type=\"INN\">", "");
                    firstdate = Regex.Replace(firstdate, "</Attr>.*?(図形情報{1})", "");
                    firstdate = firstdate + ",";
                    firstdate = Regex.Replace(firstdate, " ", "");
                    firstdate = Regex.Replace(firstdate, "　", "");
                    Numandfirstdate[gyoucount, 1] = firstdate;                                                              
                }
                else
                {
                    Numandfirstdate[gyoucount, 1] = "無し,";
                }
            }

            gyoucount = 0;

            foreach (Match matchlastdate in matcheslastdate)
            {
                pipenum = matchlastdate.Value;
                pipenum = Regex.Replace(pipenum, "\n", "");
                pipenum = Regex.Replace(pipenum, "\r", "");
                pipenum = Regex.Replace(pipenum, "\n\r", "");
                pipenum = Regex.Replace(pipenum, "name=\"路線\">.*?(designedBy=\"TGS\">{1})", "");
                pipenum = Regex.Replace(pipenum, "<Attr name=\"登録路線番号\" type=\"STR\">", "");
                pipenum = Regex.Replace(pipenum, "</Attr>.*?(図形情報{1})", "");
                pipenum = pipenum + ",";
                pipenum = Regex.Replace(pipenum, " ", "");
                pipenum = Regex.Replace(pipenum, "　", "");
                gyoucount = gyoucount + 1;
                Numandlastdate[gyoucount, 0] = pipenum;
                lastdate = matchlastdate.Value;

                if (lastdate.Contains("最新工事"))
                {
                    lastdate = Regex.Replace(lastdate, "\n", "");
                    lastdate = Regex.Replace(lastdate, "\r", "");
                    lastdate = Regex.Replace(lastdate, "\n\r", "");
                    lastdate = Regex.Replace(lastdate, "name=\"路線\">.*?(name=\"最新工事\">{1})", "");
                    lastdate = Regex.Replace(lastdate, "<Attr name=\"完了年月日\" type=\"INN\">", "");
                    lastdate = Regex.Replace(lastdate, "</Attr>.*?(図形情報{1})", "");
                    // The last column ends with \n; the space stripping after it leaves the
                    // newline.
                    lastdate = lastdate + "\n";
                    lastdate = Regex.Replace(lastdate, " ", "");
                    lastdate = Regex.Replace(lastdate, "　", "");
                    Numandlastdate[gyoucount, 1] = lastdate;
                }
                else
                {
                    Numandlastdate[gyoucount, 1] = "無し\n";
                }
            }

            // Each miss writes 無し and a hit overwrites it and breaks, so the first equal block
            // wins and unmatched numbers keep 無し.
            for (i = 1; i < gyoulength; i++)
            {
                for (j = 1; j < Numandfirstdate.GetLength(0); j++)
                {
                    if (DateCSVarray[i, 0] == Numandfirstdate[j, 0])
                    {
                        DateCSVarray[i, 1] = Numandfirstdate[j, 1];
                        break;
                    }
                    else
                    {
                        DateCSVarray[i, 1] = "無し,";
                    }
                }
            }

            for (i = 1; i < gyoulength; i++)
            {
                for (j = 1; j < Numandlastdate.GetLength(0); j++)
                {
                    if (DateCSVarray[i, 0] == Numandlastdate[j, 0])
                    {
                        DateCSVarray[i, 2] = Numandlastdate[j, 1];
                        break;
                    }
                    else
                    {
                        DateCSVarray[i, 2] = "無し\n";
                    }
                }
            }

            return DateCSVarray;
        }

        public string DateToCsvFile()
        {
            // Columns are joined with no separator because the commas and newline already sit
            // inside the values.
            for (i = 0; i < gyoulength; i++)
            {
                arrayretsu = DateCSVarray[i, 0] + DateCSVarray[i, 1] + DateCSVarray[i, 2];
                arraytotext = arraytotext + arrayretsu;
            }

            //SaveFileDialogクラスのインスタンスを作成           
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Title = "CSVファイルを保存";
            //はじめに表示されるフォルダを指定する
            sfd.InitialDirectory = @"C:\";
            //はじめに表示されるファイル名を指定する
            sfd.FileName = "工事年月日.csv";
            //[ファイルの種類]に表示される選択肢を指定する
            sfd.Filter = "CSV(カンマ区切り)(*.csv)|*.csv|すべてのファイル(*.*)|*.*";

            //ダイアログを表示する
            DialogResult result = sfd.ShowDialog();

            //OKボタンがクリックされたとき、選択されたファイルに保存する
            if (result == DialogResult.OK)
            {
                string seitxt = sfd.FileName;

                // Output is UTF-8 though input was read as Shift_JIS; false overwrites an existing
                // file.
                System.Text.Encoding enc = System.Text.Encoding.GetEncoding("UTF-8");
                System.IO.StreamWriter writefile = new System.IO.StreamWriter(seitxt, false, enc);
                writefile.WriteLine(arraytotext);
                writefile.Close();
            }

            // The text is returned whether or not the user saved.
            return arraytotext;
        }
    }
}

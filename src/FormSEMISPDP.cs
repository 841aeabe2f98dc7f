/*
 * Reads a file dropped on the multiline text box as Shift_JIS and shows it. The CSV button then
 * passes whatever the box holds to XMLReplaceClass to extract and save. Hand edits made after a
 * drop are what get processed.
 */
using System;
using System.Text;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace SEMIS_PDP
{
    public class FormSEMISPDP : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label SAFTXT;
        private System.Windows.Forms.TextBox SaftextBox;
        private System.Windows.Forms.Button CSVbutton;
        private System.Windows.Forms.Button exitbutton;
        private GroupBox groupBox1;

        public FormSEMISPDP()
        {
            InitializeComponent();
        }

        private void exitbutton_Click(object sender, EventArgs e)
        {
            //アプリケーションを終了する
            System.Windows.Forms.Application.Exit();
        }

        /// <summary>
        /// A fresh XMLReplaceClass per click keeps its accumulated text empty. GetDate must precede
        /// DateToCsvFile, which reads the row count and table GetDate fills.
        /// </summary>
        private void CSVbutton_Click(object sender, EventArgs e)
        {
            XMLReplaceClass xRC = new XMLReplaceClass();
            xRC.saftxt = SaftextBox.Text;
            xRC.GetDate();
            xRC.DateToCsvFile();
        }

        private void SaftextBox_DragEnter(object sender, DragEventArgs e)
        {
            // Anything other than files gets None, so DragDrop does not fire for it.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effect = DragDropEffects.All;
            else
                e.Effect = DragDropEffects.None;
        }

        private void SaftextBox_DragDrop(object sender, DragEventArgs e)
        {
            // Only the first dropped path is read; its whole content replaces the box's text.
            string[] array = (string[])e.Data.GetData(DataFormats.FileDrop, false);
            System.IO.StreamReader sr =
                new System.IO.StreamReader(array[0], System.Text.Encoding.GetEncoding("Shift_JIS"));

            string str = sr.ReadToEnd();
            sr.Close();

            SaftextBox.Text = str;
        }

        /// <summary>
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.SAFTXT = new System.Windows.Forms.Label();
            this.SaftextBox = new System.Windows.Forms.TextBox();
            this.CSVbutton = new System.Windows.Forms.Button();
            this.exitbutton = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // SAFTXT
            // 
            this.SAFTXT.AutoSize = true;
            this.SAFTXT.Dock = System.Windows.Forms.DockStyle.Top;
            this.SAFTXT.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.SAFTXT.Location = new System.Drawing.Point(0, 0);
            this.SAFTXT.Name = "SAFTXT";
            this.SAFTXT.Size = new System.Drawing.Size(274, 16);
            this.SAFTXT.TabIndex = 0;
            this.SAFTXT.Text = ".safファイルをドラッグ＆ドロップしてください。";
            // 
            // SaftextBox
            // 
            this.SaftextBox.AllowDrop = true;
            this.SaftextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.SaftextBox.Location = new System.Drawing.Point(6, 19);
            this.SaftextBox.MaxLength = 2147483647;
            this.SaftextBox.Multiline = true;
            this.SaftextBox.Name = "SaftextBox";
            this.SaftextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.SaftextBox.Size = new System.Drawing.Size(483, 276);
            this.SaftextBox.TabIndex = 1;
            this.SaftextBox.WordWrap = false;
            this.SaftextBox.DragDrop += new System.Windows.Forms.DragEventHandler(this.SaftextBox_DragDrop);
            this.SaftextBox.DragEnter += new System.Windows.Forms.DragEventHandler(this.SaftextBox_DragEnter);
            // 
            // CSVbutton
            // 
            this.CSVbutton.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.CSVbutton.Location = new System.Drawing.Point(127, 15);
            this.CSVbutton.Name = "CSVbutton";
            this.CSVbutton.Size = new System.Drawing.Size(120, 28);
            this.CSVbutton.TabIndex = 2;
            this.CSVbutton.Text = "CSV保存";
            this.CSVbutton.UseVisualStyleBackColor = true;
            this.CSVbutton.Click += new System.EventHandler(this.CSVbutton_Click);
            // 
            // exitbutton
            // 
            this.exitbutton.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.exitbutton.Location = new System.Drawing.Point(244, 15);
            this.exitbutton.Name = "exitbutton";
            this.exitbutton.Size = new System.Drawing.Size(120, 28);
            this.exitbutton.TabIndex = 3;
            this.exitbutton.Text = "キャンセル";
            this.exitbutton.UseVisualStyleBackColor = true;
            this.exitbutton.Click += new System.EventHandler(this.exitbutton_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.exitbutton);
            this.groupBox1.Controls.Add(this.CSVbutton);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.groupBox1.Location = new System.Drawing.Point(0, 298);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(496, 55);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            // 
            // FormSEMISPDP
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(496, 353);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.SaftextBox);
            this.Controls.Add(this.SAFTXT);
            this.Name = "FormSEMISPDP";
            this.Text = "SEMISデータから路線番号および施工年月日を抽出";
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

    }

}

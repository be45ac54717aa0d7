namespace VeldeNex
{
    partial class Form_Main
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.label_Chip = new System.Windows.Forms.Label();
            this.comboBox_Chip = new System.Windows.Forms.ComboBox();
            this.label_Baud = new System.Windows.Forms.Label();
            this.comboBox_Baud = new System.Windows.Forms.ComboBox();
            this.label_ReadOut = new System.Windows.Forms.Label();
            this.comboBox_ReadOut = new System.Windows.Forms.ComboBox();
            this.label_File = new System.Windows.Forms.Label();
            this.textBox_File = new System.Windows.Forms.TextBox();
            this.button_Browse = new System.Windows.Forms.Button();
            this.textBox_Log = new System.Windows.Forms.TextBox();
            this.label_Writer = new System.Windows.Forms.Label();
            this.comboBox_Writer = new System.Windows.Forms.ComboBox();
            this.button_Connect = new System.Windows.Forms.Button();
            this.button_Erase = new System.Windows.Forms.Button();
            this.button_BlankCheck = new System.Windows.Forms.Button();
            this.button_Program = new System.Windows.Forms.Button();
            this.button_Read = new System.Windows.Forms.Button();
            this.button_ReadOut = new System.Windows.Forms.Button();
            this.button_Exit = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label_Chip
            // 
            this.label_Chip.AutoSize = true;
            this.label_Chip.Location = new System.Drawing.Point(12, 15);
            this.label_Chip.Name = "label_Chip";
            this.label_Chip.Size = new System.Drawing.Size(41, 12);
            this.label_Chip.TabIndex = 0;
            this.label_Chip.Text = "チップ";
            // 
            // comboBox_Chip
            // 
            this.comboBox_Chip.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_Chip.FormattingEnabled = true;
            this.comboBox_Chip.Location = new System.Drawing.Point(100, 12);
            this.comboBox_Chip.Name = "comboBox_Chip";
            this.comboBox_Chip.Size = new System.Drawing.Size(420, 20);
            this.comboBox_Chip.TabIndex = 1;
            this.comboBox_Chip.SelectedIndexChanged += new System.EventHandler(this.comboBox_Chip_SelectedIndexChanged);
            // 
            // label_Baud
            // 
            this.label_Baud.AutoSize = true;
            this.label_Baud.Location = new System.Drawing.Point(12, 45);
            this.label_Baud.Name = "label_Baud";
            this.label_Baud.Size = new System.Drawing.Size(65, 12);
            this.label_Baud.TabIndex = 2;
            this.label_Baud.Text = "ボーレート";
            // 
            // comboBox_Baud
            // 
            this.comboBox_Baud.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_Baud.FormattingEnabled = true;
            this.comboBox_Baud.Location = new System.Drawing.Point(100, 42);
            this.comboBox_Baud.Name = "comboBox_Baud";
            this.comboBox_Baud.Size = new System.Drawing.Size(120, 20);
            this.comboBox_Baud.TabIndex = 3;
            // 
            // label_ReadOut
            // 
            this.label_ReadOut.AutoSize = true;
            this.label_ReadOut.Location = new System.Drawing.Point(240, 45);
            this.label_ReadOut.Name = "label_ReadOut";
            this.label_ReadOut.Size = new System.Drawing.Size(77, 12);
            this.label_ReadOut.TabIndex = 4;
            this.label_ReadOut.Text = "読み出し保護";
            // 
            // comboBox_ReadOut
            // 
            this.comboBox_ReadOut.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_ReadOut.FormattingEnabled = true;
            this.comboBox_ReadOut.Location = new System.Drawing.Point(340, 42);
            this.comboBox_ReadOut.Name = "comboBox_ReadOut";
            this.comboBox_ReadOut.Size = new System.Drawing.Size(60, 20);
            this.comboBox_ReadOut.TabIndex = 5;
            // 
            // label_File
            // 
            this.label_File.AutoSize = true;
            this.label_File.Location = new System.Drawing.Point(12, 75);
            this.label_File.Name = "label_File";
            this.label_File.Size = new System.Drawing.Size(53, 12);
            this.label_File.TabIndex = 6;
            this.label_File.Text = "ファイル";
            // 
            // textBox_File
            // 
            this.textBox_File.Location = new System.Drawing.Point(100, 72);
            this.textBox_File.Name = "textBox_File";
            this.textBox_File.Size = new System.Drawing.Size(484, 19);
            this.textBox_File.TabIndex = 7;
            // 
            // button_Browse
            // 
            this.button_Browse.Location = new System.Drawing.Point(590, 70);
            this.button_Browse.Name = "button_Browse";
            this.button_Browse.Size = new System.Drawing.Size(30, 23);
            this.button_Browse.TabIndex = 8;
            this.button_Browse.Text = "...";
            this.button_Browse.UseVisualStyleBackColor = true;
            this.button_Browse.Click += new System.EventHandler(this.button_Browse_Click);
            // 
            // label_Writer
            // 
            this.label_Writer.AutoSize = true;
            this.label_Writer.Location = new System.Drawing.Point(12, 105);
            this.label_Writer.Name = "label_Writer";
            this.label_Writer.Size = new System.Drawing.Size(53, 12);
            this.label_Writer.TabIndex = 9;
            this.label_Writer.Text = "ライター";
            // 
            // comboBox_Writer
            // 
            this.comboBox_Writer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_Writer.FormattingEnabled = true;
            this.comboBox_Writer.Location = new System.Drawing.Point(100, 102);
            this.comboBox_Writer.Name = "comboBox_Writer";
            this.comboBox_Writer.Size = new System.Drawing.Size(300, 20);
            this.comboBox_Writer.TabIndex = 10;
            // 
            // button_Connect
            // 
            this.button_Connect.Location = new System.Drawing.Point(12, 132);
            this.button_Connect.Name = "button_Connect";
            this.button_Connect.Size = new System.Drawing.Size(80, 23);
            this.button_Connect.TabIndex = 11;
            this.button_Connect.Text = "接続";
            this.button_Connect.UseVisualStyleBackColor = true;
            this.button_Connect.Click += new System.EventHandler(this.button_Connect_Click);
            // 
            // button_Erase
            // 
            this.button_Erase.Location = new System.Drawing.Point(98, 132);
            this.button_Erase.Name = "button_Erase";
            this.button_Erase.Size = new System.Drawing.Size(80, 23);
            this.button_Erase.TabIndex = 12;
            this.button_Erase.Text = "消去";
            this.button_Erase.UseVisualStyleBackColor = true;
            this.button_Erase.Click += new System.EventHandler(this.button_Erase_Click);
            // 
            // button_BlankCheck
            // 
            this.button_BlankCheck.Location = new System.Drawing.Point(184, 132);
            this.button_BlankCheck.Name = "button_BlankCheck";
            this.button_BlankCheck.Size = new System.Drawing.Size(100, 23);
            this.button_BlankCheck.TabIndex = 13;
            this.button_BlankCheck.Text = "ブランクチェック";
            this.button_BlankCheck.UseVisualStyleBackColor = true;
            this.button_BlankCheck.Click += new System.EventHandler(this.button_BlankCheck_Click);
            // 
            // button_Program
            // 
            this.button_Program.Location = new System.Drawing.Point(290, 132);
            this.button_Program.Name = "button_Program";
            this.button_Program.Size = new System.Drawing.Size(80, 23);
            this.button_Program.TabIndex = 14;
            this.button_Program.Text = "書き込み";
            this.button_Program.UseVisualStyleBackColor = true;
            this.button_Program.Click += new System.EventHandler(this.button_Program_Click);
            // 
            // button_Read
            // 
            this.button_Read.Location = new System.Drawing.Point(376, 132);
            this.button_Read.Name = "button_Read";
            this.button_Read.Size = new System.Drawing.Size(80, 23);
            this.button_Read.TabIndex = 15;
            this.button_Read.Text = "読み出し";
            this.button_Read.UseVisualStyleBackColor = true;
            this.button_Read.Click += new System.EventHandler(this.button_Read_Click);
            // 
            // button_ReadOut
            // 
            this.button_ReadOut.Location = new System.Drawing.Point(462, 132);
            this.button_ReadOut.Name = "button_ReadOut";
            this.button_ReadOut.Size = new System.Drawing.Size(80, 23);
            this.button_ReadOut.TabIndex = 16;
            this.button_ReadOut.Text = "保護設定";
            this.button_ReadOut.UseVisualStyleBackColor = true;
            this.button_ReadOut.Click += new System.EventHandler(this.button_ReadOut_Click);
            // 
            // button_Exit
            // 
            this.button_Exit.Location = new System.Drawing.Point(548, 132);
            this.button_Exit.Name = "button_Exit";
            this.button_Exit.Size = new System.Drawing.Size(80, 23);
            this.button_Exit.TabIndex = 17;
            this.button_Exit.Text = "終了";
            this.button_Exit.UseVisualStyleBackColor = true;
            this.button_Exit.Click += new System.EventHandler(this.button_Exit_Click);
            // 
            // textBox_Log
            // 
            this.textBox_Log.Location = new System.Drawing.Point(12, 165);
            this.textBox_Log.Multiline = true;
            this.textBox_Log.Name = "textBox_Log";
            this.textBox_Log.ReadOnly = true;
            this.textBox_Log.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox_Log.Size = new System.Drawing.Size(608, 320);
            this.textBox_Log.TabIndex = 19;
            // 
            // Form_Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(632, 497);
            this.Controls.Add(this.label_Chip);
            this.Controls.Add(this.comboBox_Chip);
            this.Controls.Add(this.label_Baud);
            this.Controls.Add(this.comboBox_Baud);
            this.Controls.Add(this.label_ReadOut);
            this.Controls.Add(this.comboBox_ReadOut);
            this.Controls.Add(this.label_File);
            this.Controls.Add(this.textBox_File);
            this.Controls.Add(this.button_Browse);
            this.Controls.Add(this.label_Writer);
            this.Controls.Add(this.comboBox_Writer);
            this.Controls.Add(this.button_Connect);
            this.Controls.Add(this.button_Erase);
            this.Controls.Add(this.button_BlankCheck);
            this.Controls.Add(this.button_Program);
            this.Controls.Add(this.button_Read);
            this.Controls.Add(this.button_ReadOut);
            this.Controls.Add(this.button_Exit);
            this.Controls.Add(this.textBox_Log);
            this.Name = "Form_Main";
            this.Text = "VeldeNex";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form_Main_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label_Chip;
        private System.Windows.Forms.ComboBox comboBox_Chip;
        private System.Windows.Forms.Label label_Baud;
        private System.Windows.Forms.ComboBox comboBox_Baud;
        private System.Windows.Forms.Label label_ReadOut;
        private System.Windows.Forms.ComboBox comboBox_ReadOut;
        private System.Windows.Forms.Label label_File;
        private System.Windows.Forms.TextBox textBox_File;
        private System.Windows.Forms.Button button_Browse;
        private System.Windows.Forms.TextBox textBox_Log;
        private System.Windows.Forms.Label label_Writer;
        private System.Windows.Forms.ComboBox comboBox_Writer;
        private System.Windows.Forms.Button button_Connect;
        private System.Windows.Forms.Button button_Erase;
        private System.Windows.Forms.Button button_BlankCheck;
        private System.Windows.Forms.Button button_Program;
        private System.Windows.Forms.Button button_Read;
        private System.Windows.Forms.Button button_ReadOut;
        private System.Windows.Forms.Button button_Exit;
    }
}

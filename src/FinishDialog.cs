/*
 * Final installer window that offers a test print, a help link and a choice to restart. When it
 * closes, it runs the cleanup batch and, if chosen, restarts Windows. The constructor stores the
 * printer name (or "uninstall" or "fail"), the initial restart choice and the language. Load then
 * applies texts from Resource and hides or disables controls for the uninstall and fail cases.
 * FormClosed runs however the form is closed, so the batch and the restart happen after Finish as
 * well as after the title-bar close.
 */
using System;
using System.Windows.Forms;
using System.Threading;

using System.Diagnostics;

namespace InstallWCore
{
    public class FinishDialog : Form
    {
        //文字資源操作類
        Resource res;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox pictureBox_LogoRight;
        private System.Windows.Forms.Button buttonTestPageFinishDialog;
        private System.Windows.Forms.Button buttonFinishFinishDialog;
        private System.Windows.Forms.RadioButton radioButton_restart;
        private System.Windows.Forms.RadioButton radioButton_norestart;
        private System.Windows.Forms.LinkLabel linkLabel_Photo;
        private System.Windows.Forms.PictureBox pictureBox1;
        /// <summary>
        /// Printer name passed to print-test-page, or "uninstall" or "fail", which change the
        /// layout in Load.
        /// </summary>
        public string parmeter = "";
        /// <summary>
        /// Set to false in Load for "0x00000409" or "1033". While true, the designer's Chinese
        /// button texts are kept.
        /// </summary>
        public bool IsChinese = true;
        private string intLang = "";
        /// <summary>
        /// With this constructor intLang stays "", so Resource gets an empty language and IsChinese
        /// stays true.
        /// </summary>
        public FinishDialog()
        {
            StartPosition = FormStartPosition.CenterScreen;
            InitializeComponent();
        }

        public FinishDialog(string printName, bool restart, string installLanguage)
        {
            intLang = installLanguage;
            parmeter = printName;
            StartPosition = FormStartPosition.CenterScreen;
            InitializeComponent();
            if (restart)
            {
                radioButton_restart.Checked = true;
                radioButton_norestart.Checked = false;
            }
            else
            {
                radioButton_restart.Checked = false;
                radioButton_norestart.Checked = true;
            }
        }

        //窗体加载完成后，根据是否简体中文设置文本
        private void FinishDialog_Load(object sender, EventArgs e)
        {
            res = new Resource(intLang);
            // Same English rule as DriverInfo.examDriverPackage.
            if (intLang.Length > 0 && (intLang == "0x00000409" || intLang == "1033"))
            {
                IsChinese = false;
            }

            // The title is always taken from the resources, whatever the language.
            this.Text = res.ResStr_IntInfo_19;
            if (!IsChinese)
            {
                buttonTestPageFinishDialog.Text = res.ResStr_Control_9;
                buttonFinishFinishDialog.Text = res.ResStr_Control_18;
                radioButton_restart.Text = res.ResStr_Control_16;
                radioButton_norestart.Text = res.ResStr_Control_17;
                linkLabel_Photo.Text = res.ResStr_IntInfo_20;
            }
            linkLabel_Photo.LinkColor = System.Drawing.Color.FromArgb(0xFF, 0x42, 0x85, 0xF4);
            if (parmeter == "uninstall")
            {
                buttonTestPageFinishDialog.Hide();
                linkLabel_Photo.Hide();
                pictureBox1.Hide();
            }
            // This block runs after the English texts are applied, so its button labels replace
            // them.
            if (parmeter == "fail")
            {
                buttonTestPageFinishDialog.Enabled = false;
                buttonTestPageFinishDialog.Text = res.ResStr_Control_20;
                buttonFinishFinishDialog.Text = res.ResStr_Control_19;
                linkLabel_Photo.Hide();
                pictureBox1.Hide();
            }
        } //FinishDialog_Load

        //完成按鈕事件
        private void buttonFinishFinishDialog_Click(object sender, EventArgs e)
        {
            Close();
        }

        //打印機測試頁
        private void buttonTestPageFinishDialog_Click(object sender, EventArgs e)
        {
            try
            {
                // An empty name sends no request. With "uninstall" or "fail" this button is hidden
                // or disabled by Load.
                if(!string.IsNullOrEmpty(parmeter))
                {
                    Core.callInstall("print-test-page", parmeter, "", "", "", "");
                }
            }
            catch
            {
            }
        }  //buttonTestPageFinishDialog_Click
        
        //reboot immediately and shutdown
        private void FinishDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                // Runs Config.extDelBatch with no window and does not wait for it to finish.
                Process pro = new Process();
                pro.StartInfo.FileName = Config.extDelBatch;
                pro.StartInfo.UseShellExecute = false;
                pro.StartInfo.CreateNoWindow = true;
                pro.Start();

                pro.Close();
            }
            catch
            {
            }
            finally
            {
                // The restart happens only when the restart option is checked. The code waits 10
                // seconds on the UI thread, then "shutdown -r -t 0" restarts without a further
                // delay.
                if (radioButton_restart.Checked && !radioButton_norestart.Checked)
                {
                    Thread.Sleep(10000);
                    Process.Start("shutdown", "-r -t 0");
                }
            }
        }  //FinishDialog_FormClosed

        /// <summary>
        /// The two Click handlers keep the pair exclusive explicitly, so exactly one option stays
        /// checked.
        /// </summary>
        private void radioButton_norestart_Click(object sender, EventArgs e)
        {
            if (!radioButton_norestart.Checked)
            {
                radioButton_restart.Checked = false;
                radioButton_norestart.Checked = true;
            }
        }

        private void radioButton_restart_Click(object sender, EventArgs e)
        {
            if (!radioButton_restart.Checked)
            {
                radioButton_restart.Checked = true;
                radioButton_norestart.Checked = false;
            }
        }

        /// <summary>
        /// The help file names are relative, so they are looked up in the current working
        /// directory. Nothing opens when the file is missing.
        /// </summary>
        private void linkLabel_Photo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                if (IsChinese)
                {
                    if (System.IO.File.Exists("KnownIssues_cn.rtf"))
                    {
                        Process.Start("KnownIssues_cn.rtf");
                    }
                }
                else
                {
                    if (System.IO.File.Exists("KnownIssues_en.rtf"))
                    {
                        Process.Start("KnownIssues_en.rtf");
                    }
                }
            }
            catch
            {
            }
        }  //linkLabel_Photo_LinkClicked

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout with the Chinese default texts; the event handlers used above are wired
        /// up here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FinishDialog));
            this.buttonTestPageFinishDialog = new System.Windows.Forms.Button();
            this.buttonFinishFinishDialog = new System.Windows.Forms.Button();
            this.radioButton_restart = new System.Windows.Forms.RadioButton();
            this.radioButton_norestart = new System.Windows.Forms.RadioButton();
            this.linkLabel_Photo = new System.Windows.Forms.LinkLabel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox_LogoRight = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_LogoRight)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonTestPageFinishDialog
            // 
            this.buttonTestPageFinishDialog.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonTestPageFinishDialog.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.buttonTestPageFinishDialog.Location = new System.Drawing.Point(314, 120);
            this.buttonTestPageFinishDialog.Name = "buttonTestPageFinishDialog";
            this.buttonTestPageFinishDialog.Size = new System.Drawing.Size(234, 36);
            this.buttonTestPageFinishDialog.TabIndex = 11;
            this.buttonTestPageFinishDialog.Text = "打印测试页(&P)";
            this.buttonTestPageFinishDialog.UseVisualStyleBackColor = true;
            this.buttonTestPageFinishDialog.Click += new System.EventHandler(this.buttonTestPageFinishDialog_Click);
            // 
            // buttonFinishFinishDialog
            // 
            this.buttonFinishFinishDialog.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonFinishFinishDialog.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.buttonFinishFinishDialog.Location = new System.Drawing.Point(314, 197);
            this.buttonFinishFinishDialog.Name = "buttonFinishFinishDialog";
            this.buttonFinishFinishDialog.Size = new System.Drawing.Size(234, 36);
            this.buttonFinishFinishDialog.TabIndex = 10;
            this.buttonFinishFinishDialog.Text = "完成(&F)";
            this.buttonFinishFinishDialog.UseVisualStyleBackColor = true;
            this.buttonFinishFinishDialog.Click += new System.EventHandler(this.buttonFinishFinishDialog_Click);
            // 
            // radioButton_restart
            // 
            this.radioButton_restart.AutoSize = true;
            this.radioButton_restart.Font = new System.Drawing.Font("宋体", 12F);
            this.radioButton_restart.Location = new System.Drawing.Point(264, 286);
            this.radioButton_restart.Name = "radioButton_restart";
            this.radioButton_restart.Size = new System.Drawing.Size(140, 24);
            this.radioButton_restart.TabIndex = 12;
            this.radioButton_restart.TabStop = true;
            this.radioButton_restart.Text = "立即重启(&R)";
            this.radioButton_restart.UseVisualStyleBackColor = true;
            this.radioButton_restart.Click += new System.EventHandler(this.radioButton_restart_Click);
            // 
            // radioButton_norestart
            // 
            this.radioButton_norestart.AutoSize = true;
            this.radioButton_norestart.Font = new System.Drawing.Font("宋体", 12F);
            this.radioButton_norestart.Location = new System.Drawing.Point(474, 286);
            this.radioButton_norestart.Name = "radioButton_norestart";
            this.radioButton_norestart.Size = new System.Drawing.Size(140, 24);
            this.radioButton_norestart.TabIndex = 13;
            this.radioButton_norestart.TabStop = true;
            this.radioButton_norestart.Text = "稍后重启(&L)";
            this.radioButton_norestart.UseVisualStyleBackColor = true;
            this.radioButton_norestart.Click += new System.EventHandler(this.radioButton_norestart_Click);
            // 
            // linkLabel_Photo
            // 
            this.linkLabel_Photo.ActiveLinkColor = System.Drawing.Color.Blue;
            this.linkLabel_Photo.AutoSize = true;
            this.linkLabel_Photo.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.linkLabel_Photo.ForeColor = System.Drawing.SystemColors.ControlText;
            this.linkLabel_Photo.LinkColor = System.Drawing.Color.Black;
            this.linkLabel_Photo.Location = new System.Drawing.Point(409, 585);
            this.linkLabel_Photo.Name = "linkLabel_Photo";
            this.linkLabel_Photo.Size = new System.Drawing.Size(80, 17);
            this.linkLabel_Photo.TabIndex = 14;
            this.linkLabel_Photo.TabStop = true;
            this.linkLabel_Photo.Text = "更多帮助";
            this.linkLabel_Photo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_Photo_LinkClicked);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.Image = global::InstallWCore.Properties.Resources.Publicic_public_fail_blue;
            this.pictureBox1.Location = new System.Drawing.Point(384, 583);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(19, 19);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 15;
            this.pictureBox1.TabStop = false;
            // 
            // pictureBox_LogoRight
            // 
            this.pictureBox_LogoRight.BackColor = System.Drawing.SystemColors.Window;
            this.pictureBox_LogoRight.ErrorImage = null;
            this.pictureBox_LogoRight.Image = global::InstallWCore.Properties.Resources.TroubleshootingMachine_cpath;
            this.pictureBox_LogoRight.InitialImage = null;
            this.pictureBox_LogoRight.Location = new System.Drawing.Point(289, 363);
            this.pictureBox_LogoRight.Name = "pictureBox_LogoRight";
            this.pictureBox_LogoRight.Size = new System.Drawing.Size(285, 167);
            this.pictureBox_LogoRight.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox_LogoRight.TabIndex = 1;
            this.pictureBox_LogoRight.TabStop = false;
            // 
            // FinishDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(880, 658);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.linkLabel_Photo);
            this.Controls.Add(this.radioButton_norestart);
            this.Controls.Add(this.radioButton_restart);
            this.Controls.Add(this.buttonFinishFinishDialog);
            this.Controls.Add(this.buttonTestPageFinishDialog);
            this.Controls.Add(this.pictureBox_LogoRight);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FinishDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "示例打印机安装";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FinishDialog_FormClosed);
            this.Load += new System.EventHandler(this.FinishDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_LogoRight)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

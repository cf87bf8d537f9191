using System;
using System.Windows.Forms;

namespace InstallWCore
{
    /// <summary>
    /// Lets the user pick or type the network the printer should join, with its encryption and key,
    /// and applies them to the printer over USB. bExcuteSetting tells the caller whether they were
    /// applied; the printer's new address is then in Config's address file.
    /// </summary>
    public class WifiSettings : Form
    {
        //文字資源操作類
        Resource res;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox pictureBox_Logo;
        private System.Windows.Forms.PictureBox pictureBox_LogoRight;
        private System.Windows.Forms.PictureBox pictureBox_WifiSelectNotice;
        private System.Windows.Forms.Label label_SSID;
        private System.Windows.Forms.ComboBox comboBox_SSID;
        private System.Windows.Forms.Button buttonRefreshWifiSettings;
        private System.Windows.Forms.Label label_Encryption;
        private System.Windows.Forms.ComboBox comboBox_Encryption;
        private System.Windows.Forms.Label label_Password;
        private System.Windows.Forms.TextBox textBox_Password;
        private System.Windows.Forms.CheckBox checkBox_Display;
        private System.Windows.Forms.Label label_KeyIndex;
        private System.Windows.Forms.ComboBox comboBox_KeyIndex;
        private System.Windows.Forms.Label label_Searching;
        private System.Windows.Forms.Button buttonLaterWifiSettings;
        private System.Windows.Forms.Button buttonNextWifiSettings;

        /// <summary>
        /// True only after the printer accepted the settings.
        /// </summary>
        public bool bExcuteSetting = false;
        public bool IsChinese = true;
        private string intLang = "";
        private string printerName = "";
        private AsyncWorker worker = new AsyncWorker();
        private AsyncWorker.ApListRecord apList = new AsyncWorker.ApListRecord();

        /// <summary>
        /// Entry i of comboBox_Encryption, after "Choose an option", is encryptTypes[i - 1].
        /// </summary>
        private static readonly AsyncWorker.EnumEncryptType[] encryptTypes = { AsyncWorker.EnumEncryptType.NoSecurity, AsyncWorker.EnumEncryptType.WEP,
            AsyncWorker.EnumEncryptType.WPA2_PSK_AES, AsyncWorker.EnumEncryptType.MixedModePSK };

        public WifiSettings(string printName, string installLanguage, ref int iprocessbarNum)
        {
            printerName = printName;
            intLang = installLanguage;
            res = new Resource(intLang);
            // The bar is advanced through ref before the form is built, so the caller sees the new
            // value at once.
            iprocessbarNum += 10;
            new External().WriteLine(iprocessbarNum, res.ResStr_IntInfo_8);
            StartPosition = FormStartPosition.CenterScreen;
            InitializeComponent();
        }

        //窗体加载完成后，根据是否简体中文设置文本
        private void WifiSettings_Load(object sender, EventArgs e)
        {
            // Only these two forms of US English switch to resource text; any other language, or
            // none, keeps the designer's Chinese text on the controls set below.
            if (intLang.Length > 0 && (intLang == "0x00000409" || intLang == "1033"))
            {
                IsChinese = false;
            }

            this.Text = res.ResStr_IntInfo_19;
            if (!IsChinese)
            {
                label_SSID.Text = res.ResStr_Control_1;
                buttonRefreshWifiSettings.Text = res.ResStr_Control_3;
                checkBox_Display.Text = res.ResStr_Control_4;
                label_Encryption.Text = res.ResStr_Control_5;
                buttonLaterWifiSettings.Text = res.ResStr_Control_7;
                buttonNextWifiSettings.Text = res.ResStr_Control_8;
                label_KeyIndex.Text = res.ResStr_Control_14;
            }
            // These labels take resource text in every language.
            label_Password.Text = res.ResStr_Control_2;
            label_Searching.Text = res.ResStr_Msg_5;
            // Index 0 is the prompt; indexes 1 to 4 must stay in the order of encryptTypes, which
            // checkEntries and the Next button index with SelectedIndex - 1.
            comboBox_Encryption.Items.AddRange(new object[] { res.ResStr_Control_6, res.ResStr_Control_10, res.ResStr_Control_11, res.ResStr_Control_12, res.ResStr_Control_13 });
            comboBox_Encryption.SelectedIndex = 0;
            // Key index 0 is sent as WEP key id 1.
            comboBox_KeyIndex.SelectedIndex = 0;
        }

        private void WifiSettings_Shown(object sender, EventArgs e)
        {
            // Searching on Shown rather than Load lets the form appear before the blocking call.
            searchNetworks();
        }

        /// <summary>
        /// Lists the networks the printer sees and selects the one it is joined to.
        /// </summary>
        private void searchNetworks()
        {
            label_Searching.Show();
            Cursor = Cursors.WaitCursor;
            // GetApList returns its result on this thread, so the label is painted now or it would
            // not show until the search ends.
            Refresh();

            apList = worker.GetApList(printerName);
            External.writeLog("GetApList: " + apList.CmdResult.ToString() + ", " + apList.SsidList.Count);
            comboBox_SSID.Items.Clear();
            comboBox_SSID.Items.AddRange(apList.SsidList.ToArray());
            // ConnectedStatusList runs parallel to SsidList; with no joined network IndexOf gives
            // -1 and nothing is selected.
            comboBox_SSID.SelectedIndex = apList.ConnectedStatusList.IndexOf(true);

            Cursor = Cursors.Default;
            label_Searching.Hide();
        }

        private void buttonRefreshWifiSettings_Click(object sender, EventArgs e)
        {
            searchNetworks();
        }

        //選擇網絡後，設置其加密方式
        private void comboBox_SSID_SelectedIndexChanged(object sender, EventArgs e)
        {
            int i = comboBox_SSID.SelectedIndex;
            if (i >= 0 && i < apList.EncryptionList.Count)
            {
                // An encryption not in encryptTypes gives -1 + 1 = 0, the prompt. Example: WEP is
                // encryptTypes[1], so item 2 is selected.
                comboBox_Encryption.SelectedIndex = Array.IndexOf(encryptTypes, (AsyncWorker.EnumEncryptType)apList.EncryptionList[i]) + 1;
            }
        }

        /// <summary>
        /// WEP asks for a WEP key and its index; the other types for a passphrase.
        /// </summary>
        private void comboBox_Encryption_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Item 2 is WEP because it is encryptTypes[1].
            bool bWep = comboBox_Encryption.SelectedIndex == 2;
            label_Password.Text = bWep ? res.ResStr_Control_15 : res.ResStr_Control_2;
            label_KeyIndex.Visible = bWep;
            comboBox_KeyIndex.Visible = bWep;
        }

        private void checkBox_Display_CheckedChanged(object sender, EventArgs e)
        {
            // '\0' shows the characters as typed.
            textBox_Password.PasswordChar = checkBox_Display.Checked ? '\0' : '*';
        }

        private static bool isAscii(string key)
        {
            foreach (char c in key)
            {
                // Printable ASCII only, 0x20 space to 0x7E tilde. An empty key passes both checks,
                // so the length tests decide.
                if (c < 0x20 || c > 0x7E)
                {
                    return false;
                }
            }
            return true;
        }

        private static bool isHex(string key)
        {
            foreach (char c in key)
            {
                if (!Uri.IsHexDigit(c))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks the entries in order, naming the first one that is wrong; "" when all are right.
        /// </summary>
        private string checkEntries()
        {
            string ssid = comboBox_SSID.Text;
            string key = textBox_Password.Text;
            // Typed names count too, since the SSID box accepts free text.
            if (ssid.Length < 1 || ssid.Length > 32)
            {
                return res.ResStr_Msg_9;
            }
            if (comboBox_Encryption.SelectedIndex <= 0)
            {
                return res.ResStr_Msg_4;
            }
            AsyncWorker.EnumEncryptType encryption = encryptTypes[comboBox_Encryption.SelectedIndex - 1];
            // WEP keys: 5 or 13 printable characters, or 10 or 26 hex digits. Example: "abcde" and
            // "0123456789" pass; a 10-character key with a "g" fails both.
            if (encryption == AsyncWorker.EnumEncryptType.WEP
                && !(isAscii(key) && (key.Length == 5 || key.Length == 13)) && !(isHex(key) && (key.Length == 10 || key.Length == 26)))
            {
                return res.ResStr_Msg_2;
            }
            // WPA keys: 8 to 63 printable characters, or exactly 64 hex digits. No Security needs
            // no key.
            if ((encryption == AsyncWorker.EnumEncryptType.WPA2_PSK_AES || encryption == AsyncWorker.EnumEncryptType.MixedModePSK)
                && !(isAscii(key) && key.Length >= 8 && key.Length <= 63) && !(isHex(key) && key.Length == 64))
            {
                return res.ResStr_Msg_3;
            }
            return "";
        }

        //下一步：檢查後設置打印機無線網絡
        private void buttonNextWifiSettings_Click(object sender, EventArgs e)
        {
            string wrongEntry = checkEntries();
            if (wrongEntry.Length > 0)
            {
                MessageBox.Show(wrongEntry, res.ResStr_Msg_1, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            AsyncWorker.WiFiInfoRecord rec = new AsyncWorker.WiFiInfoRecord();
            rec.PrinterName = printerName;
            rec.SSID = comboBox_SSID.Text;
            rec.Encryption = encryptTypes[comboBox_Encryption.SelectedIndex - 1];
            // No key is sent for an open network, whatever the box holds.
            rec.PWD = rec.Encryption == AsyncWorker.EnumEncryptType.NoSecurity ? "" : textBox_Password.Text;
            // Set for every type; the index box only shows for WEP.
            rec.WepKeyId = (byte)(comboBox_KeyIndex.SelectedIndex + 1);

            Cursor = Cursors.WaitCursor;
            rec = worker.SetWiFiInfo(rec);
            Cursor = Cursors.Default;
            External.writeLog("SetWiFiInfo: " + rec.SSID + ", " + rec.CmdResult.ToString());
            // Any result but _ACK keeps the form open so the user can correct and retry.
            if (rec.CmdResult != AsyncWorker.EnumCmdResult._ACK)
            {
                MessageBox.Show(res.ResStr_Msg_6, res.ResStr_Msg_0, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            AsyncWorker.IpInfoRecord ipInfo = worker.GetIpInfo(printerName);
            External.writeLog("GetIpInfo: " + ipInfo.Ip.ToString() + ", " + ipInfo.CmdResult.ToString());
            // Without an _ACK the address file is not written, yet the settings still count as
            // applied.
            if (ipInfo.CmdResult == AsyncWorker.EnumCmdResult._ACK)
            {
                new Config().writeFileAsTxt(ipInfo.Ip.ToString());
            }
            bExcuteSetting = true;
            Close();
        }

        private void buttonLaterWifiSettings_Click(object sender, EventArgs e)
        {
            bExcuteSetting = false;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pictureBox_Logo = new System.Windows.Forms.PictureBox();
            this.pictureBox_LogoRight = new System.Windows.Forms.PictureBox();
            this.pictureBox_WifiSelectNotice = new System.Windows.Forms.PictureBox();
            this.label_SSID = new System.Windows.Forms.Label();
            this.comboBox_SSID = new System.Windows.Forms.ComboBox();
            this.buttonRefreshWifiSettings = new System.Windows.Forms.Button();
            this.label_Encryption = new System.Windows.Forms.Label();
            this.comboBox_Encryption = new System.Windows.Forms.ComboBox();
            this.label_Password = new System.Windows.Forms.Label();
            this.textBox_Password = new System.Windows.Forms.TextBox();
            this.checkBox_Display = new System.Windows.Forms.CheckBox();
            this.label_KeyIndex = new System.Windows.Forms.Label();
            this.comboBox_KeyIndex = new System.Windows.Forms.ComboBox();
            this.label_Searching = new System.Windows.Forms.Label();
            this.buttonLaterWifiSettings = new System.Windows.Forms.Button();
            this.buttonNextWifiSettings = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Logo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_LogoRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_WifiSelectNotice)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox_Logo
            // 
            this.pictureBox_Logo.Image = global::InstallWCore.Properties.Resources.LOGO;
            this.pictureBox_Logo.Location = new System.Drawing.Point(30, 24);
            this.pictureBox_Logo.Name = "pictureBox_Logo";
            this.pictureBox_Logo.Size = new System.Drawing.Size(180, 48);
            this.pictureBox_Logo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox_Logo.TabIndex = 0;
            this.pictureBox_Logo.TabStop = false;
            // 
            // pictureBox_LogoRight
            // 
            this.pictureBox_LogoRight.Image = global::InstallWCore.Properties.Resources.LogoRight;
            this.pictureBox_LogoRight.Location = new System.Drawing.Point(560, 96);
            this.pictureBox_LogoRight.Name = "pictureBox_LogoRight";
            this.pictureBox_LogoRight.Size = new System.Drawing.Size(285, 167);
            this.pictureBox_LogoRight.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox_LogoRight.TabIndex = 1;
            this.pictureBox_LogoRight.TabStop = false;
            // 
            // pictureBox_WifiSelectNotice
            // 
            this.pictureBox_WifiSelectNotice.Image = global::InstallWCore.Properties.Resources.WifiSelectNotice;
            this.pictureBox_WifiSelectNotice.Location = new System.Drawing.Point(560, 300);
            this.pictureBox_WifiSelectNotice.Name = "pictureBox_WifiSelectNotice";
            this.pictureBox_WifiSelectNotice.Size = new System.Drawing.Size(285, 167);
            this.pictureBox_WifiSelectNotice.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox_WifiSelectNotice.TabIndex = 2;
            this.pictureBox_WifiSelectNotice.TabStop = false;
            // 
            // label_SSID
            // 
            this.label_SSID.Font = new System.Drawing.Font("宋体", 12F);
            this.label_SSID.Location = new System.Drawing.Point(30, 110);
            this.label_SSID.Name = "label_SSID";
            this.label_SSID.Size = new System.Drawing.Size(150, 48);
            this.label_SSID.Text = "网络名称：";
            // 
            // comboBox_SSID
            // 
            this.comboBox_SSID.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.comboBox_SSID.Font = new System.Drawing.Font("宋体", 12F);
            this.comboBox_SSID.Location = new System.Drawing.Point(190, 110);
            this.comboBox_SSID.MaxLength = 32;
            this.comboBox_SSID.Name = "comboBox_SSID";
            this.comboBox_SSID.Size = new System.Drawing.Size(220, 28);
            this.comboBox_SSID.TabIndex = 3;
            this.comboBox_SSID.SelectedIndexChanged += new System.EventHandler(this.comboBox_SSID_SelectedIndexChanged);
            // 
            // buttonRefreshWifiSettings
            // 
            this.buttonRefreshWifiSettings.Font = new System.Drawing.Font("宋体", 12F);
            this.buttonRefreshWifiSettings.Location = new System.Drawing.Point(420, 108);
            this.buttonRefreshWifiSettings.Name = "buttonRefreshWifiSettings";
            this.buttonRefreshWifiSettings.Size = new System.Drawing.Size(120, 32);
            this.buttonRefreshWifiSettings.TabIndex = 4;
            this.buttonRefreshWifiSettings.Text = "刷新(&R)";
            this.buttonRefreshWifiSettings.UseVisualStyleBackColor = true;
            this.buttonRefreshWifiSettings.Click += new System.EventHandler(this.buttonRefreshWifiSettings_Click);
            // 
            // label_Encryption
            // 
            this.label_Encryption.Font = new System.Drawing.Font("宋体", 12F);
            this.label_Encryption.Location = new System.Drawing.Point(30, 170);
            this.label_Encryption.Name = "label_Encryption";
            this.label_Encryption.Size = new System.Drawing.Size(150, 48);
            this.label_Encryption.Text = "加密类型：";
            // 
            // comboBox_Encryption
            // 
            this.comboBox_Encryption.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_Encryption.Font = new System.Drawing.Font("宋体", 12F);
            this.comboBox_Encryption.Location = new System.Drawing.Point(190, 170);
            this.comboBox_Encryption.Name = "comboBox_Encryption";
            this.comboBox_Encryption.Size = new System.Drawing.Size(220, 28);
            this.comboBox_Encryption.TabIndex = 5;
            this.comboBox_Encryption.SelectedIndexChanged += new System.EventHandler(this.comboBox_Encryption_SelectedIndexChanged);
            // 
            // label_Password
            // 
            this.label_Password.Font = new System.Drawing.Font("宋体", 12F);
            this.label_Password.Location = new System.Drawing.Point(30, 230);
            this.label_Password.Name = "label_Password";
            this.label_Password.Size = new System.Drawing.Size(150, 48);
            this.label_Password.Text = "密码：";
            // 
            // textBox_Password
            // 
            this.textBox_Password.Font = new System.Drawing.Font("宋体", 12F);
            this.textBox_Password.Location = new System.Drawing.Point(190, 230);
            this.textBox_Password.MaxLength = 64;
            this.textBox_Password.Name = "textBox_Password";
            this.textBox_Password.PasswordChar = '*';
            this.textBox_Password.Size = new System.Drawing.Size(220, 28);
            this.textBox_Password.TabIndex = 6;
            // 
            // checkBox_Display
            // 
            this.checkBox_Display.Font = new System.Drawing.Font("宋体", 12F);
            this.checkBox_Display.Location = new System.Drawing.Point(420, 226);
            this.checkBox_Display.Name = "checkBox_Display";
            this.checkBox_Display.Size = new System.Drawing.Size(160, 48);
            this.checkBox_Display.TabIndex = 7;
            this.checkBox_Display.Text = "显示字符(&D)";
            this.checkBox_Display.UseVisualStyleBackColor = true;
            this.checkBox_Display.CheckedChanged += new System.EventHandler(this.checkBox_Display_CheckedChanged);
            // 
            // label_KeyIndex
            // 
            this.label_KeyIndex.Font = new System.Drawing.Font("宋体", 12F);
            this.label_KeyIndex.Location = new System.Drawing.Point(30, 290);
            this.label_KeyIndex.Name = "label_KeyIndex";
            this.label_KeyIndex.Size = new System.Drawing.Size(150, 28);
            this.label_KeyIndex.Text = "密钥索引：";
            this.label_KeyIndex.Visible = false;
            // 
            // comboBox_KeyIndex
            // 
            this.comboBox_KeyIndex.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_KeyIndex.Font = new System.Drawing.Font("宋体", 12F);
            this.comboBox_KeyIndex.Items.AddRange(new object[] { "1", "2", "3", "4" });
            this.comboBox_KeyIndex.Location = new System.Drawing.Point(190, 290);
            this.comboBox_KeyIndex.Name = "comboBox_KeyIndex";
            this.comboBox_KeyIndex.Size = new System.Drawing.Size(80, 28);
            this.comboBox_KeyIndex.TabIndex = 8;
            this.comboBox_KeyIndex.Visible = false;
            // 
            // label_Searching
            // 
            this.label_Searching.Font = new System.Drawing.Font("宋体", 10F);
            this.label_Searching.Location = new System.Drawing.Point(30, 350);
            this.label_Searching.Name = "label_Searching";
            this.label_Searching.Size = new System.Drawing.Size(510, 24);
            this.label_Searching.Visible = false;
            // 
            // buttonLaterWifiSettings
            // 
            this.buttonLaterWifiSettings.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonLaterWifiSettings.Font = new System.Drawing.Font("宋体", 12F);
            this.buttonLaterWifiSettings.Location = new System.Drawing.Point(520, 560);
            this.buttonLaterWifiSettings.Name = "buttonLaterWifiSettings";
            this.buttonLaterWifiSettings.Size = new System.Drawing.Size(150, 36);
            this.buttonLaterWifiSettings.TabIndex = 10;
            this.buttonLaterWifiSettings.Text = "稍后(&L)";
            this.buttonLaterWifiSettings.UseVisualStyleBackColor = true;
            this.buttonLaterWifiSettings.Click += new System.EventHandler(this.buttonLaterWifiSettings_Click);
            // 
            // buttonNextWifiSettings
            // 
            this.buttonNextWifiSettings.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonNextWifiSettings.Font = new System.Drawing.Font("宋体", 12F);
            this.buttonNextWifiSettings.Location = new System.Drawing.Point(690, 560);
            this.buttonNextWifiSettings.Name = "buttonNextWifiSettings";
            this.buttonNextWifiSettings.Size = new System.Drawing.Size(150, 36);
            this.buttonNextWifiSettings.TabIndex = 9;
            this.buttonNextWifiSettings.Text = "下一步(&N)";
            this.buttonNextWifiSettings.UseVisualStyleBackColor = true;
            this.buttonNextWifiSettings.Click += new System.EventHandler(this.buttonNextWifiSettings_Click);
            // 
            // WifiSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(880, 658);
            this.Controls.Add(this.pictureBox_Logo);
            this.Controls.Add(this.pictureBox_LogoRight);
            this.Controls.Add(this.pictureBox_WifiSelectNotice);
            this.Controls.Add(this.label_SSID);
            this.Controls.Add(this.comboBox_SSID);
            this.Controls.Add(this.buttonRefreshWifiSettings);
            this.Controls.Add(this.label_Encryption);
            this.Controls.Add(this.comboBox_Encryption);
            this.Controls.Add(this.label_Password);
            this.Controls.Add(this.textBox_Password);
            this.Controls.Add(this.checkBox_Display);
            this.Controls.Add(this.label_KeyIndex);
            this.Controls.Add(this.comboBox_KeyIndex);
            this.Controls.Add(this.label_Searching);
            this.Controls.Add(this.buttonLaterWifiSettings);
            this.Controls.Add(this.buttonNextWifiSettings);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WifiSettings";
            this.Text = "示例打印机安装";
            this.Load += new System.EventHandler(this.WifiSettings_Load);
            this.Shown += new System.EventHandler(this.WifiSettings_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Logo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_LogoRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_WifiSelectNotice)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

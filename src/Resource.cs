/*
 * Holds the installer's user-interface texts in simplified Chinese or English, choosing one
 * language once in the constructor from a locale identifier string. Callers read the public fields
 * directly. Control fields hold button and label captions, IntInfo fields hold progress lines and
 * titles, and Msg fields hold message-box captions and validation texts.
 */
namespace InstallWCore
{
    class Resource
    {
        /// <summary>
        /// True selects the Chinese texts, and it stays true unless the constructor sees the
        /// English identifier.
        /// </summary>
        public bool bSC = true;

        /// <summary>
        /// Captions for controls, where "(&amp;X)" marks the Alt access-key letter in Windows Forms
        /// text. Only Control_20 has an initializer, so any other caption a branch does not assign
        /// stays null.
        /// </summary>
        public string ResStr_Control_1;
        public string ResStr_Control_2;
        public string ResStr_Control_3;
        public string ResStr_Control_4;
        public string ResStr_Control_5;
        public string ResStr_Control_6;
        public string ResStr_Control_7;
        public string ResStr_Control_8;
        public string ResStr_Control_9;
        public string ResStr_Control_10;
        public string ResStr_Control_11;
        public string ResStr_Control_12;
        public string ResStr_Control_13;
        public string ResStr_Control_14;
        public string ResStr_Control_15;
        public string ResStr_Control_16;
        public string ResStr_Control_17;
        public string ResStr_Control_18;
        public string ResStr_Control_19;
        public string ResStr_Control_20 = "";

        /// <summary>
        /// Progress and status lines, plus a title (19) and a "more help" caption (20). Both
        /// branches assign every one of them.
        /// </summary>
        public string ResStr_IntInfo_0;
        public string ResStr_IntInfo_1;
        public string ResStr_IntInfo_2;
        public string ResStr_IntInfo_3;
        public string ResStr_IntInfo_4;
        public string ResStr_IntInfo_5;
        public string ResStr_IntInfo_6;
        public string ResStr_IntInfo_7;
        public string ResStr_IntInfo_8;
        public string ResStr_IntInfo_9;
        public string ResStr_IntInfo_10;
        public string ResStr_IntInfo_11;
        public string ResStr_IntInfo_12;
        public string ResStr_IntInfo_13;
        public string ResStr_IntInfo_14;
        public string ResStr_IntInfo_15;
        public string ResStr_IntInfo_16;
        public string ResStr_IntInfo_17;
        public string ResStr_IntInfo_18;
        public string ResStr_IntInfo_19;
        public string ResStr_IntInfo_20 = "";

        /// <summary>
        /// Message-box captions (0 and 1) and validation or status texts. Msg_8 is assigned by
        /// neither branch and keeps its null default, while Msg_10 keeps its empty initializer.
        /// </summary>
        public string ResStr_Msg_0;
        public string ResStr_Msg_1;
        public string ResStr_Msg_2;
        public string ResStr_Msg_3;
        public string ResStr_Msg_4;
        public string ResStr_Msg_5;
        public string ResStr_Msg_6;
        public string ResStr_Msg_7;
        public string ResStr_Msg_8;
        public string ResStr_Msg_9;
        public string ResStr_Msg_10 = "";

        /// <summary>
        /// Only the exact strings "0x00000409" and "1033" switch to English; they are the same
        /// locale identifier, because 0x409 is 4×256+9 = 1033. An empty string or any other value,
        /// including other English locales, keeps the Chinese texts.
        /// </summary>
        public Resource(string intLang)
        {
            if (intLang.Length > 0)
            {
                if (intLang == "0x00000409" || intLang == "1033")
                {
                    bSC = false;
                }
            }

            // The Chinese branch sets only some Control captions: 1, 3, 4, 5, 7, 8, 9, 14, 16, 17
            // and 18 stay null here, so a form reading them gets null instead of text.
            if (bSC)
            {
                ResStr_Control_2 = "密码：";
                ResStr_Control_6 = "请选择一个类型";
                ResStr_Control_10 = "不使用";
                ResStr_Control_11 = "WEP";
                ResStr_Control_12 = "WPA2_PSK_AES";
                ResStr_Control_13 = "混合模式 PSK";
                ResStr_Control_15 = "WEP密钥：";
                ResStr_Control_19 = "退出 (&Q)";
                ResStr_Control_20 = "安装失败";

                ResStr_Msg_0 = "错误";
                ResStr_Msg_1 = "警告";
                // The lengths in Msg_2 are those of WEP keys: 5 or 13 ASCII bytes, which is 10 or
                // 26 hex digits for 40- and 104-bit keys. Msg_3 gives the WPA pre-shared key rule
                // of 8 to 63 ASCII characters or 64 hex digits. These strings only state the rules
                // and check nothing themselves.
                ResStr_Msg_2 = "密码必须是5/13个ASCII字符或者10/26个十六进制字符，请确认后再次输入。";
                ResStr_Msg_3 = "密码必须是8到63个ASCII字符或者64个十六进制字符，请确认后再次输入。";
                ResStr_Msg_4 = "手动配置网络必须选择一种密码方式，请确认后再次输入。";
                ResStr_Msg_5 = "正在搜索无线网络，请稍等。";
                ResStr_Msg_6 = "网络配置不正确，请确认后再次输入。";
                ResStr_Msg_7 = "没有找到安装驱动包，请重新下载或解压。";
                // Msg_9 states the 1 to 32 character limit of a Wi-Fi network name (SSID), and
                // both languages give the same rule.
                ResStr_Msg_9 = "网络名称必须是1到32个字符，请确认后再次输入。";

                // The IntInfo texts are grouped by phase: 1 to 8 cover adding drivers and USB or
                // Wi-Fi devices, 9 to 14 cover uninstall steps, 15 and 16 cover searching, and 17
                // and 18 are the end messages.
                ResStr_IntInfo_0 = "开始！";
                ResStr_IntInfo_1 = "正在添加打印机驱动程序 ......";
                ResStr_IntInfo_2 = "正在添加图像扫描仪驱动程序 ......";
                ResStr_IntInfo_3 = "正在更新设置 ......";
                ResStr_IntInfo_4 = "正在添加有线打印机（USB） ......";
                ResStr_IntInfo_5 = "正在添加扫描仪(USB) ......";
                ResStr_IntInfo_6 = "正在寻找打印机 ......";
                ResStr_IntInfo_7 = "正在添加无线打印机（Wi-Fi） ......";
                ResStr_IntInfo_8 = "正在配置无线方案 ......";
                ResStr_IntInfo_9 = "正在删除配置 ......";
                ResStr_IntInfo_10 = "正在删除打印机 ......";
                ResStr_IntInfo_11 = "正在删除扫描仪 ......";
                ResStr_IntInfo_12 = "正在清空作业 ......";
                ResStr_IntInfo_13 = "正在初始化网络环境 ......";
                ResStr_IntInfo_14 = "正在完成卸载 ......";
                ResStr_IntInfo_15 = "正在搜索 ......";
                ResStr_IntInfo_16 = "正在寻找设备 ......";
                ResStr_IntInfo_17 = "安装结束！";
                ResStr_IntInfo_18 = "卸载结束！";
                ResStr_IntInfo_19 = "博远打印机安装";
                ResStr_IntInfo_20 = "更多帮助";
            }
            //英语
            else
            {
                // Unlike the Chinese branch, this branch assigns every Control caption from 1 to
                // 20.
                ResStr_Control_1 = "SSID:";
                ResStr_Control_2 = "Passphrase:";
                ResStr_Control_3 = "Refresh (&R)";
                // The embedded "\r\n" breaks these two captions onto two lines inside their
                // controls.
                ResStr_Control_4 = "Display\r\nCharacters(&D)";
                ResStr_Control_5 = "Encryption\r\nType:";
                ResStr_Control_6 = "Choose an option";
                ResStr_Control_7 = "Later (&L)";
                ResStr_Control_8 = "Next (&N)";
                ResStr_Control_9 = "Print Test Page";
                ResStr_Control_10 = "No Security";
                ResStr_Control_11 = "WEP";
                ResStr_Control_12 = "WPA2_PSK_AES";
                ResStr_Control_13 = "Mixed Mode PSK";
                ResStr_Control_14 = "Key index:";
                ResStr_Control_15 = "WEP key:";
                ResStr_Control_16 = "Restart now";
                ResStr_Control_17 = "Restart later";
                ResStr_Control_18 = "Finish (&F)";
                ResStr_Control_19 = "Quit (&Q)";
                ResStr_Control_20 = "Installation Failed";

                ResStr_Msg_0 = "Error";
                ResStr_Msg_1 = "Warning";
                ResStr_Msg_2 = "The password must be 5 or 13 ASCII characters or 10 or 26 hex characters, please check and enter again.";
                ResStr_Msg_3 = "The password must be 8 to 63 ASCII characters or 64 hex characters, please check and enter again.";
                ResStr_Msg_4 = "A password method must be selected for manual network configuration, please check and enter again.";
                ResStr_Msg_5 = "Searching for Wi-Fi. Please wait.";
                ResStr_Msg_6 = "The network configuration is incorrect.  Please check and enter again.";
                ResStr_Msg_7 = "No driver package found. Please download or unzip it again.";
                ResStr_Msg_9 = "The network name must be 1 to 32 characters long. Please check and enter again.";

                ResStr_IntInfo_0 = "Start!";
                ResStr_IntInfo_1 = "Adding printer driver ......";
                ResStr_IntInfo_2 = "Adding scanner driver ......";
                ResStr_IntInfo_3 = "Updating settings ......";
                ResStr_IntInfo_4 = "Adding USB printer ......";
                ResStr_IntInfo_5 = "Adding USB scanner ......";
                ResStr_IntInfo_6 = "Looking for printers ......";
                ResStr_IntInfo_7 = "Adding Wi-Fi printer ......";
                ResStr_IntInfo_8 = "Configuring wireless solutions ......";
                ResStr_IntInfo_9 = "Deleting configuration ......";
                ResStr_IntInfo_10 = "Deleting printer ......";
                ResStr_IntInfo_11 = "Deleting scanner ......";
                ResStr_IntInfo_12 = "Clearing jobs ......";
                ResStr_IntInfo_13 = "Initializing network environment ......";
                ResStr_IntInfo_14 = "Completing uninstall ......";
                ResStr_IntInfo_15 = "Searching ......";
                ResStr_IntInfo_16 = "Looking for scanner ......";
                ResStr_IntInfo_17 = "Install to the end !";
                ResStr_IntInfo_18 = "Uninstall to the end !";
                ResStr_IntInfo_19 = "Evritra Printer Installation";
                ResStr_IntInfo_20 = "More Info";
            }
        }
    }
}

/*
 * Gathers what the installer needs to know about the installed driver package and about the
 * devices attached to the machine. initDriverPackage reads the package folder from the registry.
 * It then uses examDriverPackage to turn the printer and scanner folders into INF file paths, and
 * fills the model lists from those files with the INI helpers. getConnectPrint and getConnectScan
 * ask Core.callInstall which devices are attached and match them against those lists, so
 * initDriverPackage has to run first. The registry and INI helpers catch exceptions, log them
 * through External.writeLog and return empty or default values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

using Microsoft.Win32;
using System.Windows.Forms;

using System.Threading;
using System.Security.Cryptography;



namespace InstallWCore
{
    public class DriverInfo
    {
        /// <summary>
        /// Wide-string binding used by ReadIniData to read one value into a StringBuilder of fixed
        /// capacity.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern long GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// Byte-array ANSI binding. When the section or key is null, the call fills the buffer with
        /// zero-terminated names, and the return value counts the bytes copied without the final
        /// zero. readSections and ReadKeys split that buffer themselves.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileStringA", CharSet = CharSet.Ansi)]
        private static extern uint GetPrivateProfileStringA(string section, string key, string def, Byte[] retVal, int size, string filePath);

        /// <summary>
        /// This is the parent of the system folder, normalised: "C:\Windows\System32\.." becomes
        /// "C:\Windows". A trailing separator is dropped, so a root ("/" under Mono) becomes "" and
        /// winFolder + "\INF" stays a plain rooted path.
        /// </summary>
        public static string winFolder = Path.GetFullPath(Environment.GetFolderPath(Environment.SpecialFolder.System) + "\\..").TrimEnd('\\', '/');

        public bool Is64BitOS = false;
        public bool bWindowsXP = false;
        /// <summary>
        /// Starts as the package's printer driver folder. examDriverPackage replaces it with the
        /// first .inf file found under the language subfolder, or with an empty string when that
        /// folder does not exist.
        /// </summary>
        public string printInf = "";
        /// <summary>
        /// Same as printInf for the scanner driver, but with no language subfolder.
        /// </summary>
        public string scanInf = "";
        public string installType = "";
        /// <summary>
        /// Language code from getLanguage, such as "0x00000409". examDriverPackage uses it to
        /// choose the English or the Chinese subfolder.
        /// </summary>
        public string installLang = "";
        public string userGuide = "";
        /// <summary>
        /// Model names read from the printer INF section named by Config.infSectionKey.
        /// getConnectPrint matches detected printers against this list.
        /// </summary>
        public List<string> printDriverList = new List<string>();
        /// <summary>
        /// Filled by setConnectPrint with one entry per printDriverList item, in the same order, so
        /// index i of both lists refers to the same model.
        /// </summary>
        public List<string> printUsbPortList = new List<string>();
        /// <summary>
        /// Scanner names from the Models.NTx86.5 section, with the network entries collected in
        /// scanDeviceList_Net removed.
        /// </summary>
        public List<string> scanDeviceList = new List<string>();
        public List<string> scanDeviceList_Net = new List<string>();

        private string typeRegKey = "";
        private string langRegKey = Config.langRegKey;

        /// <summary>
        /// Starts as the system folder; the constructor replaces it with winFolder + "\SysWOW64"
        /// whatever the OS bitness.
        /// </summary>
        public string wow64 = Environment.GetFolderPath(Environment.SpecialFolder.System);

        /// <summary>
        /// After initDriverPackage, holds the registry Path value with its last backslash segment
        /// removed.
        /// </summary>
        public string path = "";

        private string printRegKey = "SYSTEM\\ControlSet01\\Enum\\USBPRINT\\";

        /// <summary>
        /// Version.Major is an integer, so comparing it with 5.1 sets bWindowsXP for major version
        /// 5 or lower.
        /// </summary>
        public DriverInfo()
        {
            Is64BitOS = Environment.Is64BitOperatingSystem;
            wow64 = DriverInfo.winFolder + "\\SysWOW64";

            if (Environment.OSVersion.Version.Major <= 5.1)
            {
                bWindowsXP = true;
            }
        }

        /// <summary>
        /// Reads Selectlanguage under the current-user key langRegKey. getRegeditValue returns ""
        /// when the key or value is missing, and in that case the code falls back to "0x00000804"
        /// on a zh-CN installed UI culture and to "0x00000409" otherwise. If an exception escapes,
        /// the initial "0x00000409" is returned.
        /// </summary>
        public string getLanguage()
        {
            string retString = "0x00000409";
            try
            {
                External.writeLog("getLanguage start");
                External.writeLog(langRegKey);
                retString = getRegeditValue(langRegKey, "Selectlanguage", "CU");

                if (string.IsNullOrEmpty(retString))
                {
                    External.writeLog("IsNullOrEmpty");
                    if (System.Globalization.CultureInfo.InstalledUICulture.Name != "zh-CN")
                    {
                        retString = "0x00000409";
                    }
                    else
                    {
                        retString = "0x00000804";
                    }
                }

                External.writeLog("getLanguage end");
            }
            catch (Exception ex)
            {
                External.writeLog(ex.ToString());
            }
            return retString;
        }

        /// <summary>
        /// Reads the same value from the local machine, first under installTypePath and then under
        /// installTypePathX64, and defaults to "0x00000409". Unlike getLanguage, it has no
        /// culture-based fallback.
        /// </summary>
        public string getLanguagePlus()
        {
            string retString = "0x00000409";
            try
            {
                External.writeLog("getLanguagePlus start");
                retString = getRegeditValue(Config.installTypePath, "Selectlanguage", "LM");
                if (retString.Length == 0)
                {
                    retString = getRegeditValue(Config.installTypePathX64, "Selectlanguage", "LM");
                }
                if (string.IsNullOrEmpty(retString))
                {
                    retString = "0x00000409";
                }
                External.writeLog("getLanguagePlus end");
            }
            catch (Exception ex)
            {
                External.writeLog(ex.ToString());
            }
            return retString;
        }

        public void initDriverPackage()
        {
            try
            {
                //查詢驅動包安裝信息
                typeRegKey = Config.installTypePath;
                // installLang must be set before examDriverPackage runs, because that method picks
                // the language subfolder from it.
                installLang = getLanguage();
                External.writeLog("installLang: " + installLang);
                path = getRegeditValue(typeRegKey, "Path", "LM");
                // An empty Path under the first key falls back to the X64 key. typeRegKey keeps
                // whichever key was used, so Type is read later from the same place.
                if(path.Length == 0)
                {
                    typeRegKey = Config.installTypePathX64;
                    path = getRegeditValue(typeRegKey, "Path", "LM");
                }

                External.writeLog("path: " + path);

                if (path.Length > 0)
                {
                    // Drops the last path segment, for example "C:\Pkg\Bin" becomes "C:\Pkg". The
                    // Drivers and Startup folders are then built from that root.
                    path = path.Substring(0, path.LastIndexOf('\\'));
                    printInf = path + "\\Drivers\\Printer";
                    scanInf = path + "\\Drivers\\Scanner";
                    userGuide = path + "\\Startup\\Manual";

                    // After this call printInf and scanInf are either INF file paths or empty
                    // strings, so the Length checks below skip a missing part of the package.
                    examDriverPackage();
                    if (printInf.Length > 0)
                    {
                        printDriverList = ReadKeys(Config.infSectionKey, printInf);
                    }
                    External.writeLog("printInf: " + printInf);

                    if (scanInf.Length > 0)
                    {
                        foreach (string str in ReadKeys("Models.NTx86.5", scanInf))
                        {
                            // Keys whose upper-cased name contains ".LAN" after the first
                            // character count as network scanners. ReadIniData takes the second
                            // comma-separated field of each such key, and those names are removed
                            // from scanDeviceList below.
                            if (str.ToUpper().IndexOf(".LAN") > 0)
                            {
                                scanDeviceList_Net.Add(ReadIniData("Models.NTx86.5", str, scanInf));
                            }
                        }
                    }
                    if (scanInf.Length > 0)
                    {
                        scanDeviceList = ReadScanInf("Models.NTx86.5", scanInf);

                        //去除网络扫描
                        foreach (string str in scanDeviceList_Net)
                        {
                            // List.Remove drops only the first entry equal to each network name.
                            scanDeviceList.Remove(str);
                        }
                    }
                    External.writeLog("scanInf: " + scanInf);

                    installType = getRegeditValue(typeRegKey, "Type", "LM");
                    External.writeLog("installType: " + installType);
                }
            }
            catch (Exception ex)
            {
                External.writeLog(ex.ToString());
            }
        }

        /// <summary>
        /// Turns the folder paths built by initDriverPackage into single INF file paths. The
        /// printer folder and userGuide get a language subfolder: "\English" for "0x00000409" or
        /// "1033", and "\Chinese" for any other value, including an empty one.
        /// </summary>
        public void examDriverPackage()
        {
            try
            {
                string suffix = @"\Chinese";
                if (installLang.Length > 0)
                {
                    if (installLang == "0x00000409" || installLang == "1033")
                    {
                        suffix = @"\English";
                    }
                }
                     
                printInf = printInf + suffix;
                if (Directory.Exists(printInf))
                {
                    // Searches recursively and keeps whichever path GetFiles returns first.
                    printInf = Directory.GetFiles(printInf, "*.inf", SearchOption.AllDirectories)[0];
                }
                else
                {
                    printInf = string.Empty;
                }

                if (Directory.Exists(scanInf))
                {
                    scanInf = Directory.GetFiles(scanInf, "*.inf", SearchOption.AllDirectories)[0];
                }
                else
                {
                    scanInf = string.Empty;
                }
                // The user guide folder gets the same language suffix as the printer folder.
                userGuide = userGuide + suffix;
            }
            catch (Exception ex)
            {
                External.writeLog(ex.ToString());
            }
        }  //examDriverPackage

        /// <summary>
        /// Asks Core for the attached printers and parses their names and ports as two parallel
        /// lists. If no printer is found and installType is "Usb", it waits 10 seconds on the
        /// calling thread and asks once more. The ref arguments are left unchanged when nothing
        /// matches.
        /// </summary>
        public void getConnectPrint(ref string connectedPrint, ref string connectedPortUSB, string installType)
        {
            try
            {
                string callBackPrint = Core.callInstall("find-connected-print", "", "", "", "", "");
                External.writeLog("callBackPrint: " + callBackPrint);
                List<string> printList = Config.analysFindPrintCallbackString(callBackPrint);
                List<string> portList = Config.analysFindPortCallbackString(callBackPrint);
                if (printList.Count == 0 && installType == "Usb")
                {
                    Thread.Sleep(10000);
                    callBackPrint = "";
                    printList.Clear();
                    portList.Clear();
                    callBackPrint = Core.callInstall("find-connected-print", "", "", "", "", "");
                    External.writeLog("callBackPrint(again): " + callBackPrint);
                    printList = Config.analysFindPrintCallbackString(callBackPrint);
                    portList = Config.analysFindPortCallbackString(callBackPrint);
                }

                // The outer loop runs over the detected printers, so among several matches the
                // detection order decides which one wins.
                for (int i = 0; i < printList.Count; i++)
                {
                    for (int j = 0; j < printDriverList.Count; j++)
                    {
                        string currPrint = printDriverList[j];

                        // Names are compared with spaces removed from the driver name and case
                        // ignored, so "Model X1" matches "MODELX1". portList is indexed in parallel
                        // with printList, and a match with an empty port is skipped.
                        if (currPrint.ToUpper().Replace(" ", "") == printList[i].ToUpper() && !string.IsNullOrEmpty(portList[i]))
                        {
                            connectedPrint = currPrint;
                            connectedPortUSB = portList[i];
                            return;
                        }
                        
                    }
                }
            }
            catch (Exception ex)
            {
                External.writeLog(ex.ToString());
            }
        }

        /// <summary>
        /// For every printDriverList entry, adds connectedPortUSB when the names are equal ignoring
        /// case, and "" otherwise. Entries are appended to the existing list, which this method
        /// does not clear.
        /// </summary>
        public void setConnectPrint(string connectedPrint, string connectedPortUSB)
        {
            try
            {
                foreach (string str in printDriverList)
                {
                    if (str.ToUpper() == connectedPrint.ToUpper())
                    {
                        printUsbPortList.Add(connectedPortUSB);
                    }
                    else
                    {
                        printUsbPortList.Add("");
                    }
                }
            }
            catch (Exception ex)
            {
                External.writeLog(ex.ToString());
            }
        }

        /// <summary>
        /// A detected scanner matches when its text contains a scanDeviceList name, ignoring case.
        /// For example, "XYZ Scan 200 (USB)" matches "Scan 200". The first match in detection order
        /// is taken, and connectedScan is unchanged when nothing matches.
        /// </summary>
        public void getConnectScan(ref string connectedScan)
        {
            try
            {
                string callBackScan = Core.callInstall("find-connected-scan", "", "", "", "", "");
                External.writeLog("callBackScan: " + callBackScan);
                List<string> pList = Config.analysFindScanCallbackString(callBackScan);

                foreach (string str in pList)
                {
                    for (int i = 0; i < scanDeviceList.Count; i++)
                    {
                        string currScan = scanDeviceList[i];

                        if (str.ToUpper().IndexOf(currScan.ToUpper()) >= 0)
                        {
                            connectedScan = currScan;
                            return;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                External.writeLog(ex.ToString());
            }
        }

        #region 注冊表相關
        /// <summary>
        /// Opens searchReg under the local machine and compares each subkey name with deviceKey,
        /// ignoring case. When searchReg does not exist, OpenSubKey returns null, GetSubKeyNames
        /// throws, the exception is logged and the method returns false.
        /// </summary>
        public bool isRegeditItemExist(string deviceKey, string searchReg)  //檢查注冊表項是否存在(忽略大小寫）
        {
            try
            {
                RegistryKey localMachine = Microsoft.Win32.Registry.LocalMachine;
                RegistryKey searchRegPath = localMachine.OpenSubKey(searchReg);

                string[] keyInfos = searchRegPath.GetSubKeyNames();
                foreach(string key in keyInfos)
                {
                    if (deviceKey.ToUpper() == key.ToUpper())
                    {
                        localMachine.Close();
                        searchRegPath.Close();
                        return true;
                    }
                }
                searchRegPath.Close();
            }
            catch (Exception ex)
            {
                External.writeLog(ex.ToString());
            }
            return false;
        }  //isRegeditItemExist

        /// <summary>
        /// Works like the overload above, but compares names after removing "Evritra", "Image" and
        /// "_" from both and trimming. For example, "Evritra_X100" and "X100 Image" both reduce to
        /// "X100". subRegKey receives the name as spelled in the registry.
        /// </summary>
        public bool isRegeditItemExist(string deviceKey, string searchReg, ref string subRegKey)  //檢查注冊表項是否存在(忽略大小寫）
        {
            // The Replace calls are case-sensitive; only the final comparison ignores case.
            string trimmedDeviceKey = deviceKey.Replace("Evritra", "").Replace("Image", "").Replace("_", "").Trim();

            try
            {
                RegistryKey localMachine = Microsoft.Win32.Registry.LocalMachine;
                RegistryKey searchRegPath = localMachine.OpenSubKey(searchReg);

                string[] keyInfos = searchRegPath.GetSubKeyNames();

                foreach (string key in keyInfos)
                {
                    if (key.Replace("Evritra", "").Replace("Image", "").Replace("_", "").Trim().ToUpper() == trimmedDeviceKey.ToUpper())
                    {
                        subRegKey = key;
                        localMachine.Close();
                        searchRegPath.Close();
                        return true;
                    }
                }
                searchRegPath.Close();
            }
            catch (Exception ex)
            {
                External.writeLog(ex.ToString());
            }
            return false;
        }  //isRegeditItemExist

        /// <summary>
        /// Acts only when pathReg contains "SOFTWARE\" in any case, and otherwise does nothing. It
        /// walks down one segment at a time under SOFTWARE and creates missing keys, then sets the
        /// value as a string. For example, "SOFTWARE\Vendor\App" gives the segments "Vendor" and
        /// "App".
        /// </summary>
        public void writeRegeditValue(string pathReg, string key, string value, string root)  //向注冊表中寫入鍵值對
        {
            RegistryKey ol = null;
            try
            {
                if(pathReg.ToUpper().IndexOf("SOFTWARE\\") >= 0)
                {
                    if (root.ToUpper() == "LM")
                    {
                        ol = Microsoft.Win32.Registry.LocalMachine;
                    }
                    else if (root.ToUpper() == "CU")
                    {
                        ol = Microsoft.Win32.Registry.CurrentUser;
                    }
                    ol = ol.OpenSubKey("SOFTWARE", Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);

                    // The pattern matches the literal text "SOFTWARE\" wherever it appears,
                    // ignoring case.
                    pathReg = System.Text.RegularExpressions.Regex.Replace(pathReg, "SOFTWARE\\\\", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    string[] softPath = pathReg.Split(new char[] { '\\' });
                    foreach (string str in softPath)
                    {
                        RegistryKey parent = ol;
                        if (ol.OpenSubKey(str) == null)
                        {
                            ol.CreateSubKey(str, Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree).Close();
                        }
                        ol = ol.OpenSubKey(str, Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
                        // Each parent is closed once its child is open, so only the deepest key
                        // stays open, and the finally block closes it.
                        parent.Close();
                    }
                    ol.SetValue(key, value);

                }
            }
            catch (Exception ex)
            {
                External.writeLog(ex.ToString());
            }
            finally
            {
                if (ol != null)
                {
                    ol.Close();
                }
            }
        }  //writeRegeditValue

        /// <summary>
        /// Deletes the whole subtree, and passing false means a missing key raises no error. For
        /// "LM" on a 64-bit OS, the case-sensitive "SOFTWARE\" becomes "SOFTWARE\WOW6432Node\", so
        /// "SOFTWARE\A\B" is deleted as "SOFTWARE\WOW6432Node\A\B". Any root other than "LM" or
        /// "CU" deletes nothing.
        /// </summary>
        public void deleteRegeditValue(string regPathTree, string root)  //删除注册表中指定Key
        {
            RegistryKey ol = null;
            try
            {
                if (root.ToUpper() == "LM")
                {
                    ol = Microsoft.Win32.Registry.LocalMachine;
                    if(Environment.Is64BitOperatingSystem && regPathTree.IndexOf("SOFTWARE\\") >= 0)
                    {
                        regPathTree = regPathTree.Replace("SOFTWARE\\", "SOFTWARE\\WOW6432Node\\");
                    }
                }
                else if (root.ToUpper() == "CU")
                {
                    ol = Microsoft.Win32.Registry.CurrentUser;
                }
                if (ol != null)
                {
                    ol.DeleteSubKeyTree(regPathTree, false);
                }
            }
            catch (Exception ex)
            {
                External.writeLog(ex.ToString());
            }
            finally
            {
                if (ol != null)
                {
                    ol.Close();
                }
            }
        }  //deleteRegeditValue

        /// <summary>
        /// root must be "LM" or "CU" in any case. Any other root, a missing key or a missing value
        /// ends in the catch block and returns "". The value is converted with ToString, so a DWORD
        /// 1033 comes back as "1033", which is the form the language checks accept.
        /// </summary>
        public static string getRegeditValue(string regPath, string name, string root)  //讀取注冊表名為name的值
        {
            string retString = "";
            RegistryKey ol = null;
            if (root.ToUpper() == "LM")
            {
                ol = Microsoft.Win32.Registry.LocalMachine;
            }
            else if (root.ToUpper() == "CU")
            {
                ol = Microsoft.Win32.Registry.CurrentUser;
            }

            try
            {
                using (RegistryKey subKey = ol.OpenSubKey(regPath))
                {
                    retString = subKey.GetValue(name).ToString();
                }
            }
            catch (Exception ex)
            {
                External.writeLog(ex.ToString());
            }
            finally
            {
                if (ol != null)
                {
                    ol.Close();
                }
            }
            return retString;
        } //getRegeditValue

        /// <summary>
        /// For each subkey of regPath under the local machine that has a "Device Parameters" child,
        /// reads its PortName. The last subkey that has one wins, and the result is "" when none
        /// has.
        /// </summary>
        public string getRegeditKeyValue(string regPath, string name) //读取键
        {
            string retString = "";
            RegistryKey ol = Microsoft.Win32.Registry.LocalMachine;
            try
            {
                RegistryKey enumKey = ol.OpenSubKey(regPath);
                string[] keys = enumKey.GetSubKeyNames();
                enumKey.Close();
                  
                foreach (string subKey in keys)
                {
                    string portParam = "Device Parameters";
                    string regNext = regPath + "\\" + subKey;
                    if (isRegeditItemExist(portParam, regNext))
                    {
                        regNext = regNext + "\\" + portParam;
                        using (RegistryKey paramKey = ol.OpenSubKey(regNext))
                        {
                            retString = paramKey.GetValue("PortName").ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                External.writeLog(ex.ToString());
            }
            finally
            {
               ol.Close();
            }
            return retString;
        }  //getRegeditKeyValue
        #endregion

        #region ini操作
        /// <summary>
        /// 获取所有Sections。对应函数：GetPrivateProfileSectionNames
        /// </summary>
        public static List<string> readSections(string iniFilename)
        {
            List<string> str = new List<string>();
            try
            {
                // A null section and key return every section name, each ended by a zero byte. The
                // loop cuts the buffer at each zero up to bufLen and decodes each piece with the
                // system ANSI code page. For example, the bytes "A\0B\0" with bufLen 4 give "A"
                // and "B". Output longer than 65536 bytes is cut off by the API.
                Byte[] buffer = new Byte[65536];
                //System.Text.Encoding.Default 解决乱码问题
                uint bufLen = GetPrivateProfileStringA(null, null, null, buffer, buffer.Length, iniFilename);
                int tmp = 0;
                for (int i = 0; i < bufLen; i++)
                {
                    if (buffer[i] == 0)
                    {
                        str.Add(System.Text.Encoding.Default.GetString(buffer, tmp, i - tmp));
                        tmp = i + 1;
                    }
                }
            }
            catch (Exception ex)
            {
                External.writeLog(ex.ToString());
            }
            return str;
        }  //readSections

        /// <summary>
        /// 获取某个Section所有Id。对应函数：GetPrivateProfileSection
        /// </summary>
        public static List<string> ReadKeys(string SectionName, string iniFilename)
        {
            List<string> str = new List<string>();
            try
            {
                // Same splitting as readSections, but with a section name, so the pieces are that
                // section's key names. Double quotes are removed, so "Model X" in quotes comes
                // back without them.
                Byte[] buffer = new Byte[65536];
                uint bufLen = GetPrivateProfileStringA(SectionName, null, null, buffer, buffer.Length, iniFilename);
                int tmp = 0;
                for (int i = 0; i < bufLen; i++)
                {
                    if (buffer[i] == 0)
                    {
                        str.Add(System.Text.Encoding.Default.GetString(buffer, tmp, i - tmp).Replace("\"", ""));  
                        tmp = i + 1;
                    }
                }
            }
            catch (Exception ex)
            {
                External.writeLog(ex.ToString());
            }
            return str;
        }  //ReadKeys

        /// <summary>
        /// 读取数据
        /// </summary>
        public static string ReadIniData(string Section, string Key, string iniFilePath)
        {
            try
            {
                // Reads up to 1024 characters of Key's value and returns its second
                // comma-separated field, trimmed. For example, "inst , ID123 , x" gives "ID123". A
                // value without a comma, or a missing key, gives "".
                StringBuilder temp = new StringBuilder(1024);

                GetPrivateProfileString(Section, Key, "", temp, 1024, iniFilePath);

                string[] infos = temp.ToString().Split(new char[] { ',' });
                if(infos.Length > 1)
                {
                    return infos[1].Trim();
                }
            }
            catch (Exception ex)
            {
                External.writeLog(ex.ToString());
            }
            return "";
        }  //ReadIniData
        
        public static List<string> ReadScanInf(string SectionName, string iniFilename)
        {
            List<string> str = new List<string>();
            try
            {
                // Reads the file as plain text instead of through the profile API. It looks for
                // the first line that starts with [SectionName], ignoring case, and keeps the text
                // after the last comma of each following line, trimmed. For example, "A = inst,
                // USB\ID1" gives "USB\ID1".
                StreamReader sr = new StreamReader(iniFilename, System.Text.Encoding.Default);
                String line;
                bool bEnd = false;
                while ((line = sr.ReadLine()) != null && !bEnd)
                {
                    if (line.ToUpper().IndexOf("[" + SectionName.ToUpper() + "]") == 0)
                    {
                        // Collection stops at end of file, at a line starting with "[", or at a
                        // line of 10 characters or fewer, which includes a blank line.
                        while ((line = sr.ReadLine()) != null && line.IndexOf("[") != 0 && line.Length > 10)
                        {
                            str.Add(line.Remove(0, line.LastIndexOf(',') + 1).Trim());
                        }
                        bEnd = true;
                    }
                }
                sr.Close();
            }
            catch (Exception ex)
            {
                External.writeLog(ex.ToString());
            }
            return str;
        }  //ReadScanInf
        #endregion
    }
}

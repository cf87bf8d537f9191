using System;
using System.Collections.Generic;
using System.IO;

namespace InstallWCore
{
    /// <summary>
    /// Fixed names of the driver package, its registry keys and files, with the helpers that read
    /// devcon's output and keep the desktop shortcut, the scanner key and the address file. Failures
    /// are logged, not thrown.
    /// </summary>
    class Config
    {
        /// <summary>
        /// Where the package's setup writes Path, Type and Selectlanguage. The X64 key is where a
        /// 32-bit setup's values land on 64-bit Windows.
        /// </summary>
        public static string installTypePath = "SOFTWARE\\Evritra\\PrinterSetup";
        public static string installTypePathX64 = "SOFTWARE\\WOW6432Node\\Evritra\\PrinterSetup";
        /// <summary>
        /// Read under HKEY_CURRENT_USER for the language the user chose in the setup.
        /// </summary>
        public static string langRegKey = "SOFTWARE\\Evritra\\PrinterSetup";

        /// <summary>
        /// The models section of the printer INF; its key names are the driver names.
        /// </summary>
        public static string infSectionKey = "Evritra.NTamd64";
        /// <summary>
        /// The printer INF's 64-bit file name. Callers strip "64.INF" to match both INF names.
        /// </summary>
        public static string printSearchName = "EvritraPrinter64.INF";
        public static string scanSearchName = "EvritraScan.INF";

        public static string logFolder = DriverInfo.winFolder + "\\Temp\\InstallWCore";
        /// <summary>
        /// The cleanup batch sits outside the program folder, because the batch deletes that folder.
        /// </summary>
        public static string extDelBatch = DriverInfo.winFolder + "\\Temp\\InstallWCore_Uninstall.bat";
        public static string programData = "Evritra Printer";

        private static string productName_en = "Evritra Printer";
        private static string productName_cn = "博远打印机";

        private static string scanRegKey = "SOFTWARE\\Evritra\\NetScanner";
        private static string ipAddressFile = DriverInfo.winFolder + "\\Temp\\EvritraNetScanner.txt";

        /// <summary>
        /// True when the printer answers the Wi-Fi query.
        /// </summary>
        public static bool isSupportWifi(string printerName)
        {
            AsyncWorker.WiFiInfoRecord rec = new AsyncWorker().GetWiFiInfo(printerName);
            External.writeLog("isSupportWifi: " + printerName + ", " + rec.CmdResult.ToString());
            return rec.CmdResult == AsyncWorker.EnumCmdResult._ACK;
        }

        /// <summary>
        /// The model part of each USBPRINT id in devcon's find output:
        /// "USBPRINT\EvritraX100\7&amp;1A2B&amp;0&amp;USB001 : Evritra X100" gives "EvritraX100".
        /// </summary>
        public static List<string> analysFindPrintCallbackString(string callBack)
        {
            List<string> printList = new List<string>();
            foreach (string id in findPrintIds(callBack))
            {
                string model = id.Substring("USBPRINT\\".Length);
                int end = model.IndexOf('\\');
                printList.Add(end >= 0 ? model.Substring(0, end) : model);
            }
            return printList;
        }

        /// <summary>
        /// The port of each USBPRINT id, index for index with analysFindPrintCallbackString: the part
        /// after the id's last '&amp;', so the id above gives "USB001".
        /// </summary>
        public static List<string> analysFindPortCallbackString(string callBack)
        {
            List<string> portList = new List<string>();
            foreach (string id in findPrintIds(callBack))
            {
                int last = id.LastIndexOf('&');
                portList.Add(last >= 0 ? id.Substring(last + 1) : "");
            }
            return portList;
        }

        private static List<string> findPrintIds(string callBack)
        {
            return analysFindScanCallbackString(callBack).FindAll(id => id.ToUpper().StartsWith("USBPRINT\\"));
        }

        /// <summary>
        /// The device id of each "id : description" line of devcon's find output.
        /// </summary>
        public static List<string> analysFindScanCallbackString(string callBack)
        {
            List<string> idList = new List<string>();
            foreach (string line in (callBack ?? "").Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int sep = line.IndexOf(" : ");
                if (sep > 0)
                {
                    idList.Add(line.Substring(0, sep).Trim());
                }
            }
            return idList;
        }

        public static void writeFileAsBAT(string path, string text)
        {
            try
            {
                File.WriteAllText(path, text);
            }
            catch (Exception ex)
            {
                External.writeLog(ex.ToString());
            }
        }

        private static string desktopLink(bool bSC)
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + "\\" + (bSC ? productName_cn : productName_en) + ".lnk";
        }

        /// <summary>
        /// Renames the desktop shortcut to the product name of the chosen language.
        /// </summary>
        public static void modifyICO(bool bSC)
        {
            try
            {
                string otherLink = desktopLink(!bSC);
                if (File.Exists(otherLink))
                {
                    File.Delete(desktopLink(bSC));
                    File.Move(otherLink, desktopLink(bSC));
                }
            }
            catch (Exception ex)
            {
                External.writeLog(ex.ToString());
            }
        }

        public static void deleteICO()
        {
            try
            {
                File.Delete(desktopLink(true));
                File.Delete(desktopLink(false));
            }
            catch (Exception ex)
            {
                External.writeLog(ex.ToString());
            }
        }

        /// <summary>
        /// A 32-bit program's HKLM\SOFTWARE keys lie under WOW6432Node on 64-bit Windows, where
        /// DriverInfo.deleteRegeditValue looks for them.
        /// </summary>
        public void writeRegkey(string ip, string value)
        {
            string key = Environment.Is64BitOperatingSystem ? scanRegKey.Replace("SOFTWARE\\", "SOFTWARE\\WOW6432Node\\") : scanRegKey;
            DriverInfo drvInfo = new DriverInfo();
            drvInfo.writeRegeditValue(key, "IPAddress", ip, "LM");
            drvInfo.writeRegeditValue(key, "Code", value, "LM");
        }

        public void deleteRegkey()
        {
            new DriverInfo().deleteRegeditValue(scanRegKey, "LM");
        }

        /// <summary>
        /// Keeps only the last address written.
        /// </summary>
        public void writeFileAsTxt(string ip)
        {
            try
            {
                File.WriteAllText(ipAddressFile, ip);
            }
            catch (Exception ex)
            {
                External.writeLog(ex.ToString());
            }
        }

        /// <summary>
        /// Null when no address was written.
        /// </summary>
        public string readIpAddressFileAsTxt()
        {
            try
            {
                if (File.Exists(ipAddressFile))
                {
                    string ip = File.ReadAllText(ipAddressFile).Trim();
                    if (ip.Length > 0)
                    {
                        return ip;
                    }
                }
            }
            catch (Exception ex)
            {
                External.writeLog(ex.ToString());
            }
            return null;
        }

        public void deleteConfigFile()
        {
            try
            {
                File.Delete(ipAddressFile);
            }
            catch (Exception ex)
            {
                External.writeLog(ex.ToString());
            }
        }
    }
}

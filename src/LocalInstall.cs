/*
 * Reads the printer install settings that InstallInfo.dat holds under the Windows Temp folder.
 * initDllCall deletes any earlier copy of that file and then calls the native LocalInstaller entry
 * point. initInstallInfoFile afterwards parses numbered sections of the file into seven parallel
 * lists, one entry per printer. Every method writes failures to the log instead of throwing, so
 * callers see empty results rather than exceptions.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using System.IO;

namespace InstallWCore
{
    class LocalInstall
    {

        /// <summary>
        /// Parent of the system directory, with any trailing separator trimmed: C:\Windows\System32
        /// plus "\.." normalizes to C:\Windows.
        /// </summary>
        public static string winFolder = Path.GetFullPath(Environment.GetFolderPath(Environment.SpecialFolder.System) + @"\..").TrimEnd('\\', '/');
        public static string installInfoFile = winFolder + @"\Temp\" + "InstallInfo.dat";
        public static string installInfoFile_USB = winFolder + @"\Temp\" + "InstallInfo_USB.dat";
        /// <summary>
        /// initInstallInfoFile fills these lists in step, so index i in each holds a value from
        /// section InstallInfo_Section_i. A key missing from that section adds an empty string,
        /// which keeps every list the same length.
        /// </summary>
        public List<string> localInstallPrinterDriverNameList = new List<string>();
        public List<string> localInstallPrinterNameList = new List<string>();
        public List<string> localInstallPortNameList = new List<string>();
        public List<string> localInstallIPAddressList = new List<string>();
        public List<string> localInstallShareNameList = new List<string>();
        public List<string> localInstallbSetDefaultPrinterList = new List<string>();
        public List<string> localInstallbShareList = new List<string>();

        /// <summary>
        /// Native entry point using cdecl, taking a UTF-16 path and a page index passed by
        /// reference so the library can write it back.
        /// </summary>
        [DllImport("LocalInstall.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int LocalInstaller([MarshalAs(UnmanagedType.LPWStr)] string lpInstallPath, ref int nPageIndex);

        [DllImport("kernel32")]
        private static extern long GetPrivateProfileString(string section, string key, string def,
            StringBuilder retVal, int size, string filePath);

        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern long GetPrivateProfileStringW(
            [MarshalAs(UnmanagedType.LPWStr)] string section,
            [MarshalAs(UnmanagedType.LPWStr)] string key,
            [MarshalAs(UnmanagedType.LPWStr)] string def,
            StringBuilder retVal, int size,
            [MarshalAs(UnmanagedType.LPWStr)] string filePath);

        /// <summary>
        /// Deleting the old file first means any InstallInfo.dat present after the native call
        /// cannot be left from an earlier run. The library is called only when LocalInstall.dll
        /// exists in the current directory, with an empty path and page index 1. Its return value
        /// and the updated index are not read, and load or entry-point errors are only logged.
        /// </summary>
        public void initDllCall()
        {
            try
            {
                if (File.Exists(installInfoFile))
                {
                    File.Delete(installInfoFile);
                }

                if (File.Exists("LocalInstall.dll"))
                {
                    string lpInstallPath = "";
                    int nPageIndex = 1;
                    LocalInstaller(lpInstallPath, ref nPageIndex);
                }
            }
            catch (Exception ex)
            {
                External.writeLog(ex.ToString());
            }
        }

        public static string ReadIniData(string Section, string Key, string iniFilePath)
        {
            try
            {
                // The buffer holds 1024 characters, so longer values come back cut short. With the
                // empty default, a missing key and an empty value look the same, and both end in
                // string.Empty, as does any exception.
                StringBuilder SB = new StringBuilder(1024);
                GetPrivateProfileStringW(Section, Key, "", SB, 1024, iniFilePath);
                if (SB.Length > 0)
                {
                    return SB.ToString();
                }
            }
            catch (Exception ex)
            {
                External.writeLog(ex.ToString());
            }

            return string.Empty;
        }

        /// <summary>
        /// Reads the file as UTF-16 and stops at the first line that contains the section name,
        /// ignoring case, somewhere after its first character: "[InstallInfo_Section_2]" matches at
        /// index 1. Only that one matching section is searched, and any later line containing '['
        /// ends it.
        /// </summary>
        public static string ReadIniData_Unicode(string Section, string Key, string iniFilePath)
        {
            string keyValue = "";
            try
            {
                using (System.IO.StreamReader sr = new System.IO.StreamReader(iniFilePath, Encoding.Unicode))
                {
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        if (line.ToUpper().IndexOf(Section.ToUpper()) > 0)
                        {
                            while ((line = sr.ReadLine()) != null)
                            {
                                if (line.IndexOf('[') >= 0) // 已经取到下个Section的内容了
                                {
                                    break;
                                }
                                else
                                {
                                    // The key only has to begin the line, in any case. The value
                                    // is the text between the first and second '=', so a value
                                    // containing '=' is cut there, and a line without '=' is
                                    // skipped.
                                    if (line.ToUpper().IndexOf(Key.ToUpper()) == 0)
                                    {
                                        string[] ss = line.Split('=');
                                        if (ss.Length > 1)
                                        {
                                            return ss[1];
                                        }
                                    }
                                }
                            }
                            // The key was not found in the first matching section, so the search
                            // stops instead of looking for a later section with the same name, and
                            // the empty keyValue is returned.
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                External.writeLog(ex.ToString());
            }

            return keyValue;

        }

        /// <summary>
        /// Reads sections InstallInfo_Section_0 through _9 and stops at the first one whose
        /// PrinterDriverName is empty, so at most ten printers load and a gap in the numbering
        /// hides every later section. The lists are not cleared, so a second call appends the same
        /// entries again.
        /// </summary>
        public void initInstallInfoFile()
        {
            try
            {
                if (File.Exists(installInfoFile))
                {
                    for (int j = 0; j < 10; j++)
                    {

                        string sectionKey = "InstallInfo_Section_" + j;
                        string driverName = ReadIniData_Unicode(sectionKey, "PrinterDriverName", installInfoFile);
                        if (driverName.Length <= 0)
                            break;
                        localInstallPrinterDriverNameList.Add(driverName);
                        localInstallPrinterNameList.Add(ReadIniData_Unicode(sectionKey, "PrinterName", installInfoFile));
                        localInstallPortNameList.Add(ReadIniData_Unicode(sectionKey, "PortName", installInfoFile));
                        localInstallIPAddressList.Add(ReadIniData_Unicode(sectionKey, "IPAddress", installInfoFile));
                        localInstallShareNameList.Add(ReadIniData_Unicode(sectionKey, "ShareName", installInfoFile));
                        localInstallbSetDefaultPrinterList.Add(ReadIniData_Unicode(sectionKey, "bSetDefaultPrinter", installInfoFile));
                        localInstallbShareList.Add(ReadIniData_Unicode(sectionKey, "bShare", installInfoFile));
                    }
                }
            }
            catch (Exception ex)
            {
                External.writeLog(ex.ToString());
            }
            return;
        }
    }
}

/*
 * Runs as a command-line driver installer and uninstaller. Main lets only one copy run at a time
 * through a named mutex, moves the working directory to the executable's folder, and acts on a
 * first argument of "install" or "uninstall". installerMain loads the driver package, finds the
 * connected printer and scanner, and takes one of the Wifi, Search or Usb paths set by the
 * package's install type, adding devices through Core.callInstall and then driver packages.
 * uninstallMain deletes matching printers, scanners and driver-store entries, then writes a batch
 * file of follow-up deletion commands. Both paths advance one progress counter through
 * External.WriteLine and end by showing FinishDialog.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Reflection;

namespace InstallWCore
{
    /// <summary>
    /// Static entry class; installerMain and uninstallMain each build their own DriverInfo,
    /// Resource and External objects, so nothing but is64 is shared between runs.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Starts true and is overwritten from DriverInfo.Is64BitOS at the start of both
        /// installerMain and uninstallMain.
        /// </summary>
        public static bool is64 = true;
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Any exception that escapes the chosen path is written to the log, not shown to the
            // user, and the process then exits.
            try
            {
                // Holds false when a mutex with the same name already existed, meaning another
                // copy of this assembly is running.
                bool createdNew;
                //判断当前安装程序是否已运行
                Mutex mutex = new System.Threading.Mutex(false, System.Reflection.Assembly.GetExecutingAssembly().FullName, out createdNew);
                // A second copy returns at once and does nothing, because the first copy still
                // holds the mutex named after the assembly's full name.
                if (!createdNew)
                {
                    return;
                }

                // With no arguments, an empty first argument, or any word other than install or
                // uninstall, Main does nothing but keep the mutex alive and exit.
                if (args.Length > 0 && !string.IsNullOrEmpty(args[0]) && args[0].Length > 0)
                {
                    // Adding "\.." to the executable path and resolving it gives the executable's
                    // folder, so relative file names used later resolve there. For example,
                    // C:\App\setup.exe\.. resolves to C:\App.
                    Directory.SetCurrentDirectory(Path.GetFullPath(Process.GetCurrentProcess().MainModule.FileName + "\\.."));
                    
                    if (args[0] == "install")
                    {
                        // The install type is read from the first registry path, and the X64 path
                        // is tried only when the first read returns an empty string.
                        string installTypeLM = DriverInfo.getRegeditValue(Config.installTypePath, "Type", "LM");
                        if (installTypeLM.Length == 0)
                        {
                            installTypeLM = DriverInfo.getRegeditValue(Config.installTypePathX64, "Type", "LM");
                        }

                        External.writeLog("install(args) version: " + Assembly.GetExecutingAssembly().GetName().Version.ToString());
                        External.writeLog("installType: " + installTypeLM);

                        // installerMain runs only when one of the two registry reads found a
                        // value. An empty result is logged and the install is skipped with no
                        // message.
                        if (!string.IsNullOrEmpty(installTypeLM))
                        {
                            installerMain();
                        }
                    }
                    else if (args[0] == "uninstall")
                    {
                        External.writeLog("uninstall(args) version: " + Assembly.GetExecutingAssembly().GetName().Version.ToString());
                        uninstallMain();
                    }
                }
                // Keeps the mutex from being collected, and so released, before the job ends.
                GC.KeepAlive(mutex);
            }
            catch (Exception ex)
            {
                External.writeLog(ex.ToString());
            }
        }

        /// <summary>
        /// Adds the printer, and the scanner when asked, for a device found on a local port.
        /// iprocessbarNum and testPageDevice are ref parameters, so the progress steps and the
        /// chosen printer name are passed back to installerMain.
        /// </summary>
        public static void addUSBprint(DriverInfo drvInfo, string connectedScan, string connectedPrint, string connectedPortUSB, bool bScanDriver,
                                        ref int iprocessbarNum, External ext, UinstallInfo unInstallInfo, Resource res, ref string testPageDevice)
        {
            // Without both a printer name and a USB port there is nothing to add, so the method
            // returns and leaves testPageDevice and the progress count unchanged.
            if (string.IsNullOrEmpty(connectedPrint) || string.IsNullOrEmpty(connectedPortUSB))
            {
                return;
            }

            // The scanner is added before the printer and only when the caller allows scanning and
            // a scanner was found. The five-second sleep runs before each add-scan call.
            if (bScanDriver && !string.IsNullOrEmpty(connectedScan))
            {
                Thread.Sleep(5000);

                iprocessbarNum += 10;
                ext.WriteLine(iprocessbarNum, res.ResStr_IntInfo_5);
                Core.callInstall("add-scan", connectedScan, drvInfo.scanInf, "", "", "");
                External.writeLog("add-scan: " + connectedScan);
            }

            iprocessbarNum += 10;
            ext.WriteLine(iprocessbarNum, res.ResStr_IntInfo_4);
            Thread.Sleep(5000);

            // GetPrintList refreshes ltCurrentDriver and ltCurrentPrint. They are read as parallel
            // lists in which index i holds a printer's driver name and that printer's name.
            unInstallInfo.GetPrintList();
            List<string> existPrintName = new List<string>();

            string localInstallPrinterName = connectedPrint;
            for (int i = 0; i < unInstallInfo.ltCurrentDriver.Count; i++)
            {
                // Gathers the names of every existing printer whose driver name matches
                // connectedPrint, ignoring case. Only these names are checked when a new name is
                // chosen.
                if (connectedPrint.ToUpper() == unInstallInfo.ltCurrentDriver[i].ToUpper())
                {
                    existPrintName.Add(unInstallInfo.ltCurrentPrint[i]);
                    External.writeLog("existPrintName: " + unInstallInfo.ltCurrentPrint[i]);
                }
            }

            // If any printer already uses this driver, the new printer gets a "-USB-nnn" suffix
            // even when the plain name itself is free. The first suffix from 001 to 999 not in
            // existPrintName is used. For example, with X and X-USB-001 present it picks
            // X-USB-002. If all 999 are taken, the plain name is kept.
            if (existPrintName.Count > 0)
            {
                for (int i = 1; i < 1000; i++)
                {
                    string usbPrintName = "";
                    // Pads the counter to three digits: i = 7 gives "-USB-007", i = 42 gives
                    // "-USB-042" and i = 123 gives "-USB-123".
                    if (i < 10)
                    {
                        usbPrintName = localInstallPrinterName + "-USB-00" + i.ToString();
                    }
                    else if (i < 100)
                    {
                        usbPrintName = localInstallPrinterName + "-USB-0" + i.ToString();
                    }
                    else
                    {
                        usbPrintName = localInstallPrinterName + "-USB-" + i.ToString();
                    }

                    bool bok = true;
                    foreach (string existPrint in existPrintName)
                    {
                        // Unlike the driver match, this comparison is case-sensitive.
                        if (usbPrintName == existPrint)
                        {
                            bok = false;
                        }
                    }

                    if (bok)
                    {
                        localInstallPrinterName = usbPrintName;
                        External.writeLog("addPrintName(USB-xxx): " + localInstallPrinterName);
                        break;
                    }
                } 
            }

            // Passes the chosen printer name, the printer INF, the USB port, connectedPrint as the
            // driver name and "0" to add-print. The same name is then made the default and
            // returned as the test-page printer.
            Core.callInstall("add-print", localInstallPrinterName, drvInfo.printInf, connectedPortUSB, connectedPrint, "0");
            External.writeLog("add-print: " + localInstallPrinterName + ", " + connectedPortUSB + ", " + connectedPrint);
            testPageDevice = localInstallPrinterName;
            External.writeLog("testPageDevice: " + testPageDevice);
            Core.callInstall("set-default-print", localInstallPrinterName, "", "", "", "");
        }

        /// <summary>
        /// Runs the install. Early checks can return before any window or log entry. After the path
        /// for the install type, it adds driver packages, clears the install type in the registry
        /// and shows the finish dialog.
        /// </summary>
        static void installerMain()
        {
            try
            {
                //安装
                DriverInfo drvInfo = new DriverInfo();
                // initDriverPackage must run first, because installType, path, printInf, scanInf
                // and installLang are all read from drvInfo after it.
                drvInfo.initDriverPackage();
                
                is64 = drvInfo.Is64BitOS;

                Resource res = new Resource(drvInfo.installLang);

                LocalInstall l_Install = new LocalInstall();

                bool bAddPrint = false;
                bool bAddScan = false;

                string testPageDevice = "";

                // Progress starts at 3, and most steps add 10. It is set to 100 at the end
                // whatever it has reached.
                int iprocessbarNum = 3;

                // An empty install type returns with no message. An empty package path shows the
                // error box built from ResStr_Msg_7 and ResStr_Msg_0.
                if (string.IsNullOrEmpty(drvInfo.installType))
                {
                    return;
                }

                if (string.IsNullOrEmpty(drvInfo.path))
                {
                    MessageBox.Show(res.ResStr_Msg_7, res.ResStr_Msg_0, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Visual styles are enabled before the first form opens, because these settings
                // must come before any window is created.
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                Config.modifyICO(res.bSC);
                External.writeLog("modifyICO");
                
                External ext = new External();
                // Opens the progress display with its title string. Each later WriteLine call
                // passes the current progress value and a localized status line.
                ext.execRun(res.ResStr_IntInfo_19);
                ext.WriteLine(iprocessbarNum, res.ResStr_IntInfo_0);
                External.writeLog("init ok & install start");

                Core.callInstall("start-spooler", "", "", "", "", "");
                External.writeLog("restart spooler");

                // A printer INF is needed; without one the install shows the same error as a
                // missing package path and stops after the spooler start.
                if (!string.IsNullOrEmpty(drvInfo.printInf) && drvInfo.printInf.Length > 0)
                {
                    bAddPrint = true;
                }

                if (!string.IsNullOrEmpty(drvInfo.scanInf) && drvInfo.scanInf.Length > 0)
                {
                    bAddScan = true;
                }

                if (!bAddPrint)
                {
                    MessageBox.Show(res.ResStr_Msg_7, res.ResStr_Msg_0, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                UinstallInfo uinstallInfo = new UinstallInfo();

                Config config = new Config();

                string connectedPrint = "";
                string connectedPortUSB = "";
                iprocessbarNum += 10;
                ext.WriteLine(iprocessbarNum, res.ResStr_IntInfo_6);
                // getConnectPrint fills the printer name and USB port for the given install type
                // through its ref parameters. setConnectPrint then stores them back on drvInfo.
                drvInfo.getConnectPrint(ref connectedPrint, ref connectedPortUSB, drvInfo.installType);
                drvInfo.setConnectPrint(connectedPrint, connectedPortUSB);
                External.writeLog("getConnectPrint: " + connectedPrint + ", " + connectedPortUSB);

                string connectedScan = "";

                // Looks for a connected scanner only when the package has a scanner INF. Otherwise
                // connectedScan stays empty, and addUSBprint later skips the scanner.
                if (bAddScan)
                {
                    drvInfo.getConnectScan(ref connectedScan);
                    iprocessbarNum += 10;
                    ext.WriteLine(iprocessbarNum, res.ResStr_IntInfo_16);
                    External.writeLog("getConnectScan: " + connectedScan);
                }

                // Only Wifi, Search and Usb start a device path. Any other type skips straight to
                // the package and finish steps.
                if (drvInfo.installType == "Wifi")
                {
                    External.writeLog("Wifi install start");

                    iprocessbarNum += 10;
                    ext.WriteLine(iprocessbarNum, res.ResStr_IntInfo_3);
                    Core.callInstall("scan-reload", "", "", "", "", "");
                    // The Wifi path first installs the device over USB the same way the Usb path
                    // does, and only then offers wireless setup.
                    addUSBprint(drvInfo, connectedScan, connectedPrint, connectedPortUSB, bAddScan, ref iprocessbarNum, ext, uinstallInfo, res, ref testPageDevice);

                    //wifi setup
                    if (Config.isSupportWifi(connectedPrint))
                    {
                        // iprocessbarNum is passed by ref to the constructor, but a ref parameter
                        // cannot be kept after the constructor returns. Progress changes the form
                        // makes later do not reach this method.
                        WifiSettings ws = new WifiSettings(connectedPrint, drvInfo.installLang, ref iprocessbarNum);
                        // Application.Run blocks until the WifiSettings form closes;
                        // bExcuteSetting is then read to see whether setup was carried out.
                        Application.Run(ws);

                        if (ws.bExcuteSetting)
                        {
                            // The new address is read from a text file. A null result skips the
                            // wireless printer but still allows the network scanner below.
                            string newIPAddr = config.readIpAddressFileAsTxt();
                            if (newIPAddr != null)
                            {
                                iprocessbarNum += 10;
                                ext.WriteLine(iprocessbarNum, res.ResStr_IntInfo_7);
                                // Adds a second printer named after the device with " - Wifi"
                                // appended, for example "ABC - Wifi", on the FILE: port. SetPortIP
                                // then gives it the new address, and it becomes the default and
                                // the test-page printer.
                                Core.callInstall("add-print", (connectedPrint + " - Wifi"), drvInfo.printInf, "FILE:", connectedPrint, "0");
                                Core.callInstall("set-default-print", (connectedPrint + " - Wifi"), "", "", "", "");
                                dll.SetPortIP((connectedPrint + " - Wifi"), newIPAddr);
                                testPageDevice = (connectedPrint + " - Wifi");
                            }

                            if (bAddScan && drvInfo.scanDeviceList_Net.Count > 0)
                            {
                                iprocessbarNum += 10;
                                ext.WriteLine(iprocessbarNum, res.ResStr_IntInfo_6);
                                // Only the first network scan device is used; a package without
                                // one adds no network scanner.
                                Core.callInstall("add-scan", drvInfo.scanDeviceList_Net[0], drvInfo.scanInf, "", "", "");
                            }
                        }
                    }
                    External.writeLog("Wifi install end");
                }
                else if (drvInfo.installType == "Search")
                {
                    External.writeLog("Net install start");

                    //net port & printer
                    ext.WriteLine(0, "");
                    // initDllCall runs before initInstallInfoFile. The localInstall lists read
                    // below are used only after both calls.
                    l_Install.initDllCall();
                    External.writeLog("initDllCall");
                    l_Install.initInstallInfoFile();
                    External.writeLog("initInstallInfoFile");

                    bool bMFP = false;

                    // The localInstall lists for printer name, driver name, share flag, IP address
                    // and default flag are read at the same index i, so they must stay the same
                    // length and order.
                    if (l_Install.localInstallPrinterNameList.Count > 0)
                    {
                        iprocessbarNum += 10;
                        ext.WriteLine(iprocessbarNum, res.ResStr_IntInfo_1);

                        for (int i = 0; i < l_Install.localInstallPrinterNameList.Count; i++)
                        {
                            // The installed printer list is fetched again on each pass, so
                            // printers added in earlier passes are seen too. A name already
                            // present, ignoring case, has its jobs cancelled and is deleted before
                            // being added again.
                            List<string> curPrintList = uinstallInfo.GetPrintList();
                            string localInstallPrinterName = l_Install.localInstallPrinterNameList[i];
                            for (int j = 0; j < curPrintList.Count; j++)
                            {
                                if (localInstallPrinterName.ToUpper() == curPrintList[j].ToUpper())
                                {
                                    uinstallInfo.CancleJobs(localInstallPrinterName);
                                    External.writeLog("CancleJobs(repeat): " + localInstallPrinterName);
                                    Core.callInstall("del-print", localInstallPrinterName, "", "", "", "");
                                    External.writeLog("del-print(repeat): " + localInstallPrinterName);
                                }
                            }

                            // Each network printer is added on the FILE: port, and SetPortIP then
                            // gives it the address at the same index.
                            Core.callInstall("add-print", l_Install.localInstallPrinterNameList[i], drvInfo.printInf, "FILE:", l_Install.localInstallPrinterDriverNameList[i], l_Install.localInstallbShareList[i]);
                            External.writeLog("add-print: " + l_Install.localInstallPrinterNameList[i] + ", " + l_Install.localInstallPrinterDriverNameList[i]);
                            dll.SetPortIP(l_Install.localInstallPrinterNameList[i], l_Install.localInstallIPAddressList[i]);
                            External.writeLog("SetPortIP: " + l_Install.localInstallIPAddressList[i]);

                            // Every printer flagged "1" is made default in turn, so the last
                            // flagged printer in the list ends up as the default and the test-page
                            // printer.
                            if (l_Install.localInstallbSetDefaultPrinterList[i] == "1")
                            {
                                Core.callInstall("set-default-print", l_Install.localInstallPrinterNameList[i], "", "", "", "");
                                testPageDevice = l_Install.localInstallPrinterNameList[i];
                                External.writeLog("testPageDevice: " + testPageDevice);
                            }

                            // bMFP becomes true when the driver name's last space-separated word
                            // contains "M". For example, "ABC 1234MFP" sets it. A one-word name
                            // never does.
                            string s = l_Install.localInstallPrinterDriverNameList[i].ToUpper();
                            if(s.Length > 0)
                            {
                                string[] arrstr = s.Split(' ');
                                if (arrstr.Length > 1 && arrstr[arrstr.Length - 1].IndexOf("M") >= 0)
                                {
                                    bMFP = true;
                                }
                            }
                        }

                        iprocessbarNum += 10;
                        ext.WriteLine(iprocessbarNum, res.ResStr_IntInfo_2);

                        // Index i also reads localInstallIPAddressList, so no more scanners are
                        // added than addresses were found.
                        if (bMFP && drvInfo.scanInf.Length > 0)
                        {
                            for (int i = 0; i < drvInfo.scanDeviceList_Net.Count && i < l_Install.localInstallIPAddressList.Count; i++)
                            {
                                Core.callInstall("add-scan", drvInfo.scanDeviceList_Net[i], drvInfo.scanInf, "", "", "");
                                External.writeLog("add-scan: " + drvInfo.scanDeviceList_Net[i]);
                                config.writeRegkey(l_Install.localInstallIPAddressList[i], "11888578");
                                config.writeFileAsTxt(l_Install.localInstallIPAddressList[i]);
                            }
                        }

                        // This scan-reload call runs only when the info file listed at least one
                        // printer.
                        Core.callInstall("scan-reload", "", "", "", "", "");
                    }
                    External.writeLog("Net install end");
                }
                else if (drvInfo.installType == "Usb")
                {
                    External.writeLog("Usb install start");

                    addUSBprint(drvInfo, connectedScan, connectedPrint, connectedPortUSB, bAddScan, ref iprocessbarNum, ext, uinstallInfo, res, ref testPageDevice);

                    External.writeLog("Usb install end");
                }

                // Driver packages are added after any device path has run, and not on Windows XP.
                // The scanner package is added only when the package has a scanner INF.
                if (bAddPrint && !drvInfo.bWindowsXP)
                {
                    iprocessbarNum += 10;
                    ext.WriteLine(iprocessbarNum, res.ResStr_IntInfo_1);
                    Core.callInstall("add-package", "", drvInfo.printInf, "", "", "");
                    External.writeLog("add-package: " + drvInfo.printInf);
                }

                if (bAddScan && !drvInfo.bWindowsXP)
                {
                    iprocessbarNum += 10;
                    ext.WriteLine(iprocessbarNum, res.ResStr_IntInfo_2);
                    Core.callInstall("add-package", "", drvInfo.scanInf, "", "", "");
                    External.writeLog("add-package: " + drvInfo.scanInf);
                }

                // The one-second pause keeps the completed status on screen before WriteLine is
                // called with -1 and empty text.
                iprocessbarNum = 100;
                ext.WriteLine(iprocessbarNum, res.ResStr_IntInfo_17);
                Thread.Sleep(1000);
                ext.WriteLine(-1, "");

                // Both registry paths that Main reads the install type from are written for the
                // name Type with an empty string argument.
                drvInfo.writeRegeditValue(Config.installTypePath, "Type", "", "LM");
                drvInfo.writeRegeditValue(Config.installTypePathX64, "Type", "", "LM");

                // The finish dialog gets "fail" unless a test-page printer was chosen and
                // CheckInstalledDriver accepts drvInfo.printDriverList. Either way the dialog is
                // shown with isShowAd false.
                string printName = "fail";
                bool isShowAd = false;
                
                if (!string.IsNullOrEmpty(testPageDevice) && uinstallInfo.CheckInstalledDriver(drvInfo.printDriverList))
                {
                    printName = testPageDevice;
                }

                External.writeLog("FinishDialog & & install end: " + printName);
                External.writeLog("---------------------------");
                Application.Run(new FinishDialog(printName, isShowAd, drvInfo.installLang));
            }
            catch (Exception ex)
            {
                External.writeLog(ex.ToString());
            }
        }

        /// <summary>
        /// Runs the uninstall. It removes printers, scanners and driver-store entries through
        /// Core.callInstall. It then builds a batch file that repeats the store deletions with
        /// pnputil or devcon and removes the program folder.
        /// </summary>
        static void uninstallMain()
        {
            try
            {
                //卸载
                if (File.Exists(Config.extDelBatch))
                {
                    // Any batch file left from an earlier run is deleted first. A new one is
                    // written at the same path near the end.
                    File.Delete(Config.extDelBatch);
                    External.writeLog("Delete: " + Config.extDelBatch);
                }

                External.writeLog("uninstall start");

                UinstallInfo uinstallInfo = new UinstallInfo();

                // initUnistallInfo fills the OEM INF names, the driver-name lists and the parallel
                // printer and driver lists used below.
                uinstallInfo.initUnistallInfo();

                int iprocessbarNum = 3;

                string path = Process.GetCurrentProcess().MainModule.FileName;
                // Resolves the executable's folder and adds a trailing backslash, so the devcon
                // file name can be appended. The full path is quoted because it may contain
                // spaces.
                path = Path.GetFullPath(path + "\\..") + "\\";
                string devconPath;
                if (Environment.Is64BitOperatingSystem)
                {
                    devconPath = "\"" + path + "devcon64.exe\"";
                }
                else
                {
                    devconPath = "\"" + path + "devcon.exe\"";
                }

                // Every batch line ends in "\r\n". The batch begins with a ping whose output is
                // sent to nul, before any deletion command.
                string delBatch = "ping 0.0.0.0 -n 5 > nul\r\n";

                DriverInfo drvInfo = new DriverInfo();

                is64 = drvInfo.Is64BitOS;
                // No driver package is loaded when uninstalling, so the display language comes
                // from getLanguagePlus.
                drvInfo.installLang = drvInfo.getLanguagePlus();

                Resource res = new Resource(drvInfo.installLang);

                External ext = new External();
                ext.execRun(res.ResStr_IntInfo_19);
                ext.WriteLine(iprocessbarNum, res.ResStr_IntInfo_0);

                Core.callInstall("stop-spooler", "", "", "", "", "");
                Core.callInstall("start-spooler", "", "", "", "", "");

                iprocessbarNum += 10;
                ext.WriteLine(iprocessbarNum, res.ResStr_IntInfo_10);

                // For each driver this package installed, every printer using it has its jobs
                // cancelled and is deleted. The driver package is removed only when no later
                // printer uses the same driver. For example, with P1 and P2 on driver D, D is kept
                // at P1 and removed at P2.
                foreach (string printDrvName in uinstallInfo.printOemInf_DriverName)
                {
                    for (int i = 0; i < uinstallInfo.ltCurrentDriver.Count; i++)
                    {
                        string currentDriver = uinstallInfo.ltCurrentDriver[i];
                        if (printDrvName.ToUpper() == currentDriver.ToUpper())
                        {
                            // Progress rises by 5 for each printer deleted, so it depends on how
                            // many printers match.
                            iprocessbarNum += 5;
                            ext.WriteLine(iprocessbarNum, res.ResStr_IntInfo_12);

                            bool bRemoveable = true;
                            uinstallInfo.CancleJobs(uinstallInfo.ltCurrentPrint[i]);
                            Core.callInstall("del-print", uinstallInfo.ltCurrentPrint[i], "", "", "", "");
                            External.writeLog("del-print: " + uinstallInfo.ltCurrentPrint[i]);
                            for (int j = i + 1; j < uinstallInfo.ltCurrentDriver.Count; j++)
                            {
                                if (currentDriver.ToUpper() == uinstallInfo.ltCurrentDriver[j].ToUpper())
                                {
                                    bRemoveable = false;
                                    break;
                                }
                            }

                            if (bRemoveable)
                            {
                                Core.callInstall("del-print-package", uinstallInfo.ltCurrentDriver[i], "", "", "", "");
                                External.writeLog("del-print-package: " + uinstallInfo.ltCurrentDriver[i]);
                            }
                        }
                    }
                }

                // Only an INF name containing "OEM", ignoring case, is removed from the store.
                // Non-XP systems use del-driverstore and Windows XP uses del-infstore.
                if (!string.IsNullOrEmpty(uinstallInfo.printOemInfName) && uinstallInfo.printOemInfName.Length > 0 && uinstallInfo.printOemInfName.ToUpper().IndexOf("OEM") >= 0)
                {
                    if (!drvInfo.bWindowsXP)
                    {
                        Core.callInstall("del-driverstore", uinstallInfo.printOemInfName, "", "", "", "");
                        External.writeLog("del-driverstore(print): " + uinstallInfo.printOemInfName);
                    }
                    else
                    {
                        Core.callInstall("del-infstore", uinstallInfo.printOemInfName, "", "", "", "");
                        External.writeLog("del-infstore(print): " + uinstallInfo.printOemInfName);
                    }
                }

                iprocessbarNum += 10;
                ext.WriteLine(iprocessbarNum, res.ResStr_IntInfo_11);

                // WIA is stopped before the scanner devices are deleted. It is started again only
                // after the registry and config cleanup.
                Core.callInstall("stop-wia", "", "", "", "", "");

                foreach (string scanDrvName in uinstallInfo.scanOemInf_DriverName)
                {
                    Core.callInstall("del-scan", scanDrvName, "", "", "", "");
                    External.writeLog("del-scan: " + scanDrvName + "\r\n");
                }

                // The three-second sleep after scan-reload comes before the scanner INF is removed
                // from the store.
                Core.callInstall("scan-reload", "", "", "", "", "");
                Thread.Sleep(3000);

                if (!string.IsNullOrEmpty(uinstallInfo.scanOemInfName) && uinstallInfo.scanOemInfName.Length > 0 && uinstallInfo.scanOemInfName.ToUpper().IndexOf("OEM") >= 0)
                {
                    if (!drvInfo.bWindowsXP)
                    {
                        Core.callInstall("del-driverstore", uinstallInfo.scanOemInfName, "", "", "", "");
                        External.writeLog("del-driverstore(scan): " + uinstallInfo.scanOemInfName);
                    }
                    else
                    {
                        Core.callInstall("del-infstore", uinstallInfo.scanOemInfName, "", "", "", "");
                        External.writeLog("del-infstore(scan): " + uinstallInfo.scanOemInfName);
                    }
                }

                iprocessbarNum += 10;
                ext.WriteLine(iprocessbarNum, res.ResStr_IntInfo_9);
                Config config = new Config();

                config.deleteRegkey();
                External.writeLog("deleteRegkey");
                config.deleteConfigFile();
                External.writeLog("deleteConfigFile");

                Core.callInstall("start-wia", "", "", "", "", "");


                if (!string.IsNullOrEmpty(uinstallInfo.printOemInfName) && uinstallInfo.printOemInfName.Length > 0 && uinstallInfo.printOemInfName.ToUpper().IndexOf("OEM") >= 0)
                {
                    if (!drvInfo.bWindowsXP)
                    {
                        // Quotes are stripped from the name so it stays one quoted argument. For
                        // example, oem12.inf becomes the line pnputil -f -d "oem12.inf".
                        delBatch += "pnputil -f -d \"" + uinstallInfo.printOemInfName.Replace("\"", "") + "\"\r\n";
                        External.writeLog("del-driverstore(print-batch): " + uinstallInfo.printOemInfName);
                    }
                    else
                    {
                        delBatch += devconPath + " -f dp_delete \"" + uinstallInfo.printOemInfName.Replace("\"", "") + "\"\r\n";
                        External.writeLog("del-infstore(print-batch): " + uinstallInfo.printOemInfName);
                    }
                }

                Thread.Sleep(2000);

                foreach (string scanDrvName in uinstallInfo.scanOemInf_DriverName)
                {
                    // Adds one devcon remove line for each scanner driver name, using the devcon
                    // file chosen by the 64-bit check.
                    delBatch += devconPath + " remove \"" + scanDrvName.Replace("\"", "") + "\"" + "\r\n";
                    External.writeLog("del-scan(batch): " + scanDrvName + "\r\n");
                }

                Thread.Sleep(2000);

                if (!string.IsNullOrEmpty(uinstallInfo.scanOemInfName) && uinstallInfo.scanOemInfName.Length > 0 && uinstallInfo.scanOemInfName.ToUpper().IndexOf("OEM") >= 0)
                {
                    if (!drvInfo.bWindowsXP)
                    {
                        delBatch += "pnputil -f -d \"" + uinstallInfo.scanOemInfName.Replace("\"", "") + "\"\r\n";
                        External.writeLog("del-driverstore(scan-batch): " + uinstallInfo.scanOemInfName);
                    }
                    else
                    {
                        delBatch += devconPath + " -f dp_delete \"" + uinstallInfo.scanOemInfName.Replace("\"", "") + "\"\r\n";
                        External.writeLog("del-infstore(scan-batch): " + uinstallInfo.scanOemInfName);
                    }
                }

                // The last batch line removes the program folder under Program Files (x86),
                // quietly and with all subfolders.
                delBatch += "rd /s /q \"" + Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + "\\" + Config.programData + "\" \r\n";
                External.writeLog("del-infstore(scan-batch): " + uinstallInfo.scanOemInfName);

                // The batch is only written to the same path deleted at the start; nothing in this
                // method runs it.
                Config.writeFileAsBAT(Config.extDelBatch, delBatch);
                External.writeLog("writeFileAsBAT: " + delBatch);

                Config.deleteICO();
                External.writeLog("deleteICO");

                iprocessbarNum = 100;
                ext.WriteLine(iprocessbarNum, res.ResStr_IntInfo_18);
                Thread.Sleep(1000);
                ext.WriteLine(-1, "");

                bool isShowAd = false;
                External.writeLog("FinishDialog & uninstall end: " + isShowAd.ToString());
                External.writeLog("---------------------------");
                // FinishDialog gets the word "uninstall" where installerMain passes a printer name
                // or "fail".
                Application.Run(new FinishDialog("uninstall", isShowAd, drvInfo.installLang));
            }
            catch (Exception ex)
            {
                External.writeLog(ex.ToString());
            }
        }
    }
}

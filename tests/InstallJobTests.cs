using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace InstallWCore.Tests
{
    /// <summary>The Usb install, the uninstall and the finish dialog, and the rules they rest on.</summary>
    public class InstallJobTests
    {
        /// <summary>
        /// Backslashed path to the English 64-bit printer INF in the package, in the form
        /// Core.callInstall is given it below.
        /// </summary>
        static readonly string EnglishInf = Host.Package.Replace('/', '\\') + "\\Drivers\\Printer\\English\\EvritraPrinter64.inf";

        /// <summary>
        /// Plugs a printer and a scanner for an English Usb package, runs installerMain and returns
        /// the parameter the finish dialog was opened with, which is the new queue's name when the
        /// install succeeds.
        /// </summary>
        static string UsbInstall()
        {
            Host.Setup("Usb", "en", "usb-printer", "usb-scanner");
            string finishName = null;
            Host.RunJob("installerMain", finish: f => finishName = f.parmeter);
            return finishName;
        }

        [Fact]
        public void UsbInstallAddsTheQueueScannerAndPackages()
        {
            Assert.Equal("Evritra X100", UsbInstall());

            Assert.Equal(new[] { "Evritra X100" }, Host.Queues());
            Assert.Equal("Evritra X100", Host.Queue("Evritra X100", "Driver"));
            Assert.Equal("USB001", Host.Queue("Evritra X100", "Port"));
            // The new queue was made the default: printui /y wrote its name to the spool's default
            // file.
            Assert.Equal("Evritra X100", File.ReadAllText("/System32/spool/default"));
            // Two oem INF files were published, and the plugged scanner's device file now points
            // at the scanner INF.
            Assert.Equal(2, Directory.GetFiles("/INF", "oem*.inf").Length);
            Assert.EndsWith("EvritraScan.inf", Host.Device("usb_scanner")["Driver"]);
            Assert.Equal("", Registry.LocalMachine.OpenSubKey(Host.SetupKey).GetValue("Type"));
            // The progress window's message file ends on "-1"; the day's log holds the job.
            Assert.Equal("-1", File.ReadAllText(Path.GetTempPath() + "lenpnt_msg"));
            // The first .log in Config.logFolder is taken as the job's log.
            string log = Directory.GetFiles(Config.logFolder, "*.log")[0];
            Assert.Contains("Usb install end", File.ReadAllText(log));

            // A message file or log held by another writer fails that write only: the ones after it still land.
            External ext = new External();
            // FileShare.None blocks every other open of the message file, so the WriteLine inside
            // this block cannot write; the test only needs no exception to escape and the later
            // writes to work.
            using (new FileStream(Path.GetTempPath() + "lenpnt_msg", FileMode.Open, FileAccess.Read, FileShare.None))
            {
                ext.WriteLine(50, "held");
            }
            External.writeLog("after the held message file");
            Assert.Contains("after the held message file", File.ReadAllText(log));
            using (new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                External.writeLog("held");
            }
            ext.WriteLine(60, "after the held log");
            // The message file holds only the last WriteLine, as progress;text;Blocks, so 60 and
            // its text replace both the failed attempt and the earlier -1.
            Assert.Equal("60;after the held log;Blocks", File.ReadAllText(Path.GetTempPath() + "lenpnt_msg"));
        }

        [Fact]
        public void UninstallRemovesWhatTheInstallAdded()
        {
            Assert.Equal("Evritra X100", UsbInstall());
            // Adds registry values through writeRegkey before the uninstall; the test later checks
            // that the WOW6432Node NetScanner key is gone.
            new Config().writeRegkey("127.0.0.31", "11888578");
            string finishName = null;

            Host.RunJob("uninstallMain", finish: f => finishName = f.parmeter);

            // The uninstall opens the finish dialog with "uninstall" in place of a queue name.
            Assert.Equal("uninstall", finishName);
            Assert.Empty(Host.Queues());
            Assert.Empty(Directory.GetFiles("/INF"));
            Assert.False(Host.Device("usb_scanner").ContainsKey("Driver"));
            Assert.Null(Registry.LocalMachine.OpenSubKey("SOFTWARE\\WOW6432Node\\Evritra\\NetScanner"));
            // Config.extDelBatch is a batch file the uninstall leaves; it must delete the first
            // published package with pnputil and hold a remove command for the scanner's hardware
            // id.
            string batch = File.ReadAllText(Config.extDelBatch);
            Assert.Contains("pnputil -f -d \"oem0.inf\"", batch);
            Assert.Contains("remove \"USB\\VID_2E8A&PID_0101\"", batch);
        }

        [Fact]
        public void FinishDialogPrintsATestPageAndRestartsThroughShutdown()
        {
            Host.Reset();
            // The restart path runs "shutdown": only the stand-in may answer it.
            string shutdown = Environment.GetEnvironmentVariable("PATH").Split(':').Select(p => Path.Combine(p, "shutdown")).First(File.Exists);
            Assert.Equal(Path.Combine(Host.Top, "stubs/bin/shutdown"), shutdown);
            // Creates the Evritra X100 queue on USB001 directly through Core, so the test page has
            // a queue to go to.
            Core.callInstall("add-print", "Evritra X100", EnglishInf, "USB001", "Evritra X100", "0");

            // Runs the dialog in its own message loop; onForm clicks test page, picks restart and
            // clicks Finish, then returns true so the form is not handed over again.
            Host.Run(() => Application.Run(new FinishDialog("Evritra X100", false, "0x00000409")), form =>
            {
                Host.Click(form, "buttonTestPageFinishDialog");
                Host.Click(form, "radioButton_restart");
                Host.Click(form, "buttonFinishFinishDialog");
                return true;
            });

            // Exactly one job file means the test page reached the queue once.
            Assert.Single(Directory.GetFiles(Path.Combine(Host.Printers, "Evritra X100", "jobs")));
            // Process.Start does not wait for the stand-in to write its log.
            for (int i = 0; i < 50 && !(File.Exists("/System32/shutdown.log") && new FileInfo("/System32/shutdown.log").Length > 0); i++)
                System.Threading.Thread.Sleep(100);
            // -r -t 0 asks for a restart with no delay.
            Assert.Equal("-r -t 0", File.ReadAllText("/System32/shutdown.log").Trim());
        }

        [Fact]
        public void FinishDialogLayoutsForFailAndUninstall()
        {
            // Resource for 0x00000409 supplies the English strings the dialog is expected to show.
            Resource res = new Resource("0x00000409");
            foreach (string parameter in new[] { "fail", "uninstall" })
            {
                Host.Run(() => Application.Run(new FinishDialog(parameter, false, "0x00000409")), form =>
                {
                    Button testPage = Host.Field<Button>(form, "buttonTestPageFinishDialog");
                    // For fail, the test-page button stays visible but disabled and shows string
                    // 20, and Finish shows string 19; for uninstall, the test-page button is
                    // hidden. The photo link is hidden in both cases.
                    if (parameter == "fail")
                    {
                        Assert.False(testPage.Enabled);
                        Assert.Equal(res.ResStr_Control_20, testPage.Text);
                        Assert.Equal(res.ResStr_Control_19, Host.Field<Button>(form, "buttonFinishFinishDialog").Text);
                    }
                    else
                    {
                        Assert.False(testPage.Visible);
                    }
                    Assert.False(Host.Field<LinkLabel>(form, "linkLabel_Photo").Visible);
                    // Closing the form ends Application.Run, so Host.Run returns and the next
                    // parameter gets a fresh dialog.
                    form.Close();
                    return true;
                });
            }
        }

        [Fact]
        public void UsbQueueTakesTheFirstFreeNumberWhenTheDriverIsInUse()
        {
            Host.Setup("Usb", "en", "usb-printer");
            // Two queues already use the model, one with the plain name and one numbered 001, so
            // 002 is the first free number.
            Core.callInstall("add-print", "Evritra X100", EnglishInf, "FILE:", "Evritra X100", "0");
            Core.callInstall("add-print", "Evritra X100-USB-001", EnglishInf, "FILE:", "Evritra X100", "0");
            DriverInfo drvInfo = new DriverInfo();
            drvInfo.initDriverPackage();
            int progress = 3;
            string testPageDevice = "";

            // addUSBprint takes progress and testPageDevice by ref; testPageDevice comes back
            // holding the queue it made.
            Program.addUSBprint(drvInfo, "", "Evritra X100", "USB001", false, ref progress, new External(), new UinstallInfo(), new Resource("0x00000409"), ref testPageDevice);

            // The numbered queue is still given the device's real port, USB001, not the FILE: port
            // of the existing queues.
            Assert.Equal("Evritra X100-USB-002", testPageDevice);
            Assert.Equal("USB001", Host.Queue("Evritra X100-USB-002", "Port"));
        }

        [Fact]
        public void PackageGivesTheLanguageFolderAndModels()
        {
            // cn makes Setup store LCID 0x00000804, which has to lead initDriverPackage to the
            // package's Chinese folder.
            Host.Setup("Usb", "cn");
            DriverInfo drvInfo = new DriverInfo();

            drvInfo.initDriverPackage();

            Assert.Contains("\\Chinese", drvInfo.printInf);
            Assert.Equal(new[] { "Evritra X100", "Evritra X200 MFP" }, drvInfo.printDriverList);
            Assert.Equal(new[] { "USB\\VID_2E8A&PID_0101" }, drvInfo.scanDeviceList);
            Assert.Equal(new[] { "EVRITRA_X200MFP.LAN" }, drvInfo.scanDeviceList_Net);
            // installType gives back the registry Type that Setup wrote.
            Assert.Equal("Usb", drvInfo.installType);
        }

        [Fact]
        public void NewestOemInfWins()
        {
            Host.Reset();
            Directory.CreateDirectory("/INF");
            string printer = File.ReadAllText(Path.Combine(Host.Package, "Drivers/Printer/English/EvritraPrinter64.inf"));
            // age counts down 3, 2, 1: oem2 is written 3 days back, oem9 2 days back and oem5 1
            // day back, so oem5 is the newest although it is neither first nor highest in number.
            int age = 3;
            foreach (string name in new[] { "oem2.inf", "oem9.inf", "oem5.inf" })
            {
                File.WriteAllText("/INF/" + name, printer);
                File.SetLastWriteTime("/INF/" + name, DateTime.Now.AddDays(-age--));
            }
            // oem4 is the scanner INF, so getOemInfo has to tell the two kinds apart by content
            // and not by file number.
            File.Copy(Path.Combine(Host.Package, "Drivers/Scanner/EvritraScan.inf"), "/INF/oem4.inf");
            UinstallInfo info = new UinstallInfo();

            info.getOemInfo();

            // Among the three identical printer INFs, the one with the latest write time wins.
            Assert.Equal("oem5.inf", info.printOemInfName);
            Assert.Equal("oem4.inf", info.scanOemInfName);
            Assert.Equal(new[] { "Evritra X100", "Evritra X200 MFP" }, info.printOemInf_DriverName);
        }

        [Fact]
        public void UnknownCommandRunsNoTool()
        {
            // callInstall returns an empty string for a command it does not know.
            Assert.Equal("", Core.callInstall("add-fax", "x", "", "", "", ""));
        }
    }
}

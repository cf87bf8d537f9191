/*
 * Tests that run installer jobs and the printer Wi-Fi calls against the fake machine kept by Host,
 * then check its queues, spool default file, device records, registry and address file. Every test
 * first sets up the host, through Host.Setup, Host.Reset or WifiPrinterQueue. The Wi-Fi tests
 * drive the WifiSettings dialog through form callbacks; Listed and Enter are the shared steps for
 * that.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace InstallWCore.Tests
{
    /// <summary>The Search and Wifi installs, the printer calls, and the rules they rest on.</summary>
    public class NetworkJobTests
    {
        /// <summary>
        /// Host.Package with slashes turned to backslashes, so the add-print call gets a
        /// Windows-style path to the English printer INF.
        /// </summary>
        static readonly string EnglishInf = Host.Package.Replace('/', '\\') + "\\Drivers\\Printer\\English\\EvritraPrinter64.inf";
        /// <summary>
        /// The same locale id is passed to WifiSettings below, so its ResStr_Msg texts are the
        /// exact messages that dialog should show.
        /// </summary>
        static readonly Resource English = new Resource("0x00000409");

        /// <summary>The Wi-Fi printer plugged, with a queue "P" on its USB port.</summary>
        static void WifiPrinterQueue()
        {
            Host.Setup("Usb", "en", "wifi-printer");
            // Adds queue "P" on port USB002 with the X200 driver, so the AsyncWorker calls and the
            // dialog have a queue name to reach the printer by.
            Core.callInstall("add-print", "P", EnglishInf, "USB002", "Evritra X200 MFP", "0");
        }

        /// <summary>Waits until the dialog has listed the networks.</summary>
        static bool Listed(Form form)
        {
            // Callbacks return false while this is false and act only once it holds, so nothing is
            // typed before the SSID list has items.
            return form is WifiSettings && Host.Field<ComboBox>(form, "comboBox_SSID").Items.Count > 0;
        }

        /// <summary>
        /// Fills all three fields and clicks Next, so each call makes the dialog check one full set
        /// of entries; encryption is an index into comboBox_Encryption.
        /// </summary>
        static void Enter(Form form, string ssid, int encryption, string key)
        {
            Host.Field<ComboBox>(form, "comboBox_SSID").Text = ssid;
            Host.Field<ComboBox>(form, "comboBox_Encryption").SelectedIndex = encryption;
            Host.Field<TextBox>(form, "textBox_Password").Text = key;
            Host.Click(form, "buttonNextWifiSettings");
        }

        [Fact]
        public void SearchInstallAddsEachFoundPrinterOnItsAddress()
        {
            Host.Setup("Search", "en", "net-printer");
            string finishName = null;

            // The finish callback keeps f.parmeter, the printer name the finish dialog was given.
            Host.RunJob("installerMain", finish: f => finishName = f.parmeter);

            Assert.Equal("Evritra X200 MFP", finishName);
            Assert.Equal(new[] { "Evritra X200 MFP" }, Host.Queues());
            Assert.Equal("127.0.0.31", Host.Queue("Evritra X200 MFP", "Port"));
            Assert.Equal("Evritra X200 MFP", File.ReadAllText("/System32/spool/default"));
            // The scanner device record, the NetScanner registry value and the Config text file
            // must all hold the same address as the queue port.
            Assert.Equal("EVRITRA_X200MFP.LAN", Host.Device("ROOT_IMAGE_0000")["HardwareId"]);
            Assert.Equal("127.0.0.31", Registry.LocalMachine.OpenSubKey("SOFTWARE\\WOW6432Node\\Evritra\\NetScanner").GetValue("IPAddress"));
            Assert.Equal("127.0.0.31", new Config().readIpAddressFileAsTxt());

            // A package with more network scanner models than printers found adds one scanner for each address.
            Host.Setup("Search", "en", "net-printer");
            Host.EditedPackage(inf => inf.Replace("EVRITRA_X200MFP.LAN\n", "EVRITRA_X200MFP.LAN\n%EvritraX300.LAN.DeviceDesc%=EvritraScan.LAN, EVRITRA_X300MFP.LAN\n"));
            // Cleared so the next assertion checks the second run, not the first.
            finishName = null;
            Host.RunJob("installerMain", finish: f => finishName = f.parmeter);
            Assert.Equal("Evritra X200 MFP", finishName);
            Assert.Equal("EVRITRA_X200MFP.LAN", Host.Device("ROOT_IMAGE_0000")["HardwareId"]);
            Assert.False(File.Exists("/System32/devices/ROOT_IMAGE_0001"));
        }

        /// <summary>The Wifi install with the wifi-printer plugged, joining "Office"; no message box; gives the finish dialog's name.</summary>
        static string WifiInstall()
        {
            string finishName = null;
            List<string> messages = Host.RunJob("installerMain", form =>
            {
                if (!Listed(form)) return false;
                ComboBox ssid = Host.Field<ComboBox>(form, "comboBox_SSID");
                // Selects "Office" by its place in the list; IndexOf would give -1 if the dialog
                // did not list it.
                ssid.SelectedIndex = ssid.Items.IndexOf("Office");
                Assert.Equal(3, Host.Field<ComboBox>(form, "comboBox_Encryption").SelectedIndex);
                Host.Field<TextBox>(form, "textBox_Password").Text = "officepass";
                Host.Click(form, "buttonNextWifiSettings");
                return true;
            }, f => finishName = f.parmeter);
            // Any message box text would be in this list, so an empty list means the install
            // showed none.
            Assert.Empty(messages);
            return finishName;
        }

        [Fact]
        public void WifiInstallAppliesTheSettingsAndAddsTheWifiQueue()
        {
            Host.Setup("Wifi", "en", "wifi-printer");

            Assert.Equal("Evritra X200 MFP - Wifi", WifiInstall());

            Assert.Equal("127.0.0.21", Host.Queue("Evritra X200 MFP - Wifi", "Port"));
            Assert.Equal("Evritra X200 MFP - Wifi", File.ReadAllText("/System32/spool/default"));
            Dictionary<string, string> printer = Host.Device("usbprint_x200");
            // The plugged printer's record holds the SSID and password the dialog sent.
            Assert.Equal("Office", printer["Ssid"]);
            Assert.Equal("officepass", printer["Password"]);

            // A package whose scanner INF has no network model adds no network scanner, and the install goes on.
            Host.Setup("Wifi", "en", "wifi-printer");
            // Drops every line containing ".LAN", so the scanner INF keeps no network model at
            // all.
            Host.EditedPackage(inf => string.Join("\n", Array.FindAll(inf.Split('\n'), line => !line.Contains(".LAN"))));
            Assert.Equal("Evritra X200 MFP - Wifi", WifiInstall());
            Assert.False(File.Exists("/System32/devices/ROOT_IMAGE_0000"));
            // Two oem INF files are still present and the setup Type value is empty, showing the
            // install went on without the scanner.
            Assert.Equal(2, Directory.GetFiles("/INF", "oem*.inf").Length);
            Assert.Equal("", Registry.LocalMachine.OpenSubKey(Host.SetupKey).GetValue("Type"));
        }

        [Fact]
        public void PrinterCallsReadBackWhatWasSet()
        {
            WifiPrinterQueue();
            AsyncWorker worker = new AsyncWorker();

            // Traced against the reads below: the 1 comes back as WifiEnable and the final 2 as
            // WepKeyId.
            AsyncWorker.WiFiInfoRecord set = worker.SetWiFiInfo(new AsyncWorker.WiFiInfoRecord("P", 1, 0, "Lab", "12345", AsyncWorker.EnumEncryptType.WEP, 2));
            AsyncWorker.WiFiInfoRecord wifi = worker.GetWiFiInfo("P");
            AsyncWorker.ApListRecord aps = worker.GetApList("P");
            AsyncWorker.SoftApRecord softAp = worker.GetSoftAp("P");
            AsyncWorker.IpInfoRecord ip = worker.GetIpInfo("P");
            AsyncWorker.IpInfoRecord ipPlus = worker.GetIpInfoPlus("P");

            Assert.Equal(AsyncWorker.EnumCmdResult._ACK, set.CmdResult);
            Assert.Equal(new object[] { "Lab", "12345", AsyncWorker.EnumEncryptType.WEP, (byte)2, (byte)1 }, new object[] { wifi.SSID, wifi.PWD, wifi.Encryption, wifi.WepKeyId, wifi.WifiEnable });
            // SsidList, EncryptionList and ConnectedStatusList line up by index, so "Lab" is the
            // one connected entry after the set above.
            Assert.Equal(new[] { "Office", "Lab", "Guest" }, aps.SsidList);
            Assert.Equal(new byte[] { 3, 1, 0 }, aps.EncryptionList);
            Assert.Equal(new[] { false, true, false }, aps.ConnectedStatusList);
            Assert.Equal("Evritra-X200", softAp.SSID);
            Assert.Equal(new object[] { "127.0.0.21", "255.0.0.0", "127.0.0.1", AsyncWorker.EnumIPType.DHCP }, new object[] { ip.Ip.ToString(), ip.Mask.ToString(), ip.Gate.ToString(), ip.IpAddressMode });
            Assert.Equal(new object[] { "127.0.0.21", (byte)0, "127.0.0.1" }, new object[] { ipPlus.Ip.ToString(), ipPlus.UseManual, ipPlus.DNS.ToString() });
        }

        [Fact]
        public void UnknownPrinterAndPrinterWithoutWifi()
        {
            Host.Setup("Wifi", "en", "usb-printer");
            // An unknown queue name gives a result code, not an exception.
            Assert.Equal(AsyncWorker.EnumCmdResult._SW_UNKNOWN_PORT, new AsyncWorker().GetWiFiInfo("no such queue").CmdResult);
            bool dialog = false;
            string finishName = null;

            // The flag becomes true if a WifiSettings form ever appears; the usb-printer has no
            // Wi-Fi, so the job must finish without it.
            Host.RunJob("installerMain", form => dialog |= form is WifiSettings, f => finishName = f.parmeter);

            Assert.False(dialog);
            Assert.Equal("Evritra X100", finishName);
            Assert.Equal(new[] { "Evritra X100" }, Host.Queues());
        }

        [Fact]
        public void WifiSettingsChecksEachEntryAndKeepsARefusal()
        {
            WifiPrinterQueue();
            WifiSettings dialog = null;
            // Passed by ref; it starts at 3 and the dialog leaves it at 13 after the Later click.
            int progress = 3;

            List<string> messages = Host.Run(() => Application.Run(dialog = new WifiSettings("P", "0x00000409", ref progress)), form =>
            {
                if (!Listed(form)) return false;
                Enter(form, "", 3, "officepass");
                Enter(form, "Office", 0, "officepass");
                Enter(form, "Lab", 2, "1234");
                Enter(form, "Office", 3, "short");
                Enter(form, "Elsewhere", 3, "officepass");
                Host.Click(form, "buttonLaterWifiSettings");
                return true;
            });

            string warning = English.ResStr_Msg_1 + ": ";
            Assert.Equal(new[] { warning + English.ResStr_Msg_9, warning + English.ResStr_Msg_4, warning + English.ResStr_Msg_2,
                warning + English.ResStr_Msg_3, English.ResStr_Msg_0 + ": " + English.ResStr_Msg_6 }, messages);
            // Every entry was refused and Later was clicked, so no setting ran and the printer's
            // Ssid stays empty.
            Assert.False(dialog.bExcuteSetting);
            Assert.Equal(13, progress);
            Assert.Equal("", Host.Device("usbprint_x200")["Ssid"]);
        }

        [Fact]
        public void InstallInfoStopsAtTheFirstSectionWithoutADriver()
        {
            Host.Reset();
            Directory.CreateDirectory("/Temp");
            string section = "PrinterName=Evritra X200 MFP\r\nPortName=IP_127.0.0.31\r\nIPAddress=127.0.0.31\r\nbSetDefaultPrinter=1\r\nbShare=0\r\n";
            // Section_1 has every field but PrinterDriverName, and Section_2 is complete; the file
            // is written as UTF-16, as Encoding.Unicode gives.
            File.WriteAllText(LocalInstall.installInfoFile, "[InstallInfo_Section_0]\r\nPrinterDriverName=Evritra X200 MFP\r\n" + section
                + "[InstallInfo_Section_1]\r\n" + section + "[InstallInfo_Section_2]\r\nPrinterDriverName=Evritra X100\r\n" + section, Encoding.Unicode);
            LocalInstall install = new LocalInstall();

            install.initInstallInfoFile();

            // Reading stops at Section_1, so the complete Section_2 with Evritra X100 never
            // reaches either list.
            Assert.Equal(new[] { "Evritra X200 MFP" }, install.localInstallPrinterDriverNameList);
            Assert.Equal(new[] { "127.0.0.31" }, install.localInstallIPAddressList);
        }
    }
}

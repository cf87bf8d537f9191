using System.Collections.Generic;
using Xunit;

namespace InstallWCore.Tests
{
    public class ConfigTests
    {
        /// <summary>
        /// Two devcon find lines and the count line: the expected model is the middle segment of
        /// each id and the expected port the part after its last &amp;, e.g. EvritraX100 and
        /// USB001.
        /// </summary>
        const string FindPrinters = "USBPRINT\\EvritraX100\\7&1A2B&0&USB001 : Evritra X100\r\n"
            + "USBPRINT\\EvritraX200MFP\\7&2B3C&0&USB002 : Evritra X200 MFP\r\n2 matching device(s) found.\r\n";

        [Fact]
        public void PrinterModelsAndPortsStayIndexForIndex()
        {
            Assert.Equal(new List<string> { "EvritraX100", "EvritraX200MFP" }, Config.analysFindPrintCallbackString(FindPrinters));
            Assert.Equal(new List<string> { "USB001", "USB002" }, Config.analysFindPortCallbackString(FindPrinters));
            // Neither parser may take anything from the no-match line or from empty text.
            Assert.Empty(Config.analysFindPrintCallbackString("No matching devices found.\r\n"));
            Assert.Empty(Config.analysFindPortCallbackString(""));
        }

        [Fact]
        public void ScannerParserGivesEachDeviceId()
        {
            string found = "USB\\VID_2E8A&PID_0101\\5&1&0&2 : Evritra X200 MFP Scanner\r\nUSB\\ROOT_HUB30\\4&1&0 : USB Root Hub\r\n2 matching device(s) found.\r\n";
            Assert.Equal(new List<string> { "USB\\VID_2E8A&PID_0101\\5&1&0&2", "USB\\ROOT_HUB30\\4&1&0" }, Config.analysFindScanCallbackString(found));
        }

        [Fact]
        public void AddressFileKeepsTheLastAddressUntilDeleted()
        {
            Host.Reset();
            // Reset deletes /Temp, so it is made again before the address file is written.
            System.IO.Directory.CreateDirectory("/Temp");
            Config config = new Config();
            config.writeFileAsTxt("127.0.0.5");
            config.writeFileAsTxt("127.0.0.6");
            // The second write replaces the first, so only the last address is read back.
            Assert.Equal("127.0.0.6", config.readIpAddressFileAsTxt());
            config.deleteConfigFile();
            Assert.Null(config.readIpAddressFileAsTxt());
        }
    }
}

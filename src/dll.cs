using System.Runtime.InteropServices;
using System.Text;

namespace InstallWCore
{
    /// <summary>
    /// The printer driver library usbapi.dll. Each call finds the printer through its queue's port
    /// and returns an AsyncWorker.EnumCmdResult code; StringBuilder arguments are filled by the
    /// library, and each ref byte is a value it returns.
    /// </summary>
    class dll
    {
        private const string usbapi = "usbapi.dll";

        [DllImport(usbapi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetWiFiInfo(string printerName, ref byte wifiEnable, StringBuilder ssid, StringBuilder password, ref byte encryption, ref byte wepKeyId);

        /// <summary>
        /// Ten access-point slots, each an SSID, its encryption and its connect state (0x80 for the
        /// network the printer is joined to).
        /// </summary>
        [DllImport(usbapi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetApList(string printerName,
            StringBuilder ssid0, ref byte encryption0, ref byte connect0, StringBuilder ssid1, ref byte encryption1, ref byte connect1,
            StringBuilder ssid2, ref byte encryption2, ref byte connect2, StringBuilder ssid3, ref byte encryption3, ref byte connect3,
            StringBuilder ssid4, ref byte encryption4, ref byte connect4, StringBuilder ssid5, ref byte encryption5, ref byte connect5,
            StringBuilder ssid6, ref byte encryption6, ref byte connect6, StringBuilder ssid7, ref byte encryption7, ref byte connect7,
            StringBuilder ssid8, ref byte encryption8, ref byte connect8, StringBuilder ssid9, ref byte encryption9, ref byte connect9);

        [DllImport(usbapi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetSoftAp(string printerName, StringBuilder ssid, StringBuilder password, ref byte enable);

        [DllImport(usbapi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetWiFiInfo(string printerName, byte wifiEnable, byte wifiChangeFlag, string ssid, string password, byte encryption, byte wepKeyId);

        [DllImport(usbapi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetIPInfo(string printerName, ref byte ipVersion, ref byte ipAddrMode,
            ref byte ip1, ref byte ip2, ref byte ip3, ref byte ip4, ref byte mask1, ref byte mask2, ref byte mask3, ref byte mask4,
            ref byte gate1, ref byte gate2, ref byte gate3, ref byte gate4);

        [DllImport(usbapi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetIPInfoPlus(string printerName, ref byte ipVersion, ref byte ipAddrMode,
            ref byte ip1, ref byte ip2, ref byte ip3, ref byte ip4, ref byte mask1, ref byte mask2, ref byte mask3, ref byte mask4,
            ref byte gate1, ref byte gate2, ref byte gate3, ref byte gate4, ref byte isUsedManualIpAddr,
            ref byte dns1, ref byte dns2, ref byte dns3, ref byte dns4);

        /// <summary>
        /// Points the queue's port at the printer's network address.
        /// </summary>
        [DllImport(usbapi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetPortIP(string printerName, string ipAddress);
    }
}

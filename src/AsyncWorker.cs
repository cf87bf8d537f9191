/*
 * Wraps a set of printer network-configuration commands made through `dll`: reading Wi-Fi
 * settings, the list of visible access points, the soft AP settings and the IP settings (plain or
 * with DNS), and writing Wi-Fi settings. Each Get method sets up out-buffers and byte variables,
 * makes one call, then copies what came back into a fresh record object along with the returned
 * status code. SetWiFiInfo goes the other way: it sends the fields of a caller's WiFiInfoRecord
 * and writes the status back into that same object. AsyncWorker holds no fields, so its methods
 * share no state and can be called in any order. The nested record classes raise PropertyChanged
 * when a property is assigned, and the enums map the raw byte and int codes used by these calls.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

namespace InstallWCore
{
    /// <summary>
    /// 自定义配置工具通信类
    /// 2012-01-10
    /// </summary>
    internal class AsyncWorker
    {
        #region instance

        /// <summary>
        /// 初始化调用的构造函数
        /// </summary>
        public AsyncWorker()
        {

        }

        #endregion

        #region Cmd

        #region GetWiFiInfo

        /// <summary>
        /// 获取无线网络参数
        /// </summary>
        /// <param name="printerName">打印机名称</param>
        /// <returns>操作完成的“GetWiFiInfoRecord”对象</returns>
        public WiFiInfoRecord GetWiFiInfo(string printerName)
        {
            // The record starts with its constructor defaults; WifiChangeFlag is never assigned
            // below, so the returned record always carries 0 there.
            WiFiInfoRecord infoRecord = new WiFiInfoRecord();
            // Both builders start with capacity 128 and are read back with ToString after the
            // call, so the SSID and password text comes from whatever the call leaves in them.
            StringBuilder ssid = new StringBuilder(128);
            StringBuilder password = new StringBuilder(128);
            // These seeds go in by ref: if the call leaves them untouched, the record reports
            // encryption 3 (WPA2_PSK_AES), key id 1 and Wi-Fi enable 0.
            byte encryption = (byte)EnumEncryptType.WPA2_PSK_AES, wepKeyId = 1;
            byte wifiEnable = 0;

            // rtn is only a status code; the record fields below are filled whatever its value, so
            // a caller must check CmdResult before trusting SSID, PWD or the other fields.
            int rtn = dll.GetWiFiInfo(printerName, ref wifiEnable, ssid, password, ref encryption, ref wepKeyId);

            infoRecord.PrinterName = printerName;
            infoRecord.WifiEnable = wifiEnable;
            infoRecord.SSID = ssid.ToString();
            infoRecord.PWD = password.ToString();
            // A byte with no named member, such as 2, still casts and becomes an unnamed
            // EnumEncryptType value rather than an error.
            infoRecord.Encryption = (EnumEncryptType)encryption;
            infoRecord.WepKeyId = wepKeyId;
            // The int maps straight onto EnumCmdResult: 0 gives _ACK and 14 gives
            // _SW_USB_READ_TIMEOUT, while a code with no name, such as 9, stays as an unnamed
            // value.
            infoRecord.CmdResult = (EnumCmdResult)rtn;

            return infoRecord;
        }

        #endregion

        #region GetApList

        /// <summary>
        /// 获取AP列表
        /// </summary>
        /// <param name="printerName">打印机名称</param>
        /// <returns>获取AP列表“GetApListRecord”对象</returns>
        public ApListRecord GetApList(string printerName)
        {
            // The default constructor supplies three empty lists, which are filled side by side
            // below.
            ApListRecord apListRecord = new ApListRecord();

            // There are ten fixed slots, each made of an SSID builder, an encryption byte and a
            // connect byte, passed to the call in slot order 0 to 9.
            StringBuilder ssid0 = new StringBuilder(128);
            StringBuilder ssid1 = new StringBuilder(128);
            StringBuilder ssid2 = new StringBuilder(128);
            StringBuilder ssid3 = new StringBuilder(128);
            StringBuilder ssid4 = new StringBuilder(128);
            StringBuilder ssid5 = new StringBuilder(128);
            StringBuilder ssid6 = new StringBuilder(128);
            StringBuilder ssid7 = new StringBuilder(128);
            StringBuilder ssid8 = new StringBuilder(128);
            StringBuilder ssid9 = new StringBuilder(128);
            byte Encryption0 = 0, Encryption1 = 0, Encryption2 = 0, Encryption3 = 0, Encryption4 = 0, Encryption5 = 0, Encryption6 = 0, Encryption7 = 0, Encryption8 = 0, Encryption9 = 0;
            byte connect0 = 0, connect1 = 0, connect2 = 0, connect3 = 0, connect4 = 0, connect5 = 0, connect6 = 0, connect7 = 0, connect8 = 0, connect9 = 0;

            // All thirty slot arguments go in one call, as triples in slot order; rtn is kept and
            // stored only after the lists are built.
            int rtn = dll.GetApList(printerName, ssid0, ref Encryption0, ref connect0, ssid1, ref Encryption1, ref connect1, ssid2, ref Encryption2, ref connect2,
                ssid3, ref Encryption3, ref connect3, ssid4, ref Encryption4, ref connect4, ssid5, ref Encryption5, ref connect5, ssid6, ref Encryption6, ref connect6,
                ssid7, ref Encryption7, ref connect7, ssid8, ref Encryption8, ref connect8, ssid9, ref Encryption9, ref connect9);
            apListRecord.PrinterName = printerName;
            // A slot is kept only when its SSID builder is non-empty, and its encryption and
            // connect bytes are added at the same time. This keeps the three lists parallel, so
            // index i in each describes the same AP. For example, if slots 0 and 2 hold names and
            // slot 1 is empty, each list gets two entries, from slots 0 and 2.
            if (ssid0.Length > 0)
            {
                apListRecord.SsidList.Add(ssid0.ToString());
                // The encryption code is stored as a raw byte and not cast to EnumEncryptType.
                apListRecord.EncryptionList.Add(Encryption0);
                // Only the exact byte 0x80 counts as connected: 0x80 gives true, while 0x81 or
                // 0x01 gives false.
                apListRecord.ConnectedStatusList.Add(connect0 == 0x80);
            }

            if (ssid1.Length > 0)
            {
                apListRecord.SsidList.Add(ssid1.ToString());
                apListRecord.EncryptionList.Add(Encryption1);
                apListRecord.ConnectedStatusList.Add(connect1 == 0x80);
            }

            if (ssid2.Length > 0)
            {
                apListRecord.SsidList.Add(ssid2.ToString());
                apListRecord.EncryptionList.Add(Encryption2);
                apListRecord.ConnectedStatusList.Add(connect2 == 0x80);
            }

            if (ssid3.Length > 0)
            {
                apListRecord.SsidList.Add(ssid3.ToString());
                apListRecord.EncryptionList.Add(Encryption3);
                apListRecord.ConnectedStatusList.Add(connect3 == 0x80);
            }

            if (ssid4.Length > 0)
            {
                apListRecord.SsidList.Add(ssid4.ToString());
                apListRecord.EncryptionList.Add(Encryption4);
                apListRecord.ConnectedStatusList.Add(connect4 == 0x80);
            }

            if (ssid5.Length > 0)
            {
                apListRecord.SsidList.Add(ssid5.ToString());
                apListRecord.EncryptionList.Add(Encryption5);
                apListRecord.ConnectedStatusList.Add(connect5 == 0x80);
            }

            if (ssid6.Length > 0)
            {
                apListRecord.SsidList.Add(ssid6.ToString());
                apListRecord.EncryptionList.Add(Encryption6);
                apListRecord.ConnectedStatusList.Add(connect6 == 0x80);
            }

            if (ssid7.Length > 0)
            {
                apListRecord.SsidList.Add(ssid7.ToString());
                apListRecord.EncryptionList.Add(Encryption7);
                apListRecord.ConnectedStatusList.Add(connect7 == 0x80);
            }

            if (ssid8.Length > 0)
            {
                apListRecord.SsidList.Add(ssid8.ToString());
                apListRecord.EncryptionList.Add(Encryption8);
                apListRecord.ConnectedStatusList.Add(connect8 == 0x80);
            }

            // This is the last slot, so a record never holds more than ten APs.
            if (ssid9.Length > 0)
            {
                apListRecord.SsidList.Add(ssid9.ToString());
                apListRecord.EncryptionList.Add(Encryption9);
                apListRecord.ConnectedStatusList.Add(connect9 == 0x80);
            }

            // The status is set after the lists, and nothing here clears the lists on a failing
            // code, so entries may be present even when CmdResult is not _ACK.
            apListRecord.CmdResult = (EnumCmdResult)rtn;

            return apListRecord;
        }

        #endregion

        #region GetSoftAp

        /// <summary>
        /// 获取AP热点参数
        /// </summary>
        /// <param name="printerName">打印机名称</param>
        /// <returns>AP热点参数“GetSoftApRecord”对象</returns>
        public SoftApRecord GetSoftAp(string printerName)
        {
            SoftApRecord getSoftApRecord = new SoftApRecord();

            byte enable = 0;
            StringBuilder SSID = new StringBuilder(128);
            StringBuilder HotSpotPwd = new StringBuilder(128);
            // The argument order is SSID buffer, password buffer, then the enable byte by ref;
            // enable stays 0 if the call does not set it.
            int rtn = dll.GetSoftAp(printerName, SSID, HotSpotPwd, ref enable);

            getSoftApRecord.PrinterName = printerName;
            getSoftApRecord.SSID = SSID.ToString();
            getSoftApRecord.PWD = HotSpotPwd.ToString();
            // Any non-zero byte means enabled (2 gives true), which is a looser test than the
            // exact 0x80 match in GetApList.
            getSoftApRecord.WifiEnable = enable != 0;
            getSoftApRecord.CmdResult = (EnumCmdResult)rtn;

            return getSoftApRecord;
        }

        #endregion

        #region SetWiFiInfo

        /// <summary>
        /// 设置无线网络参数
        /// </summary>
        /// <param name="rec">无线参数设定“WiFiInfoRecord”对象</param>
        /// <returns>操作完成的“WiFiInfoRecord”对象</returns>
        public WiFiInfoRecord SetWiFiInfo(WiFiInfoRecord rec)
        {
            string printerName;
            // These locals only matter when rec is non-null, and in that case each one is
            // overwritten from rec.
            string ssid = "";
            string pwd = "";
            byte encryption = (byte)EnumEncryptType.WPA2_PSK_AES, wepKeyId = 1;
            byte wifiEnable = 1, wifiEnableFlag = 0;

            // A null rec skips the call entirely and the method returns null, with no status
            // reported.
            if (rec != null)
            {
                printerName = rec.PrinterName;
                ssid = rec.SSID;
                pwd = rec.PWD;
                encryption = (byte)rec.Encryption;
                wepKeyId = rec.WepKeyId;
                wifiEnable = rec.WifiEnable;
                // WifiChangeFlag is sent as its own byte next to wifiEnable, so the enable value
                // and the change flag travel separately.
                wifiEnableFlag = rec.WifiChangeFlag;

                // The argument order is name, enable, change flag, SSID, password, encryption, key
                // id; the encryption enum is sent as its underlying byte.
                int rtn = dll.SetWiFiInfo(printerName, wifiEnable, wifiEnableFlag, ssid, pwd, encryption, wepKeyId);

                // The status is written into the caller's own object, which raises PropertyChanged
                // for CmdResult, and that same reference is returned.
                rec.CmdResult = (EnumCmdResult)rtn;
            }

            return rec;
        }

        #endregion

        #region GetIpInfo

        /// <summary>
        /// 获取IP地址配置参数
        /// </summary>
        /// <param name="printerName">打印机名称</param>
        /// <returns>操作完成的“IpInfoRecord”对象</returns>
        public IpInfoRecord GetIpInfo(string printerName)
        {
            IpInfoRecord ipInfoRecord = new IpInfoRecord();

            // Fourteen bytes come back: the IP version, the address mode, then three groups of
            // four octets for the address, the mask and the gateway.
            byte ipVersion = 0, ipAddrMode = 0, ipOctet1 = 0, ipOctet2 = 0, ipOctet3 = 0, ipOctet4 = 0,
            subOctet1 = 0, subOctet2 = 0, subOctet3 = 0, subOctet4 = 0, gateOctet1 = 0, gateOctet2 = 0, gateOctet3 = 0, gateOctet4 = 0;

            int rtn = dll.GetIPInfo(printerName, ref ipVersion, ref ipAddrMode, ref ipOctet1, ref ipOctet2, ref ipOctet3, ref ipOctet4,
            ref subOctet1, ref subOctet2, ref subOctet3, ref subOctet4, ref gateOctet1, ref gateOctet2, ref gateOctet3, ref gateOctet4);

            // One four-byte array is refilled for each address, and each IPAddress is built right
            // after its group is written. Four bytes make an IPv4 address with byte 0 first, so
            // octets 192,168,1,10 give 192.168.1.10.
            byte[] octets = new byte[4];
            ipInfoRecord.PrinterName = printerName;
            ipInfoRecord.IpVersion = ipVersion;
            // The mode byte casts onto EnumIPType: 3 gives DHCP and 4 gives Manual, while 5 or
            // more gives an unnamed value.
            ipInfoRecord.IpAddressMode = (EnumIPType)ipAddrMode;
            octets[0] = ipOctet1;
            octets[1] = ipOctet2;
            octets[2] = ipOctet3;
            octets[3] = ipOctet4;
            ipInfoRecord.Ip = new IPAddress(octets);
            octets[0] = subOctet1;
            octets[1] = subOctet2;
            octets[2] = subOctet3;
            octets[3] = subOctet4;
            ipInfoRecord.Mask = new IPAddress(octets);
            octets[0] = gateOctet1;
            octets[1] = gateOctet2;
            octets[2] = gateOctet3;
            octets[3] = gateOctet4;
            ipInfoRecord.Gate = new IPAddress(octets);
            ipInfoRecord.CmdResult = (EnumCmdResult)rtn;

            return ipInfoRecord;
        }


        /// <summary>
        /// Works like GetIpInfo but also returns a manual-address flag and four DNS octets, so the
        /// returned record has UseManual and DNS filled instead of left at their defaults.
        /// </summary>
        public IpInfoRecord GetIpInfoPlus(string printerName)
        {
            IpInfoRecord ipInfoRecord = new IpInfoRecord();
            byte IsUsedManualIpAddr=0;
            byte DNSOctet1=0,DNSOctet2=0,DNSOctet3=0,DNSOctet4=0;

            byte ipVersion = 0, ipAddrMode = 0, ipOctet1 = 0, ipOctet2 = 0, ipOctet3 = 0, ipOctet4 = 0,
            subOctet1 = 0, subOctet2 = 0, subOctet3 = 0, subOctet4 = 0, gateOctet1 = 0, gateOctet2 = 0, gateOctet3 = 0, gateOctet4 = 0;

            // The first fourteen arguments match GetIPInfo in order, followed by the manual flag
            // and then the four DNS octets.
            int rtn = dll.GetIPInfoPlus(printerName, ref ipVersion, ref ipAddrMode, ref ipOctet1, ref ipOctet2, ref ipOctet3, ref ipOctet4,
            ref subOctet1, ref subOctet2, ref subOctet3, ref subOctet4, ref gateOctet1, ref gateOctet2, ref gateOctet3, ref gateOctet4,ref IsUsedManualIpAddr,
            ref DNSOctet1,ref DNSOctet2,ref DNSOctet3,ref DNSOctet4);

            byte[] octets = new byte[4];
            ipInfoRecord.PrinterName = printerName;
            ipInfoRecord.IpVersion = ipVersion;
            ipInfoRecord.IpAddressMode = (EnumIPType)ipAddrMode;
            octets[0] = ipOctet1;
            octets[1] = ipOctet2;
            octets[2] = ipOctet3;
            octets[3] = ipOctet4;
            ipInfoRecord.Ip = new IPAddress(octets);
            octets[0] = subOctet1;
            octets[1] = subOctet2;
            octets[2] = subOctet3;
            octets[3] = subOctet4;
            ipInfoRecord.Mask = new IPAddress(octets);
            octets[0] = gateOctet1;
            octets[1] = gateOctet2;
            octets[2] = gateOctet3;
            octets[3] = gateOctet4;
            ipInfoRecord.Gate = new IPAddress(octets);
            // UseManual keeps the raw byte and is stored apart from IpAddressMode; nothing here
            // cross-checks the two.
            ipInfoRecord.UseManual = IsUsedManualIpAddr;
            octets[0] = DNSOctet1;
            octets[1] = DNSOctet2;
            octets[2] = DNSOctet3;
            octets[3] = DNSOctet4;
            // DNS is built last, from the same reused array, after the gateway has already been
            // created.
            ipInfoRecord.DNS = new IPAddress(octets);
            ipInfoRecord.CmdResult = (EnumCmdResult)rtn;

            return ipInfoRecord;
        }
        #endregion

        #endregion

        #region DataTypeDefine

        #region BaseDataType

        /// <summary>
        /// Record类的基类，带属性变更通知
        /// </summary>
        public class BaseRecord : INotifyPropertyChanged
        {
            /// <summary>
            /// The fields are protected so that derived constructors can set them directly, which
            /// means construction raises no PropertyChanged events.
            /// </summary>
            protected string printerName;
            protected EnumCmdResult cmdResult;

            /// <summary>
            /// Each setter raises PropertyChanged on every assignment, even when the new value
            /// equals the old one.
            /// </summary>
            public string PrinterName { get { return printerName; } set { printerName = value; OnPropertyChanged("PrinterName"); } }

            public EnumCmdResult CmdResult { get { return cmdResult; } set { cmdResult = value; OnPropertyChanged("CmdResult"); } }

            /// <summary>
            /// Record类的默认构造函数
            /// </summary>
            public BaseRecord()
            {
                // The default constructor leaves cmdResult at 0, which is _ACK. Each derived
                // default constructor shown first runs this one implicitly, then replaces
                // cmdResult with _CMD_invalid.
                this.printerName = "";
            }

            /// <summary>
            /// 带打印机名称的构造
            /// </summary>
            public BaseRecord(string printerName)
            {
                // None of the derived classes shown chain to this constructor; they assign
                // printerName and cmdResult themselves.
                this.printerName = printerName;
                this.cmdResult = EnumCmdResult._CMD_invalid;
            }

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// The string passed in must match the property name exactly for listeners that look
            /// properties up by name, and every setter here passes its own property name as a
            /// literal.
            /// </summary>
            protected void OnPropertyChanged(string name)
            {
                if (PropertyChanged != null)
                {
                    // The sender is the record itself, so a single handler can serve several
                    // records.
                    PropertyChanged(this, new PropertyChangedEventArgs(name));
                }
            }
        }

        #region CallBack Records with CmdResult
        /// <summary>
        /// 回调函数使用的类集合
        /// </summary>


        public class SoftApRecord : BaseRecord
        {
            private string ssid;
            private string pwd;
            /// <summary>
            /// This is a bool, unlike WiFiInfoRecord, which keeps its enable flag as a byte.
            /// </summary>
            private bool wifiEnable;

            public string SSID { get { return ssid; } set { ssid = value; OnPropertyChanged("SSID"); }}

            public string PWD { get { return pwd; } set { pwd = value; OnPropertyChanged("PWD"); } }

            public bool WifiEnable { get { return wifiEnable; } set { wifiEnable = value; OnPropertyChanged("WifiEnable"); } }
            /// <summary>
            /// Record类的默认构造函数
            /// </summary>
            public SoftApRecord()
            {
                this.printerName = "";
                this.ssid = "";
                this.pwd = "";
                this.wifiEnable = false;
                // _CMD_invalid serves as the starting status until a command result is stored.
                this.cmdResult = EnumCmdResult._CMD_invalid;
            }

            /// <summary>
            /// Record类的全属性构造
            /// </summary>
            public SoftApRecord(string printerName, string ssid, string pwd, bool wifiEnable)
            {
                // Arguments are stored as given, so null strings are accepted and stay null.
                this.printerName = printerName;
                this.ssid = ssid;
                this.pwd = pwd;
                this.wifiEnable = wifiEnable;
                this.cmdResult = EnumCmdResult._CMD_invalid;
            }
        }

        /// <summary>
        /// Holds the three parallel lists that GetApList fills, one entry per non-empty AP slot.
        /// </summary>
        public class ApListRecord : BaseRecord
        {
            private List<string> ssidList;
            private List<byte> encryptionList;
            private List<bool> connectedStatusList;

            /// <summary>
            /// Replacing a whole list through a setter raises PropertyChanged, but adding to a list
            /// does not; GetApList only calls Add, so filling the lists raises no events for them.
            /// </summary>
            public List<string> SsidList { get { return ssidList; } set { ssidList = value; OnPropertyChanged("SsidList"); } }

            public List<byte> EncryptionList { get { return encryptionList; } set { encryptionList = value; OnPropertyChanged("EncryptionList"); } }

            public List<bool> ConnectedStatusList { get { return connectedStatusList; } set { connectedStatusList = value; OnPropertyChanged("ConnectedStatusList"); } }

            /// <summary>
            /// Record类的默认构造函数
            /// </summary>
            public ApListRecord()
            {
                this.printerName = "";
                this.ssidList = new List<string>();
                this.encryptionList = new List<byte>();
                this.connectedStatusList = new List<bool>();
                this.cmdResult = EnumCmdResult._CMD_invalid;
            }

            /// <summary>
            /// Record类的全属性构造
            /// </summary>
            public ApListRecord(string printerName, List<string> ssidList, List<byte> encryptionList, List<bool> connectedStatusList)
            {
                // The caller's list instances are stored rather than copied, so later changes made
                // through either reference show up in both.
                this.printerName = printerName;
                this.ssidList = ssidList;
                this.encryptionList = encryptionList;
                this.connectedStatusList = connectedStatusList;
                this.cmdResult = EnumCmdResult._CMD_invalid;
            }
        }

        /// <summary>
        /// The same type is both the result of GetWiFiInfo and the input and result of SetWiFiInfo.
        /// </summary>
        public class WiFiInfoRecord : BaseRecord
        {
            private byte wifiEnable;
            /// <summary>
            /// Only SetWiFiInfo sends this value; GetWiFiInfo never fills it.
            /// </summary>
            private byte wifiChangeFlag;
            private string ssid;
            private string pwd;
            private EnumEncryptType encryption;
            private byte wepKeyId;

            public byte WifiEnable { get { return wifiEnable; } set { wifiEnable = value; OnPropertyChanged("WifiEnable"); } }

            public byte WifiChangeFlag { get { return wifiChangeFlag; } set { wifiChangeFlag = value; OnPropertyChanged("WifiChangeFlag"); } }

            public string SSID { get { return ssid; } set { ssid = value; OnPropertyChanged("SSID"); } }

            public string PWD { get { return pwd; } set { pwd = value; OnPropertyChanged("PWD"); } }

            public EnumEncryptType Encryption { get { return encryption; } set { encryption = value; OnPropertyChanged("Encryption"); } }

            public byte WepKeyId { get { return wepKeyId; } set { wepKeyId = value; OnPropertyChanged("WepKeyId"); } }

            /// <summary>
            /// Record类的默认构造函数
            /// </summary>
            public WiFiInfoRecord()
            {
                this.printerName = "";
                this.ssid = "";
                this.pwd = "";
                this.encryption = EnumEncryptType.WPA2_PSK_AES;
                this.wepKeyId = 1;
                // The default enable value of 1 matches the local default that SetWiFiInfo starts
                // from.
                this.wifiEnable = 1;
                this.wifiChangeFlag = 0;
                this.cmdResult = EnumCmdResult._CMD_invalid;
            }

            /// <summary>
            /// Record类的全属性构造
            /// </summary>
            public WiFiInfoRecord(string printerName, byte wifiEnable, byte wifiEnableFlag, string ssid, string pwd, EnumEncryptType encryption, byte wepKeyId)
            {
                // The constructor parameter wifiEnableFlag ends up in wifiChangeFlag, which is
                // exposed as WifiChangeFlag.
                this.wifiEnable = wifiEnable;
                this.printerName = printerName;
                this.ssid = ssid;
                this.pwd = pwd;
                this.encryption = encryption;
                this.wepKeyId = wepKeyId;
                this.wifiChangeFlag = wifiEnableFlag;
                this.cmdResult = EnumCmdResult._CMD_invalid;
            }
        }

        /// <summary>
        /// The record is filled by GetIpInfo and GetIpInfoPlus; only the latter sets UseManual and
        /// DNS.
        /// </summary>
        public class IpInfoRecord : BaseRecord
        {
            private byte ipVersion;
            private EnumIPType ipAddressMode;
            private IPAddress ip;
            private IPAddress mask;
            private IPAddress gate;

            /// <summary>
            /// With GetIpInfo these two stay at their defaults, 0 and 0.0.0.0.
            /// </summary>
            private byte useManual;
            private IPAddress dns;

            public byte IpVersion { get { return ipVersion; } set { ipVersion = value; OnPropertyChanged("IpVersion"); } }

            public EnumIPType IpAddressMode { get { return ipAddressMode; } set { ipAddressMode = value; OnPropertyChanged("IpAddressMode"); } }

            public IPAddress Ip { get { return ip; } set { ip = value; OnPropertyChanged("Ip"); } }

            public IPAddress Mask { get { return mask; } set { mask = value; OnPropertyChanged("Mask"); } }

            public IPAddress Gate { get { return gate; } set { gate = value; OnPropertyChanged("Gate"); } }
            public byte UseManual { get { return useManual; } set { useManual = value; OnPropertyChanged("UseManual"); } }

            public IPAddress DNS { get { return dns; } set { dns = value; OnPropertyChanged("DNS"); } }

            /// <summary>
            /// Record类的默认构造函数
            /// </summary>
            public IpInfoRecord()
            {
                this.printerName = "";
                this.ipVersion = 0;
                // The default mode is DHCP (3), even though ipVersion is 0 and every address is
                // 0.0.0.0.
                this.ipAddressMode = EnumIPType.DHCP;
                // Each default address gets its own new array.
                this.ip = new IPAddress(new byte[] { 0, 0, 0, 0 });
                this.mask = new IPAddress(new byte[] { 0, 0, 0, 0 });
                this.gate = new IPAddress(new byte[] { 0, 0, 0, 0 });
                this.useManual = 0;
                this.dns = new IPAddress(new byte[] { 0, 0, 0, 0 });
                this.cmdResult = EnumCmdResult._CMD_invalid;
            }

            /// <summary>
            /// Record类的全属性构造
            /// </summary>
            public IpInfoRecord(string printerName, byte ipVersion, EnumIPType ipAddressMode, IPAddress ip, IPAddress mask, IPAddress gate,byte useManual=0,IPAddress dns=null)
            {
                this.printerName = printerName;
                this.ipVersion = ipVersion;
                this.ipAddressMode = ipAddressMode;
                this.ip = ip;
                this.mask = mask;
                this.gate = gate;
                this.useManual = useManual;
                this.dns = dns;
                this.cmdResult = EnumCmdResult._CMD_invalid;
            }
        }
        #endregion

        #region Base Data Type
        /// <summary>
        /// 无线加密方式枚举
        /// </summary>
        public enum EnumEncryptType : byte
        {
            /// <summary>
            /// Value 2 has no name, so a byte 2 cast to this enum is an unnamed value.
            /// </summary>
            NoSecurity = 0,
            /// <summary>
            /// Wep加密
            /// </summary>
            WEP = 1,
            /// <summary>
            /// WPA2-PSK AES加密
            /// </summary>
            WPA2_PSK_AES = 3,
            /// <summary>
            /// WPA+WPA2混合模式加密
            /// </summary>
            MixedModePSK = 4,
            /// <summary>
            /// This is the highest named value; the record types here never set it themselves.
            /// </summary>
            Invalidate = 5,
        }

        /// <summary>
        /// IP获取方式
        /// </summary>
        public enum EnumIPType : byte
        {
            /// <summary>
            /// 自动获取
            /// </summary>
            AutoIP = 0,
            /// <summary>
            /// bootp主机
            /// </summary>
            BOOTP = 1,
            /// <summary>
            /// RARP方式
            /// </summary>
            RARP = 2,
            /// <summary>
            /// DHCP方式
            /// </summary>
            DHCP = 3,
            /// <summary>
            /// 手工输入
            /// </summary>
            Manual = 4
        }
        #endregion

        #region Status

        /// <summary>
        /// The codes fall into groups: 0 to 8 come from the printer's reply, 11 to 15 are USB-side,
        /// 21 and 22 are network-side, and 31 to 33 cover port and input problems. The gaps (9, 10,
        /// 16 to 20 and 23 to 30) have no names.
        /// </summary>
        public enum EnumCmdResult : int
        {
            _ACK = 0, // 打印机响应正确
            /// <summary>
            /// Implicit numbering continues from _ACK, so _CMD_invalid is 1 and
            /// _Printer_is_Sleeping is 8. _CMD_invalid also serves as the "not yet run" status in
            /// the record constructors.
            /// </summary>
            _CMD_invalid, // 无效命令
            _Parameter_invalid, // 命令参数无效
            _Do_not_support_this_function, // 不支持该命令
            _Printer_busy, // 打印机忙
            _Printer_error, // 打印机故障
            _Set_parameter_error, //SET失败
            _Get_parameter_error, //GET失败
            _Printer_is_Sleeping,//打印机睡眠里

            /// <summary>
            /// The explicit 11 restarts the count, so the next four are 12, 13, 14 and 15.
            /// </summary>
            _SW_USB_OPEN_FAIL = 11, // 打开USB失败
            _SW_USB_ERROR_OTHER, // USB其他未知错误
            _SW_USB_WRITE_TIMEOUT, //写USB超时
            _SW_USB_READ_TIMEOUT, // 读USB超时
            _SW_USB_DATA_FORMAT_ERROR, // 数据格式错误

            /// <summary>
            /// The count restarts at 21, so _SW_NET_DATA_FORMAT_ERROR is 22.
            /// </summary>
            _SW_NET_DLL_LOAD_FAIL = 21, // 网络dll加载失败
            _SW_NET_DATA_FORMAT_ERROR, // 网络传输过来的数据不满足数据格式
            
            /// <summary>
            /// The count restarts at 31, so _SW_INVALID_PARAMETER is 32 and
            /// _SW_INVALID_RETURN_VALUE is 33.
            /// </summary>
            _SW_UNKNOWN_PORT = 31, // 传过来的打印机名称，无法获取正确的端口，可能是驱动不支持
            _SW_INVALID_PARAMETER, // 输入的参数错误
            _SW_INVALID_RETURN_VALUE // 无效的返回值
        };

        /// <summary>
        /// Job codes run one byte each, from 0x00 to 0x09 with no gaps.
        /// </summary>
        public enum EnumMachineJob : byte
        {
            /// 未知任务
            UnknowJob = 0x00,
            /// <summary>
            /// 打印任务
            /// </summary>
            PrintJob = 0x01,
            /// <summary>
            /// 复印任务
            /// </summary>
            NormalCopyJob = 0x02,
            /// <summary>
            /// 扫描任务
            /// </summary>
            ScanJob = 0x03,
            /// <summary>
            /// 传真任务
            /// </summary>
            FaxJob = 0x04,
            /// <summary>
            /// 机上传真任务
            /// </summary>
            FaxJob2 = 0x05,
            /// <summary>
            /// 报告任务
            /// </summary>
            ReportJob = 0x06,
            /// <summary>
            /// N合1任务
            /// </summary>
            Nin1CopyJob = 0x07,
            /// <summary>
            /// 证件复印任务
            /// </summary>
            IDCardCopyJob = 0x08,
            /// <summary>
            /// 证件预扫复印任务
            /// </summary>
            PreIDCardCopyJob = 0x09
        }

        /// <summary>
        /// Status codes are single bytes and are not declared in numeric order (for example 0xCC
        /// comes before 0x85, and 0xE8 after 0xE9), but order has no effect on their values. Some
        /// bytes, such as 0x05, 0x06 and 0x70, have no name. ScanDriverCalibrationFail is declared
        /// equal to SCAN_DRV_CALIB_FAIL, so 0xE9 carries two names and either one may appear when
        /// the value is turned into text.
        /// </summary>
        public enum EnumStatus : byte
        {
            /// <summary>
            /// 待机
            /// </summary>
            Ready = 0x00,
            /// <summary>
            /// 打印中
            /// </summary>
            Printing = 0x01,
            /// <summary>
            /// 省电
            /// </summary>
            PowerSaving = 0x02,
            /// <summary>
            /// 预热中 
            /// </summary>
            WarmingUp = 0x03,
            /// <summary>
            /// 打印取消
            /// </summary>
            PrintCanceling = 0x04,
            /// <summary>
            /// 数据处理中
            /// </summary>
            Processing = 0x07,
            /// <summary>
            /// 复印扫描
            /// </summary>
            CopyScanning = 0x60,
            /// <summary>
            /// 复印扫描下一页
            /// </summary>
            CopyScanNextPage = 0x61,
            /// <summary>
            /// 复印打印
            /// </summary>
            CopyPrinting = 0x62,
            /// <summary>
            /// 正在取消复印
            /// </summary>
            CopyCanceling = 0x63,
            /// <summary>
            /// 证件复印模式
            /// </summary>
            IDCardMode = 0x64,
            /// <summary>
            /// 双面复印模式
            /// </summary>
            DuplexCopyMode = 0x65,
            /// <summary>
            /// 扫描扫描中
            /// </summary>
            ScanScanning = 0x6A,
            /// <summary>
            /// 扫描发送中
            /// </summary>
            ScanSending = 0x6B,
            /// <summary>
            /// 扫描取消中
            /// </summary>
            ScanCanceling = 0x6C,
            /// <summary>
            /// 扫描忙
            /// </summary>
            ScannerBusy = 0x6D,
            /// <summary>
            /// 碳粉空
            /// </summary>
            TonerEnd1 = 0x7F,
            /// <summary>
            /// 碳粉空
            /// </summary>
            TonerEnd2 = 0x80,
            /// <summary>
            /// 碳粉将空
            /// </summary>
            TonerNearEnd = 0x81,
            /// <summary>
            /// 鼓将空
            /// </summary>
            OPCNearEnd = 0x86,
            /// <summary>
            /// 鼓使用寿命到了
            /// </summary>
            OPCEnd = 0xCC,
            /// <summary>
            /// 需要手工输纸
            /// </summary>
            ManualFeedRequired = 0x85,
            /// <summary>
            /// 纸张没有到达双面送料传感器
            /// </summary>
            PaperNotReachDuplexEntrySensor = 0xBA,
            /// <summary>
            /// 双面装置废纸
            /// </summary>
            DuplexTrayNoFeedJam = 0xBB,
            /// <summary>
            /// 初始化废纸
            /// </summary>
            InitializeJam = 0xBC,
            /// <summary>
            /// 不供纸的废纸
            /// </summary>
            NofeedJam = 0xBD,
            /// <summary>
            /// 在打印开始点的周围废纸，登记传感器常ON
            /// </summary>
            JamAtRegistStayOn = 0xBE,
            /// <summary>
            /// 出纸传感器未ON到废纸
            /// </summary>
            JamAtExitNotReach = 0xBF,
            /// <summary>
            /// 出纸传感器常ON的废纸
            /// </summary>
            JamAtExitStayOn = 0xC0,
            /// <summary>
            /// 盖子打开
            /// </summary>
            CoverOpen = 0xC1,
            /// <summary>
            /// 没有鼓盒
            /// </summary>
            NoTonerCartridge = 0xC5,
            /// <summary>
            /// 废toner已满
            /// </summary>
            WasteTonerFull = 0xC6,
            /// <summary>
            /// PDLMemory over
            /// </summary>
            PDLMemoryOver = 0xC2,
            /// <summary>
            /// This is 0xC7, placed between PDLMemoryOver (0xC2) and OverHeat (0xC8).
            /// </summary>
            FWUpdate = 0xC7,
            /// <summary>
            /// 定影器超温
            /// </summary>
            OverHeat = 0xC8,
            /// <summary>
            /// 多面扫描仪电机 ON 时间超时(The time-out of polygon motor rising)
            /// </summary>
            PolygomotorOnTimeoutError = 0xCD,
            /// <summary>
            /// 多面扫描仪电机 OFF 时间超时(The time-out of polygon motor falling)
            /// </summary>
            PolygomotorOffTimeoutError = 0xCE,
            /// <summary>
            /// 多面扫描仪电机锁信号错误(The error of the polygon lock signal)
            /// </summary>
            PolygomotorLockSignalError = 0xCF,
            /// <summary>
            /// BD 信号错误(When BD is  OFF during printing the Polygon Mirror)
            /// </summary>
            BeamSynchronizeError = 0xD1,
            /// <summary>
            /// 高压漏电
            /// </summary>
            BiasLeak = 0xD2,
            /// <summary>
            /// 感光鼓装置的操作错误(The plate drum moving error)
            /// </summary>
            PlateActionError = 0xD3,
            /// <summary>
            /// 反射镜移动电机错误(The error of the main motor)
            /// </summary>
            MainmotorError = 0xD4,
            /// <summary>
            /// 反射镜移动电机错误(The error of the main fan motor)
            /// </summary>
            MainFanMotorEorror = 0xD5,
            /// <summary>
            /// 定影器温度传感器错误(The thermistor of the fuser error)
            /// </summary>
            JoinerThermistorError = 0xD6,
            /// <summary>
            /// 反射镜移动电机错误(The fuser reload error)
            /// </summary>
            JoinerReloadError = 0xD7,
            /// <summary>
            /// temperature is high(Soft)
            /// </summary>
            HighTemperatureErrorSoft = 0xD8,
            /// <summary>
            /// temperature is high(Hard)
            /// </summary>
            HighTemperatureErrorHard = 0xD9,
            /// <summary>
            /// fuser full heater on error
            /// </summary>
            JoinerFullHeaterError = 0xDA,
            /// <summary>
            /// fuser 3times jam error
            /// </summary>
            Joiner3timesJamError = 0xDB,
            /// <summary>
            /// Low voltage fuser reload error
            /// </summary>
            LowVoltageJoinerReloadError = 0xDC,
            /// <summary>
            ///the main motor thermistor error
            /// </summary>
            MotorThermistorError = 0xDD,
            /// <summary>
            /// The EEPROM communication error:Controler and Writer Unit
            /// </summary>
            EEPROMCommunicationError = 0xDE,
            /// <summary>
            /// “CTL_PRREQ”Nsignal is not come
            /// </summary>
            CTL_PRREQ_NSignalNoCome=0xDF,
            /// <summary>
            /// USB接口被拔掉。
            /// </summary>
            SCAN_USB_Disconnect = 0xE1,
            /// <summary>
            /// 当网络断开时
            /// </summary>
            SCAN_NET_Disconnect = 0xE4,
            /// <summary>
            /// 扫描仪驱动电极故障
            /// </summary>
            ScanMotorError = 0xE5,
            /// <summary>
            /// 当扫描仪驱动 调节失败时
            /// </summary>
            SCAN_DRV_CALIB_FAIL = 0xE9,
            /// <summary>
            /// 连接无线网卡失败
            /// </summary>
            NetWirelessDongleCfgFail=0xE8,
            /// <summary>
            /// 当扫描仪驱动 调节失败时
            /// </summary>
            ScanDriverCalibrationFail = SCAN_DRV_CALIB_FAIL,
            /// <summary>
            /// WARNING :02 jam 027 error
            /// </summary>
            OCPIICCommError=0xEA,
            /// <summary>
            /// WARNING: 02 jam  error
            /// </summary>
            DMAError=0xEF,
            /// <summary>
            /// 未知的错误
            /// </summary>
            Unknown = 0xF0,
            /// <summary>
            /// Offline
            /// </summary>
            Offline = 0xF1,
            /// <summary>
            /// PowerOff
            /// </summary>
            PowerOff = 0xF2
        }
        #endregion

        #endregion

        #endregion
   
    };
}

/* Stand-in for the printer driver library usbapi.dll and the printer behind it. A call names a print queue;
 * the queue's port (/System32/spool/printers/<queue>/Port) leads to the present device on that USB port,
 * or with that network address once SetPortIP has pointed the queue at it. The device file answers the
 * call and keeps what SetWiFiInfo sets. Codes are AsyncWorker.EnumCmdResult's: 0 done, 3 not supported
 * (a printer without Wi-Fi or network), 6 a setting the printer refuses, 31 a queue whose port leads to
 * no printer. */
#include <stdarg.h>
#include "device.h"

enum { ACK = 0, NOT_SUPPORTED = 3, SET_ERROR = 6, UNKNOWN_PORT = 31 };

struct port_search {
    const char *port;
    struct device *printer;
};

static int port_matches(struct device *d, void *arg)
{
    struct port_search *search = arg;
    const char *usb = device_get(d, "Port"), *ip = device_get(d, "IPAddress");
    if (!(usb && strcmp(usb, search->port) == 0) && !(ip && strcmp(ip, search->port) == 0)) return 0;
    *search->printer = *d;
    return 1;
}

/* Loads the printer behind the queue; 0 when there is none. */
static int find_printer(const char *queue, struct device *printer)
{
    char file[512], port[256] = "";
    struct port_search search = { port, printer };
    FILE *f;
    snprintf(file, sizeof file, "/System32/spool/printers/%s/Port", queue ? queue : "");
    f = fopen(file, "r");
    if (!f) return 0;
    if (fgets(port, sizeof port, f)) port[strcspn(port, "\r\n")] = 0;
    fclose(f);
    return devices_each(port_matches, &search);
}

static unsigned char byte_of(const struct device *d, const char *key)
{
    const char *v = device_get(d, key);
    return (unsigned char)(v ? atoi(v) : 0);
}

static void copy_out(char *dst, const char *src)
{
    strcpy(dst, src ? src : "");
}

/* The four octets of a dotted address value. */
static void octets(const struct device *d, const char *key, unsigned char *a, unsigned char *b, unsigned char *c, unsigned char *e)
{
    unsigned v[4] = { 0, 0, 0, 0 };
    const char *s = device_get(d, key);
    if (s) sscanf(s, "%u.%u.%u.%u", &v[0], &v[1], &v[2], &v[3]);
    *a = v[0]; *b = v[1]; *c = v[2]; *e = v[3];
}

int GetWiFiInfo(const char *queue, unsigned char *wifiEnable, char *ssid, char *password, unsigned char *encryption, unsigned char *wepKeyId)
{
    struct device p;
    if (!find_printer(queue, &p)) return UNKNOWN_PORT;
    if (!device_get(&p, "WifiEnable")) return NOT_SUPPORTED;
    *wifiEnable = byte_of(&p, "WifiEnable");
    copy_out(ssid, device_get(&p, "Ssid"));
    copy_out(password, device_get(&p, "Password"));
    *encryption = byte_of(&p, "Encryption");
    *wepKeyId = byte_of(&p, "WepKeyId");
    return ACK;
}

/* Ten slots of (ssid, encryption, connect) follow the queue name; connect is 0x80 for the joined network. */
int GetApList(const char *queue, ...)
{
    struct device p;
    char networks[512], *entry, *save = NULL;
    const char *joined;
    int slot;
    va_list ap;
    if (!find_printer(queue, &p)) return UNKNOWN_PORT;
    if (!device_get(&p, "WifiEnable")) return NOT_SUPPORTED;
    joined = byte_of(&p, "WifiEnable") ? device_get(&p, "Ssid") : NULL;
    copy_out(networks, device_get(&p, "Networks"));
    entry = strtok_r(networks, ";", &save);
    va_start(ap, queue);
    for (slot = 0; slot < 10; slot++) {
        char *ssid = va_arg(ap, char *);
        unsigned char *encryption = va_arg(ap, unsigned char *), *connect = va_arg(ap, unsigned char *);
        char *colon = entry ? strrchr(entry, ':') : NULL;
        if (colon) *colon = 0;
        copy_out(ssid, entry);
        *encryption = (unsigned char)(colon ? atoi(colon + 1) : 0);
        *connect = entry && joined && strcmp(entry, joined) == 0 ? 0x80 : 0;
        if (entry) entry = strtok_r(NULL, ";", &save);
    }
    va_end(ap);
    return ACK;
}

int GetSoftAp(const char *queue, char *ssid, char *password, unsigned char *enable)
{
    struct device p;
    if (!find_printer(queue, &p)) return UNKNOWN_PORT;
    if (!device_get(&p, "WifiEnable")) return NOT_SUPPORTED;
    copy_out(ssid, device_get(&p, "SoftApSsid"));
    copy_out(password, device_get(&p, "SoftApPassword"));
    *enable = byte_of(&p, "SoftApEnable");
    return ACK;
}

/* The printer joins only a network it sees. */
int SetWiFiInfo(const char *queue, unsigned char wifiEnable, unsigned char wifiChangeFlag, const char *ssid, const char *password, unsigned char encryption, unsigned char wepKeyId)
{
    struct device p;
    char networks[512], *entry, *save = NULL, number[8];
    int seen = 0;
    (void)wifiChangeFlag;
    if (!find_printer(queue, &p)) return UNKNOWN_PORT;
    if (!device_get(&p, "WifiEnable")) return NOT_SUPPORTED;
    copy_out(networks, device_get(&p, "Networks"));
    for (entry = strtok_r(networks, ";", &save); entry; entry = strtok_r(NULL, ";", &save)) {
        char *colon = strrchr(entry, ':');
        if (colon) *colon = 0;
        if (strcmp(entry, ssid) == 0) seen = 1;
    }
    if (!seen) return SET_ERROR;
    snprintf(number, sizeof number, "%u", wifiEnable);
    device_set(&p, "WifiEnable", number);
    device_set(&p, "Ssid", ssid);
    device_set(&p, "Password", password);
    snprintf(number, sizeof number, "%u", encryption);
    device_set(&p, "Encryption", number);
    snprintf(number, sizeof number, "%u", wepKeyId);
    device_set(&p, "WepKeyId", number);
    return device_save(&p) ? ACK : SET_ERROR;
}

static int ip_info(const char *queue, unsigned char *ipVersion, unsigned char *ipAddrMode,
    unsigned char *ip1, unsigned char *ip2, unsigned char *ip3, unsigned char *ip4,
    unsigned char *mask1, unsigned char *mask2, unsigned char *mask3, unsigned char *mask4,
    unsigned char *gate1, unsigned char *gate2, unsigned char *gate3, unsigned char *gate4, struct device *p)
{
    if (!find_printer(queue, p)) return UNKNOWN_PORT;
    if (!device_get(p, "IPAddress")) return NOT_SUPPORTED;
    *ipVersion = 4;
    *ipAddrMode = byte_of(p, "IpMode");
    octets(p, "IPAddress", ip1, ip2, ip3, ip4);
    octets(p, "Mask", mask1, mask2, mask3, mask4);
    octets(p, "Gateway", gate1, gate2, gate3, gate4);
    return ACK;
}

int GetIPInfo(const char *queue, unsigned char *ipVersion, unsigned char *ipAddrMode,
    unsigned char *ip1, unsigned char *ip2, unsigned char *ip3, unsigned char *ip4,
    unsigned char *mask1, unsigned char *mask2, unsigned char *mask3, unsigned char *mask4,
    unsigned char *gate1, unsigned char *gate2, unsigned char *gate3, unsigned char *gate4)
{
    struct device p;
    return ip_info(queue, ipVersion, ipAddrMode, ip1, ip2, ip3, ip4, mask1, mask2, mask3, mask4, gate1, gate2, gate3, gate4, &p);
}

int GetIPInfoPlus(const char *queue, unsigned char *ipVersion, unsigned char *ipAddrMode,
    unsigned char *ip1, unsigned char *ip2, unsigned char *ip3, unsigned char *ip4,
    unsigned char *mask1, unsigned char *mask2, unsigned char *mask3, unsigned char *mask4,
    unsigned char *gate1, unsigned char *gate2, unsigned char *gate3, unsigned char *gate4, unsigned char *isUsedManualIpAddr,
    unsigned char *dns1, unsigned char *dns2, unsigned char *dns3, unsigned char *dns4)
{
    struct device p;
    int rtn = ip_info(queue, ipVersion, ipAddrMode, ip1, ip2, ip3, ip4, mask1, mask2, mask3, mask4, gate1, gate2, gate3, gate4, &p);
    if (rtn != ACK) return rtn;
    *isUsedManualIpAddr = byte_of(&p, "ManualIp");
    octets(&p, "Dns", dns1, dns2, dns3, dns4);
    return ACK;
}

/* Points the queue's port at the address. */
int SetPortIP(const char *queue, const char *ip)
{
    char file[512];
    FILE *f;
    snprintf(file, sizeof file, "/System32/spool/printers/%s/Port", queue ? queue : "");
    f = fopen(file, "r");
    if (!f) return UNKNOWN_PORT;
    fclose(f);
    f = fopen(file, "w");
    if (!f) return UNKNOWN_PORT;
    fputs(ip, f);
    fclose(f);
    return ACK;
}

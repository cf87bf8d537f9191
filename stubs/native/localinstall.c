/* Stand-in for the vendor's network printer search LocalInstall.dll. LocalInstaller finds the networked
 * printers among the present devices of the stand-in host (a device with an IPAddress and no USB Port) and
 * writes %windir%\Temp\InstallInfo.dat (here /Temp/InstallInfo.dat, UTF-16 with a byte order mark), one
 * InstallInfo_Section_N for each, the first one to be the default printer. */
#include <sys/stat.h>
#include "device.h"

static void put(FILE *f, const char *text)
{
    for (; *text; text++) {
        fputc(*text, f);
        fputc(0, f);
    }
}

static void put_value(FILE *f, const char *key, const char *value)
{
    put(f, key);
    put(f, "=");
    put(f, value);
    put(f, "\r\n");
}

struct search {
    FILE *out;
    int found;
};

static int add_network_printer(struct device *d, void *arg)
{
    struct search *s = arg;
    const char *ip = device_get(d, "IPAddress"), *name = device_get(d, "Description");
    char section[64], port[300];
    if (!ip || !name || device_get(d, "Port")) return 0;
    snprintf(section, sizeof section, "[InstallInfo_Section_%d]\r\n", s->found);
    snprintf(port, sizeof port, "IP_%s", ip);
    put(s->out, section);
    put_value(s->out, "PrinterDriverName", name);
    put_value(s->out, "PrinterName", name);
    put_value(s->out, "PortName", port);
    put_value(s->out, "IPAddress", ip);
    put_value(s->out, "ShareName", "");
    put_value(s->out, "bSetDefaultPrinter", s->found == 0 ? "1" : "0");
    put_value(s->out, "bShare", "0");
    s->found++;
    return s->found == 10;
}

int LocalInstaller(const unsigned short *lpInstallPath, int *nPageIndex)
{
    struct search s = { NULL, 0 };
    (void)lpInstallPath;
    (void)nPageIndex;
    mkdir("/Temp", 0755);
    s.out = fopen("/Temp/InstallInfo.dat", "wb");
    if (!s.out) return 1;
    fputc(0xFF, s.out);
    fputc(0xFE, s.out);
    devices_each(add_network_printer, &s);
    fclose(s.out);
    return 0;
}

// Stand-in for the Windows tools that InstallWCore's Core starts: net.exe, rundll32.exe printui.dll,PrintUIEntry,
// pnputil.exe, devcon.exe / devcon64.exe and reg.exe. The file name it was started under picks the tool. It works on
// the stand-in host's state under %windir% = /: the spool folders /System32/spool, the services in /System32/services,
// the present devices in /System32/devices (Key=Value files) and the published driver packages in /INF.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.Win32;

static class WinTools
{
    const string Spool = "/System32/spool";
    const string Printers = Spool + "/printers";
    const string Devices = "/System32/devices";
    const string Inf = "/INF";

    static int Main(string[] args)
    {
        string tool = Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location).ToLowerInvariant();
        try
        {
            switch (tool)
            {
                case "net": return Net(args);
                case "rundll32": return PrintUI(args.Skip(1).ToArray());
                case "pnputil": return PnpUtil(args);
                case "devcon":
                case "devcon64": return DevCon(args);
                case "reg": return Reg(args);
            }
            Console.WriteLine(tool + ": not a tool this stand-in knows");
        }
        catch (Exception ex)
        {
            Console.WriteLine(tool + ": " + ex.Message);
        }
        return 1;
    }

    /// <summary>The value after a switch such as /n, or null.</summary>
    static string Option(string[] args, string name)
    {
        int i = Array.FindIndex(args, a => a == name);
        return i >= 0 && i + 1 < args.Length ? args[i + 1] : null;
    }

    static int Net(string[] args)
    {
        Directory.CreateDirectory("/System32/services");
        // Any first word other than start counts as stop, and any service name succeeds here by
        // writing a state file, while net start or net stop fails for a service that does not
        // exist.
        bool start = args[0].ToLowerInvariant() == "start";
        File.WriteAllText("/System32/services/" + args[1].ToLowerInvariant(), start ? "running" : "stopped");
        Console.WriteLine("The " + args[1] + " service was " + (start ? "started" : "stopped") + " successfully.");
        return 0;
    }

    static int PrintUI(string[] args)
    {
        string name = Option(args, "/n") ?? Option(args, "/b");
        string queue = name == null ? null : Path.Combine(Printers, name);
        if (args.Contains("/if"))
        {
            string inf = Option(args, "/f"), model = Option(args, "/m");
            if (!File.Exists(inf) || !File.ReadAllText(inf).Contains("\"" + model + "\""))
            {
                Console.WriteLine("Operation could not be completed: the driver \"" + model + "\" is not in " + inf);
                return 1;
            }
            Directory.CreateDirectory(Path.Combine(queue, "jobs"));
            File.WriteAllText(Path.Combine(queue, "Driver"), model);
            File.WriteAllText(Path.Combine(queue, "Port"), Option(args, "/r"));
            File.WriteAllText(Path.Combine(queue, "Share"), args.Contains("/Z") ? "1" : "0");
            return 0;
        }
        // Nothing is deleted here: a driver not in use is only reported as deleted, while printui
        // /dd removes the driver from the spooler.
        if (args.Contains("/dd"))
        {
            string model = Option(args, "/m");
            bool inUse = Directory.Exists(Printers) && Directory.GetDirectories(Printers).Any(q => File.ReadAllText(Path.Combine(q, "Driver")) == model);
            Console.WriteLine(inUse ? "The printer driver is in use: " + model : "Deleted printer driver " + model);
            return inUse ? 1 : 0;
        }
        if (queue == null || !Directory.Exists(queue))
        {
            Console.WriteLine("Unable to find printer " + name);
            return 1;
        }
        string defaultFile = Path.Combine(Spool, "default");
        if (args.Contains("/y"))
        {
            File.WriteAllText(defaultFile, name);
        }
        else if (args.Contains("/dl"))
        {
            Directory.Delete(queue, true);
            if (File.Exists(defaultFile) && File.ReadAllText(defaultFile) == name)
            {
                File.Delete(defaultFile);
            }
        }
        else if (args.Contains("/k"))
        {
            string jobs = Path.Combine(queue, "jobs");
            Directory.CreateDirectory(jobs);
            File.WriteAllText(Path.Combine(jobs, "job" + (Directory.GetFiles(jobs).Length + 1)), "Test Page");
        }
        return 0;
    }

    static int PnpUtil(string[] args)
    {
        if (args[0] == "-a")
        {
            Directory.CreateDirectory(Inf);
            string text = File.ReadAllText(args[1]);
            string published = Directory.GetFiles(Inf, "oem*.inf").FirstOrDefault(f => File.ReadAllText(f) == text);
            for (int n = 0; published == null; n++)
            {
                if (!File.Exists(Inf + "/oem" + n + ".inf"))
                {
                    published = Inf + "/oem" + n + ".inf";
                    File.WriteAllText(published, text);
                }
            }
            Console.WriteLine("Processing inf :            " + Path.GetFileName(args[1]));
            Console.WriteLine("Driver package added successfully.");
            Console.WriteLine("Published name :            " + Path.GetFileName(published));
            return 0;
        }
        return DeletePackage(args.Last());
    }

    static int DeletePackage(string oemInf)
    {
        string file = Path.Combine(Inf, Path.GetFileName(oemInf));
        if (!File.Exists(file))
        {
            Console.WriteLine("Deleting the driver package failed: " + oemInf + " is not a published package.");
            return 1;
        }
        File.Delete(file);
        Console.WriteLine("Driver package deleted successfully.");
        return 0;
    }

    /// <summary>A present device: its file and its Key=Value lines.</summary>
    class Device
    {
        public string File;
        public Dictionary<string, string> Values = new Dictionary<string, string>();

        public string this[string key] { get { string v; return Values.TryGetValue(key, out v) ? v : ""; } set { Values[key] = value; } }

        public void Save()
        {
            System.IO.File.WriteAllLines(File, Values.Select(kv => kv.Key + "=" + kv.Value));
        }
    }

    static List<Device> PresentDevices()
    {
        List<Device> devices = new List<Device>();
        if (Directory.Exists(Devices))
        {
            foreach (string file in Directory.GetFiles(Devices).OrderBy(f => f))
            {
                Device device = new Device { File = file };
                foreach (string line in File.ReadAllLines(file).Where(l => l.Contains("=")))
                {
                    device[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
                }
                devices.Add(device);
            }
        }
        return devices;
    }

    /// <summary>devcon's match: an instance id or hardware id, with * as a wildcard, case ignored.</summary>
    static bool Matches(Device device, string pattern)
    {
        Regex regex = new Regex("^" + Regex.Escape(pattern).Replace("\\*", ".*") + "$", RegexOptions.IgnoreCase);
        return regex.IsMatch(device["Id"]) || regex.IsMatch(device["HardwareId"]);
    }

    static int DevCon(string[] args)
    {
        args = args.Where(a => a != "-f").ToArray();
        switch (args[0].ToLowerInvariant())
        {
            case "find":
                List<Device> found = PresentDevices().Where(d => Matches(d, args[1])).ToList();
                foreach (Device device in found)
                {
                    Console.WriteLine(device["Id"] + " : " + device["Description"]);
                }
                Console.WriteLine(found.Count == 0 ? "No matching devices found." : found.Count + " matching device(s) found.");
                return 0;
            case "update":
                List<Device> updated = PresentDevices().Where(d => Matches(d, args[2])).ToList();
                // Only the INF file's existence is checked here, while devcon update fails when
                // the INF holds no driver for the matched hardware ID.
                if (updated.Count == 0 || !File.Exists(args[1]))
                {
                    Console.WriteLine("devcon failed.");
                    return 1;
                }
                foreach (Device device in updated)
                {
                    device["Driver"] = args[1];
                    device.Save();
                }
                Console.WriteLine("Updating drivers for " + args[2] + " from " + args[1] + ".");
                Console.WriteLine("Drivers installed successfully.");
                return 0;
            case "install":
                if (!File.Exists(args[1]))
                {
                    Console.WriteLine("devcon failed.");
                    return 1;
                }
                Directory.CreateDirectory(Devices);
                int n = 0;
                while (File.Exists(Devices + "/ROOT_IMAGE_" + n.ToString("0000")))
                {
                    n++;
                }
                Device created = new Device { File = Devices + "/ROOT_IMAGE_" + n.ToString("0000") };
                created["Id"] = "ROOT\\IMAGE\\" + n.ToString("0000");
                created["Description"] = args[2];
                created["HardwareId"] = args[2];
                created["Driver"] = args[1];
                created.Save();
                Console.WriteLine("Device node created. Install is complete when drivers are installed...");
                Console.WriteLine("Drivers installed successfully.");
                return 0;
            case "remove":
                // A device made by install goes with its node; a plugged device stays present, without its driver.
                List<Device> removed = PresentDevices().Where(d => Matches(d, args[1])).ToList();
                foreach (Device device in removed)
                {
                    Console.WriteLine(device["Id"] + " : Removed");
                    if (device["Id"].StartsWith("ROOT\\"))
                    {
                        File.Delete(device.File);
                    }
                    else
                    {
                        device.Values.Remove("Driver");
                        device.Save();
                    }
                }
                Console.WriteLine(removed.Count + " device(s) were removed.");
                return 0;
            // rescan changes nothing in this stub, while devcon rescan has Plug and Play look for
            // new hardware.
            case "rescan":
                Console.WriteLine("Scanning for new hardware.");
                Console.WriteLine("Scanning completed.");
                return 0;
            case "dp_delete":
                return DeletePackage(args[1]);
        }
        Console.WriteLine("devcon failed.");
        return 1;
    }

    /// <summary>reg add KEY /v NAME [/t REG_SZ] /d DATA [/f]</summary>
    static int Reg(string[] args)
    {
        string path = args[1];
        string hive = path.Substring(0, path.IndexOf('\\')).ToUpperInvariant();
        // Only HKCU or HKEY_CURRENT_USER selects the current user here, so every other hive, HKCR
        // and HKU included, is written to LocalMachine, while reg add uses the hive it is given.
        RegistryKey root = hive == "HKCU" || hive == "HKEY_CURRENT_USER" ? Registry.CurrentUser : Registry.LocalMachine;
        using (RegistryKey key = root.CreateSubKey(path.Substring(path.IndexOf('\\') + 1)))
        {
            // /t and /f are not read, so every value is stored as a string and overwritten without
            // a prompt, while reg add writes the type /t names and asks before overwriting unless
            // /f is given.
            key.SetValue(Option(args, "/v"), Option(args, "/d") ?? "");
        }
        Console.WriteLine("The operation completed successfully.");
        return 0;
    }
}

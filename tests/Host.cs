using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace InstallWCore.Tests
{
    /// <summary>
    /// The stand-in host as the tests use it: a clean state, the package's registry values, plugged devices,
    /// and the program's jobs run on a UI thread whose open forms are handed to the test.
    /// </summary>
    static class Host
    {
        public const string SetupKey = "SOFTWARE\\Evritra\\PrinterSetup";
        public static readonly string Top = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
        public static readonly string Package = Path.Combine(Top, "stubs/package");
        public static readonly string Printers = "/System32/spool/printers";

        /// <summary>No queues, devices, packages, temp files, registry values or shortcut; the program's folder current.</summary>
        public static void Reset()
        {
            foreach (string folder in new[] { "/System32", "/INF", "/Temp" })
            {
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
            Registry.LocalMachine.DeleteSubKeyTree("SOFTWARE\\Evritra", false);
            Registry.LocalMachine.DeleteSubKeyTree("SOFTWARE\\WOW6432Node\\Evritra", false);
            Registry.CurrentUser.DeleteSubKeyTree("SOFTWARE\\Evritra", false);
            File.Delete(Path.GetTempPath() + "lenpnt_msg");
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
        }

        /// <summary>What the package's setup writes, and the devices it plugs (stubs/package/plug).</summary>
        public static void Setup(string type, string lang, params string[] devices)
        {
            Reset();
            string lcid = lang == "en" ? "0x00000409" : "0x00000804";
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(SetupKey))
            {
                key.SetValue("Path", Package.Replace('/', '\\') + "\\setup");
                key.SetValue("Type", type);
                key.SetValue("Selectlanguage", lcid);
            }
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SetupKey))
            {
                key.SetValue("Selectlanguage", lcid);
            }
            Process plug = Process.Start(new ProcessStartInfo("bash", "\"" + Package + "/plug\" " + string.Join(" ", devices)) { UseShellExecute = false });
            plug.WaitForExit();
            Assert.Equal(0, plug.ExitCode);
        }

        /// <summary>Points the registered Path at a copy of the package in /Temp/package, its scanner INF edited.</summary>
        public static void EditedPackage(Func<string, string> scannerInf)
        {
            foreach (string inf in Directory.GetFiles(Package, "*.inf", SearchOption.AllDirectories))
            {
                string copy = "/Temp/package" + inf.Substring(Package.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.WriteAllText(copy, inf.EndsWith("EvritraScan.inf") ? scannerInf(File.ReadAllText(inf)) : File.ReadAllText(inf));
            }
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(SetupKey))
            {
                key.SetValue("Path", "\\Temp\\package\\setup");
            }
        }

        public static string Queue(string name, string field)
        {
            return File.ReadAllText(Path.Combine(Printers, name, field)).Trim();
        }

        public static string[] Queues()
        {
            return Directory.Exists(Printers) ? Directory.GetDirectories(Printers).Select(Path.GetFileName).OrderBy(n => n).ToArray() : new string[0];
        }

        public static Dictionary<string, string> Device(string name)
        {
            return File.ReadAllLines("/System32/devices/" + name).ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1));
        }

        public static object Call(Type type, object target, string method, params object[] args)
        {
            return type.GetMethod(method, BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);
        }

        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
        }

        /// <summary>Raises a control's Click (or a link's LinkClicked) as a user's click does.</summary>
        public static void Click(Form form, string control)
        {
            Control c = Field<Control>(form, control);
            if (c is LinkLabel)
            {
                Call(typeof(LinkLabel), c, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(((LinkLabel)c).Links[0]));
            }
            else
            {
                Call(typeof(Control), c, "OnClick", EventArgs.Empty);
            }
        }

        /// <summary>
        /// Runs a job on a UI thread. Each form it opens goes to onForm once onForm takes it (returns true);
        /// a message box is recorded in messages as "caption: text" and closed.
        /// </summary>
        public static List<string> Run(Action job, Func<Form, bool> onForm)
        {
            List<string> messages = new List<string>();
            Exception error = null;
            Thread ui = new Thread(() =>
            {
                HashSet<Form> taken = new HashSet<Form>();
                // A message box shows while onForm runs, inside the first timer's tick; Mono fires no timer
                // inside its own tick, so a second one closes message boxes.
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
                System.Windows.Forms.Timer boxTimer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().Name != "MessageBoxForm" && !taken.Contains(f)).ToList())
                    {
                        try
                        {
                            if (onForm(form))
                            {
                                taken.Add(form);
                            }
                        }
                        catch (Exception ex)
                        {
                            error = error ?? ex;
                            form.Close();
                        }
                    }
                };
                boxTimer.Tick += (s, e) =>
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().Name == "MessageBoxForm").ToList())
                    {
                        messages.Add(box.Text + ": " + Field<string>(box, "msgbox_text"));
                        box.Close();
                    }
                };
                timer.Start();
                boxTimer.Start();
                try
                {
                    job();
                }
                catch (Exception ex)
                {
                    error = error ?? ex;
                }
                timer.Dispose();
                boxTimer.Dispose();
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(ui.Join(TimeSpan.FromMinutes(3)), "the job did not end");
            if (error != null) throw new Exception("in the job", error);
            return messages;
        }

        /// <summary>Runs installerMain or uninstallMain; finish gets the finish dialog, which is then closed with Finish.</summary>
        public static List<string> RunJob(string job, Func<Form, bool> onForm = null, Action<FinishDialog> finish = null)
        {
            return Run(() => Call(typeof(FinishDialog).Assembly.GetType("InstallWCore.Program"), null, job), form =>
            {
                if (form is FinishDialog)
                {
                    finish?.Invoke((FinishDialog)form);
                    Click(form, "buttonFinishFinishDialog");
                    return true;
                }
                return onForm != null && onForm(form);
            });
        }
    }
}

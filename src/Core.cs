using System;
using System.Diagnostics;

namespace InstallWCore
{
    /// <summary>
    /// Runs the Windows tools that add and remove printers, scanners, driver packages and services.
    /// Each tool is started by its file name, hidden, and waited for.
    /// </summary>
    class Core
    {
        private const string printUI = "rundll32.exe";
        private const string printUIEntry = "printui.dll,PrintUIEntry ";

        /// <summary>
        /// Returns the tool's standard output, or "" for an unknown command or a tool that cannot
        /// start.
        /// </summary>
        public static string callInstall(string cmd, string a1, string a2, string a3, string a4, string a5)
        {
            // The choice follows the operating system, not this process, so a 32-bit build on
            // 64-bit Windows still starts devcon64.exe.
            string devcon = Environment.Is64BitOperatingSystem ? "devcon64.exe" : "devcon.exe";
            string tool;
            string arguments;
            switch (cmd)
            {
                case "start-spooler": tool = "net.exe"; arguments = "start spooler"; break;
                case "stop-spooler": tool = "net.exe"; arguments = "stop spooler"; break;
                case "start-wia": tool = "net.exe"; arguments = "start stisvc"; break;
                case "stop-wia": tool = "net.exe"; arguments = "stop stisvc"; break;
                case "add-print":
                    tool = printUI;
                    // Only a5 == "1" gives /Z; any other value, null included, gives /z.
                    arguments = printUIEntry + "/if /b \"" + a1 + "\" /f \"" + a2 + "\" /r \"" + a3 + "\" /m \"" + a4 + "\" " + (a5 == "1" ? "/Z" : "/z");
                    break;
                case "set-default-print": tool = printUI; arguments = printUIEntry + "/y /n \"" + a1 + "\""; break;
                case "del-print": tool = printUI; arguments = printUIEntry + "/dl /n \"" + a1 + "\""; break;
                case "print-test-page": tool = printUI; arguments = printUIEntry + "/k /n \"" + a1 + "\""; break;
                case "del-print-package": tool = printUI; arguments = printUIEntry + "/dd /m \"" + a1 + "\""; break;
                // This command takes the package path from a2; a1 is not used.
                case "add-package": tool = "pnputil.exe"; arguments = "-a \"" + a2 + "\""; break;
                case "del-driverstore": tool = "pnputil.exe"; arguments = "-f -d \"" + a1 + "\""; break;
                case "del-infstore": tool = devcon; arguments = "-f dp_delete \"" + a1 + "\""; break;
                case "add-scan":
                    // A USB scanner is present and gets its driver; a network model has no device yet,
                    // so one is created for it.
                    tool = devcon;
                    // Example: a1 "usb\VID_1234" starts with USB\ once upper-cased, giving update
                    // "<a2>" "usb\VID_1234"; any other id gives install with the same two
                    // arguments.
                    arguments = (a1.ToUpper().StartsWith("USB\\") ? "update \"" : "install \"") + a2 + "\" \"" + a1 + "\"";
                    break;
                case "del-scan": tool = devcon; arguments = "remove \"" + a1 + "\""; break;
                case "scan-reload": tool = devcon; arguments = "rescan"; break;
                case "find-connected-print": tool = devcon; arguments = "find \"USBPRINT\\*\""; break;
                case "find-connected-scan": tool = devcon; arguments = "find \"USB\\*\""; break;
                default:
                    External.writeLog("callInstall: unknown command " + cmd);
                    return "";
            }

            try
            {
                Process process = new Process();
                process.StartInfo.FileName = tool;
                process.StartInfo.Arguments = arguments;
                // Redirecting standard output requires UseShellExecute to be false.
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process.StartInfo.RedirectStandardOutput = true;
                process.Start();
                // Output is read to the end before waiting, so a tool that fills the pipe cannot
                // block on it while this waits for its exit.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                process.Close();
                // The exit code is not read: a tool that starts but fails still returns whatever
                // it printed.
                return output;
            }
            catch (Exception ex)
            {
                // Reached when the tool cannot be started or a read fails; the full command line
                // goes to the log.
                External.writeLog(cmd + ": " + tool + " " + arguments + "\r\n" + ex.ToString());
            }
            return "";
        }
    }
}

/*
 * Helpers for the installer. They start Process.exe from the startup folder, write progress
 * messages to a file in the temp folder, decode %XX-escaped GB2312 text and append lines to a
 * per-day log under Config.logFolder. writeLog and writeMsgFile share one static
 * ReaderWriterLockSlim, so threads in this process take turns on these writes, while
 * FileShare.Read still lets other processes read the files. writeLog swallows every error, so
 * logging never throws to its callers.
 */
using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Threading;

namespace InstallWCore
{
    class External
    {
        public static string exe = System.Windows.Forms.Application.StartupPath + "\\Process.exe";

        /// <summary>
        /// Starts Process.exe with winTitle as its command-line argument and does not wait for it.
        /// Nothing happens when the file is missing.
        /// </summary>
        public void execRun(string winTitle)
        {
            try
            {
                if (File.Exists(exe))
                {
                    Process myprocess = new Process();
                    myprocess.StartInfo.FileName = exe;
                    myprocess.StartInfo.Arguments = winTitle;
                    myprocess.Start();
                }
            }
            catch (Exception ex)
            {
                writeLog(ex.ToString());
            }
        }

        public void execRun()
        {
            try
            {
                if (File.Exists(exe))
                {
                    Process myprocess = new Process();
                    myprocess.StartInfo.FileName = exe;
                    myprocess.Start();
                }
            }
            catch (Exception ex)
            {
                writeLog(ex.ToString());
            }
        }

        public void writeMsgFile(string content)
        {
            try
            {
                // FileMode.Create replaces the file on each call, so it holds only the latest
                // message, as UTF-8 without a byte-order mark.
                string msgFilePath = System.IO.Path.GetTempPath() + "lenpnt_msg";
                LogWriteLock.EnterWriteLock();
                try
                {
                    using (FileStream fs = new FileStream(msgFilePath, FileMode.Create, FileAccess.Write, FileShare.Read))
                    {
                        byte[] buffer = Encoding.UTF8.GetBytes(content);
                        fs.Write(buffer, 0, buffer.Length);
                        fs.Flush();
                    }
                }
                finally
                {
                    LogWriteLock.ExitWriteLock();
                }
            }
            catch (Exception ex)
            {
                writeLog(ex.ToString());
            }
        }  //writeMsgFile

        /// <summary>
        /// Values above 100 are reduced by 10, for example 105 becomes "95;text;Blocks". Zero
        /// writes "0", and any negative value writes "-1" with the text dropped.
        /// </summary>
        public void WriteLine(int num, string text)
        {
            if (num > 100)
            {
                num = num - 10;
            }
            string writeString = "";
            if (num > 0)
            {
                writeString = num.ToString() + ";" + text + ";Blocks";
            }
            else if (num == 0)
            {
                writeString = "0";
            }
            else
            {
                writeString = "-1";
            }
            writeMsgFile(writeString);
        }

        /// <summary>
        /// Text before the first '%' is ignored, and each following piece is read as two hex digits
        /// giving one byte, which is then decoded as GB2312. For example, "%41%42" gives the bytes
        /// 0x41 and 0x42, which decode to "AB".
        /// </summary>
        public static string UtoGB(string str)
        {
            string[] ss = str.Split('%');
            byte[] abyte = new byte[ss.Length - 1];
            for (int i = 1; i < ss.Length; i++)
            {
                abyte[i - 1] = Convert.ToByte(Convert2Hex(ss[i]));
            }
            char[] achar = Encoding.GetEncoding("GB2312").GetChars(abyte);
            string str1 = "";
            for (int i = 0; i < achar.Length; i++)
            {
                str1 += achar[i].ToString();
            }
            return str1;
        }  //UtoGB

        /// <summary>
        /// Returns the byte value as decimal text for Convert.ToByte. For example, "1f" becomes
        /// "1F", which gives 1*16+15 = "31".
        /// </summary>
        private static string Convert2Hex(string pstr)
        {
            if (pstr.Length == 2)
            {
                pstr = pstr.ToUpper();
                string hex = "0123456789ABCDEF";
                return (hex.IndexOf(pstr.Substring(0, 1)) * 16 + hex.IndexOf(pstr.Substring(1, 1))).ToString();
            }
            else
            {
                return "";
            }
        }  //Convert2Hex

        static ReaderWriterLockSlim LogWriteLock = new ReaderWriterLockSlim();
        public static void writeLog(string content)
        {
            try
            {
                if (!Directory.Exists(Config.logFolder))
                {
                    Directory.CreateDirectory(Config.logFolder);
                }
                // One file per day, named yyyy-MM-dd.log. The line timestamp uses the 12-hour "hh"
                // without AM/PM.
                string filePath = Config.logFolder + "\\"  + DateTime.Now.ToString("yyyy-MM-dd") + ".log";
                LogWriteLock.EnterWriteLock();
                try
                {
                    using (FileStream fs = new FileStream(filePath, FileMode.Append, FileAccess.Write, FileShare.Read))
                    {
                        byte[] buffer = Encoding.UTF8.GetBytes(DateTime.Now.ToString("hh mm ss: ") + content + "\r\n");
                        fs.Write(buffer, 0, buffer.Length);
                        fs.Flush();
                    }
                }
                finally
                {
                    LogWriteLock.ExitWriteLock();
                }
            }
            catch
            {
            }
        }  //writeLog
    }
}

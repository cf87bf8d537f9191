/*
 * Finds driver INF files whose text contains configured printer and scanner search names, and
 * records the matching file names and the driver names read from them. It searches first among the
 * oem*.inf files in the Windows INF folder, then among .inf files in the working directory. It
 * also lists local print queues with their driver names and can cancel every job on a named queue.
 * initUnistallInfo runs the INF search and then the queue listing. The bPrintFind and bScanFind
 * flags are shared by getOemInfo and getLocalInfo, so a match from the INF folder is never
 * replaced by one from the working directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Printing;
using System.Windows.Forms;

namespace InstallWCore
{
    class UinstallInfo
    {
        /// <summary>
        /// Copied from Config when the object is created, so reassigning the Config fields later
        /// does not affect this instance.
        /// </summary>
        public String printSearchName = Config.printSearchName;
        public String scanSearchName = Config.scanSearchName;

        public static string winFolder = Path.GetFullPath(Environment.GetFolderPath(Environment.SpecialFolder.System) + @"\..").TrimEnd('\\', '/');
        /// <summary>
        /// Same Windows folder as in LocalInstall; oemPath adds its INF subfolder with a trailing
        /// backslash, so file names can be appended directly.
        /// </summary>
        public static string oemPath = winFolder + @"\INF\";
        /// <summary>
        /// Captured once when the type is first used, so a later change of the working directory is
        /// not seen.
        /// </summary>
        public static string localPath = Directory.GetCurrentDirectory() + @"\";

        /// <summary>
        /// File names only, without a folder. At read time the folder comes from oemPath or
        /// localPath, depending on which scan found the file.
        /// </summary>
        public string printOemInfName = "";
        public string scanOemInfName = "";

        /// <summary>
        /// Set once a match has been recorded and never reset, so repeated scans on the same object
        /// keep the first result.
        /// </summary>
        bool bPrintFind = false;
        bool bScanFind = false;

        public List<string> printOemInf_DriverName = new List<string>();
        public List<string> scanOemInf_DriverName = new List<string>();

        /// <summary>
        /// Parallel lists rebuilt by GetPrintList: ltCurrentDriver[i] is the driver name of queue
        /// ltCurrentPrint[i].
        /// </summary>
        public List<string> ltCurrentPrint = new List<string>();
        public List<string> ltCurrentDriver = new List<string>();

        public List<string> oemInfs = new List<string>();

        public void initUnistallInfo()
        {
            getOemInfo();
            GetPrintList();
        }

        /// <summary>
        /// Gets the named queue from the local print server and refreshes it so the job list is
        /// current, then cancels each job. A missing queue or any other failure is logged. The
        /// finally block disposes each object that was created, skipping those still null.
        /// </summary>
        public void CancleJobs(string printerName)
        {
            LocalPrintServer ps = null;
            PrintQueue prtQue = null;
            PrintJobInfoCollection prtJobs = null;

            try
            {
                ps = new LocalPrintServer();
                prtQue = ps.GetPrintQueue(printerName);
                prtQue.Refresh();
                prtJobs = prtQue.GetPrintJobInfoCollection();

                foreach (PrintSystemJobInfo prtJob in prtJobs)
                {
                    prtJob.Cancel();
                }
            }
            catch (Exception e)
            {
                External.writeLog(e.ToString());
            }
            finally
            {
                if (ps != null)
                    ps.Dispose();
                if (prtQue != null)
                    prtQue.Dispose();
                if (prtJobs != null)
                    prtJobs.Dispose();
            }
        }

        /// <summary>
        /// Reads each oem*.inf in the INF folder whole and compares its upper-cased text with the
        /// upper-cased search names. For the printer, "64.INF" is stripped after upper-casing, so a
        /// name like "ABC64.inf" is searched as "ABC". A match must lie after the first character.
        /// When several files match, the one with the latest LastWriteTime wins, chosen separately
        /// for printer and scanner.
        /// </summary>
        public void getOemInfo()
        {
            try
            {
                if (Directory.Exists(oemPath))
                {
                    DirectoryInfo dirInfo = new DirectoryInfo(oemPath);

                    // These start values are never compared: the first match overwrites them
                    // before any DateTime.Compare runs.
                    DateTime printDate = DateTime.Now;
                    DateTime scanDate = DateTime.Now;

                    FileInfo[] files = dirInfo.GetFiles("oem*.inf");

                    foreach (FileInfo item in files)
                    {
                        string tempFilePath = oemPath + item.Name;
                        if (File.Exists(tempFilePath))
                        {
                            // An exception while reading any file jumps to the catch below and
                            // ends the whole scan, including the driver-name reads and the
                            // fallback.
                            FileStream rfs = new FileStream(tempFilePath, FileMode.Open, FileAccess.Read);
                            StreamReader rsr = new StreamReader(rfs);
                            rsr.BaseStream.Seek(0, SeekOrigin.Begin);

                            string rline = rsr.ReadToEnd();

                            if (rline.ToUpper().IndexOf(printSearchName.ToUpper().Replace("64.INF", "")) > 0)
                            {
                                if (!bPrintFind)
                                {
                                    printOemInfName = item.Name;
                                    printDate = item.LastWriteTime;
                                    bPrintFind = true;
                                    External.writeLog("getOemInfo-find print: " + printOemInfName);
                                }
                                else
                                {
                                    // Only a strictly later write time wins, so of two files with
                                    // equal times the one enumerated first is kept.
                                    if (DateTime.Compare(item.LastWriteTime, printDate) > 0)
                                    {
                                        printOemInfName = item.Name;
                                        printDate = item.LastWriteTime;
                                        External.writeLog("getOemInfo-find print(update): " + printOemInfName);
                                    }
                                }
                            }

                            if (rline.ToUpper().IndexOf(scanSearchName.ToUpper()) > 0)
                            {
                                if (!bScanFind)
                                {
                                    scanOemInfName = item.Name;
                                    scanDate = item.LastWriteTime;
                                    bScanFind = true;
                                    External.writeLog("getOemInfo-find scan: " + scanOemInfName);
                                }
                                else
                                {
                                    if (DateTime.Compare(item.LastWriteTime, scanDate) > 0)
                                    {
                                        scanOemInfName = item.Name;
                                        scanDate = item.LastWriteTime;
                                        External.writeLog("getOemInfo-find scan(update): " + scanOemInfName);
                                    }
                                }
                            }

                            rsr.Close();
                            rfs.Close();
                        }
                    }

                    if (bPrintFind)
                    {
                        // Printer driver names come from the INF section named by
                        // Config.infSectionKey. The scanner INF is read from its "Models.NTx86.5"
                        // section through a separate reader.
                        printOemInf_DriverName = DriverInfo.ReadKeys(Config.infSectionKey, oemPath + printOemInfName);
                        External.writeLog("bPrintFind");

                    }

                    if (bScanFind)
                    {
                        scanOemInf_DriverName = DriverInfo.ReadScanInf("Models.NTx86.5", oemPath + scanOemInfName);
                        External.writeLog("bScanFind");
                    }

                    // If either search failed, the working directory is tried next. Because the
                    // flags are shared, only the missing one can be filled there.
                    if ((!bPrintFind) || (!bScanFind))
                    {
                        getLocalInfo();
                    }
                }
            }
            catch (Exception ex)
            {
                External.writeLog(ex.ToString());
            }
        }

        /// <summary>
        /// Scans *.inf files in the working directory and takes the first match for each name in
        /// enumeration order, with no date comparison. It stops early once both are found. Driver
        /// names are read only while a list is still empty, so names already read from the INF
        /// folder are kept.
        /// </summary>
        public void getLocalInfo()
        {
            try
            {
                if (Directory.Exists(localPath))
                {
                    DirectoryInfo dirInfo = new DirectoryInfo(localPath);

                    FileInfo[] files = dirInfo.GetFiles("*.inf");

                    foreach (FileInfo item in files)
                    {
                        string tempFilePath = localPath + item.Name;
                        if (File.Exists(tempFilePath))
                        {
                            FileStream rfs = new FileStream(tempFilePath, FileMode.Open, FileAccess.Read);
                            StreamReader rsr = new StreamReader(rfs);
                            rsr.BaseStream.Seek(0, SeekOrigin.Begin);

                            string rline = rsr.ReadToEnd();

                            // Skipped once a printer match exists, so a name found in the INF
                            // folder is never replaced.
                            if (!bPrintFind && rline.ToUpper().IndexOf(printSearchName.ToUpper().Replace("64.INF", "")) > 0)
                            {
                                printOemInfName = item.Name;
                                bPrintFind = true;
                            }

                            if (!bScanFind && rline.ToUpper().IndexOf(scanSearchName.ToUpper()) > 0)
                            {
                                scanOemInfName = item.Name;
                                bScanFind = true;
                            }

                            rsr.Close();
                            rfs.Close();

                            if (bPrintFind && bScanFind)
                                break;
                        }
                    }

                    if (bPrintFind && printOemInf_DriverName.Count == 0)
                    {
                        printOemInf_DriverName = DriverInfo.ReadKeys(Config.infSectionKey, localPath + printOemInfName);
                    }

                    if (bScanFind && scanOemInf_DriverName.Count == 0)
                    {
                        scanOemInf_DriverName = DriverInfo.ReadScanInf("Models.NTx86.5", localPath + scanOemInfName);
                    }
                }
            }
            catch (Exception ex)
            {
                External.writeLog(ex.ToString());
            }
        }

        /// <summary>
        /// Clears and rebuilds both lists from local queues only. Each queue's Description is split
        /// on commas, and only queues with at least three parts are kept, with the second part
        /// taken as the driver: "Q,DriverX,Loc" adds DriverX. Returns the ltCurrentPrint field
        /// itself, which the next call clears and refills.
        /// </summary>
        public List<string> GetPrintList()
        {
            try
            {
                ltCurrentPrint.Clear();
                ltCurrentDriver.Clear();

                System.Printing.LocalPrintServer ps = new LocalPrintServer();

                System.Printing.EnumeratedPrintQueueTypes[] enumerationFlags = { System.Printing.EnumeratedPrintQueueTypes.Local };

                PrintQueueCollection printQueuesOnLocalServer = ps.GetPrintQueues(enumerationFlags);

                foreach (System.Printing.PrintQueue pq in printQueuesOnLocalServer)
                {
                    String[] description = pq.Description.Split(',');
                    if (description.Length > 2)
                    {
                        ltCurrentPrint.Add(pq.Name);
                        ltCurrentDriver.Add(description[1]);
                    }
                    // Each queue is disposed inside the loop once its name and description have
                    // been read.
                    pq.Dispose();
                }
                printQueuesOnLocalServer.Dispose();
                ps.Dispose();
            }
            catch (Exception ex)
            {
                External.writeLog(ex.ToString());
            }

            return ltCurrentPrint;
        }
        /// <summary>
        /// Rebuilds the queue list first, then compares names case-insensitively by upper-casing
        /// both sides. It also returns false when the listing failed and left the list empty.
        /// </summary>
        public bool CheckInstalledPrint(string printName)
        {
            this.GetPrintList();
            if (ltCurrentPrint.Count > 0)
            {
                foreach (string item in ltCurrentPrint)
                {
                    if (item.ToUpper() == printName.ToUpper())
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// An empty candidate list returns false without querying the spooler. Otherwise returns
        /// true as soon as any installed queue's driver name equals any candidate, ignoring case.
        /// </summary>
        public bool CheckInstalledDriver(List<string> printDriverList)
        {
            if (printDriverList.Count > 0)
            {
                this.GetPrintList();
                if (ltCurrentDriver.Count > 0)
                {
                    foreach (string item in ltCurrentDriver)
                    {
                        foreach (string item2 in printDriverList)
                        {
                            if (item.ToUpper() == item2.ToUpper())
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
    }
}

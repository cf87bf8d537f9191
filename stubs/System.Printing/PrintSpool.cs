// Stand-in for the framework's System.Printing (the spooler's managed API), which Mono lacks.
// It holds only the members UinstallInfo calls and works on the stand-in spooler's folders:
// /System32/spool/printers/<queue>/ with the files Driver, Port, Share and one file a job in jobs/.
using System.Collections.Generic;
using System.IO;

namespace System.Printing
{
    public enum EnumeratedPrintQueueTypes
    {
        Local = 64
    }

    public class LocalPrintServer : IDisposable
    {
        internal const string SpoolFolder = "/System32/spool/printers";

        public PrintQueue GetPrintQueue(string printQueueName)
        {
            string folder = Path.Combine(SpoolFolder, printQueueName);
            if (!Directory.Exists(folder))
            {
                // A queue folder that does not exist throws InvalidOperationException in this
                // stub, while the framework throws PrintQueueException with this message.
                throw new InvalidOperationException("An exception occurred while creating the PrintQueue object. Win32 error: The printer name is invalid.");
            }
            return new PrintQueue(folder);
        }

        /// <summary>
        /// The enumerationFlag argument is ignored here and every queue folder is listed, while the
        /// framework returns only the queues of the given types.
        /// </summary>
        public PrintQueueCollection GetPrintQueues(EnumeratedPrintQueueTypes[] enumerationFlag)
        {
            PrintQueueCollection queues = new PrintQueueCollection();
            if (Directory.Exists(SpoolFolder))
            {
                foreach (string folder in Directory.GetDirectories(SpoolFolder))
                {
                    queues.Add(new PrintQueue(folder));
                }
            }
            return queues;
        }

        public void Dispose()
        {
        }
    }

    public class PrintQueue : IDisposable
    {
        private readonly string folder;

        internal PrintQueue(string folder)
        {
            this.folder = folder;
            Refresh();
        }

        public string Name { get; private set; }

        /// <summary>"\\host\name,driver,port", as the spooler describes a local queue.</summary>
        public string Description { get; private set; }

        public void Refresh()
        {
            Name = Path.GetFileName(folder);
            Description = @"\\" + Environment.MachineName + @"\" + Name + "," + ReadField("Driver") + "," + ReadField("Port");
        }

        private string ReadField(string field)
        {
            string file = Path.Combine(folder, field);
            return File.Exists(file) ? File.ReadAllText(file).Trim() : "";
        }

        public PrintJobInfoCollection GetPrintJobInfoCollection()
        {
            PrintJobInfoCollection jobs = new PrintJobInfoCollection();
            string jobFolder = Path.Combine(folder, "jobs");
            if (Directory.Exists(jobFolder))
            {
                foreach (string job in Directory.GetFiles(jobFolder))
                {
                    jobs.Add(new PrintSystemJobInfo(job));
                }
            }
            return jobs;
        }

        public void Dispose()
        {
        }
    }

    public class PrintQueueCollection : List<PrintQueue>, IDisposable
    {
        public void Dispose()
        {
        }
    }

    public class PrintJobInfoCollection : List<PrintSystemJobInfo>, IDisposable
    {
        public void Dispose()
        {
        }
    }

    public class PrintSystemJobInfo
    {
        private readonly string jobFile;

        internal PrintSystemJobInfo(string jobFile)
        {
            this.jobFile = jobFile;
        }

        public void Cancel()
        {
            File.Delete(jobFile);
        }
    }
}

using System;
using System.IO;
using System.Text;
using Log4OmCommunicator.Common;
using Log4OmCommunicator.Storage;

namespace Log4OmCommunicator.BL
{
    /// <summary>
    /// Reads what was appended to a monitored ADIF file since the position kept in the settings.
    /// Only whole records (up to the last &lt;eor&gt;) are returned and counted as read, so a record
    /// that is still being written is picked up by the next read.
    /// </summary>
    public class AdifMonitorManagement
    {
        private const string EndOfRecord = "<eor>";

        /// <summary>
        /// New records of the ADIF file chosen for import, or an empty string.
        /// </summary>
        public string ReadAdifFile()
        {
            var position = StorageFile.TheProgramConfig.AdifMonitorForImportActualPosition;
            var records = ReadNewRecords(StorageFile.TheProgramConfig.AdifMonitorForImportFilename, ref position);
            StorageFile.TheProgramConfig.AdifMonitorForImportActualPosition = position;
            return records;
        }

        /// <summary>
        /// New records of fldigi's log: the configured path, or fldigi's log file inside it when it
        /// is a folder.
        /// </summary>
        public string ReadFlDigiFile()
        {
            var fileName = StorageFile.TheProgramConfig.FlDigiAdifPath;
            if (Directory.Exists(fileName))
            {
                fileName = Path.Combine(fileName, StorageFile.TheProgramConfig.FlDigiAdifFileName);
            }
            var position = StorageFile.TheProgramConfig.FlDigiMonitorForImportActualPosition;
            var records = ReadNewRecords(fileName, ref position);
            StorageFile.TheProgramConfig.FlDigiMonitorForImportActualPosition = position;
            return records;
        }

        private static string ReadNewRecords(string fileName, ref long position)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                return string.Empty;
            }
            try
            {
                using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // A shorter file than the kept position was replaced: read it from the start.
                    if (stream.Length < position)
                    {
                        position = 0;
                    }
                    stream.Seek(position, SeekOrigin.Begin);
                    var buffer = new byte[stream.Length - position];
                    var read = 0;
                    while (read < buffer.Length)
                    {
                        var count = stream.Read(buffer, read, buffer.Length - read);
                        if (count == 0)
                        {
                            break;
                        }
                        read += count;
                    }
                    var text = Encoding.UTF8.GetString(buffer, 0, read);
                    var end = text.LastIndexOf(EndOfRecord, StringComparison.OrdinalIgnoreCase);
                    if (end < 0)
                    {
                        return string.Empty;
                    }
                    var records = text.Substring(0, end + EndOfRecord.Length);
                    position += Encoding.UTF8.GetByteCount(records);
                    return records;
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write("Reading ADIF file " + fileName, ex);
                return string.Empty;
            }
        }
    }
}

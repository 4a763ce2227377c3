/*
 * Builds a compressed support archive in the temporary folder for a user's support request. First
 * it writes a text file holding the contact details, the request text, system details and the
 * executable's version info. Then it streams whichever of the current log, its backup copy, that
 * info file, the database config file and the data file exist into a zip archive, and can add a
 * fresh ADIF backup made by BackupManagement. The archive path goes back to the caller, or an
 * empty string if building it fails, and the info file is deleted whatever the outcome.
 */
using ICSharpCode.SharpZipLib.Zip;
using GalvoTra.Common;
using GalvoTra.Storage;
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;
using System.Windows.Forms;

namespace GalvoTra.BL
{
    public class SupportManagement
    {
        /// <summary>
        /// Initializes a new instance of the SupportManagement class.
        /// </summary>
        public SupportManagement()
        {
        }

        /// <summary>
        /// Returns the full path of the new archive, or string.Empty if the archive step throws.
        /// The two try blocks are independent: if writing the info file fails, the error is only
        /// logged and the archive is still built, just without a complete info entry. All paths are
        /// joined by plain concatenation, so the folder constants must already end with a path
        /// separator.
        /// </summary>
        public string SendSupportRequest(string email, string text, string additionalText, string OS,
            string rig, bool admin, bool teamViewer, string skype, bool adif)
        {
            byte[] buffer;
            ZipOutputStream s;
            StreamWriter sw;
            FileInfo infoFile;
            FileStream fileStreamLog;
            FileStream fileStreamRestartLog;
            FileStream fileStreamFileInfo;
            FileStream fileStreamDBConfig;
            FileStream fileStreamADIF;
            string ret;

            // A fresh GUID with its hyphens removed gives 32 hex characters, so each call gets its
            // own archive name, such as 32 hex digits followed by ".log", and never overwrites an
            // earlier request's archive.
            string zipFileName = Guid.NewGuid().ToString().Replace("-", string.Empty) + ".log";

            try
            {
                // The info file and the archive are both written here, so the folder must exist
                // before either is created.
                if (!Directory.Exists(Constants.Log4OMTemporaryFolder))
                    Directory.CreateDirectory(Constants.Log4OMTemporaryFolder);

                infoFile = new FileInfo(Constants.Log4OMTemporaryFolder + Constants.InfoFileName);

                // Deleting first means CreateText starts from an empty file, so text from an
                // earlier request never survives into this one.
                if (infoFile.Exists)
                    infoFile.Delete();

                // Each value is written with its own label on its own line. A null argument whose
                // ToString is called, such as skype, throws into the catch below, and the file
                // then keeps only the lines already written.
                using (sw = infoFile.CreateText())
                {
                    sw.WriteLine(DateTime.UtcNow.ToString() + " - " + Storage.Storage.TheUserConfiguration.Station_callsign);
                    sw.WriteLine("E-Mail: " + email);
                    sw.WriteLine("Skype: " + skype.ToString());
                    sw.WriteLine(text);
                    sw.WriteLine(string.Empty);
                    sw.WriteLine("Additional Info: " + additionalText);
                    sw.WriteLine(string.Empty);
                    sw.WriteLine("OS: " + OS);
                    sw.WriteLine("Rig: " + rig);
                    sw.WriteLine("Admin modus: " + admin.ToString());
                    sw.WriteLine("TeamViewer installed: " + teamViewer.ToString());
                    // FileVersionInfo.ToString gives a multi-line block describing the running
                    // executable, not just a version number.
                    sw.WriteLine("Log4OM version: " + FileVersionInfo.GetVersionInfo(Application.ExecutablePath).ToString());
                }
            }
            catch (Exception e)
            {
                LogWriter.Write(e);
            }

            try
            {
                // The archive goes into the temporary folder under the GUID name. Disposing the
                // ZipOutputStream at the end of the using also closes the FileStream from
                // File.Create.
                using (s = new ZipOutputStream(File.Create(Constants.Log4OMTemporaryFolder + zipFileName)))
                {
                    // Level 9 is SharpZipLib's highest compression setting, so the archive is as
                    // small as the library can make it.
                    s.SetLevel(9);

                    // One 4096-byte buffer is reused for every entry. For a 10000-byte file the
                    // loop reads 4096, 4096, 1808 and then 0, and the last pass writes nothing and
                    // ends the loop.
                    buffer = new byte[4096];

                    int sourceBytes;

                    // Each source file is added only if it exists, so a missing file simply leaves
                    // its entry out of the archive rather than failing the request.
                    if (File.Exists(Constants.Log4OMLogFolder + Storage.Storage.LogFileName))
                    {
                        var entry = new ZipEntry(Path.GetFileName(Constants.Log4OMLogFolder + Storage.Storage.LogFileName));
                        entry.DateTime = DateTime.UtcNow;

                        // Using GetFileName makes the result compatible with XP
                        // as the resulting path is not absolute.
                        s.PutNextEntry(entry);

                        using (fileStreamLog = File.OpenRead(Constants.Log4OMLogFolder + Storage.Storage.LogFileName))
                        {
                            // Using a fixed size buffer here makes no noticeable difference for output
                            // but keeps a lid on memory usage.
                            do
                            {
                                sourceBytes = fileStreamLog.Read(buffer, 0, buffer.Length);
                                s.Write(buffer, 0, sourceBytes);
                            } while (sourceBytes > 0);
                        }
                    }

                    // The backup log name comes from the log name by replacing ".txt" with
                    // ".bak.txt", so "x.txt" becomes "x.bak.txt".
                    if (File.Exists(Constants.Log4OMLogFolder + Storage.Storage.LogFileName.Replace(".txt", ".bak.txt")))
                    {
                        var entryRestart = new ZipEntry(Path.GetFileName(Constants.Log4OMLogFolder + Storage.Storage.LogFileName.Replace(".txt", ".bak.txt")));
                        entryRestart.DateTime = DateTime.UtcNow;

                        // Using GetFileName makes the result compatible with XP
                        // as the resulting path is not absolute.
                        s.PutNextEntry(entryRestart);

                        using (fileStreamRestartLog = File.OpenRead(Constants.Log4OMLogFolder + Storage.Storage.LogFileName.Replace(".txt", ".bak.txt")))
                        {
                            // Using a fixed size buffer here makes no noticeable difference for output
                            // but keeps a lid on memory usage.
                            do
                            {
                                sourceBytes = fileStreamRestartLog.Read(buffer, 0, buffer.Length);
                                s.Write(buffer, 0, sourceBytes);
                            } while (sourceBytes > 0);
                        }
                    }

                    // The info file written above is packed under its bare file name. If the first
                    // step failed before creating it, no entry is added.
                    if (File.Exists(Constants.Log4OMTemporaryFolder + Constants.InfoFileName))
                    {
                        var censorEntry = new ZipEntry(Path.GetFileName(Constants.Log4OMTemporaryFolder + Constants.InfoFileName));
                        censorEntry.DateTime = DateTime.UtcNow;

                        s.PutNextEntry(censorEntry);

                        using (fileStreamFileInfo = File.OpenRead(Constants.Log4OMTemporaryFolder + Constants.InfoFileName))
                        {
                            do
                            {
                                sourceBytes = fileStreamFileInfo.Read(buffer, 0, buffer.Length);
                                s.Write(buffer, 0, sourceBytes);
                            } while (sourceBytes > 0);
                        }
                    }

                    if (File.Exists(Constants.Log4OMFolder + Constants.DBConfigFileName))
                    {
                        var entryDbConfig = new ZipEntry(Path.GetFileName(Constants.Log4OMFolder + Constants.DBConfigFileName));
                        entryDbConfig.DateTime = DateTime.UtcNow;

                        s.PutNextEntry(entryDbConfig);

                        using (fileStreamDBConfig = File.OpenRead(Constants.Log4OMFolder + Constants.DBConfigFileName))
                        {
                            // Using a fixed size buffer here makes no noticeable difference for output
                            // but keeps a lid on memory usage.
                            do
                            {
                                sourceBytes = fileStreamDBConfig.Read(buffer, 0, buffer.Length);
                                s.Write(buffer, 0, sourceBytes);
                            } while (sourceBytes > 0);
                        }
                    }

                    if (File.Exists(Constants.Log4OMFolder + Constants.Log4OMDataFileName))
                    {
                        var entryADIF = new ZipEntry(Path.GetFileName(Constants.Log4OMFolder + Constants.Log4OMDataFileName));
                        entryADIF.DateTime = DateTime.UtcNow;

                        s.PutNextEntry(entryADIF);

                        using (fileStreamADIF = File.OpenRead(Constants.Log4OMFolder + Constants.Log4OMDataFileName))
                        {
                            // Using a fixed size buffer here makes no noticeable difference for output
                            // but keeps a lid on memory usage.
                            do
                            {
                                sourceBytes = fileStreamADIF.Read(buffer, 0, buffer.Length);
                                s.Write(buffer, 0, sourceBytes);
                            } while (sourceBytes > 0);
                        }
                    }

                    // Only when the caller asks for ADIF is a backup produced into the temporary
                    // folder and added. If ExecuteBackup leaves no file at that path, the archive
                    // is completed without it.
                    if (adif == true)
                    {
                        BackupManagement backup = new BackupManagement();

                        backup.ExecuteBackup(Constants.Log4OMTemporaryFolder + Constants.Log4OMADIFBackupFileName);
                        if (File.Exists(Constants.Log4OMTemporaryFolder + Constants.Log4OMADIFBackupFileName))
                        {
                            var entryADIF = new ZipEntry(Path.GetFileName(Constants.Log4OMTemporaryFolder + Constants.Log4OMADIFBackupFileName));
                            entryADIF.DateTime = DateTime.UtcNow;

                            s.PutNextEntry(entryADIF);

                            using (FileStream fsADIF = File.OpenRead(Constants.Log4OMTemporaryFolder + Constants.Log4OMADIFBackupFileName))
                            {
                                // Using a fixed size buffer here makes no noticeable difference for output
                                // but keeps a lid on memory usage.
                                do
                                {
                                    sourceBytes = fsADIF.Read(buffer, 0, buffer.Length);
                                    s.Write(buffer, 0, sourceBytes);
                                } while (sourceBytes > 0);
                            }
                        }
                    }

                    // Finish writes the zip central directory. Without it the archive would lack
                    // the index that unzip tools need to list its entries.
                    s.Finish();
                    s.Close();
                }

                // The caller gets the full path, not just the name, so it can attach or send the
                // file directly.
                ret = Constants.Log4OMTemporaryFolder + zipFileName;

                return ret;
            }
            catch (Exception e)
            {
                LogWriter.Write(e);
                // On any failure in the archive step the empty string is the only signal the
                // caller gets; the exception itself goes to the log.
                return string.Empty;
            }
            finally
            {
                // The finally block runs after the return value is set, on both success and
                // failure, so the info file is removed once it has been packed. Any error while
                // deleting it is swallowed so that it cannot replace the result.
                try
                {
                    if (File.Exists(Constants.Log4OMTemporaryFolder + Constants.InfoFileName))
                        File.Delete(Constants.Log4OMTemporaryFolder + Constants.InfoFileName);
                }
                catch
                {
                }
            }
        }
    }
}

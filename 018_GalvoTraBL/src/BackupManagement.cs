/*
 * Makes timestamped ADIF exports of the current log as backups, deletes older copies, and packs a
 * few configuration files into a zip archive. The parameterless ExecuteBackup gets the primary,
 * zip and optional secondary folders from the user configuration and reads the whole log. It then
 * deletes surplus older backups in each folder and writes the new ADIF file. Next it copies that
 * file into the zip folder and calls CreateZip. One DateTime value stamps both the ADIF name and
 * the zip name, so the files from one run share a prefix. The overload that takes a file name
 * writes a single ADIF export, with no rotation or zip.
 */
using ICSharpCode.SharpZipLib.Zip;
using GalvoTra.BE;
using GalvoTra.Common;
using GalvoTra.Storage;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace GalvoTra.BL
{
    public class BackupManagement
    {
        public BackupManagement()
        {
        }

        #region Methods

        /// <summary>
        /// Order matters here. Folders are created only after the log has been read, and old files
        /// are rotated before new ones are written, so the fresh backup is never among those
        /// deleted. If GetLog fails, the method ends quietly. Other failures are logged and
        /// rethrown by the outer catch, except in the zip-folder copy, the secondary export and
        /// CreateZip, which log the error and carry on.
        /// </summary>
        public void ExecuteBackup()
        {
            try
            {
                LogWriter.Write("Backup procedure started", LogWriter.Log4OmLogLevel.Trace);
                string folderName = string.Empty;
                // An empty configured folder falls back to the built-in backup folder constant.
                if (string.IsNullOrEmpty(Storage.Storage.TheUserConfiguration.BackupFolder))
                {
                    folderName = Constants.Log4OMBackupFolder;
                }
                else
                {
                    folderName = Storage.Storage.TheUserConfiguration.BackupFolder;
                }
                // A trailing backslash is needed because later paths are built by plain
                // concatenation, as in folderName + newFilename.
                if (!folderName.EndsWith(@"\", StringComparison.CurrentCulture))
                {
                    folderName += @"\";
                }

                LogWriter.Write("Selected folder " + folderName, LogWriter.Log4OmLogLevel.Trace);

                string zipFolder = string.Empty;
                if (string.IsNullOrEmpty(Storage.Storage.TheUserConfiguration.BackupFolder))
                {
                    // TrimEnd strips any trailing backslash from the constant, so appending \Zip\
                    // gives a single separator. Path.Combine with one argument returns it
                    // unchanged.
                    zipFolder = Path.Combine(Constants.Log4OMBackupFolder.TrimEnd('\\') + @"\Zip\");
                }
                else
                {
                    zipFolder = Path.Combine(Storage.Storage.TheUserConfiguration.BackupFolder + @"\Zip\");
                }
                if (!zipFolder.EndsWith(@"\", StringComparison.CurrentCulture))
                {
                    zipFolder += @"\";
                }

                LogWriter.Write("Selected zip folder " + zipFolder, LogWriter.Log4OmLogLevel.Trace);

                string secondaryFolder = string.Empty;
                // secondaryFolder stays empty when it is not configured, and every later secondary
                // step checks that emptiness.
                if (!string.IsNullOrEmpty(Storage.Storage.TheUserConfiguration.AlternativeBackupFolder))
                {
                    secondaryFolder = Storage.Storage.TheUserConfiguration.AlternativeBackupFolder;
                    if (!secondaryFolder.EndsWith(@"\", StringComparison.CurrentCulture))
                    {
                        secondaryFolder += @"\";
                    }
                    LogWriter.Write("Scondary folder " + secondaryFolder, LogWriter.Log4OmLogLevel.Trace);
                }

                var log = new GalvoTra.BE.Log();
                string fileName = DatabaseManagement.CurrentDatabase.GetDatabaseName();
                // With no database name, backups are named after the fallback, e.g.
                // yyyyMMdd_HHmmss_galvoTra_export.adi, and rotation then matches only names with
                // that suffix.
                if (string.IsNullOrEmpty(fileName))
                {
                    LogWriter.Write("Databasename is empty", LogWriter.Log4OmLogLevel.Warn);
                    fileName = "galvoTra_export";
                }

                try
                {
                    // Any exception from GetLog ends the backup before any folder is created or
                    // any file deleted.
                    log = DatabaseManagement.CurrentDatabase.GetLog();
                }
                catch
                {
                    LogWriter.Write("Log is empty. Exiting backup procedure", LogWriter.Log4OmLogLevel.Trace);
                    return;
                }

                LogWriter.Write("There are " + log.Count.ToString() + " QSOs in the log", LogWriter.Log4OmLogLevel.Trace);

                if (!Directory.Exists(folderName))
                {
                    LogWriter.Write("Backup folder not found. Folder will be created", LogWriter.Log4OmLogLevel.Debug);
                    Directory.CreateDirectory(folderName);
                }

                if (!Directory.Exists(zipFolder))
                {
                    LogWriter.Write("Zip folder not found. Folder will be created", LogWriter.Log4OmLogLevel.Debug);
                    Directory.CreateDirectory(zipFolder);
                }

                if (!string.IsNullOrEmpty(secondaryFolder))
                {
                    if (!Directory.Exists(secondaryFolder))
                    {
                        LogWriter.Write("Secondary folder not found. Folder will be created", LogWriter.Log4OmLogLevel.Debug);
                        Directory.CreateDirectory(secondaryFolder);
                    }
                }

                // Backup names begin with a yyyyMMdd_HHmmss UTC stamp, so a descending sort by
                // name puts the newest first. Only names ending in "_" + database name + ".adi",
                // the backup copies, match.
                IOrderedEnumerable<string> SortedFileListPrimary = Directory.GetFiles(folderName)
                        .Where(a => a.EndsWith("_" + fileName + ".adi"))
                        .OrderByDescending(a => new FileInfo(a).Name);

                // Copying the sorted names into a list lets the rotation loops index by position,
                // with index 0 as the newest file.
                List<string> slArchived = new List<string>();
                foreach (string file in SortedFileListPrimary)
                {
                    slArchived.Add(file);
                }

                #region Rotation Primary

                // Walks back from the oldest file and deletes every index at or beyond
                // BackupRotation, keeping the newest BackupRotation files. E.g. 7 files with
                // rotation 5: i runs 6 then 5, removing the two oldest and keeping indices 0 to 4.
                // With rotation 0, all matching files are removed. The new backup written later
                // adds one file on top of those kept.
                for (int i = slArchived.Count - 1; i >= Storage.Storage.TheUserConfiguration.BackupRotation; i--)
                {
                    try
                    {
                        LogWriter.Write("Old primary backup found. Will be deleted " + slArchived[i], LogWriter.Log4OmLogLevel.Debug);
                        // Deletion errors are swallowed, so one locked file does not stop the rest
                        // of the rotation.
                        File.Delete(slArchived[i]);
                    }
                    catch
                    {
                    }
                }

                // The secondary folder is not pruned when NoDeleteOnSecondaryBackup is set, so it
                // then keeps every backup.
                if (!Storage.Storage.TheUserConfiguration.NoDeleteOnSecondaryBackup
                    && !String.IsNullOrEmpty(secondaryFolder))
                {
                    IOrderedEnumerable<string> SortedFileListSecondary = Directory.GetFiles(secondaryFolder)
                        .Where(a => a.EndsWith("_" + fileName + ".adi"))
                        .OrderByDescending(a => new FileInfo(a).Name);

                    slArchived = new List<string>();
                    foreach (string file in SortedFileListSecondary)
                    {
                        slArchived.Add(file);
                    }

                    for (int i = slArchived.Count - 1; i >= Storage.Storage.TheUserConfiguration.BackupRotation; i--)
                    {
                        try
                        {
                            LogWriter.Write("Old secondary backup found. Will be deleted " + slArchived[i], LogWriter.Log4OmLogLevel.Debug);
                            File.Delete(slArchived[i]);
                        }
                        catch
                        {
                        }
                    }
                }

                #endregion Rotation Primary

                #region Rotation ZIP

                // Failures in zip rotation, such as an unreadable folder, are logged and the
                // backup goes on.
                try
                {
                    // Archives are matched by containing the _z.zip that CreateZip puts in their
                    // names. Their yyyyMMdd_HHmmss prefix makes name order the same as age order,
                    // and the same keep-newest rule applies.
                    IOrderedEnumerable<string> SortedFileListPrimaryZIP = Directory.GetFiles(folderName)
                        .Where(a => a.Contains("_z.zip"))
                        .OrderByDescending(a => new FileInfo(a).Name);

                    slArchived = new List<string>();
                    foreach (string file in SortedFileListPrimaryZIP)
                    {
                        slArchived.Add(file);
                    }

                    for (int i = slArchived.Count - 1; i >= Storage.Storage.TheUserConfiguration.BackupRotation; i--)
                    {
                        try
                        {
                            LogWriter.Write("Old primary backup found ZIP. Will be deleted " + slArchived[i], LogWriter.Log4OmLogLevel.Debug);
                            File.Delete(slArchived[i]);
                        }
                        catch
                        {
                        }
                    }

                    if (!Storage.Storage.TheUserConfiguration.NoDeleteOnSecondaryBackup
                        && !String.IsNullOrEmpty(secondaryFolder))
                    {
                        IOrderedEnumerable<string> SortedFileListSecondaryZIP = Directory.GetFiles(secondaryFolder)
                            .Where(a => a.Contains("_z.zip"))
                            .OrderByDescending(a => new FileInfo(a).Name);

                        slArchived = new List<string>();
                        foreach (string file in SortedFileListSecondaryZIP)
                        {
                            slArchived.Add(file);
                        }

                        for (int i = slArchived.Count - 1; i >= Storage.Storage.TheUserConfiguration.BackupRotation; i--)
                        {
                            try
                            {
                                LogWriter.Write("Old secondary backup found ZIP. Will be deleted " + slArchived[i], LogWriter.Log4OmLogLevel.Debug);
                                File.Delete(slArchived[i]);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogWriter.Write(ex);
                }

                #endregion Rotation ZIP

                #region new file

                var am = new AdifManagement();
                // dt is passed to CreateZip as well, so the ADIF file and zip of one run carry the
                // same stamp.
                var dt = DateTime.UtcNow;

                string newFilename = dt.ToString("yyyyMMdd_HHmmss") + "_" + fileName + ".adi";

                string fileADI = folderName + newFilename;

                LogWriter.Write("New file " + fileADI, LogWriter.Log4OmLogLevel.Trace);

                // Writes the whole log as ADIF 3.x to the primary folder. A failure here reaches
                // the outer catch and is rethrown.
                am.WriteToADIF(log, fileADI, false, AdifManagement.AdifVersion.Version3x, false);

                try
                {
                    string fileZipADI = zipFolder + newFilename;

                    LogWriter.Write("New file in ZIP " + fileZipADI, LogWriter.Log4OmLogLevel.Trace);
                    // Overwrite is allowed, so a second run within the same second replaces this
                    // copy.
                    File.Copy(fileADI, fileZipADI, true);
                }
                catch (Exception ex)
                {
                    LogWriter.Write(ex);
                }

                LogWriter.Write("Copying database to Zip folder", LogWriter.Log4OmLogLevel.Trace);

                // CreateZip swallows its own errors, so a failed archive never stops the secondary
                // backup.
                CreateZip(folderName, zipFolder, dt);

                // Errors in the secondary step are only logged, because the primary backup is
                // already on disk by then.
                try
                {
                    if (!String.IsNullOrEmpty(secondaryFolder))
                    {
                        fileADI = secondaryFolder + newFilename;
                        LogWriter.Write("New file in secondary " + fileADI, LogWriter.Log4OmLogLevel.Trace);
                        // The secondary export writes the log out again rather than copying the
                        // primary file.
                        am.WriteToADIF(log, fileADI, false, AdifManagement.AdifVersion.Version3x, false);
                        LogWriter.Write("Copying file in ZIP folder", LogWriter.Log4OmLogLevel.Trace);
                        // Calling CreateZip again with the same dt rebuilds the same-named archive
                        // and overwrites the copy already in the zip folder.
                        CreateZip(secondaryFolder, zipFolder, dt);
                    }
                }
                catch (Exception ex)
                {
                    LogWriter.Write("Error while secondary backup", ex);
                }
                #endregion new file
            }
            catch (Exception ex) { LogWriter.Write("Backup procedure", ex); throw; }
        }

        /// <summary>
        /// Builds the archive in the temporary folder, then copies it into backupFolder and
        /// zipFolder as yyyyMMdd_HHmmss_z.zip. The entries come from the application folder:
        /// lotw.ini and eqsl.ini if they exist, plus every tqslapp*.txt, each dated with the
        /// current UTC time. Any error is logged and swallowed, so callers cannot tell whether the
        /// archive was made.
        /// </summary>
        private static void CreateZip(string backupFolder, string zipFolder, DateTime dt)
        {
            try
            {
                string revName1 = dt.ToString("yyyyMMdd_HHmmss") + "_z.zip";
                string revName2 = revName1;
                using (ZipOutputStream ZipOut = new ZipOutputStream(File.Create(Constants.Log4OMTemporaryFolder + revName1)))
                {
                    // Level 9 is SharpZipLib's strongest deflate compression.
                    ZipOut.SetLevel(9);
                    // One 4096-byte buffer is shared by every entry in turn.
                    byte[] buffer = new byte[4096];
                    ZipEntry entry;
                    int sourceBytes;

                    if (File.Exists(Constants.Log4OMFolder + "lotw.ini"))
                    {
                        entry = new ZipEntry(Path.GetFileName(Constants.Log4OMFolder + "lotw.ini"));
                        entry.DateTime = DateTime.UtcNow;
                        ZipOut.PutNextEntry(entry);
                        using (FileStream streamReader = File.OpenRead(Constants.Log4OMFolder + "lotw.ini"))
                        {
                            // Copies in buffer-sized chunks until Read returns 0. The last pass
                            // writes zero bytes, which adds nothing to the entry.
                            do
                            {
                                sourceBytes = streamReader.Read(buffer, 0, buffer.Length);
                                ZipOut.Write(buffer, 0, sourceBytes);
                            } while (sourceBytes > 0);
                        }
                    }

                    if (File.Exists(Constants.Log4OMFolder + "eqsl.ini"))
                    {
                        entry = new ZipEntry(Path.GetFileName(Constants.Log4OMFolder + "eqsl.ini"));
                        entry.DateTime = DateTime.UtcNow;
                        ZipOut.PutNextEntry(entry);
                        using (FileStream streamReader = File.OpenRead(Constants.Log4OMFolder + "eqsl.ini"))
                        {
                            do
                            {
                                sourceBytes = streamReader.Read(buffer, 0, buffer.Length);
                                ZipOut.Write(buffer, 0, sourceBytes);
                            } while (sourceBytes > 0);
                        }
                    }

                    // If no file matches, no entries are added, and the archive may then hold only
                    // the ini files or nothing at all.
                    string[] files = Directory.GetFiles(Constants.Log4OMFolder, "tqslapp*.txt");

                    foreach (string fileName in files)
                    {
                        entry = new ZipEntry(Path.GetFileName(fileName));
                        entry.DateTime = DateTime.UtcNow;
                        ZipOut.PutNextEntry(entry);
                        using (FileStream streamReader = File.OpenRead(fileName))
                        {
                            do
                            {
                                sourceBytes = streamReader.Read(buffer, 0, buffer.Length);
                                ZipOut.Write(buffer, 0, sourceBytes);
                            }
                            while (sourceBytes > 0);
                        }
                    }

                    // Finish writes the zip's central directory, and the archive must be complete
                    // before it is copied below.
                    ZipOut.Finish();
                    ZipOut.Close();
                }

                // Both copies overwrite any file of the same name, so two calls with the same dt
                // replace the earlier copies.
                File.Copy(Constants.Log4OMTemporaryFolder + revName1, backupFolder + revName1, true);
                File.Copy(Constants.Log4OMTemporaryFolder + revName1, zipFolder + revName2, true);
                LogWriter.Write("Zip created", LogWriter.Log4OmLogLevel.Trace);
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
            }
        }

        /// <summary>
        /// Writes the entire log as one ADIF 3.x file to the given path, with no folder handling,
        /// rotation or zip. Unlike the parameterless overload, a GetLog failure is not silenced:
        /// every error is logged and rethrown.
        /// </summary>
        public void ExecuteBackup(string fileName)
        {
            try
            {
                LogWriter.Write("Backup to file " + fileName, LogWriter.Log4OmLogLevel.Trace);
                var log = DatabaseManagement.CurrentDatabase.GetLog();
                LogWriter.Write("Found " + log.Count.ToString() + " QSOs in the log", LogWriter.Log4OmLogLevel.Debug);
                var am = new AdifManagement();
                am.WriteToADIF(log, fileName, false, AdifManagement.AdifVersion.Version3x, false);
                LogWriter.Write("Copying database to Zip folder", LogWriter.Log4OmLogLevel.Trace);
            }
            catch (Exception ex) { LogWriter.Write("Backup procedure", ex); throw; }
        }

        #endregion Methods
    }
}

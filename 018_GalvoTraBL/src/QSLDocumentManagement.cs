using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalvoTra.BE;
using GalvoTra.Common;

namespace GalvoTra.BL
{
    /// <summary>
    /// QSL document management service
    /// </summary>
    public static class QSLDocumentManagement
    {
        /// <summary>
        /// Returns QSL filename.
        /// </summary>
        /// <param name="qso">The QSO record</param>
        /// <param name="attachmentType">The Attachment Type</param>
        /// <param name="extension">The Attachment Extension</param>
        /// <returns>File name</returns>
        public static string GetQSLFileName(QSO qso, AttachmentType attachmentType, string extension)
        {
            try
            {
                var path = string.Empty;
                string fileNameWithoutIndex;
                // On failure the caller receives an empty string instead of a path.
                if (!GetPathFileNameWithoutIndex(qso, attachmentType, out path, out fileNameWithoutIndex)) return string.Empty;
                // Every existing attachment of this contact and type shares this prefix, so the
                // listing returns the files whose numbers are already taken.
                var files = Directory.GetFiles(path, fileNameWithoutIndex + "*");
                var usedIndexCollection = new List<string>();
                foreach (var item in files)
                {
                    // Removing the prefix leaves only the number: for a prefix ending in "-SSB-",
                    // the file "...-SSB-3.jpg" gives "3".
                    var index = Path.GetFileNameWithoutExtension(item).Replace(fileNameWithoutIndex, string.Empty);
                    usedIndexCollection.Add(index);
                }
                // This takes the lowest free number from 1 to 99, so a gap left by a deleted file
                // is filled before higher numbers.
                for (var i = 1; i < 100; i++)
                {
                    if (usedIndexCollection.Contains(i.ToString())) continue;
                    fileNameWithoutIndex += i.ToString();
                    break;
                }
                // The extension is appended exactly as given, so it must already include its
                // leading dot.
                fileNameWithoutIndex += extension;
                return path + fileNameWithoutIndex;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns total attachment count of the specified AttachmentType for the QSO.
        /// </summary>
        /// <param name="qso">The QSO record</param>
        /// <param name="attachmentType">The Attachment Type</param>
        /// <returns>Attachment Count</returns>
        public static int GetQSLFileCount(QSO qso, AttachmentType attachmentType)
        {
            try
            {
                var path = string.Empty;
                string fileNameWithoutIndex;
                if (!GetPathFileNameWithoutIndex(qso, attachmentType, out path, out fileNameWithoutIndex)) return 0;
                var files = Directory.GetFiles(path, fileNameWithoutIndex + "*");
                return files.Count();
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                return 0;
            }
        }

        /// <summary>
        /// Returns total Attachment List of the specified AttachmentType for the QSO.
        /// </summary>
        /// <param name="qso">The QSO record</param>
        /// <param name="attachmentType">The Attachment Type</param>
        /// <returns>Attachment List</returns>
        public static List<string> GetQSLFileList(QSO qso, AttachmentType attachmentType)
        {
            try
            {
                var path = string.Empty;
                string fileNameWithoutIndex;
                if (!GetPathFileNameWithoutIndex(qso, attachmentType, out path, out fileNameWithoutIndex)) return new List<string>();
                var files = Directory.GetFiles(path, fileNameWithoutIndex + "*");
                return files.ToList();
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                return new List<string>();
            }
        }

        /// <summary>
        /// Returns QSL folder path.
        /// </summary>
        /// <param name="qso">The QSO record</param>
        public static string GetQSLPath(QSO qso)
        {
            try
            {
                var path = string.Empty;
                if (string.IsNullOrEmpty(qso.StationCallsign))
                {
                    // Trimming before appending one backslash gives exactly one separator whether
                    // or not the configured folder ends with one.
                    path = Constants.Log4OMQSLFolder.TrimEnd('\\') + "\\";
                }
                else
                {
                    // Slashes in the callsign would otherwise split it into nested folders, so
                    // they become dashes.
                    path = Constants.Log4OMQSLFolder.TrimEnd('\\') + "\\" + qso.StationCallsign.Replace('\\','-').Replace('/','-') + "\\";
                }
                // The first four characters of QsoDate name the year folder; a shorter date throws
                // and the path is empty.
                path = path + qso.QsoDate.Substring(0, 4) + "\\";
                // Contacts with no country or "NOT DXCC" share the UNKNOWN folder.
                if (!string.IsNullOrEmpty(qso.Dxcc) && qso.Dxcc != "NOT DXCC")
                {
                    // CreateDirectory also builds any missing station and year folders above the
                    // country folder, so later file listings find the full path.
                    if (!Directory.Exists(path + qso.Dxcc.Trim()))
                        Directory.CreateDirectory(path + qso.Dxcc.Trim());
                    path = path + qso.Dxcc.Trim() + "\\";
                }
                else
                {
                    if (!Directory.Exists(path + "UNKNOWN"))
                        Directory.CreateDirectory(path + "UNKNOWN");
                    path = path + "UNKNOWN\\";
                }
                return path;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns path and file name prefix (without number index) of QSL.
        /// </summary>
        /// <param name="qso">The QSO RECORD</param>
        /// <param name="attachmentType">The ATTACHMENT TYPE</param>
        /// <param name="path">The PATH</param>
        /// <param name="fileName">The FILE NAME PREFIX WITHOUT NUMBER INDEX</param>
        /// <returns>True on success</returns>
        private static bool GetPathFileNameWithoutIndex(QSO qso, AttachmentType attachmentType, out string path, out string fileName)
        {
            path = string.Empty;
            fileName = string.Empty;
            try
            {
                // GetQSLPath logs its own errors and returns an empty string, so a failed path
                // still yields true here.
                path = GetQSLPath(qso);
                fileName = attachmentType.ToString() + "-";
                fileName = fileName + qso.Call.Replace('/', '-').Replace('\\', '-');
                // TimeOn is right-padded to six digits, so "1234" becomes "123400" and names
                // always carry an HHMMSS time.
                fileName = fileName + "-" + qso.QsoDate + "-" + qso.TimeOn.PadRight(6, '0') + "-" + qso.Band.ToUpper().Trim() + "-" + qso.Mode.ToUpper().Trim() + "-";
                return true;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                return false;
            }
        }
    }
}

/*
 * Builds the shared special-callsign list Storage.Storage.TheScl. It first replaces the list with
 * an empty Scl, then merges XML lists read from fixed files in Constants.Log4OMFolder. LoadFullSCL
 * merges the four local files as they stand. UpdateSCL first downloads the dx-world and wwff lists
 * when their URLs are given, then merges those two and any existing cty-loc-world and mod files.
 * LoadScl deserializes one file and rebuilds its ActualItems, returning an empty Scl instead of
 * throwing. Failures on these paths are logged and not rethrown, except in SaveScl.
 */
using GalvoTra.BE;
using GalvoTra.Common;
using GalvoTra.Storage;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml;
using System.Xml.Serialization;
using static GalvoTra.Common.LogWriter;

namespace GalvoTra.BL
{
    public class SpecialCallsignManagement
    {
        public SpecialCallsignManagement()
        {
        }

        /// <summary>
        /// Reloads from disk in the fixed order dx-world, cty-loc-world, wwff, mod. A missing file
        /// adds an empty Scl and logs an error.
        /// </summary>
        public void LoadFullSCL()
        {
            try
            {
                LogWriter.Write("Start Loading Full SCL", LogWriter.Log4OmLogLevel.Debug);
                // TheScl is reset before any file is read, so if a Merge throws, the stored list
                // holds only the lists merged so far.
                Storage.Storage.TheScl = new Scl();

                Scl fromInternet = LoadScl(Constants.Log4OMFolder + @"dx-world_5.scl");
                Storage.Storage.TheScl.Merge(fromInternet);
                fromInternet = LoadScl(Constants.Log4OMFolder + @"cty-loc-world_5.scl");
                Storage.Storage.TheScl.Merge(fromInternet);
                fromInternet = LoadScl(Constants.Log4OMFolder + @"wwff.scl");
                Storage.Storage.TheScl.Merge(fromInternet);
                fromInternet = LoadScl(Constants.Log4OMFolder + @"mod.scl");
                Storage.Storage.TheScl.Merge(fromInternet);
                LogWriter.Write("End Loading Full SCL", LogWriter.Log4OmLogLevel.Debug);
            }
            catch (Exception es)
            {
                LogWriter.Write("Error in Loading Full SCL", es);
            }

        }

        /// <summary>
        /// References maps the keys "dx-world" and "wwff" to download URLs; no other key is read.
        /// Unlike LoadFullSCL, the merge order here is dx-world, wwff, cty-loc-world, mod.
        /// </summary>
        public void UpdateSCL(Dictionary<string, string> References)
        {
            try
            {
                LogWriter.Write("Start Loading Full SCL", LogWriter.Log4OmLogLevel.Debug);
                Storage.Storage.TheScl = new Scl();
                string serverPath;

                if (References.TryGetValue("dx-world", out serverPath))
                {
                    // A failed download is logged and leaves the earlier file, which still loads
                    // into the freshly reset TheScl with the other lists.
                    Download(serverPath, Constants.Log4OMFolder + @"dx-world_5.scl");
                    Scl dxWorld = LoadScl(Constants.Log4OMFolder + @"dx-world_5.scl");
                    Storage.Storage.TheScl.Merge(dxWorld);
                }

                if (References.TryGetValue("wwff", out serverPath))
                {
                    Download(serverPath, Constants.Log4OMFolder + @"wwff.scl");
                    Scl wwff = LoadScl(Constants.Log4OMFolder + @"wwff.scl");
                    Storage.Storage.TheScl.Merge(wwff);
                }

                // These existence checks keep LoadScl from logging an error for the two lists that
                // are never downloaded here.
                if (File.Exists(Constants.Log4OMFolder + @"cty-loc-world_5.scl"))
                {
                    Scl ctyWorld = LoadScl(Constants.Log4OMFolder + @"cty-loc-world_5.scl");
                    Storage.Storage.TheScl.Merge(ctyWorld);
                }

                if (File.Exists(Constants.Log4OMFolder + @"mod.scl"))
                {
                    Scl mod = LoadScl(Constants.Log4OMFolder + @"mod.scl");
                    Storage.Storage.TheScl.Merge(mod);
                }
                LogWriter.Write("End Loading Full SCL", LogWriter.Log4OmLogLevel.Debug);
            }
            catch (Exception es)
            {
                LogWriter.Write("Error in Loading Full SCL", es);
            }
        }

        public Scl LoadScl(string fileName)
        {
            LogWriter.Write($"Load Scl from {fileName}", LogWriter.Log4OmLogLevel.Debug);
            if (!fileName.StartsWith("http") && !File.Exists(fileName))
            {
                LogWriter.Write($"SCL file not found: {fileName}", LogWriter.Log4OmLogLevel.Error);
                return new Scl();
            }

            try
            {
                XmlSerializer ser = new XmlSerializer(typeof(Scl));
                FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                // With XmlResolver set to null, the reader does not fetch external resources the
                // document refers to.
                XmlReader reader = new XmlTextReader(fs) { XmlResolver = null };
                Scl data = null;
                data = (Scl)ser.Deserialize(reader);
                fs.Close();
                // ActualItems is rebuilt from Items. Each item gets a new Guid, and a clone is
                // kept when the item starts no later than 180 days from now and ends no earlier
                // than 180 days ago, in UTC. An item that ended 200 days ago is left out; one
                // starting in 100 days is kept.
                data.ActualItems = new SCLItems();

                for (int i = 0; i < data.Items.Count; i++)
                {
                    data.Items[i].UniqueId = Guid.NewGuid();
                    if (data.Items[i].StartDate <= DateTime.UtcNow.AddDays(180))
                    {
                        if (data.Items[i].EndDate >= DateTime.UtcNow.AddDays(-180))
                        {
                            data.ActualItems.Add((SCLItem)data.Items[i].Clone());
                        }
                    }
                }
                // The logged count covers all items, not only those in ActualItems.
                LogWriter.Write($"Load Scl completed Source: {fileName} count: {data.Items.Count.ToString()}", LogWriter.Log4OmLogLevel.Debug);
                return data;
            }
            catch (Exception ex)
            {
                LogWriter.Write("Unable to open file " + fileName, ex);
                return new Scl();
            }
        }

        /// <summary>
        /// Downloads over HTTP(S) with an explicit User-Agent, overwriting fileName. Failures are
        /// logged; the caller goes on with the other lists.
        /// </summary>
        public void Download(string URL, string fileName)
        {
            LogWriter.Write($"Start download: {URL}", LogWriter.Log4OmLogLevel.Debug);
            try
            {
                WebClient request = new WebClient();
                request.Headers.Add("User-Agent: Log4OM/3.1");
                // The file is written only once the whole list has arrived, so a failed download
                // keeps the list of the previous one.
                File.WriteAllBytes(fileName, request.DownloadData(new Uri(URL)));
                LogWriter.Write("Completed Download", LogWriter.Log4OmLogLevel.Debug);
            }
            catch (Exception ex)
            {
                LogWriter.Write($"Error while downloading: {URL}", ex);
            }

        }

        /// <summary>
        /// FileMode.Create replaces any existing file. Errors are logged and rethrown, unlike on
        /// the load paths.
        /// </summary>
        public void SaveScl(Scl scl, string fileName)
        {
            LogWriter.Write($"Start SaveScl {fileName}", LogWriter.Log4OmLogLevel.Debug);
            try
            {
                Stream writer = File.Open(fileName, FileMode.Create);
                XmlSerializer xml = new XmlSerializer(typeof(Scl));
                xml.Serialize(writer, scl);
                writer.Close();
            }
            catch (Exception ex)
            {
                LogWriter.Write($"Error while saving scl: {fileName}", ex);
                throw;
            }
            LogWriter.Write($"End SaveScl {fileName}", LogWriter.Log4OmLogLevel.Debug);

        }

    }
}

/*
 * Stores the communicator's ProgramConfig as XML in one fixed file and reads it back with
 * XmlSerializer. Neither method throws: errors are logged, and loading falls back to a new
 * ProgramConfig with its defaults.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Log4OmCommunicator.BE;
using Log4OmCommunicator.Common;

namespace Log4OmCommunicator.BL
{
    /// <summary>
    /// Loads and saves the notifier's settings as an XML file in its data folder.
    /// </summary>
    public class FileManagement
    {
        private const string ConfigFileName = "Log4OmCommunicatorConfig.xml";

        private static string ConfigFilePath
        {
            // Plain concatenation with no separator added, so the folder constant must already end
            // with one.
            get { return Constants.Log4OMCommunicatorFolder + ConfigFileName; }
        }

        /// <summary>
        /// The saved settings, or the defaults when there is no file or it cannot be read.
        /// </summary>
        public ProgramConfig LoadConfig()
        {
            try
            {
                if (File.Exists(ConfigFilePath))
                {
                    using (var stream = File.OpenRead(ConfigFilePath))
                    {
                        // A file that cannot be opened or parsed throws here and is caught below,
                        // so it also yields the defaults.
                        return (ProgramConfig)new XmlSerializer(typeof(ProgramConfig)).Deserialize(stream);
                    }
                }
                LogWriter.Write("No configuration file, using defaults: " + ConfigFilePath, LogWriter.Log4OmLogLevel.Info);
            }
            catch (Exception ex)
            {
                LogWriter.Write("LoadConfig", ex);
            }
            return new ProgramConfig();
        }

        public void SaveConfig(ProgramConfig config)
        {
            try
            {
                // Creates the folder if it is absent and does nothing if it exists, so that
                // File.Create has a folder to write into.
                Directory.CreateDirectory(Constants.Log4OMCommunicatorFolder);
                // File.Create replaces any existing file's content.
                using (var stream = File.Create(ConfigFilePath))
                {
                    new XmlSerializer(typeof(ProgramConfig)).Serialize(stream, config);
                }
                LogWriter.Write("Configuration saved: " + ConfigFilePath, LogWriter.Log4OmLogLevel.Info);
            }
            catch (Exception ex)
            {
                LogWriter.Write("SaveConfig", ex);
            }
        }
    }
}

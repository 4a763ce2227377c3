/*
 * Manages the single active database connection for the business layer, choosing between a SQLite
 * file and a MySQL server by the configured database type. Connect tests the target, copies the
 * accepted settings into the shared user configuration in Storage, sets Storage.Connected and
 * raises DatabaseChangedEvent, first with the disconnected state and then with the connected state
 * and whether an upgrade is needed. Disconnect and every Connect call end by writing the
 * connection state into Storage.StatusInfo and saving it to Storage.StatusPath. DeployDatabase
 * builds a new database from a schema script for either engine, and Test checks a connection
 * without changing any shared state.
 */
using System;
using System.Data.SQLite;
using System.IO;
using GalvoTra.BE;
using GalvoTra.Common;
using GalvoTra.Storage;
using MySql.Data.MySqlClient;

namespace GalvoTra.BL
{
    public static class DatabaseManagement
    {
        /// <summary>
        /// Connect sets this before the connection test, so it holds the wrapper for the last
        /// attempted type even when that attempt fails; Connect calls DatabaseUpgradeRequired on it
        /// only after a test has passed.
        /// </summary>
        public static AbstractDatabase CurrentDatabase;

        /// <summary>
        /// connected carries the value of Storage.Connected at the moment of raising;
        /// upgradeRequired is true only when a newly connected database reports that it needs an
        /// upgrade.
        /// </summary>
        public delegate void DatabaseChangedHandler(bool connected, bool upgradeRequired, DatabaseTypes databaseType);

        public static event DatabaseChangedHandler DatabaseChangedEvent;

        /// <summary>
        /// Only the SqlLite value yields the SQLite wrapper, and every other DatabaseTypes value
        /// falls through to MySQL. The type is read from the stored configuration, so Connect must
        /// store the requested type before calling this, as it does.
        /// </summary>
        public static AbstractDatabase GetCurrentDatabase()
        {
            if (Storage.Storage.TheUserConfiguration.DbConfiguration.DatabaseType == DatabaseTypes.SqlLite)
                return new SQLiteDatabaseManagement();
            return new MySQLDatabaseManagement();
        }

        public static void Disconnect()
        {
            try
            {
                // The flag is cleared first so that both the event and the status entry written in
                // finally report false; the statistics are replaced by a fresh CountryStatistics
                // built from Storage.TheCountries.
                Storage.Storage.Connected = false;
                Storage.Storage.TheStatistics = new CountryStatistics(Storage.Storage.TheCountries);
                // Exceptions from event handlers are swallowed here, and the finally block still
                // records the state and saves the status file.
                DatabaseChangedEvent?.Invoke(Storage.Storage.Connected, false,
                    Storage.Storage.TheUserConfiguration.DbConfiguration.DatabaseType);
            }
            catch
            {
            }
            finally
            {
                Storage.Storage.StatusInfo["CurrentValues"]["Connected"] = Storage.Storage.Connected.ToString();
                Functions.WriteStatusInfo(Storage.Storage.StatusInfo, Storage.Storage.StatusPath);
            }
        }

        /// <summary>
        /// Disconnects, then resets the stored MySQL settings: address, database, user and password
        /// become empty and the port returns to 3306. The SQLite path and the database type are
        /// left as they are, and any exception is swallowed.
        /// </summary>
        public static void ClearConnection()
        {
            try
            {
                Disconnect();
                Storage.Storage.TheUserConfiguration.DbConfiguration.Address = string.Empty;
                Storage.Storage.TheUserConfiguration.DbConfiguration.DatabaseName = string.Empty;
                Storage.Storage.TheUserConfiguration.DbConfiguration.Password = string.Empty;
                Storage.Storage.TheUserConfiguration.DbConfiguration.Port = 3306;
                Storage.Storage.TheUserConfiguration.DbConfiguration.User = string.Empty;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Steps run in this order: drop any open connection, store the type, create
        /// CurrentDatabase, announce the not-connected state, then test. Stored settings change
        /// only for a target that passes its test, except that a failing SQLite target blanks the
        /// stored path. Returns false on any failure; an exception also runs Disconnect.
        /// </summary>
        public static bool Connect(DatabaseTypes databaseType, DatabaseConfiguration dbConfiguration)
        {
            try
            {
                if (Storage.Storage.Connected)
                    Disconnect();
                Storage.Storage.TheUserConfiguration.DbConfiguration.DatabaseType = databaseType;
                LogWriter.Write("DBManagement.Connect(" + databaseType + ") initiated", LogWriter.Log4OmLogLevel.Info);
                CurrentDatabase = GetCurrentDatabase();
                // Storage.Connected is always false at this point, because Disconnect has just
                // cleared it or it was never set, so subscribers see the switch as a disconnection
                // before any test runs.
                DatabaseChangedEvent?.Invoke(Storage.Storage.Connected, false,
                    Storage.Storage.TheUserConfiguration.DbConfiguration.DatabaseType);
                if (databaseType == DatabaseTypes.MySql)
                {
                    // A failed MySQL test leaves the stored address, user and password untouched
                    // and Connected false.
                    if (!TestConnection(dbConfiguration))
                    {
                        LogWriter.Write("Error connecting to the MySQL database", LogWriter.Log4OmLogLevel.Error);
                        return false;
                    }

                    Storage.Storage.Connected = true;
                    LogWriter.Write("Connection to MySQL database " + dbConfiguration.Address + " " +
                                    dbConfiguration.DatabaseName + " done", LogWriter.Log4OmLogLevel.Info);
                    // When the parameterless overload or Connect(DatabaseTypes) is used,
                    // dbConfiguration is the stored object itself, so these copies change nothing.
                    Storage.Storage.TheUserConfiguration.DbConfiguration.Address = dbConfiguration.Address;
                    Storage.Storage.TheUserConfiguration.DbConfiguration.DatabaseName = dbConfiguration.DatabaseName;
                    Storage.Storage.TheUserConfiguration.DbConfiguration.User = dbConfiguration.User;
                    Storage.Storage.TheUserConfiguration.DbConfiguration.Password = dbConfiguration.Password;
                    Storage.Storage.TheUserConfiguration.DbConfiguration.Port = dbConfiguration.Port;
                    // For MySQL, subscribers get two connected notifications: this one with
                    // upgradeRequired false, then one carrying the actual upgrade check result.
                    DatabaseChangedEvent?.Invoke(Storage.Storage.Connected, false,
                        Storage.Storage.TheUserConfiguration.DbConfiguration.DatabaseType);
                    if (CurrentDatabase.DatabaseUpgradeRequired())
                        DatabaseChangedEvent?.Invoke(Storage.Storage.Connected, true,
                            Storage.Storage.TheUserConfiguration.DbConfiguration.DatabaseType);
                    else
                        DatabaseChangedEvent?.Invoke(Storage.Storage.Connected, false,
                            Storage.Storage.TheUserConfiguration.DbConfiguration.DatabaseType);

                    return true;
                }

                // The existence check and the connection test below both use the path passed in.
                // It is the saved configuration object when the parameterless overload or
                // Connect(DatabaseTypes) is used.
                if (dbConfiguration.Path != string.Empty &&
                    File.Exists(dbConfiguration.Path))
                {
                    // An existing file that cannot be opened clears the stored path, so the next
                    // parameterless Connect fails early at the path check instead of retrying that
                    // file.
                    if (!TestConnection(dbConfiguration.Path))
                    {
                        Storage.Storage.TheUserConfiguration.DbConfiguration.Path = string.Empty;
                        return false;
                    }

                    Storage.Storage.Connected = true;
                    Storage.Storage.TheUserConfiguration.DbConfiguration.Path = dbConfiguration.Path;
                    LogWriter.Write(
                        "Connection to SQLLite database " + dbConfiguration.Path + " done",
                        LogWriter.Log4OmLogLevel.Info);
                    // The SQLite branch raises a single connected event, unlike the MySQL branch,
                    // which raises two.
                    if (CurrentDatabase.DatabaseUpgradeRequired())
                        DatabaseChangedEvent?.Invoke(Storage.Storage.Connected, true,
                            Storage.Storage.TheUserConfiguration.DbConfiguration.DatabaseType);
                    else
                        DatabaseChangedEvent?.Invoke(Storage.Storage.Connected, false,
                            Storage.Storage.TheUserConfiguration.DbConfiguration.DatabaseType);

                    return true;
                }

                // Reached when no path is given or the file is gone. The path is blanked so
                // the stored configuration no longer points at a missing file.
                Storage.Storage.TheUserConfiguration.DbConfiguration.Path = string.Empty;
                return false;
            }
            catch (Exception ex)
            {
                LogWriter.Write(ex);
                Disconnect();
                return false;
            }
            finally
            {
                // These entries come from the passed configuration, not the stored one, and are
                // written even when the attempt failed. A non-empty password is recorded as five
                // asterisks, and an empty or null one as an empty string.
                Storage.Storage.StatusInfo["ConnectionParameters"]["DatabaseType"] =
                    dbConfiguration.DatabaseType.ToString();
                Storage.Storage.StatusInfo["ConnectionParameters"]["DatabaseName"] = dbConfiguration.DatabaseName;
                Storage.Storage.StatusInfo["ConnectionParameters"]["Path"] = dbConfiguration.Path;
                Storage.Storage.StatusInfo["ConnectionParameters"]["Port"] = dbConfiguration.Port.ToString();
                Storage.Storage.StatusInfo["ConnectionParameters"]["User"] = dbConfiguration.User;
                Storage.Storage.StatusInfo["ConnectionParameters"]["Password"] =
                    string.IsNullOrEmpty(dbConfiguration.Password) ? string.Empty : "*****";
                Storage.Storage.StatusInfo["CurrentValues"]["Connected"] = Storage.Storage.Connected.ToString();
                Functions.WriteStatusInfo(Storage.Storage.StatusInfo, Storage.Storage.StatusPath);
            }
        }

        /// <summary>
        /// Retries with the type and the settings object already saved in the user configuration.
        /// </summary>
        public static bool Connect()
        {
            return Connect(Storage.Storage.TheUserConfiguration.DbConfiguration.DatabaseType,
                Storage.Storage.TheUserConfiguration.DbConfiguration);
        }

        /// <summary>
        /// Keeps the saved type and tries new settings, which are copied into the stored
        /// configuration only if the test passes.
        /// </summary>
        public static bool Connect(DatabaseConfiguration dbConfiguration)
        {
            return Connect(Storage.Storage.TheUserConfiguration.DbConfiguration.DatabaseType, dbConfiguration);
        }

        /// <summary>
        /// Switches the type while reusing the saved settings object, so SQLite uses the saved path
        /// and MySQL uses the saved server details.
        /// </summary>
        public static bool Connect(DatabaseTypes databaseType)
        {
            return Connect(databaseType, Storage.Storage.TheUserConfiguration.DbConfiguration);
        }

        /// <summary>
        /// SQLite connection string with UTF-16 text encoding and a pool of up to 100 connections.
        /// For "a.db" it yields Data Source=a.db;Version=3;UseUTF16Encoding=True;Pooling=True;Max
        /// Pool Size=100; and the file name is inserted as is.
        /// </summary>
        internal static string getConnString(string sqlFileName)
        {
            var connection =
                $"Data Source={sqlFileName};Version=3;UseUTF16Encoding=True;Pooling=True;Max Pool Size=100;";
            return connection;
        }

        public static void DeployDatabase(string fileName)
        {
            try
            {
                LogWriter.Write("Deploying database [" + fileName, LogWriter.Log4OmLogLevel.Info);
                // The new log is created from the schema script shipped in place of an empty
                // template; an existing file of that name is replaced.
                File.Delete(fileName);
                // Because the file was deleted first, opening the connection creates a new empty
                // file, and the whole schema script then runs as a single command. Any failure is
                // logged and rethrown to the caller.
                using (var con = new SQLiteConnection(getConnString(fileName)))
                using (var cmd = new SQLiteCommand(File.ReadAllText(Constants.Log4OMFolder + @"\Log4OM2.sql"), con))
                {
                    con.Open();
                    cmd.ExecuteNonQuery();
                }
                LogWriter.Write("Database correctly deployed", LogWriter.Log4OmLogLevel.Info);
            }
            catch (Exception ex)
            {
                LogWriter.Write("Error deploying the database: ", ex);
                throw;
            }
        }

        /// <summary>
        /// Opens and closes a connection to the file and reports whether that worked; any exception
        /// is logged and becomes false.
        /// </summary>
        private static bool TestConnection(string fileName)
        {
            LogWriter.Write("Testing connection to database", LogWriter.Log4OmLogLevel.Info);
            try
            {
                var con = new SQLiteConnection(getConnString(fileName));
                con.Open();
                con.Close();
                LogWriter.Write("Connection test done", LogWriter.Log4OmLogLevel.Info);
                return true;
            }
            catch (Exception ex)
            {
                LogWriter.Write("TestConnection error: ", ex);
                return false;
            }
        }

        /// <summary>
        /// Performs the same check as the private TestConnection but changes no shared state.
        /// Unlike Connect, it does no File.Exists check before opening.
        /// </summary>
        public static bool Test(string fileName)
        {
            LogWriter.Write("Testing connection to database", LogWriter.Log4OmLogLevel.Info);
            try
            {
                var con = new SQLiteConnection(getConnString(fileName));
                con.Open();
                con.Close();
                LogWriter.Write("Connection test done", LogWriter.Log4OmLogLevel.Info);
                return true;
            }
            catch (Exception ex)
            {
                LogWriter.Write("TestConnection error: ", ex);
                return false;
            }
        }

        /// <summary>
        /// Every part is trimmed before insertion, so each string argument must be non-null.
        /// Example: address " srv ", port 3306 and database "logs" give
        /// Server=srv;Port=3306;persistsecurityinfo=True;Database=logs;uid=... with the values
        /// joined as they are.
        /// </summary>
        public static string getConnString(string address, string database, string userId, string password, int port)
        {
            var connection = "Server=" + address.Trim() + ";Port=" + port + ";persistsecurityinfo=True;Database=" +
                             database.Trim() + ";uid=" + userId.Trim() + ";password=" + password.Trim() + ";Pooling=True";
            return connection;
        }

        public static void DeployDatabase(string address, string databaseName, string userId, string password,
            int port)
        {
            try
            {
                LogWriter.Write("Deploying MySQL database [" + databaseName + "]", LogWriter.Log4OmLogLevel.Info);
                // Database is left out, so the connection goes to the server without selecting a
                // database, which lets it open before the target database exists.
                var connectionString = "Server=" + address.Trim() + ";Port=" + port + ";persistsecurityinfo=True" +
                                       ";uid=" + userId.Trim() + ";password=" + password.Trim() + ";Pooling=True";
                // The mask replaces the exact segment ";password=<trimmed password>;", which here
                // is always followed by Pooling, so the logged string shows five asterisks in its
                // place.
                LogWriter.Write(
                    "Connection string [" + connectionString.Replace(";password=" + password.Trim() + ";",
                        ";password=*****;"), LogWriter.Log4OmLogLevel.Warn);
                var sr = new StreamReader(Constants.Log4OMFolder + @"\dbDeploy.sql");
                var mysql = sr.ReadToEnd();
                sr.Close();
                LogWriter.Write("Deploy script", LogWriter.Log4OmLogLevel.Warn);
                // Every case-sensitive occurrence of LOG4OM in the script is replaced with the
                // target name, so a name of "club" turns each LOG4OM into club.
                mysql = mysql.Replace("LOG4OM", databaseName);
                try
                {
                    // A copy of the final script is written to the log folder as
                    // <databaseName>Deploy.sql; a failure to write it does not stop the
                    // deployment.
                    var log = new StreamWriter(Constants.Log4OMLogFolder + @"\" + databaseName + "Deploy.sql");
                    log.WriteLine(mysql);
                    log.Close();
                }
                catch
                {
                    // just ignore
                }

                // The connection is disposed in finally whether or not the script succeeds, and
                // the outer catch then logs the error and rethrows it.
                var connection = new MySqlConnection(connectionString);
                try
                {
                    // MySqlScript runs the text statement by statement on the open connection, so
                    // the script may hold several statements.
                    var createdb = new MySqlScript(connection, mysql);
                    LogWriter.Write("Opening connection", LogWriter.Log4OmLogLevel.Warn);
                    connection.Open();
                    LogWriter.Write("Ejecuntamos el script de creación de base de datos",
                        LogWriter.Log4OmLogLevel.Warn);
                    createdb.Execute();
                    LogWriter.Write("Database correctly deployed", LogWriter.Log4OmLogLevel.Info);
                    connection.Close();
                }
                finally
                {
                    connection.Dispose();
                }
            }
            catch (Exception ex)
            {
                LogWriter.Write("Error deploying the database: ", ex);
                throw;
            }
        }

        /// <summary>
        /// MySQL counterpart of the file test. It builds the string from the configuration's
        /// address, database, user, password and port, so the named database must already exist for
        /// the open to succeed.
        /// </summary>
        private static bool TestConnection(DatabaseConfiguration dbConfiguration)
        {
            LogWriter.Write("Testing connection to database", LogWriter.Log4OmLogLevel.Info);
            try
            {
                var con = new MySqlConnection(getConnString(dbConfiguration.Address, dbConfiguration.DatabaseName,
                    dbConfiguration.User, dbConfiguration.Password, dbConfiguration.Port));
                con.Open();
                con.Close();
                LogWriter.Write("Connection test done", LogWriter.Log4OmLogLevel.Info);
                return true;
            }
            catch (Exception ex)
            {
                LogWriter.Write("TestConnection error: ", ex);
                return false;
            }
        }

        /// <summary>
        /// Same check as the private MySQL TestConnection, with no change to Storage and no events
        /// raised.
        /// </summary>
        public static bool Test(DatabaseConfiguration dbConfiguration)
        {
            LogWriter.Write("Testing connection to database", LogWriter.Log4OmLogLevel.Info);
            try
            {
                var con = new MySqlConnection(getConnString(dbConfiguration.Address, dbConfiguration.DatabaseName,
                    dbConfiguration.User, dbConfiguration.Password, dbConfiguration.Port));
                con.Open();
                con.Close();
                LogWriter.Write("Connection test done", LogWriter.Log4OmLogLevel.Info);
                return true;
            }
            catch (Exception ex)
            {
                LogWriter.Write("TestConnection error: ", ex);
                return false;
            }
        }
    }
}

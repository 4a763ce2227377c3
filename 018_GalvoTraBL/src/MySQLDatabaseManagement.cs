using System.Data.Common;
using GalvoTra.BE;
using MySql.Data.MySqlClient;

namespace GalvoTra.BL
{
    /// <summary>
    /// The log in the MySQL database of the saved configuration (schema: dbDeploy.sql, the same tables
    /// as the SQLite log); only the connection and the dialect differ from SQLiteDatabaseManagement.
    /// </summary>
    public class MySQLDatabaseManagement : SQLiteDatabaseManagement
    {
        protected override DbConnection NewConnection()
        {
            DatabaseConfiguration configuration = Storage.Storage.TheUserConfiguration.DbConfiguration;
            return new MySqlConnection(DatabaseManagement.getConnString(configuration.Address, configuration.DatabaseName,
                configuration.User, configuration.Password, configuration.Port));
        }

        protected override string LastInsertIdQuery
        {
            get { return "SELECT LAST_INSERT_ID()"; }
        }

        public override string ConcatenateFields(string field1, string field2)
        {
            return "CONCAT(" + field1 + ", " + field2 + ")";
        }

        public override string GetDatabaseName()
        {
            return Storage.Storage.TheUserConfiguration.DbConfiguration.DatabaseName;
        }

        public override DatabaseTypes GetDatabaseType()
        {
            return DatabaseTypes.MySql;
        }
    }
}

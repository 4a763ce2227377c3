/*
 * Two database kinds: SqlLite is zero and MySql is one.
 */
namespace GalvoTra.BE
{
    public enum DatabaseTypes { SqlLite, MySql}
}

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Reflection;
using Mono.Data.Sqlite;
using GalveVan.Config;

namespace GalveVan.Lib.DB
{
    /// <summary>
    /// SQLite access. G_Instance is the global database, U_Instance the database of the user set by
    /// ApplicationConfig.SetUserInfo. @name placeholders take the arguments in the order the names
    /// first appear in the SQL. The plain forms open a connection per call and report a failure by
    /// null or -1; the *Transaction forms run on the transaction BeginTransaction opened and let an
    /// error reach the caller.
    /// </summary>
    public class DatabaseHelper
    {
        private static log4net.ILog log = log4net.LogManager.GetLogger("SellerAssistant.DatabaseHelper");

        private static DatabaseHelper g_instance = null;
        private static DatabaseHelper u_instance = null;

        public static DatabaseHelper G_Instance
        {
            get
            {
                if (g_instance == null || g_instance.m_connStr != ApplicationConfig.DB_G_CONNECTION_STR)
                {
                    g_instance = new DatabaseHelper(ApplicationConfig.DB_G_CONNECTION_STR);
                }
                return g_instance;
            }
        }

        /// <summary>
        /// Follows DB_U_CONNECTION_STR, so it points at the user last given to SetUserInfo.
        /// </summary>
        public static DatabaseHelper U_Instance
        {
            get
            {
                if (u_instance == null || u_instance.m_connStr != ApplicationConfig.DB_U_CONNECTION_STR)
                {
                    u_instance = new DatabaseHelper(ApplicationConfig.DB_U_CONNECTION_STR);
                }
                return u_instance;
            }
        }

        private string m_connStr;
        private SqliteConnection m_tranConn = null;
        private SqliteTransaction m_tran = null;

        public DatabaseHelper(string connStr)
        {
            m_connStr = connStr;
        }

        /// <summary>
        /// Native SQLite does not see MONO_IOMAP, so the path gets the platform's separator, and its
        /// folder is created when missing.
        /// </summary>
        private SqliteConnection OpenConnection()
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = m_connStr;
            string path = builder["data source"].ToString().Trim().Replace('\\', Path.DirectorySeparatorChar);
            string dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            builder["data source"] = path;
            SqliteConnection conn = new SqliteConnection(builder.ConnectionString);
            conn.Open();
            return conn;
        }

        private static SqliteCommand CreateCommand(SqliteConnection conn, string sql, object[] args)
        {
            SqliteCommand cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            if (args == null || args.Length == 0)
            {
                return cmd;
            }
            // The names outside quoted literals, each once, in the order they first appear.
            List<string> names = new List<string>();
            bool quoted = false;
            for (int i = 0; i < sql.Length; i++)
            {
                if (sql[i] == '\'')
                {
                    quoted = !quoted;
                }
                else if (sql[i] == '@' && !quoted)
                {
                    int j = i + 1;
                    while (j < sql.Length && (char.IsLetterOrDigit(sql[j]) || sql[j] == '_'))
                    {
                        j++;
                    }
                    string name = sql.Substring(i, j - i);
                    if (name.Length > 1 && !names.Contains(name))
                    {
                        names.Add(name);
                    }
                    i = j - 1;
                }
            }
            for (int k = 0; k < names.Count && k < args.Length; k++)
            {
                cmd.Parameters.AddWithValue(names[k], args[k] == null ? DBNull.Value : args[k]);
            }
            return cmd;
        }

        private static DataTable Query(SqliteConnection conn, SqliteTransaction tran, string sql, object[] args)
        {
            using (SqliteCommand cmd = CreateCommand(conn, sql, args))
            {
                cmd.Transaction = tran;
                DataTable dt = new DataTable();
                using (SqliteDataAdapter adapter = new SqliteDataAdapter(cmd))
                {
                    adapter.Fill(dt);
                }
                return dt;
            }
        }

        private static int NonQuery(SqliteConnection conn, SqliteTransaction tran, string sql, object[] args)
        {
            using (SqliteCommand cmd = CreateCommand(conn, sql, args))
            {
                cmd.Transaction = tran;
                return cmd.ExecuteNonQuery();
            }
        }

        private static long NonQueryWithAutoID(SqliteConnection conn, SqliteTransaction tran, string sql, object[] args)
        {
            NonQuery(conn, tran, sql, args);
            using (SqliteCommand cmd = CreateCommand(conn, "select last_insert_rowid()", null))
            {
                cmd.Transaction = tran;
                return Convert.ToInt64(cmd.ExecuteScalar());
            }
        }

        public DataTable ExcuteQuery(string sql, params object[] args)
        {
            try
            {
                using (SqliteConnection conn = OpenConnection())
                {
                    return Query(conn, null, sql, args);
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("{0} : {1} SQL:{2}", MethodInfo.GetCurrentMethod().Name, ex.Message, sql);
                return null;
            }
        }

        public int ExcuteNonQuery(string sql, params object[] args)
        {
            try
            {
                using (SqliteConnection conn = OpenConnection())
                {
                    return NonQuery(conn, null, sql, args);
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("{0} : {1} SQL:{2}", MethodInfo.GetCurrentMethod().Name, ex.Message, sql);
                return -1;
            }
        }

        /// <summary>
        /// Returns the rowid of the inserted row, -1 on failure.
        /// </summary>
        public long ExcuteNonQueryWithAutoID(string sql, params object[] args)
        {
            try
            {
                using (SqliteConnection conn = OpenConnection())
                {
                    return NonQueryWithAutoID(conn, null, sql, args);
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("{0} : {1} SQL:{2}", MethodInfo.GetCurrentMethod().Name, ex.Message, sql);
                return -1;
            }
        }

        public void BeginTransaction()
        {
            m_tranConn = OpenConnection();
            m_tran = m_tranConn.BeginTransaction();
        }

        public void CommitTransaction()
        {
            m_tran.Commit();
        }

        /// <summary>
        /// Rolls back what was not committed and closes the transaction's connection; safe after a
        /// commit and when no transaction is open.
        /// </summary>
        public void DisposeTransaction()
        {
            if (m_tran != null)
            {
                m_tran.Dispose();
                m_tran = null;
            }
            if (m_tranConn != null)
            {
                m_tranConn.Dispose();
                m_tranConn = null;
            }
        }

        /// <summary>
        /// Runs on the open transaction; errors reach the caller.
        /// </summary>
        public DataTable ExcuteQueryTransaction(string sql, params object[] args)
        {
            return Query(m_tranConn, m_tran, sql, args);
        }

        public int ExcuteNonQueryTransaction(string sql, params object[] args)
        {
            return NonQuery(m_tranConn, m_tran, sql, args);
        }

        public long ExcuteNonQueryWithAutoIDTransaction(string sql, params object[] args)
        {
            return NonQueryWithAutoID(m_tranConn, m_tran, sql, args);
        }
    }
}

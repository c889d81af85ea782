/*
 * Reads and writes two SQLite files through Mono.Data.Sqlite. Eden pulls a project's JSON text and
 * image blobs out of the eve_project table of a packed project database. Setting manages a local
 * configuration database at the path held in pathDb, with a LOGIN table of saved logins and a
 * LOCALDBMD5 table of per-server md5 strings. Every method opens its own connection, runs one or
 * two statements, and closes everything before returning. Errors are caught and written to the
 * console, so callers see only an empty, null or unchanged result, never an exception.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace syvelin.Storage
{
    /// <summary>
    /// 导入
    /// </summary>
    namespace Data
    {
        /// <summary>
        /// 打包项目内Eden 
        /// </summary>
        public static class Eden
        {
            /// <summary>
            /// Holds one row of the eve_project table, with the same three columns (type, info,
            /// data) that the queries below read from.
            /// </summary>
            public class eve_project
            {
                public string type { get; set; }
                public string info { get; set; }
                public Byte[] data { get; set; }
            }
            //导入 工程Json字符串
            public static string LoadProject(string pathDb)
            {
                // Stays empty when no row matches or the read fails, so callers get string.Empty
                // rather than null.
                string strData = string.Empty;
                SqliteConnection dbConnection = null;
                SqliteCommand dbCommandRead = null;
                SqliteDataReader reader = null;
                try
                {
                    // The path is put straight into the connection string, so pathDb must name an
                    // SQLite file the process can open.
                    dbConnection = new SqliteConnection("Data Source=" + pathDb);
                    dbConnection.Open();
                    dbCommandRead = dbConnection.CreateCommand();
                    dbCommandRead.CommandText = "SELECT INFO FROM eve_project" + " WHERE type='objects'";
                    reader = dbCommandRead.ExecuteReader();

                    // Every matching row is visited, but the inner loop breaks after the first
                    // column, so strData ends up holding the INFO of the last row whose type is
                    // 'objects'.
                    while (reader.Read())
                    {
                        for (int i = 0; i < reader.VisibleFieldCount; i++)
                        {
                            // A NULL INFO value cannot be cast to string; the exception is caught
                            // below and strData keeps whatever value it had before.
                            strData = (string)reader.GetValue(i);
                            break;
                        }
                    }
                    reader.Close();
                    reader = null;
                    // The command is detached and the connection closed and set to null here, so
                    // on the normal path the finally block has no connection left to close again.
                    dbCommandRead.Connection = null;
                    dbConnection.Close();
                    dbConnection = null;
                }
                catch (Exception e)
                {
                    // The exception is only logged, and the method still returns strData.
                    Console.WriteLine(e);
                }
                finally
                {
                    // Runs on both paths; after an exception it closes whatever the try block had
                    // opened.
                    if (reader != null) reader.Close();
                    if (dbCommandRead != null) dbCommandRead.Dispose();
                    if (dbConnection != null) dbConnection.Close();
                }
                return strData;
            }

            //导入 图像资源
            public static byte[] LoadImage(string pathDb, string strInfo, bool bUseLike = true)
            {
                // Remains null when no row has non-empty data or the query fails, so callers must
                // check for null.
                Byte[] buf = null;
                SqliteConnection dbConnection = null;
                SqliteCommand dbCommandRead = null;
                SqliteDataReader reader = null;
                try
                {
                    dbConnection = new SqliteConnection("Data Source=" + pathDb);
                    dbConnection.Open();
                    dbCommandRead = dbConnection.CreateCommand();
                    // With bUseLike the text is matched as a substring of info; without it, info
                    // must equal the text exactly.
                    if (bUseLike)
                    {
                        // Each single quote is doubled so it stays a literal character inside the
                        // SQL string; for example, "a'b" becomes '%a''b%' and matches any info
                        // containing a'b.
                        dbCommandRead.CommandText = "SELECT DATA FROM eve_project" + " WHERE info like '%" + strInfo.Replace("'", "''") + "%' AND data <> ''";
                    }
                    else
                    {
                        // Exact form of the same query: "a'b" becomes info='a''b'.
                        dbCommandRead.CommandText = "SELECT DATA FROM eve_project" + " WHERE info='" + strInfo.Replace("'", "''") + "' AND data <> ''";
                    }

                    reader = dbCommandRead.ExecuteReader();
                    while (reader.Read())
                    {
                        // Only the first returned row is used; the blob is cast to byte[] and the
                        // loop stops.
                        buf = (byte[])reader.GetValue(0);
                        break;
                    }
                    reader.Close();
                    reader = null;
                    dbCommandRead.Connection = null;
                    dbConnection.Close();
                    dbConnection = null;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
                finally
                {
                    if (reader != null) reader.Close();
                    if (dbCommandRead != null) dbCommandRead.Dispose();
                    if (dbConnection != null) dbConnection.Close();
                }
                return buf;
            }

         
        }//end class

        /// <summary>
        /// 本地管理员cfg.db
        /// </summary>
        public static class Setting
        {
            /// <summary>
            /// Backing path shared by every Setting method; each one builds its connection string
            /// from it.
            /// </summary>
            private static string _S_PATH_DB = string.Empty;
            /// <summary>
            /// Set this before calling Create or any other Setting method, because every call opens
            /// "Data Source=" plus this value.
            /// </summary>
            public static string pathDb
            {
                get { return _S_PATH_DB; }
                set { _S_PATH_DB = value; }
            }
            /// <summary>
            /// One row of LOCALDBMD5, pairing a server string with its stored md5 text.
            /// </summary>
            public class LocalDbMb5
            {
                public string SERVER { get; set; } // 服务器
                public string MD5 { get; set; } // md5
                public static string SQL_CREATE //sql
                {
                    // SERVER is the primary key, so the table holds at most one md5 per server.
                    get { return "CREATE TABLE IF NOT EXISTS LOCALDBMD5(SERVER TEXT PRIMARY KEY NOT NULL,MD5 TEXT)"; }
                }
            }
            /// <summary>
            /// One saved login. In the database, NAME, HOST, USER and PASSWORD are stored as
            /// produced by Utility.CryptString; FAVORITE is a plain integer.
            /// </summary>
            public class Login
            {
                public string NAME { get; set; } // 名称
                public string HOST { get; set; } // 登陆IP或域名
                public string USER { get; set; } // 用户
                public string PASSWORD { get; set; } //密码
                public int FAVORITE { get; set; } //喜欢
                public static string SQL_CREATE //sql
                {
                    // NAME is the primary key, and FAVORITE defaults to 0 when not given.
                    get { return "CREATE TABLE IF NOT EXISTS LOGIN(NAME TEXT PRIMARY KEY NOT NULL,HOST TEXT NOT NULL,USER TEXT NOT NULL,PASSWORD TEXT NOT NULL,FAVORITE INTEGER DEFAULT 0)"; }
                }
            }
           
            /// <summary>
            /// Creates both tables if they do not exist yet, so it can be called on every start. It
            /// should run before the other methods, which assume the tables are there.
            /// </summary>
            public static void Create()
            {
                SqliteConnection dbConnection = null;
                SqliteCommand dbCommand = null;
                try
                {
                    string connectionString = "Data Source=" + _S_PATH_DB;
                    dbConnection = new SqliteConnection(connectionString);
                    dbConnection.Open();
                    dbCommand = dbConnection.CreateCommand();
                    dbCommand.CommandText = LocalDbMb5.SQL_CREATE;
                    dbCommand.ExecuteNonQuery();
                    dbCommand.Connection = null;
                    // A fresh command is taken from the same connection for the second CREATE,
                    // after the first command has been detached.
                    dbCommand = dbConnection.CreateCommand();
                    dbCommand.CommandText = Login.SQL_CREATE;
                    dbCommand.ExecuteNonQuery();
                    dbCommand.Connection = null;
                    dbConnection.Close();
                    dbConnection = null;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
                finally
                {
                    if (dbCommand != null) dbCommand.Dispose();
                    if (dbConnection != null) dbConnection.Close();
                }
            }

            //保存登陆用户
            public static void SaveLogin(Login login)
            {
                // Inserts or overwrites one login row; the steps below run on a single connection,
                // in order.
                SqliteConnection dbConnection = null;
                SqliteCommand dbCommand = null;
                try
                {
                    string connectionString = "Data Source=" + _S_PATH_DB;
                    dbConnection = new SqliteConnection(connectionString);
                    dbConnection.Open();

                    dbCommand = dbConnection.CreateCommand();
                    // When the saved login is a favourite, every row is cleared first, so the new
                    // row ends up as the only favourite. Saving a login with FAVORITE 0 leaves the
                    // other rows as they are.
                    if (login.FAVORITE > 0)
                    {
                        dbCommand.CommandText = "UPDATE LOGIN SET FAVORITE=0";
                        dbCommand.ExecuteNonQuery();
                        dbCommand.Connection = null;
                    }
                    dbCommand = dbConnection.CreateCommand();
                    // Because NAME is the primary key, INSERT OR REPLACE overwrites any row whose
                    // stored name is the same instead of adding a duplicate.
                    dbCommand.CommandText = "INSERT OR REPLACE INTO LOGIN(NAME,HOST,USER,PASSWORD,FAVORITE) VALUES(@name,@host,@user,@password,@favorite)";
                    // Each text field goes through Utility.CryptString, and a null result becomes
                    // an empty string so the NOT NULL columns accept it.
                    dbCommand.Parameters.AddWithValue("@name", Utility.CryptString(login.NAME) ?? string.Empty);
                    dbCommand.Parameters.AddWithValue("@host", Utility.CryptString(login.HOST) ?? string.Empty);
                    dbCommand.Parameters.AddWithValue("@user", Utility.CryptString(login.USER) ?? string.Empty);
                    dbCommand.Parameters.AddWithValue("@password", Utility.CryptString(login.PASSWORD) ?? string.Empty);
                    // FAVORITE is stored as given, without passing through CryptString.
                    dbCommand.Parameters.AddWithValue("@favorite", login.FAVORITE);

                    dbCommand.ExecuteNonQuery();
                    dbCommand.Connection = null;
                    dbConnection.Close();
                    dbConnection = null;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
                finally
                {
                    if (dbCommand != null) dbCommand.Dispose();
                    if (dbConnection != null) dbConnection.Close();
                }
            }

            //删除登陆用户
            public static void DeleteLogin(string name)
            {
                // Removes the login row with the given name; an unknown name deletes nothing.
                SqliteConnection dbConnection = null;
                SqliteCommand dbCommand = null;
                try
                {
                    string connectionString = "Data Source=" + _S_PATH_DB;

                    dbConnection = new SqliteConnection(connectionString);
                    dbConnection.Open();
                    dbCommand = dbConnection.CreateCommand();

                    dbCommand.CommandText = "DELETE FROM LOGIN WHERE NAME=@name";
                    // The name is passed through Utility.CryptString, as SaveLogin does, so the
                    // key is built the same way as the stored NAME.
                    dbCommand.Parameters.AddWithValue("@name", Utility.CryptString(name) ?? string.Empty);
                    dbCommand.ExecuteNonQuery();
                    dbCommand.Connection = null;
                    dbConnection.Close();
                    dbConnection = null;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
                finally
                {
                    if (dbCommand != null) dbCommand.Dispose();
                    if (dbConnection != null) dbConnection.Close();
                }
            }

            //登陆喜欢用户
            public static void FavoriteLogin(string name, bool bAbsolute = true)
            {
                // Marks one login as favourite, optionally clearing all the others first.
                SqliteConnection dbConnection = null;
                SqliteCommand dbCommand = null;
                try
                {
                    string connectionString = "Data Source=" + _S_PATH_DB;

                    dbConnection = new SqliteConnection(connectionString);
                    dbConnection.Open();
                    dbCommand = dbConnection.CreateCommand();
                    // With bAbsolute true, every FAVORITE is reset to 0 first, leaving at most one
                    // favourite; with false, the named row is flagged alongside any existing ones.
                    if (bAbsolute)
                    {
                        dbCommand.CommandText = "UPDATE LOGIN SET FAVORITE=0";
                        dbCommand.ExecuteNonQuery();
                        dbCommand.Connection = null;
                    }
                    dbCommand = dbConnection.CreateCommand();

                    // If no row has this name, the update changes nothing, though the reset above
                    // has already run when bAbsolute is true.
                    dbCommand.CommandText = "UPDATE LOGIN SET FAVORITE=1 WHERE NAME=@name";
                    dbCommand.Parameters.AddWithValue("@name", Utility.CryptString(name) ?? string.Empty);
                    dbCommand.ExecuteNonQuery();
                    dbCommand.Connection = null;
                    dbConnection.Close();
                    dbConnection = null;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
                finally
                {
                    if (dbCommand != null) dbCommand.Dispose();
                    if (dbConnection != null) dbConnection.Close();
                }
            }

            //读取登陆指定名称用户的数据
            public static Login LoadLogin(string name)
            {
                // Returns the stored login for a name, with its fields decoded, or null when there
                // is no such row.
                Login login = null;
                SqliteConnection dbConnection = null;
                SqliteCommand dbCommandRead = null;
                SqliteDataReader reader = null;
                try
                {
                    bool bValid = false;

                    string connectionString = "Data Source=" + _S_PATH_DB;
                    dbConnection = new SqliteConnection(connectionString);
                    dbConnection.Open();
                    dbCommandRead = dbConnection.CreateCommand();
                    dbCommandRead.CommandText = "SELECT HOST,USER,PASSWORD,FAVORITE" +
                        " FROM LOGIN " + "WHERE NAME=@name";
                    // Same key building as in SaveLogin, so the lookup matches the stored NAME.
                    dbCommandRead.Parameters.AddWithValue("@name", Utility.CryptString(name) ?? string.Empty);
                    reader = dbCommandRead.ExecuteReader();
                    // Built before reading; it is set back to null further down if no row was
                    // found.
                    login = new Login();
                    while (reader.Read())
                    {
                        for (int i = 0; i < reader.VisibleFieldCount; i++)
                        {
                            // Columns are matched by name rather than by position, so the order in
                            // the SELECT list does not matter.
                            if (reader.GetName(i) == "HOST")
                            {
                                login.HOST = Utility.DecryptString((string)reader.GetValue(i));
                            }
                            else if (reader.GetName(i) == "USER")
                            {
                                login.USER = Utility.DecryptString((string)reader.GetValue(i));
                            }
                            else if (reader.GetName(i) == "PASSWORD")
                            {
                                login.PASSWORD = Utility.DecryptString((string)reader.GetValue(i));
                            }
                            else if (reader.GetName(i) == "FAVORITE")
                            {
                                login.FAVORITE = reader.GetInt32(i);
                            }
                            // Set for any column visited, so a single returned row is enough to
                            // count the lookup as found.
                            bValid = true;
                        }
                    }
                    reader.Close();
                    dbCommandRead.Connection = null;
                    dbConnection.Close();
                    dbConnection = null;
                    // NAME is not read from the row. It is filled with the plain name the caller
                    // passed in, which saves decoding it.
                    if (bValid)
                    {
                        login.NAME = name;
                    }
                    else
                    {
                        login = null;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
                finally
                {
                    if (reader != null) reader.Close();
                    if (dbCommandRead != null) dbCommandRead.Dispose();
                    if (dbConnection != null) dbConnection.Close();
                }
                return login;
            }

            //读取登陆用户的数据  
            public static List<Login> LoadAllLogins()
            {
                // Created outside the try block, so callers always get a list: empty when there
                // are no rows or reading fails.
                List<Login> listLogins = new List<Login>();
                SqliteConnection dbConnection = null;
                SqliteCommand dbCommandRead = null;
                SqliteDataReader reader = null;
                try
                {
                    bool bValid = false;

                    string connectionString = "Data Source=" + _S_PATH_DB;
                    dbConnection = new SqliteConnection(connectionString);
                    dbConnection.Open();
                    dbCommandRead = dbConnection.CreateCommand();
                    // Favourites (FAVORITE 1) come first, so index 0 is the favourite login when
                    // one exists.
                    dbCommandRead.CommandText = "SELECT * FROM LOGIN ORDER BY FAVORITE DESC";
                    reader = dbCommandRead.ExecuteReader();
                    while (reader.Read())
                    {
                        Login login = new Login();
                        // Reset for each row, so a row only counts once at least one of its
                        // columns has been read.
                        bValid = false;
                        for (int i = 0; i < reader.VisibleFieldCount; i++)
                        {
                            if (reader.GetName(i) == "NAME")
                            {
                                login.NAME = Utility.DecryptString((string)reader.GetValue(i));
                            }
                            else if (reader.GetName(i) == "HOST")
                            {
                                login.HOST = Utility.DecryptString((string)reader.GetValue(i));
                            }
                            else if (reader.GetName(i) == "USER")
                            {
                                login.USER = Utility.DecryptString((string)reader.GetValue(i));
                            }
                            else if (reader.GetName(i) == "PASSWORD")
                            {
                                login.PASSWORD = Utility.DecryptString((string)reader.GetValue(i));
                            }
                            else if (reader.GetName(i) == "FAVORITE")
                            {
                                login.FAVORITE = reader.GetInt32(i);
                            }
                            bValid = true;
                        }
                        // A row is added only if some column was visited; with the fixed LOGIN
                        // table every returned row qualifies.
                        if (bValid)
                        {
                            listLogins.Add(login);
                        }
                        else
                        {
                            login = null;
                        }
                    }
                    reader.Close();
                    dbCommandRead.Connection = null;
                    dbConnection.Close();
                    dbConnection = null;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
                finally
                {
                    if (reader != null) reader.Close();
                    if (dbCommandRead != null) dbCommandRead.Dispose();
                    if (dbConnection != null) dbConnection.Close();
                }
                return listLogins;
            }

            /// <summary>
        /// 保存有服务器数据库md5到本地  
        /// </summary>
            public static void SaveLocalDbMd5(LocalDbMb5 localDbMd5)
            {
                // Stores the md5 for a server, replacing any earlier value for that server because
                // SERVER is the primary key.
                SqliteConnection dbConnection = null;
                SqliteCommand dbCommand = null;
                try
                {
                    string connectionString = "Data Source=" + _S_PATH_DB;
                    dbConnection = new SqliteConnection(connectionString);
                    dbConnection.Open();

                    dbCommand = dbConnection.CreateCommand();
                    dbCommand.CommandText = "INSERT OR REPLACE INTO LOCALDBMD5(SERVER,MD5) VALUES(@server,@md5)";
                    // Unlike login fields, SERVER and MD5 are written as plain text without
                    // Utility.CryptString; null becomes an empty string.
                    dbCommand.Parameters.AddWithValue("@server", localDbMd5.SERVER ?? string.Empty);
                    dbCommand.Parameters.AddWithValue("@md5", localDbMd5.MD5 ?? string.Empty);
                    dbCommand.ExecuteNonQuery();
                    dbCommand.Connection = null;
                    dbConnection.Close();
                    dbConnection = null;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
                finally
                {
                    if (dbCommand != null) dbCommand.Dispose();
                    if (dbConnection != null) dbConnection.Close();
                }
            }

            //读取 指定服务器md5
            public static LocalDbMb5 LoadLocalDbMd5(string strSerialServer)
            {
                // Returns the stored md5 for the given server string, or null when none is saved.
                LocalDbMb5 localDbMd5 = null;
                SqliteConnection dbConnection = null;
                SqliteCommand dbCommandRead = null;
                SqliteDataReader reader = null;
                try
                {
                    bool bValid = false;

                    string connectionString = "Data Source=" + _S_PATH_DB;
                    dbConnection = new SqliteConnection(connectionString);
                    dbConnection.Open();
                    dbCommandRead = dbConnection.CreateCommand();
                    dbCommandRead.CommandText = "SELECT MD5" +
                        " FROM LOCALDBMD5 " + "WHERE SERVER=@server";
                    dbCommandRead.Parameters.AddWithValue("@server", strSerialServer ?? string.Empty);
                    reader = dbCommandRead.ExecuteReader();
                    // If several rows came back, the last one read would win, but the primary key
                    // allows at most one.
                    localDbMd5 = new LocalDbMb5();
                    while (reader.Read())
                    {
                        localDbMd5.MD5 = (string)reader.GetValue(0);
                        bValid = true;
                    }
                    reader.Close();
                    dbCommandRead.Connection = null;
                    dbConnection.Close();
                    dbConnection = null;
                    // SERVER is filled from the argument; only MD5 comes from the database.
                    if (bValid)
                    {
                        localDbMd5.SERVER = strSerialServer;
                    }
                    else
                    {
                        localDbMd5 = null;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
                finally
                {
                    if (reader != null) reader.Close();
                    if (dbCommandRead != null) dbCommandRead.Dispose();
                    if (dbConnection != null) dbConnection.Close();
                }
                return localDbMd5;
            }

            //删除指定服务器md5 缓存
            public static void DeleteLocalDbMd5(string strSerialServer)
            {
                // Removes the cached md5 for one server; a null server is treated as an empty
                // string, and a missing row deletes nothing.
                SqliteConnection dbConnection = null;
                SqliteCommand dbCommand = null;
                try
                {
                    string connectionString = "Data Source=" + _S_PATH_DB;
                    dbConnection = new SqliteConnection(connectionString);
                    dbConnection.Open();

                    dbCommand = dbConnection.CreateCommand();
                    dbCommand.CommandText = "DELETE FROM LOCALDBMD5 WHERE SERVER=@server";
                    dbCommand.Parameters.AddWithValue("@server", strSerialServer ?? string.Empty);
                    dbCommand.ExecuteNonQuery();
                    dbCommand.Connection = null;
                    dbConnection.Close();
                    dbConnection = null;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
                finally
                {
                    if (dbCommand != null) dbCommand.Dispose();
                    if (dbConnection != null) dbConnection.Close();
                }
            }
        }
    }
}

/*
 * Keeps a SQLite table that maps local file paths to a name, a remote path and a save time, using
 * the connection inherited from Database. The constructor creates the table if it is absent.
 * upsertFile stores or replaces the row for a local path, GetFileDetail reads it back, and
 * CleanFileRecords deletes rows outside a set of kept path prefixes. Each method opens the
 * connection itself and logs exceptions instead of throwing them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using ZENLANIX.Common.Schema;
using System.Web.Caching;
using ZENLANIX.Common.Business;
using System.Security;

namespace ZENLANIX.Common.Data
{
    public class FileData : Database
    {

        public FileData()
        {
            makeTables();
        }

        private void makeTables()
        {
            try
            {

                SqlConn.Open();
                // localpath is unique, so a second upsert for the same path replaces the old row,
                // which gets a new id, instead of adding a duplicate.
                new SQLiteCommand("CREATE TABLE IF NOT EXISTS filemapstore(id integer primary key, name text, localpath text unique, remotepath text, timestamp text)", SqlConn).ExecuteNonQuery();
                SqlConn.Close();
            }
            catch (Exception e)
            {
                Logger.LogError(e.Message);
            }
        }

        public void upsertFile(FileDetail fd)
        {
            try
            {
                SqlConn.Open();
                SQLiteCommand cmd = new SQLiteCommand("insert or replace into filemapstore(name, localpath, remotepath, timestamp) values(@name,@localpath,@remotepath,@timestamp)", SqlConn);
                cmd.Parameters.Add(new SQLiteParameter("@name", fd.FileName));
                cmd.Parameters.Add(new SQLiteParameter("@localpath", fd.LocalPath));
                cmd.Parameters.Add(new SQLiteParameter("@remotepath", fd.RemotePath));
                // The time is stored as text in the current culture's format, and GetFileDetail
                // parses it back with Convert.ToDateTime under the culture in effect then.
                cmd.Parameters.Add(new SQLiteParameter("@timestamp", DateTime.Now.ToString()));
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Logger.LogError(e.Message);
            }
            finally
            {
                SqlConn?.Close();
            }
        }

        public FileDetail GetFileDetail(string localFilePath)
        {
            try
            {
                FileDetail fd = new FileDetail();
                SqlConn.Open();
                using (SQLiteCommand cmd = SqlConn.CreateCommand())
                {
                    cmd.CommandText = "select name, localpath, remotepath, timestamp from filemapstore where localpath = @localpath";
                    cmd.Parameters.Add(new SQLiteParameter("@localpath", localFilePath));
                    cmd.CommandType = CommandType.Text;
                    using (SQLiteDataReader reader = cmd.ExecuteReader())
                    {
                        // The unique localpath means at most one row matches; with no match, fd
                        // keeps its default values.
                        while (reader.Read())
                        {
                            fd.FileName = Convert.ToString(reader["name"]);
                            fd.LocalPath = Convert.ToString(reader["localpath"]);
                            fd.RemotePath = Convert.ToString(reader["remotepath"]);
                            fd.TimeStamp = Convert.ToDateTime(reader["timestamp"]);
                        }
                    }
                }
                return fd;
            }
            catch (Exception e)
            {
                Logger.LogError(e.Message);
                // On failure the caller gets an empty FileDetail, the same shape as a miss.
                return new FileDetail();
            }
            finally
            {
                SqlConn?.Close();
            }
        }

        public void CleanFileRecords(List<string> doNotDeleteList)
        {
            String condition = "";
            int index = 0;
            // Example: for ["C:\a", "D:\b"] the loop builds " and localpath not like @path0 and
            // localpath not like @path1"; Substring(4) then drops the leading " and".
            foreach (String s in doNotDeleteList)
            {
                condition += String.Format(" and localpath not like @path{0}", index);
                index++;
            }

            String sql = "";
            if (condition != "")
            {
                condition = condition.Substring(4);
                sql = String.Format("delete from filemapstore where {0}", condition);
            }
            else
            {
                // An empty keep list deletes every row in the table.
                sql = String.Format("delete from filemapstore");
            }
            try
            {
                SqlConn.Open();
                SQLiteCommand cmd = new SQLiteCommand(sql, SqlConn);
                for (int i = 0; i < doNotDeleteList.Count; i++)
                {
                    // The appended % makes each entry a prefix pattern, so rows whose local path
                    // starts with a kept path survive; any % or _ inside the path also acts as a
                    // LIKE wildcard.
                    cmd.Parameters.Add(new SQLiteParameter("@path" + i, doNotDeleteList[i] + "%"));
                }
                cmd.ExecuteNonQuery();
                SqlConn.Close();
            }
            catch (Exception e)
            {
                Logger.LogError("DeleteUnusedFileRecords Error. " + e.Message);
            }
        }

        public void DropFilesTable()
        {
            try
            {
                SqlConn.Open();
                // This removes a table named "files"; filemapstore is not touched.
                new SQLiteCommand("DROP TABLE IF EXISTS files", SqlConn).ExecuteNonQuery();
                SqlConn.Close();
            }
            catch (Exception e)
            {
                Logger.LogError(e.Message);
            }
        }

    }
}

/*
 * Stores and reads one row per local file path in the files table of the shared SQLite database:
 * file name, remote path, app type, save time and lock flag. The constructor creates the table.
 * Each public method opens SqlConn, runs one statement and closes the connection in finally, so
 * nothing stays open between calls. Errors are logged and swallowed: a write simply does not
 * happen, and a read returns a blank FileDetail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;

namespace ZENLANIX.Office.Common
{
    public class FileData : Database
    {
        public FileData()
        {
            makeTables();
        }


        /// <summary>
        /// localpath is unique, so insert or replace acts as an upsert keyed on the local path: an
        /// existing row for that path is deleted and a new row, with a new id, is written.
        /// </summary>
        public void upsertFile(FileDetail fd)
        {
            try
            {
                SqlConn.Open();
                // locked is stored as the text "1" or "0"; GetFileDetail treats only "1" as
                // locked.
                string locked = fd.Locked ? "1" : "0";
                string s = "insert or replace into files(name, localpath, remotepath, apptype, timestamp, locked) values(@name,@localpath,@remotepath,@apptype,@timestamp,@locked)";
                using (SQLiteCommand cmd = new SQLiteCommand(s, SqlConn))
                {
                    cmd.Parameters.Add(new SQLiteParameter("@name", fd.FileName));
                    cmd.Parameters.Add(new SQLiteParameter("@localpath", fd.LocalPath));
                    cmd.Parameters.Add(new SQLiteParameter("@remotepath", fd.RemotePath));
                    cmd.Parameters.Add(new SQLiteParameter("@apptype", fd.AppType));
                    // The timestamp is the current local time in the thread culture's default
                    // string form, and GetFileDetail reads it back with Convert.ToDateTime.
                    cmd.Parameters.Add(new SQLiteParameter("@timestamp", DateTime.Now.ToString()));
                    cmd.Parameters.Add(new SQLiteParameter("@locked", locked));
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e.Message);
            }
            finally
            {
                if (SqlConn != null) SqlConn.Close();
            }
        }

        /// <summary>
        /// Returns a FileDetail with empty strings, DateTime.MinValue and Locked false when no row
        /// matches or an error occurs, so callers test FileName or LocalPath for emptiness rather
        /// than null.
        /// </summary>
        public FileDetail GetFileDetail(string localFilePath)
        {
            try
            {
                FileDetail fd = new FileDetail();
                SqlConn.Open();
                using (SQLiteCommand fmd = SqlConn.CreateCommand())
                {
                    fmd.CommandText = "select name, localpath, remotepath, apptype, timestamp, locked from files where localpath = @localpath";
                    fmd.Parameters.Add(new SQLiteParameter("@localpath", localFilePath ?? ""));
                    fmd.CommandType = System.Data.CommandType.Text;
                    using (SQLiteDataReader r = fmd.ExecuteReader())
                    {
                        // localpath is unique, so at most one row is read, and it overwrites the
                        // defaults.
                        while (r.Read())
                        {
                            fd.FileName = Convert.ToString(r["name"]);
                            fd.LocalPath = Convert.ToString(r["localpath"]);
                            fd.RemotePath = Convert.ToString(r["remotepath"]);
                            fd.AppType = Convert.ToString(r["apptype"]);
                            fd.TimeStamp = Convert.ToDateTime(r["timestamp"]);
                            string locked = Convert.ToString(r["locked"]);
                            fd.Locked = (locked == "1") ? true : false;
                        }
                    }
                }
                return fd;
            }
            catch (Exception e)
            {
                Logger.LogError(e.Message);
                return new FileDetail();
            }
            finally
            {
                if (SqlConn != null) SqlConn.Close();
            }
        }

        public void CleanFileRecords(List<string> doNotDeleteList)
        {
            string andExpression = "";
            int index = 0;
            foreach (string path in doNotDeleteList)
            {
                andExpression = andExpression + string.Format(" and localpath not like @p{0} || '%'", index);
                index++;
            }
            string deleteString = "";
            if (andExpression != "")
            {
                andExpression = andExpression.Substring(4);
                deleteString = string.Format("delete from files where {0}", andExpression);
            }
            else {
                deleteString = string.Format("delete from files");
            }

            try
            {
                SqlConn.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(deleteString, SqlConn))
                {
                    for (int i = 0; i < doNotDeleteList.Count; i++)
                    {
                        cmd.Parameters.Add(new SQLiteParameter("@p" + i, doNotDeleteList[i] ?? ""));
                    }
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                Logger.LogError("DeleteUnusedFileRecords Error. " + e.Message);
            }
            finally
            {
                if (SqlConn != null) SqlConn.Close();
            }
        }

        private void makeTables()
        {
            try
            {
                SqlConn.Open();
                using (SQLiteCommand cmd = new SQLiteCommand("CREATE TABLE IF NOT EXISTS files(id integer primary key, name text, localpath text unique, remotepath text, apptype text, timestamp text, locked text)", SqlConn))
                {
                    cmd.ExecuteNonQuery();
                }
            }
            catch(Exception e)
            {
                Logger.LogError(e.Message);
            }
            finally
            {
                if (SqlConn != null) SqlConn.Close();
            }
            return ;
        }
    }
}

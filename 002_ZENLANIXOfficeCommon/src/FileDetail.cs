/*
 * Holds one file's local and remote paths, name, app type, time and lock flag as a plain mutable
 * record that can be XML-serialized; FileData fills and stores it.
 */
using System;
using System.Xml.Serialization;

namespace ZENLANIX.Office.Common
{
    [Serializable]
    public class FileDetail
    {
        /// <summary>
        /// Sets every string to empty and the time to DateTime.MinValue, so an unfilled record has
        /// no nulls; FileData returns this form when nothing is found.
        /// </summary>
        public FileDetail() {
            m_localPath = "";
            m_remotePath = "";
            m_fileName = "";
            m_appType = "";
            m_timeStamp = DateTime.MinValue;
            m_locked = false;
        }

        public FileDetail(string localPath, string remotePath, string fileName, string appType, DateTime timestamp, bool locked) {
            m_localPath = localPath;
            m_remotePath = remotePath;
            m_fileName = fileName;
            m_appType = appType;
            m_timeStamp = timestamp;
            m_locked = locked;

        }

        /// <summary>
        /// Only these three properties carry explicit XML element names; AppType, Locked and
        /// TimeStamp serialize under their property names.
        /// </summary>
        [XmlElement("LocalPath")]
        public string LocalPath { get { return m_localPath;  } set { m_localPath = value; } }

        [XmlElement("RemotePath")]
        public string RemotePath { get { return m_remotePath; } set { m_remotePath = value; } }

        [XmlElement("FileName")]
        public string FileName { get { return m_fileName; } set { m_fileName = value; } }

        public string AppType { get { return m_appType; } set { m_appType = value; } }

        public bool Locked { get { return m_locked; } set { m_locked = value; } }

        public DateTime TimeStamp { get { return m_timeStamp; } set { m_timeStamp = value; } }

        private string m_localPath;

        private string m_remotePath;

        private string m_fileName;

        private string m_appType;

        private DateTime m_timeStamp;

        private bool m_locked;
    }
}

/*
 * Defines the event argument payloads passed between components, plus a serializable file
 * description. FileTreeEventArgs and NavigatorEventArgs carry a path, a list id, a records
 * callback and a completion flag, and both read their parent path from the callback's meta record.
 * The other classes carry file-list progress, control text, log messages, transfer state, a
 * selected record and download results. FileDownloadEventArgs wraps a FileDetail and exposes its
 * paths and name through read-only properties, while FileDetail has explicit XML element names.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;

using ZENLANIX.Common.Data;

namespace ZENLANIX.Common.Schema
{
	public class FileTreeEventArgs : EventArgs
	{
		public string FilePath { get; set; }
		public string FavoriteListId { get; set; }

		public CallbackWithMetaAndRecords<FileRecord> CallbackWithFileRecords { get; set; }

		public string DisplayPath { get; set; }

		public bool IsCompleted { get; set; }

		/// <summary>
		/// DisplayPath is not set by this overload and stays null; use the five-argument overload
		/// when a display path is needed.
		/// </summary>
		public FileTreeEventArgs( string filePath, string favlistId, CallbackWithMetaAndRecords<FileRecord> cb, bool isCompleted )
		{
			FilePath = filePath;
			FavoriteListId = favlistId;
			CallbackWithFileRecords = cb;
			IsCompleted = isCompleted;
		}
		public FileTreeEventArgs( string filePath, string favlistId, CallbackWithMetaAndRecords<FileRecord> cb, string displayPath, bool isCompleted )
		{
			FilePath = filePath;
			FavoriteListId = favlistId;
			CallbackWithFileRecords = cb;
			DisplayPath = displayPath;
			IsCompleted = isCompleted;
		}

		
		/// <summary>
		/// The parent path is not stored but read on each access from the callback's meta record
		/// under the key "parentpath". It returns "" when either the callback or its meta record is
		/// null.
		/// </summary>
		public string ParentPath {
			get {
				if( CallbackWithFileRecords != null && CallbackWithFileRecords.MetaRecord != null ) {
					return CallbackWithFileRecords.MetaRecord.getAsString( "parentpath" );
				}
				return "";
			}
		}
	}
	/// <summary>
	/// Mirrors FileTreeEventArgs member for member, including the four-argument overload that
	/// leaves DisplayPath null and the derived ParentPath.
	/// </summary>
	public class NavigatorEventArgs : EventArgs
	{
		public string FilePath { get; set; }
		public string FavoriteListId { get; set; }

		public CallbackWithMetaAndRecords<FileRecord> CallbackWithFileRecords { get; set; }

		public string DisplayPath { get; set; }

		public bool IsCompleted { get; set; }

		public NavigatorEventArgs( string filePath, string favlistId, CallbackWithMetaAndRecords<FileRecord> cb, bool isCompleted )
		{
			FilePath = filePath;
			FavoriteListId = favlistId;
			CallbackWithFileRecords = cb;
			IsCompleted = isCompleted;
		}
		public NavigatorEventArgs( string filePath, string favlistId, CallbackWithMetaAndRecords<FileRecord> cb, string displayPath, bool isCompleted )
		{
			FilePath = filePath;
			FavoriteListId = favlistId;
			CallbackWithFileRecords = cb;
			DisplayPath = displayPath;
			IsCompleted = isCompleted;
		}

		public string ParentPath {
			get {
				if( CallbackWithFileRecords != null && CallbackWithFileRecords.MetaRecord != null ) {
					return CallbackWithFileRecords.MetaRecord.getAsString( "parentpath" );
				}
				return "";
			}
		}

	}

	/// <summary>
	/// Unlike the navigation classes, ParentPath here is a plain settable property that no
	/// constructor assigns, so it is null until a caller sets it.
	/// </summary>
	public class FileListEventArgs : EventArgs
	{
		public string FilePath { get; set; }
		public string ParentPath { get; set; }
		public int TotalRecords { get; set; }
		public bool IsCompleted { get; set; }
		/// <summary>
		/// TotalRecords keeps its default of 0 with this overload.
		/// </summary>
		public FileListEventArgs( string path, bool isCompleted )
		{
			FilePath = path;
			IsCompleted = isCompleted;
		}
		public FileListEventArgs( string path, int totalRecords, bool isCompleted )
		{
			FilePath = path;
			TotalRecords = totalRecords;
			IsCompleted = isCompleted;
		}
	}

	public class SetControlValueEventArgs : EventArgs
	{
		public string Content { get; set; }
		public SetControlValueEventArgs( string content )
		{
			Content = content;
		}
	}
	public class LogEventArgs : EventArgs
	{
		public string Message { get; set; }
		public LogEventArgs( string message )
		{
			Message = message;
		}
	}
	public class FileEventArgs : EventArgs
	{
		private string m_LocalPath;
		private string m_remotePath;
		private string m_fileName;
		private long m_size;
		private bool m_locked;

		/// <summary>
		/// Every string starts as "", so readers of a freshly built instance get empty text rather
		/// than null until a setter assigns otherwise.
		/// </summary>
		public FileEventArgs()
		{
			m_LocalPath = "";
			m_remotePath = "";
			m_fileName = "";
			m_size = 0;
			m_locked = false;
		}

		public bool Locked {
			get { return m_locked; }
			set { m_locked = value; }
		}
		public long Size {
			get { return m_size; }
			set { m_size = value; }
		}

		public string LocalPath {
			get { return m_LocalPath; }
			set { m_LocalPath = value; }
		}

		public string RemotePath {
			get { return m_remotePath; }
			set { m_remotePath = value; }
		}

		public string FileName {
			get { return m_fileName; }
			set { m_fileName = value; }
		}
	}

	public class FileSelectedEventArgs : EventArgs
	{
		private FileRecord m_record;
		/// <summary>
		/// The record is fixed at construction; the FileRecord property has no setter.
		/// </summary>
		public FileSelectedEventArgs( FileRecord record )
		{
			m_record = record;
		}
		public FileRecord FileRecord {
			get { return m_record; }
		}
	}

	public class FileDownloadEventArgs : EventArgs
	{

		private FileDetail m_fileDetail;
		private bool m_success;
		private string m_message;

		public FileDownloadEventArgs()
		{
			// Starting with an empty FileDetail lets LocalPath, RemotePath and FileName return ""
			// on a new instance. If the FileDetail setter is given null, those three getters throw
			// NullReferenceException.
			m_fileDetail = new FileDetail();
			m_success = false;
			m_message = "";
		}

		public bool Success {
			get { return m_success; }
			set { m_success = value; }
		}

		public string Message {
			get { return m_message; }
			set { m_message = value; }
		}

		public FileDetail FileDetail {
			get { return m_fileDetail; }
			set { m_fileDetail = value; }
		}

		public string LocalPath {
			get {
				return m_fileDetail.LocalPath;
			}
		}

		public string RemotePath {
			get {
				return m_fileDetail.RemotePath;
			}
		}

		public string FileName {
			get {
				return m_fileDetail.FileName;
			}
		}
	}


	/// <summary>
	/// XmlSerializer needs the public parameterless constructor below, and it writes each public
	/// read/write property.
	/// </summary>
	[Serializable()]
	public class FileDetail
	{
		private string m_localPath;
		private string m_remotePath;
		private string m_fileName;
		private DateTime m_timeStamp;

		public FileDetail()
		{
			m_localPath = "";
			m_remotePath = "";
			m_fileName = "";
			// The parameterless constructor uses DateTime.MinValue, while the three-argument
			// overload stamps the current local time via DateTime.Now.
			m_timeStamp = DateTime.MinValue;
		}

		public FileDetail( string localPath, string remotePath, string fileName )
		{
			m_localPath = localPath;
			m_remotePath = remotePath;
			m_fileName = fileName;
			m_timeStamp = DateTime.Now;
		}
		public FileDetail( string localPath, string remotePath, string fileName, DateTime timestamp )
		{
			m_localPath = localPath;
			m_remotePath = remotePath;
			m_fileName = fileName;
			m_timeStamp = timestamp;
		}

		[XmlElement( "LocalPath" )]
		public string LocalPath {
			get { return m_localPath; }
			set { m_localPath = value; }
		}


		[XmlElement( "RemotePath" )]
		public string RemotePath {
			get { return m_remotePath; }
			set { m_remotePath = value; }
		}

		[XmlElement( "FileName" )]
		public string FileName {
			get { return m_fileName; }
			set { m_fileName = value; }
		}

		/// <summary>
		/// TimeStamp has no XmlElement attribute, so XmlSerializer names its element after the
		/// property, "TimeStamp".
		/// </summary>
		public DateTime TimeStamp {
			get { return m_timeStamp; }
			set { m_timeStamp = value; }
		}

	}
}

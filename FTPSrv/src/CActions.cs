/*
 * Carries out the transfers the resolver decided on for one profile, using an FTP client that is
 * already connected, and logs each action. Run walks the resolved items and, for each one, tries
 * upload, download and local deletion of obsolete items in that order. A step runs only if both
 * its switch on this object and the matching flag on the item are set. Each step catches and logs
 * its own exceptions, so one failing item does not stop the rest.
 */
using System;
using ResLib;
using FTP102Lib;
using System.Runtime.InteropServices;
using System.IO;

namespace FTPSrv
{
	/// <summary>
	/// Summary description for CActions.
	/// </summary>
	public class CActions
	{
		private bool		m_delObsolete	= false;
		private bool		m_upload		= false;
		private bool		m_download		= false;
		private CoFTP		m_ftp			= null;
		private CLog		m_log			= null;
		public CActions(CoFTP ftp, CLog log)
		{
			m_ftp	= ftp;
			m_log	= log;
		}
		public bool	DelObsolete
		{
			get
			{
				return m_delObsolete;
			}
			set
			{
				m_delObsolete	= value;
			}
		}
		public bool	Download
		{
			get
			{
				return m_download;
			}
			set
			{
				m_download	= value;
			}
		}
		public bool	Upload
		{
			get
			{
				return m_upload;
			}
			set
			{
				m_upload	= value;
			}
		}
		/// <summary>
		/// The three switches are set by the caller before Run; with all of them false the loop
		/// visits every item but does nothing.
		/// </summary>
		public void Run(CoResolver resolver)
		{
			for(short i=0; i<resolver.CountResolvedItems; i++)
			{
				CoItem item	= resolver.GetResolvedItem(i);
				if(m_upload)
				{
					doUpload(item);
				}
				if(m_download)
				{
					doDownload(item);
				}
				if(m_delObsolete)
				{
					doDeleteObsolete(item);
				}
			}
		}
		private void doUpload(CoItem item)
		{
			if(item.Upload == false)
				return;
			try
			{
				string report	= String.Format("Upload: {0}{1} <-- {2}", 
												m_ftp.Host,
												item.FtpPath,
												item.path);
				m_log.WriteLine(report);
				// A directory is created on the server rather than transferred; a file is sent
				// from the local path to the FTP path.
				if(item.Dir)
				{
					m_ftp.Mkd(item.FtpPath);
				}
				else
				{
					m_ftp.Upload(item.FtpPath, item.path);
				}
			}
			catch(Exception e)
			{
				m_log.WriteLine(e.Message);
			}
		}
		private void doDownload(CoItem item)
		{
			if(item.Download == false)
				return;
			try
			{
				string report	= String.Format("Download: {0}{1} --> {2}", 
												m_ftp.Host,
												item.FtpPath,
												item.path);
				m_log.WriteLine(report);
				if(item.Dir)
				{
					if(Directory.Exists(item.path) == false)
						Directory.CreateDirectory(item.path);
				}
				else
				{
					m_ftp.Download(item.FtpPath, item.path);
				}
			}
			catch(Exception e)
			{
				m_log.WriteLine(e.Message);
			}
		}
		private void doDeleteObsolete(CoItem item)
		{
			if(item.Obsolete == false)
				return;
			try
			{
				string report	= String.Format("Delete obsolete: {0} --> {1}{2} not existing", 
												item.path, 
												m_ftp.Host, 
												item.FtpPath);
				m_log.WriteLine(report);
				// Obsolete items are local ones; a directory is deleted with all its contents, and
				// a path that is already gone is skipped.
				if(item.Dir)
				{
					if(Directory.Exists(item.path))
						Directory.Delete(item.path, true);
				}
				else
				{
					if(File.Exists(item.path))
						File.Delete(item.path);
				}
			}
			catch(Exception e)
			{
				m_log.WriteLine(e.Message);
			}
		}
	}
}

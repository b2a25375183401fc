/*
 * Lists the remote folder tree through the FTP client and the local folder tree, then hands both
 * to the resolver as new items with their times and a directory mark. Load lists the server side
 * first, starting by changing to FtpPath, then the local side from Path. With Recurrent set, both
 * listings descend into every subdirectory, depth first. The two lists keep what was loaded until
 * RemoveAll, so they must be cleared before a second Load or items are added again.
 */
using System;
using System.Collections;
using System.IO;
using FTP102Lib;
using ResLib;
using System.Runtime.InteropServices;

namespace FTPSrv
{
	/// <summary>
	/// Summary description for CNewCollections.
	/// </summary>
	public class CNewCollections
	{		
		ArrayList	m_alFiles		= new ArrayList();
		ArrayList	m_alFtpFiles	= new ArrayList();

		CoFTP		m_ftp			= null;

		string		m_path			= ".";
		string		m_ftpPath		= ".";
		/// <summary>
		/// Holds the directory being listed by ListR_FS; it is saved and restored around each
		/// recursive call.
		/// </summary>
		string		m_curPath		= ".";

		bool		m_recurrent		= false;
		public CNewCollections(CoFTP ftp, bool recurrent)
		{
			m_ftp				= ftp;
			m_recurrent			= recurrent;
		}
		public bool Recurrent
		{
			get
			{
				return m_recurrent;
			}
			set
			{
				m_recurrent		= value;
			}
		}
		public string Path
		{
			get
			{
				return m_path;
			}
			set
			{
				m_path			= value;
			}
		}
		public string FtpPath	
		{
			get
			{
				return m_ftpPath;
			}
			set
			{
				m_ftpPath		= value;
			}
		}
		public void Load(CoResolverClass clRes)
		{
			try
			{
				// A listing error is passed on to the caller, which then resolves nothing.
				LoadFTP();
				LoadFileSystem();
				for(int i=0; i<m_alFiles.Count; i++)
				{
					CFileItem fi	= (CFileItem)m_alFiles[i];
					clRes.AddNewItem(fi.m_path, fi.m_dt);
					// The marking call takes no path and follows its AddNewItem call, so it must
					// stay directly after it.
					if(fi.m_dir)
						clRes.MarkItemAsDir();

				}
				for(int i=0; i<m_alFtpFiles.Count; i++)
				{
					CFileItem fi	= (CFileItem)m_alFtpFiles[i];
					clRes.AddNewFtpItem(fi.m_path, fi.m_dt);
					if(fi.m_dir)
						clRes.MarkFtpItemAsDir();
				}
			}
			catch(Exception e)
			{
				System.Diagnostics.Debug.WriteLine(e.Message);
				throw;
			}
		}
		public void RemoveAll()
		{
			m_alFiles.Clear();
			System.Diagnostics.Debug.WriteLine(m_alFiles.Count);
			m_alFtpFiles.Clear();
			System.Diagnostics.Debug.WriteLine(m_alFtpFiles.Count);
		}
		private void LoadFTP()
		{
			m_ftp.ChangeDirectory(m_ftpPath);
			ListR_FTP();
		}
		private void LoadFileSystem()
		{
			m_curPath	= m_path;
			ListR_FS();
		}
		private void ListR_FS()
		{
			// A missing local folder adds nothing rather than throwing.
			if(Directory.Exists(m_curPath) == false)
				return;
			string[] sFiles	= Directory.GetFiles(m_curPath);
			for(int i=0; i<sFiles.Length; i++)
			{
				string file		= sFiles[i];
				CFileItem fi	= new CFileItem();
				fi.m_path		= file;
				fi.m_dt			= File.GetLastWriteTime(file);
				m_alFiles.Add(fi);
			}
			string[] sDirs		= Directory.GetDirectories(m_curPath);
			for(int i=0; i<sDirs.Length; i++)
			{
				string dir		= sDirs[i];
				CFileItem fi	= new CFileItem();
				fi.m_path		= dir;
				fi.m_dt			= File.GetLastWriteTime(dir);
				fi.m_dir		= true;
				m_alFiles.Add(fi);
				if(m_recurrent)
				{
					string _curPath	= m_curPath;
					m_curPath		= sDirs[i];
					ListR_FS();
					m_curPath		= _curPath;
				}
			}
		}
		private void ListR_FTP()
		{
			ArrayList alDirs		= new ArrayList();
			// Trailing slashes and spaces are trimmed before joining, so "/pub/" gives
			// "/pub/a.txt" and the root "/" gives "/a.txt".
			string _ftpPath			= m_ftp.GetFtpPath().TrimEnd("/ ".ToCharArray());
			m_ftp.List("*");
			for(int i=0; i<m_ftp.FtpItems.Count; i++)
			{
				CoFtpItem ftpItem	= (CoFtpItem)m_ftp.FtpItems.Item(i);
				CFileItem cItem		= new CFileItem();
				cItem.m_path		= _ftpPath + "/" + ftpItem.Name;
				cItem.m_dt			= ftpItem.DateTime;
				if(ftpItem.FileType == FileTypeEnum.FTPFOLDER)
				{
					CFtpDir ftpDir	= new CFtpDir();
					ftpDir.m_name	= ftpItem.Name;
					ftpDir.m_path	= _ftpPath + "/" + ftpDir.m_name;

					alDirs.Add(ftpDir);
					cItem.m_dir		= true;
				}
				m_alFtpFiles.Add(cItem);
			}
			// Subfolders are entered only after the loop has read all of FtpItems, so no nested
			// List runs while it is being read. Each ChDir into a folder is undone with "..", so
			// the next name is relative to the same folder.
			if(m_recurrent)
			{
				for(int i=0; i<alDirs.Count; i++)
				{
					CFtpDir ftpDir	= (CFtpDir)alDirs[i];

					m_ftp.ChDir(ftpDir.m_name);
					ListR_FTP();
					m_ftp.ChDir("..");
				}
			}
		}
	}
}

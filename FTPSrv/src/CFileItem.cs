using System;

namespace FTPSrv
{
	/// <summary>
	/// Summary description for CFileItem.
	/// </summary>
	class CFileItem
	{
		/// <summary>
		/// Full local path or FTP path, last write time, and whether the entry is a directory.
		/// </summary>
		public string	m_path	= "";
		public bool		m_dir	= false;
		public DateTime	m_dt	= DateTime.Now;
		public CFileItem()
		{
		}
	}
}

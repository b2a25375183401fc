namespace FTPSrv
{
	/// <summary>
	/// Summary description for CFtpDir.
	/// </summary>
	class CFtpDir
	{
		/// <summary>
		/// Name within the parent, used for ChDir, and the full FTP path.
		/// </summary>
		public string	m_name;
		public string	m_path;
	}
}

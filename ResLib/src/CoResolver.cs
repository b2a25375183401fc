using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using CfgLib;

namespace ResLib
{
	public enum CONFLICT_RESOLVING
	{
		crNewest	= 0,
		crLeave		= 1,
		crIgnore	= 2,
	}

	public interface CoResolver
	{
		short	CountResolvedItems	{ get; }
		CoItem	GetResolvedItem(short index);
	}

	/// <summary>
	/// One action that a pass resolved: path is the local path, FtpPath the FTP one.
	/// </summary>
	public interface CoItem
	{
		string	path		{ get; }
		string	FtpPath		{ get; }
		bool	Dir			{ get; }
		bool	Upload		{ get; }
		bool	Download	{ get; }
		bool	Obsolete	{ get; }
	}
	public class CoItemClass : CoItem
	{
		public string	path		{ get; set; }
		public string	FtpPath		{ get; set; }
		public bool		Dir			{ get; set; }
		public bool		Upload		{ get; set; }
		public bool		Download	{ get; set; }
		public bool		Obsolete	{ get; set; }
	}

	/// <summary>
	/// Compares the local and the FTP listing with the state that the last pass saved, and resolves
	/// what is to be uploaded, downloaded or deleted. Items are known by their path relative to
	/// FolderPath or FtpFolderPath, with "/" between names.
	/// </summary>
	public class CoResolverClass : CoResolver
	{
		/// <summary>
		/// A listed or saved item: its times on each side (null where the side has none).
		/// </summary>
		class CEntry
		{
			public bool			m_dir;
			public DateTime?	m_local;
			public DateTime?	m_ftp;
			public string		m_path;
			public string		m_ftpPath;
		}

		SortedDictionary<string, CEntry>	m_items		= new SortedDictionary<string, CEntry>(StringComparer.Ordinal);
		Dictionary<string, CEntry>			m_state		= new Dictionary<string, CEntry>();
		ArrayList							m_resolved	= new ArrayList();
		ArrayList							m_masks		= new ArrayList();
		CEntry								m_last		= null;

		public string				DbFilePath			{ get; set; }
		public CONFLICT_RESOLVING	ConflictResolving	{ get; set; }
		public bool					Upload				{ get; set; }
		public bool					Download			{ get; set; }
		/// <summary>
		/// Kept only: the listings already hold what Recurrent lets the lister find.
		/// </summary>
		public bool					Recurrent			{ get; set; }
		public bool					FindObsoleteLocal	{ get; set; }
		public string				FolderPath			{ get; set; }
		public string				FtpFolderPath		{ get; set; }
		public bool					ExcludeMasks		{ get; set; }

		public short CountResolvedItems
		{
			get { return (short)m_resolved.Count; }
		}
		public CoItem GetResolvedItem(short index)
		{
			return (CoItem)m_resolved[index];
		}

		public void AddMask(CoMaskItem mask)
		{
			m_masks.Add(new Regex("^" + Regex.Escape(mask.Mask).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase));
		}
		public void RemoveAllMasks()
		{
			m_masks.Clear();
		}
		public void RemoveAll()
		{
			m_items.Clear();
			m_state.Clear();
			m_resolved.Clear();
			m_last = null;
		}

		public void AddNewItem(string path, DateTime time)
		{
			m_last = Add(Relative(path, FolderPath));
			if (m_last != null)
			{
				m_last.m_local = time;
				m_last.m_path = path;
			}
		}
		public void MarkItemAsDir()
		{
			if (m_last != null)
				m_last.m_dir = true;
		}
		public void AddNewFtpItem(string path, DateTime time)
		{
			m_last = Add(Relative(path, FtpFolderPath));
			if (m_last != null)
			{
				m_last.m_ftp = time;
				m_last.m_ftpPath = path;
			}
		}
		public void MarkFtpItemAsDir()
		{
			MarkItemAsDir();
		}

		/// <summary>
		/// Each line of the state file is: 1 for a folder or 0, the local and the FTP time in ticks
		/// (empty where absent), and the relative path, separated by tabs. No file: an empty state.
		/// </summary>
		public void Load()
		{
			m_state.Clear();
			if (!File.Exists(DbFilePath))
				return;
			foreach (string line in File.ReadAllLines(DbFilePath))
			{
				string[] f = line.Split(new char[] { '\t' }, 4);
				CEntry e = new CEntry();
				e.m_dir = f[0] == "1";
				e.m_local = Ticks(f[1]);
				e.m_ftp = Ticks(f[2]);
				m_state[f[3]] = e;
			}
		}
		public void Save()
		{
			using (StreamWriter w = new StreamWriter(DbFilePath))
			{
				foreach (KeyValuePair<string, CEntry> p in m_items)
					w.WriteLine("{0}\t{1}\t{2}\t{3}", p.Value.m_dir ? "1" : "0",
						p.Value.m_local.HasValue ? p.Value.m_local.Value.Ticks.ToString() : "",
						p.Value.m_ftp.HasValue ? p.Value.m_ftp.Value.Ticks.ToString() : "", p.Key);
			}
		}

		public void Resolve()
		{
			m_resolved.Clear();
			foreach (KeyValuePair<string, CEntry> p in m_items)
			{
				CEntry cur = p.Value;
				CEntry old;
				m_state.TryGetValue(p.Key, out old);
				bool upload = false, download = false, obsolete = false;
				if (!cur.m_ftp.HasValue)
				{
					if (FindObsoleteLocal && old != null && old.m_ftp.HasValue)
						obsolete = true;
					else
						upload = Upload;
				}
				else if (!cur.m_local.HasValue)
				{
					download = Download;
				}
				else if (!cur.m_dir)
				{
					bool localChanged = old == null || old.m_local != cur.m_local;
					bool ftpChanged = old == null || old.m_ftp != cur.m_ftp;
					if (localChanged && ftpChanged)
					{
						if (ConflictResolving == CONFLICT_RESOLVING.crNewest)
						{
							upload = Upload && cur.m_local > cur.m_ftp;
							download = Download && cur.m_ftp > cur.m_local;
						}
						else if (ConflictResolving == CONFLICT_RESOLVING.crIgnore)
						{
							upload = Upload;
							download = !Upload && Download;
						}
					}
					else
					{
						upload = Upload && localChanged;
						download = Download && ftpChanged;
					}
				}
				if (!upload && !download && !obsolete)
					continue;
				CoItemClass item = new CoItemClass();
				item.path = cur.m_path != null ? cur.m_path : Path.Combine(FolderPath, p.Key.Replace('/', Path.DirectorySeparatorChar));
				item.FtpPath = cur.m_ftpPath != null ? cur.m_ftpPath : FtpFolderPath.TrimEnd('/') + "/" + p.Key;
				item.Dir = cur.m_dir;
				item.Upload = upload;
				item.Download = download;
				item.Obsolete = obsolete;
				m_resolved.Add(item);
			}
		}

		/// <summary>
		/// The entry of a relative path, made when new; null when a mask leaves it out.
		/// </summary>
		private CEntry Add(string relative)
		{
			if (ExcludeMasks)
				foreach (string name in relative.Split('/'))
					foreach (Regex mask in m_masks)
						if (mask.IsMatch(name))
							return null;
			CEntry e;
			if (!m_items.TryGetValue(relative, out e))
				m_items[relative] = e = new CEntry();
			return e;
		}
		private static string Relative(string path, string root)
		{
			path = path.Replace(Path.DirectorySeparatorChar, '/');
			root = root.Replace(Path.DirectorySeparatorChar, '/').TrimEnd('/');
			if (path.StartsWith(root + "/"))
				path = path.Substring(root.Length);
			return path.Trim('/');
		}
		private static DateTime? Ticks(string text)
		{
			return text.Length == 0 ? (DateTime?)null : new DateTime(long.Parse(text));
		}
	}
}

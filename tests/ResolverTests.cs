/*
 * Tests the sync resolver: local and FTP items are added with their times, Resolve decides per
 * path whether to upload, download or mark as obsolete, and each result is flattened to text like
 * "U dir /l/sub /f/sub" for comparison. Each test instance gets its own state database path, so
 * what one pass saves is what the next pass loads.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using CfgLib;
using ResLib;
using Xunit;

public class ResolverTests
{
	static readonly DateTime T = new DateTime(2026, 1, 2, 3, 4, 5, 678);
	readonly string m_db = Host.TempDir() + "/state.db";

	/// <summary>
	/// Load runs after every setting is applied and before any item is added, mapping local root /l
	/// onto FTP root /f/.
	/// </summary>
	CoResolverClass Resolver(CONFLICT_RESOLVING conflicts = CONFLICT_RESOLVING.crNewest, bool obsolete = false, bool upload = true)
	{
		CoResolverClass res = new CoResolverClass();
		res.DbFilePath = m_db;
		res.FolderPath = "/l";
		res.FtpFolderPath = "/f/";
		res.Upload = upload;
		res.Download = true;
		res.ConflictResolving = conflicts;
		res.FindObsoleteLocal = obsolete;
		res.Load();
		return res;
	}
	static List<string> Resolved(CoResolverClass res)
	{
		res.Resolve();
		List<string> result = new List<string>();
		// Items are read by index, and the expected lists show them ordered by path with each
		// folder ahead of its own contents.
		for (short i = 0; i < res.CountResolvedItems; i++)
		{
			CoItem item = res.GetResolvedItem(i);
			result.Add((item.Upload ? "U " : "") + (item.Download ? "D " : "") + (item.Obsolete ? "O " : "") + (item.Dir ? "dir " : "")
				+ item.path + " " + item.FtpPath);
		}
		return result;
	}

	[Fact]
	public void FirstPassUploadsAndDownloadsFoldersFirstWithoutMaskedNames()
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml("<Profile><ExcludeMask Mask='*.TMP'/></Profile>");
		CoResolverClass res = Resolver();
		res.ExcludeMasks = true;
		res.AddMask(new CoProfileClass(doc.DocumentElement).GetExcludeMask(0));
		res.AddNewItem("/l/sub/b.txt", T);
		res.AddNewItem("/l/sub", T);
		// MarkItemAsDir applies to the item added just before it, here /l/sub, which is why it
		// must follow that AddNewItem.
		res.MarkItemAsDir();
		res.AddNewItem("/l/a.txt", T);
		// Under the *.TMP mask both x.tmp and y.txt inside the cache.tmp folder are missing from
		// the result, so matching ignores case and also applies to folder names along the path.
		res.AddNewItem("/l/x.tmp", T);
		res.AddNewItem("/l/cache.tmp/y.txt", T);
		res.AddNewFtpItem("/f/fd", T);
		res.MarkFtpItemAsDir();
		res.AddNewFtpItem("/f/fd/d.txt", T);
		Assert.Equal(new[] {
			"U /l/a.txt /f/a.txt",
			"D dir /l/fd /f/fd",
			"D /l/fd/d.txt /f/fd/d.txt",
			"U dir /l/sub /f/sub",
			"U /l/sub/b.txt /f/sub/b.txt" }, Resolved(res));
	}

	[Fact]
	public void LaterPassResolvesChangesConflictsAndObsoleteFiles()
	{
		CoResolverClass first = Resolver();
		foreach (string name in new[] { "same", "local", "ftp", "both", "gone" })
		{
			first.AddNewItem("/l/" + name, T);
			first.AddNewFtpItem("/f/" + name, T.AddHours(1));
		}
		// This pass records all five names with local time T and FTP time T+1h, and later passes
		// compare against that record to see which side changed.
		first.Resolve();
		first.Save();

		Func<CONFLICT_RESOLVING, bool, bool, List<string>> pass = (conflicts, obsolete, upload) =>
		{
			CoResolverClass res = Resolver(conflicts, obsolete, upload);
			foreach (string name in new[] { "same", "ftp", "gone" })
				res.AddNewItem("/l/" + name, T);
			res.AddNewItem("/l/local", T.AddDays(1));
			res.AddNewItem("/l/both", T.AddDays(2));
			foreach (string name in new[] { "same", "local" })
				res.AddNewFtpItem("/f/" + name, T.AddHours(1));
			res.AddNewFtpItem("/f/ftp", T.AddDays(1));
			res.AddNewFtpItem("/f/both", T.AddDays(1));
			return Resolved(res);
		};
		// "same" changed nowhere and drops out, "local" and "ftp" changed on one side, and "gone"
		// is absent on FTP. "both" changed on both sides, so with crNewest the local T+2d beats
		// FTP T+1d and it is uploaded.
		Assert.Equal(new[] { "U /l/both /f/both", "D /l/ftp /f/ftp", "U /l/gone /f/gone", "U /l/local /f/local" },
			pass(CONFLICT_RESOLVING.crNewest, false, true));
		// crLeave drops the "both" conflict, and with FindObsoleteLocal on, "gone" is marked
		// obsolete instead of uploaded.
		Assert.Equal(new[] { "D /l/ftp /f/ftp", "O /l/gone /f/gone", "U /l/local /f/local" },
			pass(CONFLICT_RESOLVING.crLeave, true, true));
		// With upload off, "local" and "gone" are not sent, and crIgnore lets the "both" conflict
		// be downloaded.
		Assert.Equal(new[] { "D /l/both /f/both", "D /l/ftp /f/ftp" },
			pass(CONFLICT_RESOLVING.crIgnore, false, false));
	}
}

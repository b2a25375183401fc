/*
 * Checks CfgLib's reader against hand-written XML. One test loads a file that sets every attribute
 * and reads each value back through the typed views. The other checks that Load throws for a
 * missing file and for a file whose root is never closed. Values are compared by joining them with
 * "|", so booleans appear as True and False and enums appear by name.
 */
using System;
using System.IO;
using CfgLib;
using Xunit;

public class CfgTests
{
	[Fact]
	public void LoadGivesBackEveryValue()
	{
		string path = Host.TempDir() + "/doc.xml";
		File.WriteAllText(path, @"<FTPSync Enabled='true' Interval='15'>
  <Server Host='one' Port='2121' User='u1' Password='p1' Passive='true' UseProxy='false'/>
  <Server Host='two' Port='21' User='u2' Password='p2' Passive='false' UseProxy='true'/>
  <Proxy Server='127.0.0.1' Port='1080' User='pu' Password='pp' ProxyType='pxSocks4'/>
  <Profile HostName='one' path='/l1' FtpPath='/f1' DbFilePath='/s1' ConflictAction='caLeave' Upload='true' Download='false'
    Recurrent='true' DeleteObsoleteFiles='false' UseMasks='true'>
    <ExcludeMask Mask='*.tmp'/><ExcludeMask Mask='~*'/>
  </Profile>
  <Profile HostName='two' path='/l2' FtpPath='/' DbFilePath='/s2' ConflictAction='caIgnore' Upload='false' Download='true'
    Recurrent='false' DeleteObsoleteFiles='true' UseMasks='false'/>
  <ReportLog Enabled='true' ReportActions='true' ReportConflicts='false' ReportErrors='true' ReportNew='false'/>
  <ReportMail Enabled='false' ReportActions='false' ReportConflicts='true' ReportErrors='false' ReportNew='true' SendEmpty='true'/>
  <Mail From='f@x' SmtpServer='127.0.0.1:25' SmtpUser='su' SmtpPassword='sp' Subject='Report'>
    <Recipient Address='a@x'/><Recipient Address='b@x'/>
  </Mail>
</FTPSync>");
		CoDocClass doc = new CoDocClass();
		doc.Load(path);
		Assert.True(doc.Enabled);
		Assert.Equal(15, doc.Interval);

		Assert.Equal(2, doc.CountServers);
		CoServer s = doc.GetServer(1);
		// Index 1 is the second Server element in document order, so its values are all "two"'s.
		Assert.Equal("two|21|u2|p2|False|True", string.Join("|", s.Host, s.Port, s.User, s.Password, s.Passive, s.UseProxy));
		s = doc.GetServer(0);
		Assert.Equal("one|2121|True|False", string.Join("|", s.Host, s.Port, s.Passive, s.UseProxy));
		CoProxy x = doc.GetProxy();
		// ProxyType is stored by enum name and reads back as pxSocks4.
		Assert.Equal("127.0.0.1|1080|pu|pp|pxSocks4", string.Join("|", x.Server, x.Port, x.User, x.Password, x.ProxyType));

		Assert.Equal(2, doc.CountProfiles);
		CoProfile p = doc.GetProfile(0);
		Assert.Equal("one|/l1|/f1|/s1|caLeave|True|False|True|False|True", string.Join("|", p.HostName, p.path, p.FtpPath,
			p.DbFilePath, p.ConflictAction, p.Upload, p.Download, p.Recurrent, p.DeleteObsoleteFiles, p.UseMasks));
		Assert.Equal(2, p.CountExcludeMasks);
		// Index 1 is the second ExcludeMask, so the value is "~*" and not "*.tmp".
		Assert.Equal("~*", p.GetExcludeMask(1).Mask);
		p = doc.GetProfile(1);
		// The second profile has no ExcludeMask children, so its mask count is 0.
		Assert.Equal("two|caIgnore|False|True|False|True|False|0", string.Join("|", p.HostName, p.ConflictAction,
			p.Upload, p.Download, p.Recurrent, p.DeleteObsoleteFiles, p.UseMasks, p.CountExcludeMasks));

		CoReportLog l = doc.GetReportLog();
		Assert.Equal("True|True|False|True|False", string.Join("|", l.Enabled, l.ReportActions, l.ReportConflicts, l.ReportErrors, l.ReportNew));
		CoReportMail r = doc.GetReportMail();
		// The five flags shared with ReportLog are set opposite to ReportLog's here, so reading
		// them from the wrong element would change the joined string.
		Assert.Equal("False|False|True|False|True|True", string.Join("|", r.Enabled, r.ReportActions, r.ReportConflicts, r.ReportErrors, r.ReportNew, r.SendEmpty));
		CoMail m = doc.GetMail();
		Assert.Equal("f@x|127.0.0.1:25|su|sp|Report|2|b@x", string.Join("|", m.From, m.SmtpServer, m.SmtpUser, m.SmtpPassword,
			m.Subject, m.CountRecipients, m.GetRecipient(1)));
	}

	[Fact]
	public void LoadOfMissingOrMalformedFileThrows()
	{
		string dir = Host.TempDir();
		Assert.ThrowsAny<Exception>(() => new CoDocClass().Load(dir + "/missing.xml"));
		// The root element is never closed, so the XML is malformed and loading it throws.
		File.WriteAllText(dir + "/bad.xml", "<FTPSync Enabled='true'>");
		Assert.ThrowsAny<Exception>(() => new CoDocClass().Load(dir + "/bad.xml"));
	}
}

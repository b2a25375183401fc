/*
 * Runs the built service under mono-service against local FTP and SMTP hosts, using a fresh temp
 * folder for each test. The constructor lays out the local and FTP trees. Run writes the profile
 * document and points a file-based registry at it, then starts the service and waits for a
 * test-specific sign that a pass ended. It stops the service with SIGTERM sent to the pid in the
 * lock file. Sample loads the shipped sample profile and rewrites its ports and chosen attributes
 * by plain string replacement.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

// FTPSrv.exe under mono-service, with the registry under MONO_REGISTRY_PATH, as start.sh runs it.
public class ServiceTests : IDisposable
{
	readonly string m_dir = Host.TempDir();
	readonly Host m_ftp;
	readonly Host m_smtp;

	public ServiceTests()
	{
		Directory.CreateDirectory(m_dir + "/local/sub");
		Directory.CreateDirectory(m_dir + "/ftp");
		m_ftp = Host.Ftp(m_dir + "/ftp");
		m_smtp = Host.Smtp(m_dir + "/mail");
		File.WriteAllText(m_dir + "/local/a.txt", "a");
		File.WriteAllText(m_dir + "/local/b.txt", "b");
		File.WriteAllText(m_dir + "/local/x.tmp", "x");
		File.WriteAllText(m_dir + "/local/sub/c.txt", "c");
		File.WriteAllText(m_dir + "/ftp/server.txt", "s");
	}
	public void Dispose()
	{
		m_ftp.Dispose();
		m_smtp.Dispose();
	}

	/// <summary>
	/// The sample document with this test's ports and the given replacements.
	/// </summary>
	string Sample(params string[] replacements)
	{
		// The path climbs four folders up from the test output to the sample, and the quoted
		// "2121" and ":8025" are swapped for this test's FTP and SMTP ports.
		string doc = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "/../../../../FTPSrv/sample/ftpsync.xml")
			.Replace("\"2121\"", "\"" + m_ftp.Port + "\"").Replace(":8025", ":" + m_smtp.Port);
		// Replacements must come in old,new pairs, and each pair applies to the text left by the
		// previous ones.
		for (int i = 0; i < replacements.Length; i += 2)
			doc = doc.Replace(replacements[i], replacements[i + 1]);
		return doc;
	}
	string Log()
	{
		return File.Exists(m_dir + "/ftpsync.log") ? File.ReadAllText(m_dir + "/ftpsync.log") : "";
	}
	/// <summary>
	/// Starts the service, waits until done says the pass is over, and stops it with SIGTERM.
	/// </summary>
	void Run(string doc, Func<bool> done)
	{
		File.WriteAllText(m_dir + "/ftpsync.xml", doc);
		// With MONO_REGISTRY_PATH set, Mono reads the LocalMachine key from this folder tree, so
		// Install_Dir and DocPath send the service to the temp folder and its document.
		string key = m_dir + "/registry/LocalMachine/software/belderen/ftpsync";
		Directory.CreateDirectory(key);
		File.WriteAllText(key + "/values.xml", "<values><value name='Install_Dir' type='string'>" + m_dir
			+ "</value><value name='DocPath' type='string'>" + m_dir + "/ftpsync.xml</value></values>");
		// -l names the lock file that holds the service pid, read later to send SIGTERM, and -d
		// sets its working folder.
		ProcessStartInfo psi = new ProcessStartInfo("mono-service", "--debug -l:" + m_dir + "/service.lock -d:" + m_dir + " "
			+ AppDomain.CurrentDomain.BaseDirectory + "/FTPSrv.exe") { UseShellExecute = false };
		psi.EnvironmentVariables["MONO_REGISTRY_PATH"] = m_dir + "/registry";
		using (Process service = Process.Start(psi))
			try
			{
				// The log text is the failure message, so a timeout shows what the service wrote.
				Assert.True(Host.Until(done), Log());
				Process.Start("kill", "-TERM " + File.ReadAllText(m_dir + "/service.lock").Trim()).WaitForExit();
				Assert.True(service.WaitForExit(20000));
			}
			finally
			{
				// Kills the service if the wait or the graceful stop failed, so no service
				// outlives the test.
				if (!service.HasExited)
					service.Kill();
			}
	}

	[Fact]
	public void PassesSyncBothWaysLogMailAndDeleteObsoleteFiles()
	{
		// The first report mail marks the end of the first pass.
		Run(Sample(), () => Host.Mails(m_dir + "/mail").Length == 1);
		Assert.Equal("a", File.ReadAllText(m_dir + "/ftp/a.txt"));
		Assert.True(File.Exists(m_dir + "/ftp/b.txt"));
		Assert.Equal("c", File.ReadAllText(m_dir + "/ftp/sub/c.txt"));
		Assert.False(File.Exists(m_dir + "/ftp/x.tmp"));
		Assert.Equal("s", File.ReadAllText(m_dir + "/local/server.txt"));
		string mail = Host.Mails(m_dir + "/mail")[0];
		foreach (string line in new[] { "Upload: 127.0.0.1/a.txt <-- local/a.txt", "Upload: 127.0.0.1/sub/c.txt <-- local/sub/c.txt",
			"Download: 127.0.0.1/server.txt --> local/server.txt" })
		{
			Assert.Contains(line, Log());
			Assert.Contains(line, mail);
		}

		// For the second pass b.txt is removed on the server and local a.txt gets newer content
		// and a later time, so the pass must delete local b.txt and upload the new a.txt.
		File.Delete(m_dir + "/ftp/b.txt");
		File.WriteAllText(m_dir + "/local/a.txt", "changed");
		File.SetLastWriteTime(m_dir + "/local/a.txt", DateTime.Now.AddMinutes(1));
		Run(Sample(), () => Host.Mails(m_dir + "/mail").Length == 2);
		Assert.False(File.Exists(m_dir + "/local/b.txt"));
		Assert.Equal("changed", File.ReadAllText(m_dir + "/ftp/a.txt"));
	}

	[Fact]
	public void ANewPassRunsEveryInterval()
	{
		// The interval drops from 10 to 1. After the first mail a new local file is written, and
		// only a later pass can carry it to the server within the 90 seconds.
		Run(Sample("Interval=\"10\"", "Interval=\"1\""), () =>
		{
			if (Host.Mails(m_dir + "/mail").Length == 0)
				return false;
			File.WriteAllText(m_dir + "/local/new.txt", "n");
			return Host.Until(() => File.Exists(m_dir + "/ftp/new.txt"), 90);
		});
	}

	[Fact]
	public void UnknownHostIsLoggedAndTheOtherProfileSyncsThroughTheProxy()
	{
		using (Host socks = Host.Socks5())
		{
			// The pairs turn on the proxy at the SOCKS host's port and add a profile for host
			// nowhere ahead of the existing one. They also add a direct profile for a localhost
			// server before the report log, and that server itself before the proxy element.
			Run(Sample("UseProxy=\"false\"", "UseProxy=\"true\"", "Port=\"1080\"", "Port=\"" + socks.Port + "\"",
				"<Profile ", "<Profile HostName=\"nowhere\"/>\n  <Profile ", "<ReportLog ", "<Profile HostName=\"localhost\" path=\"none\" FtpPath=\"/\" DbFilePath=\"direct.db\" ConflictAction=\"caLeave\"/>\n  <ReportLog ",
				"<Proxy ", "<Server Host=\"localhost\" Port=\"" + m_ftp.Port + "\" User=\"user\" Password=\"pass\" Passive=\"true\"/>\n  <Proxy "),
				() => Host.Mails(m_dir + "/mail").Length == 1);
			Assert.Contains("Object reference not set", Log());
			Assert.True(File.Exists(m_dir + "/ftp/a.txt"));
			// The SOCKS host must report a connection to the FTP port, showing that the proxied
			// profile went through it.
			Assert.True(Host.Until(() => socks.Output.Contains("connected to 127.0.0.1:" + m_ftp.Port)), socks.Output);
			// The profile of the server without UseProxy connects directly.
			Assert.True(File.Exists(m_dir + "/direct.db"));
			// For three seconds no second line ending in the FTP port may appear, so the direct
			// profile bypassed the proxy.
			Assert.False(Host.Until(() => socks.Output.Split('\n').Count(l => l.EndsWith(":" + m_ftp.Port)) > 1, 3), socks.Output);
		}
	}

	[Fact]
	public void ALogThatCannotBeOpenedStillLetsTheServiceStop()
	{
		// A folder named like the log file keeps the log from being opened, and the test passes
		// once the FTP host logs a login and the service still stops within 20 seconds.
		Directory.CreateDirectory(m_dir + "/ftpsync.log");
		Run(Sample(), () => m_ftp.Output.Contains("logged in"));
	}

	[Fact]
	public void DisabledProjectLogsAndSyncsNothing()
	{
		// The replaced Enabled attribute is the one just before Interval, and the logged error is
		// the only sign of the run, with no file moving either way.
		Run(Sample("Enabled=\"true\" Interval", "Enabled=\"false\" Interval"), () => Log().Contains("Error: Project was not enabled for an execution"));
		Assert.False(File.Exists(m_dir + "/ftp/a.txt"));
		Assert.False(File.Exists(m_dir + "/local/server.txt"));
	}

	[Fact]
	public void InstallUtilRunsTheProjectInstaller()
	{
		// Runs installutil on FTPSrv.exe in the test output folder, and success needs exit code 0
		// and OnAfterInstall in its output.
		ProcessStartInfo psi = new ProcessStartInfo("mono", "/usr/lib/mono/4.5/installutil.exe FTPSrv.exe")
			{ UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory };
		using (Process install = Process.Start(psi))
		{
			string output = install.StandardOutput.ReadToEnd();
			install.WaitForExit();
			Assert.Equal(0, install.ExitCode);
			Assert.Contains("OnAfterInstall", output);
		}
	}
}

/*
 * Starts throwaway servers as child processes for the tests: an FTP server, an SMTP server that
 * stores each message in a maildir, and a SOCKS5 proxy, each on a loopback port picked at runtime.
 * The constructor reserves a free port and puts it into the argument template. It then gathers the
 * child's output and returns once a TCP connection to that port succeeds. Dispose kills the child,
 * and static helpers make unique temp folders, read delivered mails, and poll a condition until it
 * holds or time runs out.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

// A real server from Debian's packages, started on a free 127.0.0.1 port and killed by its pid.
sealed class Host : IDisposable
{
    public readonly int Port;
    readonly StringBuilder m_output = new StringBuilder();
    readonly Process m_process;

    public Host(string file, string argsWithPort)
    {
        // Binding to port 0 lets the OS choose a free port, and the listener is stopped right away
        // so the child can bind the same number.
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        Port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        // argsWithPort is a format string whose {0} receives the port, so any literal braces in it
        // would have to be doubled.
        ProcessStartInfo psi = new ProcessStartInfo(file, string.Format(argsWithPort, Port))
        {
            UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
        };
        m_process = Process.Start(psi);
        // Both streams feed one buffer under a lock, since the handlers run on other threads while
        // Output may read the buffer.
        m_process.OutputDataReceived += (s, e) => { lock (m_output) m_output.AppendLine(e.Data); };
        m_process.ErrorDataReceived += (s, e) => { lock (m_output) m_output.AppendLine(e.Data); };
        m_process.BeginOutputReadLine();
        m_process.BeginErrorReadLine();
        // Polls every 100 ms, and on the 101st refused connection (i == 100), after about ten
        // seconds, the SocketException propagates and construction fails.
        for (int i = 0; ; i++)
        {
            try { using (new TcpClient("127.0.0.1", Port)) return; }
            catch (SocketException) { if (i == 100) throw; Thread.Sleep(100); }
        }
    }
    public string Output { get { lock (m_output) return m_output.ToString(); } }

    public static string TempDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "ftpsync-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }
    public static Host Ftp(string root)
    {
        return new Host("/usr/bin/python3", "-m pyftpdlib -i 127.0.0.1 -p {0} -w -d " + root + " -u user -P pass");
    }
    public static Host Smtp(string maildir)
    {
        return new Host("/usr/bin/python3", "-m aiosmtpd -n -l 127.0.0.1:{0} -c aiosmtpd.handlers.Mailbox " + maildir);
    }
    public static Host Socks5()
    {
        return new Host("/usr/bin/microsocks", "-i 127.0.0.1 -p {0}");
    }
    public static string[] Mails(string maildir)
    {
        string dir = Path.Combine(maildir, "new");
        // Mailbox delivery writes each message as a file under new, and before the first mail that
        // folder may not exist, so an empty array is returned.
        return Directory.Exists(dir) ? Array.ConvertAll(Directory.GetFiles(dir), File.ReadAllText) : new string[0];
    }
    public static bool Until(Func<bool> done, int seconds = 60)
    {
        // Checks done up to seconds*10 times with 100 ms sleeps, so 60 seconds gives 600 checks,
        // then checks once more so a condition met during the last sleep still counts.
        for (int i = 0; i < seconds * 10 && !done(); i++)
            Thread.Sleep(100);
        return done();
    }

    public void Dispose()
    {
        // Kill throws InvalidOperationException when the process has already exited, and that is
        // ignored so a host can be disposed twice or after it died.
        try { m_process.Kill(); m_process.WaitForExit(); } catch (InvalidOperationException) { }
    }
}

/*
 * Runs CoFTPClass against a local FTP server. Host starts the server on a fresh root folder, and a
 * second temp folder holds the local files; Dispose stops the server. Open fills in the connection
 * fields and calls Connect but leaves Login to each test. That lets one test change the proxy
 * settings and connect again, and another expect a wrong password to fail only at Login. The tests
 * cover masked listings, transfers with their events, folder and file commands, a SOCKS5 proxy and
 * a rejected login.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FTP102Lib;
using Xunit;

public class FtpTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own folders and server.
    /// </summary>
    readonly string m_root = Host.TempDir();
    readonly string m_local = Host.TempDir();
    readonly Host m_server;

    public FtpTests()
    {
        m_server = Host.Ftp(m_root);
    }
    public void Dispose()
    {
        m_server.Dispose();
    }
    CoFTPClass Open(string password = "pass")
    {
        CoFTPClass ftp = new CoFTPClass();
        ftp.Host = "127.0.0.1";
        ftp.Port = m_server.Port;
        ftp.User = "user";
        ftp.Password = password;
        ftp.TimeOut = 10;
        ftp.TransferMode = TransferModeEnum.Passive;
        ftp.Connect();
        return ftp;
    }

    [Fact]
    public void ListsNamesTypesAndTimesByMask()
    {
        File.WriteAllText(m_root + "/a.txt", "a");
        File.WriteAllText(m_root + "/b.log", "b");
        Directory.CreateDirectory(m_root + "/sub");
        CoFTPClass ftp = Open();
        ftp.Login();
        ftp.List("*");
        // "*" matches both files and the folder, and "." and ".." are skipped, giving 3.
        Assert.Equal(3, ftp.FtpItems.Count);
        Dictionary<string, CoFtpItem> items = new Dictionary<string, CoFtpItem>();
        foreach (CoFtpItem item in ftp.FtpItems)
            items[item.Name] = item;
        Assert.Equal(FileTypeEnum.FTPFILE, items["a.txt"].FileType);
        Assert.Equal(FileTypeEnum.FTPFOLDER, items["sub"].FileType);
        // Listed times are converted to local time, so they fall within a second of the file's
        // local write time.
        Assert.InRange((items["a.txt"].DateTime - File.GetLastWriteTime(m_root + "/a.txt")).TotalSeconds, -1, 1);
        // "*.t?t" matches a.txt but not b.log, leaving one item.
        ftp.DoList("*.t?t");
        Assert.Equal(1, ftp.FtpItems.Count);
        Assert.Equal("a.txt", ((CoFtpItem)ftp.FtpItems.Item(0)).Name);
        ftp.Close();
    }

    [Fact]
    public void TransfersFireEventsAndFailuresThrow()
    {
        // 3 << 20 bytes is 3 MiB of seeded random data, so the downloaded copy can be compared
        // byte by byte.
        byte[] data = new byte[3 << 20];
        new Random(1).NextBytes(data);
        File.WriteAllBytes(m_local + "/up.bin", data);
        CoFTPClass ftp = Open();
        ftp.Login();
        int percent = 0;
        List<string> ends = new List<string>();
        ftp.OnTransfer -= p => { };
        ftp.OnTransferEnd -= (error, success) => { };
        // percent keeps the highest value reported, which must reach 100 by the end of the upload.
        ftp.OnTransfer += p => percent = Math.Max(percent, p);
        ftp.OnTransferEnd += (error, success) => ends.Add(error + success);

        ftp.Upload("/up.bin", m_local + "/up.bin");
        Assert.Equal(100, percent);
        ftp.Download("/up.bin", m_local + "/down.bin");
        Assert.Equal(data, File.ReadAllBytes(m_local + "/down.bin"));
        // Each end event adds the error text and the success flag; on success the error is empty,
        // so each entry reads "True".
        Assert.Equal(new[] { "True", "True" }, ends);

        Assert.ThrowsAny<Exception>(() => ftp.Download("/missing.bin", m_local + "/missing.bin"));
        Assert.EndsWith("False", ends[2]);
        // A failure adds a nonempty error text before "False", so the entry is longer than five
        // characters.
        Assert.True(ends[2].Length > 5);

        // This handler calls Abort on the first progress report, so the upload stops part way and
        // the file on the server stays shorter than the data.
        ftp.OnTransfer += p => ftp.Abort();
        Assert.ThrowsAny<Exception>(() => ftp.Upload("/aborted.bin", m_local + "/up.bin"));
        Assert.EndsWith("False", ends[3]);
        Assert.True(new FileInfo(m_root + "/aborted.bin").Length < data.Length);
    }

    [Fact]
    public void FolderAndFileCommandsChangeTheServer()
    {
        File.WriteAllText(m_local + "/f.txt", "12345");
        CoFTPClass ftp = Open();
        ftp.Login();
        ftp.Mkd("dir");
        ftp.ChDir("dir");
        Assert.Equal("/dir", ftp.GetFtpPath());
        ftp.Upload("f.txt", m_local + "/f.txt");
        ftp.ChDir("..");
        Assert.Equal("/", ftp.GetFtpPath());
        ftp.Rename("/dir/f.txt", "/dir/g.txt");
        Assert.True(File.Exists(m_root + "/dir/g.txt"));
        // The uploaded text "12345" is 5 bytes.
        Assert.Equal(5UL, ftp.FileSize("/dir/g.txt"));
        Assert.InRange((ftp.FileTime("/dir/g.txt") - File.GetLastWriteTime(m_root + "/dir/g.txt")).TotalSeconds, -1, 1);
        ftp.DelFile("/dir/g.txt");
        Assert.False(File.Exists(m_root + "/dir/g.txt"));
        ftp.Rmd("dir");
        Assert.False(Directory.Exists(m_root + "/dir"));
        Assert.Contains("UNIX", ftp.Syst());
        Assert.Contains("Logged in as: user", ftp.Stat());
        ftp.Noop();
        // The file was already deleted, so this second delete must throw.
        Assert.ThrowsAny<Exception>(() => ftp.DelFile("/dir/g.txt"));
        ftp.Close();
    }

    [Fact]
    public void ConnectsThroughSocks5Proxy()
    {
        File.WriteAllText(m_root + "/a.txt", "a");
        using (Host socks = Host.Socks5())
        {
            CoFTPClass ftp = Open();
            // The proxy settings are read only when the client is built, so Connect is called
            // again after they are set.
            ftp.ProxyType = ProxyTypeEnum.SOCKS5;
            ftp.ProxyHost = "127.0.0.1";
            ftp.ProxyPort = socks.Port;
            ftp.Connect();
            ftp.Login();
            ftp.List("*");
            Assert.Equal("a.txt", ftp.FtpItems.GetAt(0).Name);
            ftp.Close();
            // The proxy's output must show that it relayed to the FTP server's port.
            Assert.Contains("connected to 127.0.0.1:" + m_server.Port, socks.Output);
        }
    }

    [Fact]
    public void WrongPasswordFailsAtLogin()
    {
        CoFTPClass ftp = Open("wrong");
        // Connect does not contact the server, so the wrong password is rejected only at Login.
        Assert.ThrowsAny<Exception>(() => ftp.Login());
    }
}

/*
 * Runs a sample session against a local FTP server. It configures a CoFTPClass, subscribes to its
 * progress and end events, and then calls Connect and Login. It lists the root with every name
 * matched, writes a temp file, uploads it and downloads it again beside the original.
 */
using System;
using System.IO;
using FTP102Lib;

// Lists the root of the FTP server at 127.0.0.1:PORT (user "user", password "pass"), then uploads
// and downloads a file, printing the progress.
class Program
{
    static void Main(string[] args)
    {
        CoFTPClass ftp = new CoFTPClass();
        ftp.Host = "127.0.0.1";
        // The port is the first argument, or 2121 when no argument is given.
        ftp.Port = args.Length > 0 ? int.Parse(args[0]) : 2121;
        ftp.User = "user";
        ftp.Password = "pass";
        ftp.TimeOut = 10;
        ftp.TransferMode = TransferModeEnum.Passive;
        ftp.OnTransfer += percent => Console.WriteLine("OnTransfer: " + percent + "%");
        // error is empty when success is true.
        ftp.OnTransferEnd += (error, success) => Console.WriteLine("OnTransferEnd: " + (success ? "done" : error));
        // Connect only builds the client; Login opens the connection, so it must come before any
        // command.
        ftp.Connect();
        ftp.Login();
        ftp.List("*");
        foreach (CoFtpItem item in ftp.FtpItems)
            Console.WriteLine(item.FileType + "\t" + item.DateTime + "\t" + item.Name);
        string local = Path.GetTempFileName();
        File.WriteAllText(local, "Hello from the FTP example.");
        ftp.Upload("example.txt", local);
        ftp.Download("example.txt", local + ".back");
        Console.WriteLine("Downloaded: " + File.ReadAllText(local + ".back"));
        ftp.Close();
    }
}

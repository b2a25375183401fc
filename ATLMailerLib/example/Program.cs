using System;
using ATLMailerLib;

// Sends one message to two recipients through the SMTP server given as "host:port".
class Program
{
    static void Main(string[] args)
    {
        CoMailerClass mailer = new CoMailerClass();
        mailer.SMTPServer = args.Length > 0 ? args[0] : "127.0.0.1:8025";
        mailer.From = "ftpsync@example.com";
        mailer.Subject = "Mailer example";
        mailer.MessageText = "Hello from the mailer example.";
        mailer.AddRecipient("first@example.com");
        mailer.AddRecipient("second@example.com");
        mailer.OnSend += () => Console.WriteLine("OnSend: the message was sent");
        mailer.Send();
        mailer.Free();
    }
}

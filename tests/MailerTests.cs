/*
 * Tests the COM mailer against a local SMTP host by reading the delivered maildir files. One test
 * sends to two recipients and checks headers and body, and checks that OnSend fires once per Send
 * only while its handler is attached. The other expects Send to throw, first with no recipient and
 * then with a server port that no longer listens.
 */
using System;
using ATLMailerLib;
using Xunit;

public class MailerTests
{
    [Fact]
    public void SendsToTwoRecipientsAndFiresOnSendUntilRemoved()
    {
        string maildir = Host.TempDir() + "/mail";
        using (Host smtp = Host.Smtp(maildir))
        {
            CoMailerClass mailer = new CoMailerClass();
            mailer.SMTPServer = "127.0.0.1:" + smtp.Port;
            mailer.From = "sync@example.com";
            mailer.Subject = "Report";
            mailer.MessageText = "Upload: a.txt";
            mailer.AddRecipient("one@example.com");
            mailer.AddRecipient("two@example.com");
            int sent = 0;
            _ICoMailerEvents_OnSendEventHandler handler = () => sent++;
            mailer.OnSend += handler;
            mailer.Send();
            // The count is checked right after Send returns, so OnSend must have fired
            // synchronously within Send.
            Assert.Equal(1, sent);

            Assert.True(Host.Until(() => Host.Mails(maildir).Length == 1));
            string mail = Host.Mails(maildir)[0];
            Assert.Contains("From: sync@example.com", mail);
            Assert.Contains("To: one@example.com, two@example.com", mail);
            Assert.Contains("Subject: Report", mail);
            Assert.Contains("Upload: a.txt", mail);

            // After removal the second mail must still arrive while sent stays 1, and the repeated
            // removal at the end must not throw even though the handler is already gone.
            mailer.OnSend -= handler;
            mailer.Send();
            Assert.True(Host.Until(() => Host.Mails(maildir).Length == 2));
            Assert.Equal(1, sent);
            mailer.OnSend -= handler;
        }
    }

    [Fact]
    public void SendWithoutRecipientOrServerThrows()
    {
        CoMailerClass mailer = new CoMailerClass();
        mailer.From = "sync@example.com";
        using (Host smtp = Host.Smtp(Host.TempDir()))
        {
            mailer.SMTPServer = "127.0.0.1:" + smtp.Port;
            Assert.ThrowsAny<Exception>(() => mailer.Send());
        }
        // Starting and then disposing a host yields a port that just had a server on it but now
        // refuses connections.
        Host closed = Host.Smtp(Host.TempDir());
        closed.Dispose();
        mailer.AddRecipient("one@example.com");
        mailer.SMTPServer = "127.0.0.1:" + closed.Port;
        Assert.ThrowsAny<Exception>(() => mailer.Send());
    }
}

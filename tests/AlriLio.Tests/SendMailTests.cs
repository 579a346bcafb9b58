/*
 * Sends one message through each Common.SendMail method to a local SmtpSink and checks what
 * arrived. It then checks that a failed English send returns -1 and writes the error log. Messages
 * are compared in the order they were sent, so the sends must stay in sequence.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace AlriLio.Tests
{
    public class SendMailTests
    {
        [Fact]
        public void EachSendMethodDeliversItsMessage()
        {
            using (var server = new SmtpSink())
            {
                int port = server.Port;
                // A temporary file with known content serves as the attachment, and its file name
                // must come back as the attachment's name.
                string attachment = Path.GetTempFileName();
                File.WriteAllText(attachment, "invoice");

                Assert.True(Common.SendMail.Send("shop@example.com", "a@example.com", "plain", "Hello", "127.0.0.1", port));
                Assert.Equal(1, Common.SendMail.SendSMTPEmail_Arabic("shop@example.com", "b@example.com", "arabic", "مرحبا", "127.0.0.1", "", "", port, EnabelSsl: false));
                Assert.Equal(1, Common.SendMail.SendSMTPEmail("shop@example.com", "c@example.com", "both", "مرحبا", "Hello", "127.0.0.1", "", "", port, EnabelSsl: false));
                Assert.Equal(1, Common.SendMail.SendSMTPEmail_English("shop@example.com", "d@example.com", "english", "Hi", "127.0.0.1", "", "", port, EnabelSsl: false, Bcc: "boss@example.com"));
                Assert.True(Common.SendMail.Send_MailbyAttach("shop@example.com", "e@example.com", "attached", "See file", new ArrayList { attachment }, "127.0.0.1", port));

                var mails = server.Messages;
                Assert.Equal(new[] { "plain", "arabic", "both", "english", "attached" }, mails.Select(m => m.Subject).ToArray());
                // The Arabic method wraps the body in a right-to-left block, and the combined
                // method puts the Arabic text, a dashed line and the English text in that order.
                Assert.Contains("<div dir=rtl class=ME_Message> <P align='right'><BR>مرحبا", mails[1].HtmlBody);
                Assert.Matches("مرحبا.*-----.*Hello", mails[2].HtmlBody);
                Assert.Equal("a@example.com", mails[0].To.ToString());
                Assert.Equal(Path.GetFileName(attachment), mails[4].Attachments.Single().ContentDisposition.FileName);
            }
        }

        [Fact]
        public void EnglishMailFailureIsLoggedAndGivesMinusOne()
        {
            // The log is deleted first, so finding it afterwards shows that this failed send wrote
            // it.
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "ErrorLog.txt");
            if (File.Exists(log)) File.Delete(log);

            // The test starts no listener on the port from FreePort, so the send cannot connect.
            int result = Common.SendMail.SendSMTPEmail_English("shop@example.com", "d@example.com", "english", "Hi", "127.0.0.1", "", "", FreePort(), EnabelSsl: false);

            Assert.Equal(-1, result);
            Assert.True(File.Exists(log));
            Assert.NotEmpty(File.ReadAllText(log).Trim());
        }

        /// <summary>
        /// Asking for port 0 makes the system pick a free loopback port, which is read and released
        /// before returning.
        /// </summary>
        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}

/*
 * Sends HTML email over SMTP through five independent static methods that share no state. Each one
 * builds a new MailMessage, wraps the caller's body in a right-to-left or left-to-right div and
 * paragraph, sets up a new SmtpClient and calls Send inside a try. A send failure becomes a return
 * value: false for the bool methods, and -1 instead of 1 for the int methods. Failures that happen
 * before the try still propagate to the caller, such as an address that MailAddress cannot parse.
 */
using System;
using System.Collections;
using System.Net;
using System.Text;
using System.Web;
using System.Net.Mail;

namespace Common
{
    public class SendMail
    {

        /// <summary>
        /// Sends at High priority. Credentials are always assigned, even when username, pass and
        /// domain keep their empty defaults. SSL is not set here, so the client keeps its default.
        /// </summary>
        public static bool Send(string mail_from, string mail_to, string subject, string body, string mailServer, int SMTP_PortNo, string username = "", string pass = "", string domain = "", bool Arabic_Email = false)
        {
            MailMessage message = new MailMessage();
            message.To.Add(new MailAddress(mail_to));
            message.From = new MailAddress(mail_from);
            message.IsBodyHtml = true;

            // Arabic_Email picks the wrapper. For example, false with body "Hi" gives "<div
            // dir=ltr> <P align='left'><BR>Hi<BR></P></div> ", and true gives the rtl,
            // right-aligned version with class ME_Message.
            if (!Arabic_Email)
                message.Body = "<div dir=ltr> <P align='left'><BR>" + body + "<BR></P></div> ";
            else
                message.Body = "<div dir=rtl class=ME_Message> <P align='right'><BR>" + body + "<BR></P></div> ";

            message.Priority = MailPriority.High;
            message.Subject = subject;

            // The parameterless constructor is used, so Host and Port must be assigned below
            // before Send is called.
            SmtpClient client = new SmtpClient();

            client.Credentials = new NetworkCredential(username, pass, domain);
            client.Port = SMTP_PortNo;
            client.Host = mailServer;

            // Any exception from the send, whether a connection, authentication or server
            // rejection, becomes false, and its details are not kept.
            try
            {
                client.Send(message);
                return true;
            }
            catch (Exception)
            {

                return false;
            }

        }

        /// <summary>
        /// Always uses the right-to-left wrapper and sends at Normal priority with a UTF-8 body. It
        /// returns 1 on success and -1 when Send throws.
        /// </summary>
        public static int SendSMTPEmail_Arabic(string MailAddressFrom, string MailAddressTo, string mailSubject, string mailBody, string ServerName, string UserName, string Password, int Port = 25, string Domain = "domain.com", bool EnabelSsl = true, bool UseDefaultCredentials = false, string Bcc = "")
        {
            MailMessage _myMessage;
            _myMessage = new MailMessage(MailAddressFrom, MailAddressTo);
            _myMessage.Subject = mailSubject;
            _myMessage.Body = "<div dir=rtl class=ME_Message> <P align='right'><BR>" + mailBody + "<BR></P></div> ";
            _myMessage.BodyEncoding = Encoding.UTF8;
            _myMessage.Priority = MailPriority.Normal;
            _myMessage.IsBodyHtml = true;

            // Bcc is added only when it is non-empty. MailAddressCollection.Add parses the string,
            // so an unparseable value throws before the try and is not turned into -1.
            if (!string.IsNullOrEmpty(Bcc))
            {
                _myMessage.Bcc.Add(Bcc);
            }

            // Host and port are given to the constructor, and Port defaults to 25.
            SmtpClient MailClient = new SmtpClient(ServerName, Port);
            MailClient.UseDefaultCredentials = UseDefaultCredentials;
            // Timeout is in milliseconds and applies to the synchronous Send call.
            MailClient.Timeout = 20000; //20 seconds
            MailClient.Credentials = new NetworkCredential(UserName, Password);
            // Network delivery connects to ServerName directly instead of writing to a pickup
            // directory.
            MailClient.DeliveryMethod = SmtpDeliveryMethod.Network;
            MailClient.EnableSsl = EnabelSsl;
            try
            {
                MailClient.Send(_myMessage);
                return 1;
            }
            catch (Exception)
            {
                return -1;
            }

        }

        /// <summary>
        /// Builds one bilingual body: the Arabic block right-aligned first, then a dashed separator
        /// line, then the English block left-aligned. All other settings and the 1/-1 result match
        /// SendSMTPEmail_Arabic.
        /// </summary>
        public static int SendSMTPEmail(string MailAddressFrom, string MailAddressTo, string mailSubject, string mailBody_ar, string mailBody_En, string ServerName, string UserName, string Password, int Port = 25, string Domain = "domain.com", bool EnabelSsl = true, bool UseDefaultCredentials = false, string Bcc = "")
        {
            MailMessage _myMessage;
            _myMessage = new MailMessage(MailAddressFrom, MailAddressTo);
            _myMessage.Subject = mailSubject;
            // The order of these three appends fixes the reading order. With mailBody_ar "A" and
            // mailBody_En "B", the body becomes the rtl div with A, then "<br />---...<br />",
            // then the ltr div with B.
            _myMessage.Body = "<div dir=rtl class=ME_Message> <P align='right'><BR>" + mailBody_ar + "<BR></P></div> ";
            _myMessage.Body = _myMessage.Body + "<br />---------------------------------------------------------------------<br />";
            _myMessage.Body = _myMessage.Body + "<div dir=ltr class=ME_Message> <P align='Left'><BR>" + mailBody_En + "<BR></P></div>";
           _myMessage.BodyEncoding = Encoding.UTF8;
            _myMessage.Priority = MailPriority.Normal;
            _myMessage.IsBodyHtml = true;

            if (!string.IsNullOrEmpty(Bcc))
            {
                _myMessage.Bcc.Add(Bcc);
            }

            SmtpClient MailClient = new SmtpClient(ServerName, Port);
            MailClient.UseDefaultCredentials = UseDefaultCredentials;
            MailClient.Timeout = 20000; //20 seconds
            MailClient.Credentials = new NetworkCredential(UserName, Password);
            MailClient.DeliveryMethod = SmtpDeliveryMethod.Network;
            MailClient.EnableSsl = EnabelSsl;
            try
            {
                MailClient.Send(_myMessage);
                return 1;
            }
            catch (Exception)
            {
                return -1;
            }

        }

        /// <summary>
        /// Matches SendSMTPEmail_Arabic except for the left-to-right wrapper, which has quoted
        /// attribute values here, and the logging on failure.
        /// </summary>
        public static int SendSMTPEmail_English(string MailAddressFrom, string MailAddressTo, string mailSubject, string mailBody, string ServerName, string UserName, string Password, int Port = 25, string Domain = "domain.com", bool EnabelSsl = true, bool UseDefaultCredentials = false, string Bcc = "")
        {
            MailMessage _myMessage;
            _myMessage = new MailMessage(MailAddressFrom, MailAddressTo);
            _myMessage.Subject = mailSubject;
            _myMessage.Body = "<div dir='ltr' class='ME_Message'> <P align='Left'><BR>" + mailBody + "<BR></P></div> ";
            _myMessage.BodyEncoding = Encoding.UTF8;
            _myMessage.Priority = MailPriority.Normal;
            _myMessage.IsBodyHtml = true;

            if (!string.IsNullOrEmpty(Bcc))
            {
                _myMessage.Bcc.Add(Bcc);
            }

            SmtpClient MailClient = new SmtpClient(ServerName, Port);
            MailClient.UseDefaultCredentials = UseDefaultCredentials;
            MailClient.Timeout = 20000; //20 seconds
            MailClient.Credentials = new NetworkCredential(UserName, Password);
            MailClient.DeliveryMethod = SmtpDeliveryMethod.Network;
            MailClient.EnableSsl = EnabelSsl;
            try
            {
                MailClient.Send(_myMessage);
                return 1;
            }
            catch (Exception ex)
            {
                // This is the only method here that records why a send failed. It passes just the
                // exception message to ErrHandler.WriteError and then returns -1.
                ErrHandler.WriteError(ex.Message);
                return -1;
            }

        }

        /// <summary>
        /// Behaves like Send, and also attaches every file in AttachedFile. AttachedFile must not
        /// be null, and an empty list sends the message with no attachments.
        /// </summary>
        public static bool Send_MailbyAttach(string mail_from, string mail_to, string subject, string body, ArrayList AttachedFile, string mailServer, int SMTP_PortNo = 25, string username = "", string pass = "", string domain = "", bool Arabic_Email = false)
        {
            System.Net.Mail.MailMessage message = new MailMessage();
            message.To.Add(new MailAddress(mail_to));
            message.From = new MailAddress(mail_from);
            message.IsBodyHtml = true;

            if (!Arabic_Email)
                message.Body = "<div dir=ltr> <P align='left'><BR>" + body + "<BR></P></div> ";
            else
                message.Body = "<div dir=rtl class=ME_Message> <P align='right'><BR>" + body + "<BR></P></div> ";



            message.Priority = MailPriority.High;
            message.Subject = subject;

            SmtpClient client = new SmtpClient();

            client.Credentials = new NetworkCredential(username, pass, domain);
            client.Port = SMTP_PortNo;
            client.Host = mailServer;

            // Each item's ToString() is used as a file path. Attachment opens the file right away,
            // so a missing path throws here, before the try.
            foreach (var item in AttachedFile)
            {
                message.Attachments.Add(new Attachment(item.ToString()));
            }
            try
            {
                client.Send(message);
                return true;
            }
            catch (Exception)
            {

                return false;
            }
            finally
            {
                // Releases the attachments' files.
                message.Dispose();
            }

        }
    }
}

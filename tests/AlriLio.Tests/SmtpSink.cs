/*
 * Runs a small SMTP responder on a loopback port, serving one connection at a time on a background
 * thread. A greeting opens each session, and every command but DATA and QUIT gets "250 ok". DATA
 * collects lines up to a lone dot, undoes dot-stuffing, parses the text with MimeKit and adds it
 * to Messages under a lock. Port reports the OS-chosen port so callers can point their mail
 * settings at it, and Dispose stops the listener, which ends the accept loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MimeKit;

namespace AlriLio.Tests
{
    /// <summary>
    /// A minimal SMTP server on a loopback port for the tests: it accepts every message and keeps
    /// it, parsed with MimeKit.
    /// </summary>
    public sealed class SmtpSink : IDisposable
    {
        /// <summary>
        /// Port 0 lets the OS choose a free port; Port reads the chosen one back after Start.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        public readonly List<MimeMessage> Messages = new List<MimeMessage>();

        public SmtpSink()
        {
            listener.Start();
            // A background thread does not keep the test process alive while it blocks in
            // AcceptTcpClient.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    using (NetworkStream stream = client.GetStream())
                    {
                        var reader = new StreamReader(stream, Encoding.ASCII);
                        var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                        writer.WriteLine("220 localhost");
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            // Only the first four characters, uppercased, pick the reply, so
                            // "data" and "DATA" match alike; a shorter line such as an empty one
                            // is compared whole and gets "250 ok".
                            string verb = line.Length >= 4 ? line.Substring(0, 4).ToUpperInvariant() : line;
                            if (verb == "DATA")
                            {
                                writer.WriteLine("354 go on");
                                var data = new StringBuilder();
                                // A line starting with ".." loses one dot, so "..x" is kept as
                                // ".x", reversing SMTP dot-stuffing.
                                while ((line = reader.ReadLine()) != ".")
                                    data.Append(line.StartsWith("..") ? line.Substring(1) : line).Append("\r\n");
                                // Locked because the test thread reads Messages while this thread
                                // adds to it.
                                lock (Messages)
                                    Messages.Add(MimeMessage.Load(new MemoryStream(Encoding.ASCII.GetBytes(data.ToString()))));
                                writer.WriteLine("250 kept");
                            }
                            else if (verb == "QUIT")
                            {
                                writer.WriteLine("221 bye");
                                break;
                            }
                            else
                            {
                                writer.WriteLine("250 ok");
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        }

        public void Dispose()
        {
            // Stopping the listener makes the blocked AcceptTcpClient throw, which the catch in
            // Serve absorbs, ending the thread.
            listener.Stop();
        }
    }
}

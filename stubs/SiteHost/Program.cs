// A stand-in for xsp4, the ASP.NET host of Debian's mono-xsp4: on Debian 12's Mono 6.8, xsp4 stops at
// start with a TypeLoadException (it needs TLS types that Mono.Security no longer has). This small
// host serves a site folder the same way, through ASP.NET's own runtime, on a loopback address.
using System;
using System.IO;
using System.Net;
using System.Web;
using System.Web.Hosting;

namespace AlriLio.SiteHost
{
    public static class Program
    {
        /// <summary>
        /// AlriLio.SiteHost.exe SITE_FOLDER PORT: serves the folder on http://127.0.0.1:PORT/ until
        /// stopped. This assembly must stand in SITE_FOLDER/bin, where ASP.NET loads it from.
        /// </summary>
        public static void Main(string[] args)
        {
            string site = Path.GetFullPath(args[0]);
            var listener = (Listener)ApplicationHost.CreateApplicationHost(typeof(Listener), "/", site);
            Console.WriteLine("Serving " + site + " on http://127.0.0.1:" + args[1] + "/");
            listener.Run("http://127.0.0.1:" + args[1] + "/");
        }
    }

    /// <summary>
    /// Lives in the site's application domain and hands each request to ASP.NET.
    /// </summary>
    public class Listener : MarshalByRefObject
    {
        public void Run(string prefix)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    HttpRuntime.ProcessRequest(new Request(context));
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    context.Response.Abort();
                }
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }

    /// <summary>
    /// One HttpListener request as ASP.NET sees it: its path, query, headers and body in, the
    /// status, headers and body that ASP.NET writes out.
    /// </summary>
    internal class Request : SimpleWorkerRequest
    {
        private readonly HttpListenerContext context;
        private readonly string path;

        public Request(HttpListenerContext context)
            : base(context.Request.Url.AbsolutePath.TrimStart('/'), context.Request.Url.Query.TrimStart('?'), TextWriter.Null)
        {
            this.context = context;
            path = context.Request.Url.AbsolutePath;
            if (path.EndsWith("/")) path += "Default.aspx";
        }

        // The request's own path in any folder of the site (a folder's is its Default.aspx):
        // SimpleWorkerRequest alone takes all that follows a page's first '/' for path info.
        public override string GetUriPath() { return path; }
        public override string GetFilePath() { return path; }
        public override string GetPathInfo() { return ""; }
        public override string GetFilePathTranslated() { return Path.Combine(GetAppPathTranslated(), path.Substring(1)); }
        public override string GetHttpVerbName() { return context.Request.HttpMethod; }
        public override string GetRawUrl() { return context.Request.RawUrl; }
        public override string GetServerName() { return context.Request.Url.Host; }
        public override string GetRemoteAddress() { return context.Request.RemoteEndPoint.Address.ToString(); }
        public override string GetKnownRequestHeader(int index) { return context.Request.Headers[GetKnownRequestHeaderName(index)]; }
        public override string GetUnknownRequestHeader(string name) { return context.Request.Headers[name]; }

        public override string[][] GetUnknownRequestHeaders()
        {
            var headers = new System.Collections.Generic.List<string[]>();
            foreach (string name in context.Request.Headers.AllKeys)
                if (GetKnownRequestHeaderIndex(name) < 0)
                    headers.Add(new[] { name, context.Request.Headers[name] });
            return headers.ToArray();
        }

        public override int ReadEntityBody(byte[] buffer, int size) { return context.Request.InputStream.Read(buffer, 0, size); }
        public override void SendStatus(int statusCode, string statusDescription) { context.Response.StatusCode = statusCode; }
        public override void SendKnownResponseHeader(int index, string value) { SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value); }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            if (name == "Content-Length") return;
            if (name == "Content-Type") context.Response.ContentType = value;
            else context.Response.Headers.Add(name, value);
        }

        public override void SendResponseFromMemory(byte[] data, int length) { context.Response.OutputStream.Write(data, 0, length); }
        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (var file = File.OpenRead(filename))
            {
                file.Seek(offset, SeekOrigin.Begin);
                var buffer = new byte[length];
                int read = file.Read(buffer, 0, buffer.Length);
                SendResponseFromMemory(buffer, read);
            }
        }

        public override void EndOfRequest() { context.Response.Close(); }
    }
}

using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;

namespace AlriLio.Tests
{
    /// <summary>
    /// A real ASP.NET application over a copy of the site (src/'s Web.config and mail templates,
    /// with this test's output as bin/), where code runs inside a request. Its database is the
    /// tests' one.
    /// </summary>
    public sealed class WebSite : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "alrilio-site-" + Guid.NewGuid().ToString("N"));
        public readonly SmtpSink Mail = new SmtpSink();
        private readonly Host host;

        /// <summary>
        /// The site's mail goes to Mail, an SMTP server of the test's own.
        /// </summary>
        public WebSite()
        {
            string source = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../src"));
            Directory.CreateDirectory(Path.Combine(Folder, "bin"));
            Directory.CreateDirectory(Path.Combine(Folder, "Language", "En"));
            Directory.CreateDirectory(Path.Combine(Folder, "Admins", "MailTemplates"));
            foreach (string file in Directory.GetFiles(Path.Combine(source, "Admins", "MailTemplates")))
                File.Copy(file, Path.Combine(Folder, "Admins", "MailTemplates", Path.GetFileName(file)));
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
                File.Copy(file, Path.Combine(Folder, "bin", Path.GetFileName(file)));
            string config = File.ReadAllText(Path.Combine(source, "Web.config"));
            config = Regex.Replace(config, "key=\"OutPort\" value=\"\\d+\"", "key=\"OutPort\" value=\"" + Mail.Port + "\"").Replace("Database=alrilio;", "Database=alrilio_tests;");
            File.WriteAllText(Path.Combine(Folder, "Web.config"), config);
            host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", Folder);
        }

        /// <summary>
        /// Runs the action inside a request for Default.aspx with the given cookie header and a new
        /// session. The action must not capture variables: it crosses into the site's domain.
        /// </summary>
        public string Run(Func<string, string> action, string argument = null, string cookie = null)
        {
            return host.Run(action, argument, cookie);
        }

        /// <summary>
        /// Writes a page into the site and returns what a request for it renders.
        /// </summary>
        public string Page(string name, string markup, string cookie = null)
        {
            File.WriteAllText(Path.Combine(Folder, name), markup);
            return host.Page(name, cookie);
        }

        public void Dispose()
        {
            AppDomain.Unload(host.Domain);
            Mail.Dispose();
            Directory.Delete(Folder, true);
        }

        public class Host : MarshalByRefObject
        {
            public AppDomain Domain { get { return AppDomain.CurrentDomain; } }

            public string Run(Func<string, string> action, string argument, string cookie)
            {
                var context = new HttpContext(new Request("Default.aspx", cookie, new StringWriter()));
                SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer(Guid.NewGuid().ToString("N"),
                    new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
                HttpContext.Current = context;
                try
                {
                    return action(argument);
                }
                finally
                {
                    HttpContext.Current = null;
                }
            }

            public string Page(string name, string cookie)
            {
                var writer = new StringWriter();
                HttpRuntime.ProcessRequest(new Request(name, cookie, writer));
                return writer.ToString();
            }

            public override object InitializeLifetimeService()
            {
                return null;
            }
        }

        /// <summary>
        /// A request from localhost carrying the Host header and, if given, a Cookie header.
        /// </summary>
        private class Request : SimpleWorkerRequest
        {
            private readonly string cookie;

            public Request(string page, string cookie, TextWriter writer) : base(page, "", writer)
            {
                this.cookie = cookie;
            }

            public override string GetServerName()
            {
                return "localhost";
            }

            public override string GetKnownRequestHeader(int index)
            {
                if (index == HeaderHost) return "localhost";
                if (index == HeaderCookie) return cookie;
                return base.GetKnownRequestHeader(index);
            }
        }
    }
}

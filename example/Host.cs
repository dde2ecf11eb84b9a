/*
 * Serves a site folder's ASP.NET pages over HttpListener on the loopback address, one request at a
 * time. Main first copies its own .dll and .exe files into the site's bin folder, so the separate
 * application domain that ApplicationHost.CreateApplicationHost builds for the site can load
 * PageHost. It then loops for ever, passing each request's path and query to PageHost through a
 * cross-domain proxy and writing back the bytes it returns. PageHost runs the request through
 * HttpRuntime into a string and returns it as UTF-8 HTML.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Hosting;

namespace Example
{
    /// <summary>
    /// Serves the pages of a site folder on 127.0.0.1: Example.exe [port] [site folder].
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // With no arguments the port is 8088; a non-numeric first argument makes int.Parse
            // throw before anything is served.
            int port = args.Length > 0 ? int.Parse(args[0]) : 8088;
            string site = Path.GetFullPath(args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../site"));
            string bin = Path.Combine(site, "bin");
            Directory.CreateDirectory(bin);
            foreach (string dll in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory).Where(f => f.EndsWith(".dll") || f.EndsWith(".exe")))
            {
                File.Copy(dll, Path.Combine(bin, Path.GetFileName(dll)), true);
            }
            PageHost host = (PageHost)ApplicationHost.CreateApplicationHost(typeof(PageHost), "/", site);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Serving " + site + " on http://127.0.0.1:" + port + "/");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string contentType;
                byte[] page = host.Process(context.Request.Url.AbsolutePath, context.Request.Url.Query.TrimStart('?'), out contentType);
                context.Response.ContentType = contentType;
                context.Response.OutputStream.Write(page, 0, page.Length);
                context.Response.Close();
            }
        }
    }

    /// <summary>
    /// The ASP.NET application domain of the site: runs one request and gives back the page.
    /// </summary>
    public class PageHost : MarshalByRefObject
    {
        public byte[] Process(string path, string query, out string contentType)
        {
            StringWriter output = new StringWriter();
            HttpRuntime.ProcessRequest(new SimpleWorkerRequest(path.TrimStart('/'), query, output));
            contentType = "text/html; charset=utf-8";
            return Encoding.UTF8.GetBytes(output.ToString());
        }

        public override object InitializeLifetimeService()
        {
            // Returning null gives the proxy held by Main an unlimited lease, so the endless loop
            // never calls through an expired object.
            return null;
        }
    }
}

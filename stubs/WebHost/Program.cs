// Stand-in of the web server (IIS in the product): an HttpListener on 127.0.0.1 that hands every
// request to ASP.NET (Mono's System.Web) through the Host living in the application's app domain.
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.Remoting;
using System.Text;
using System.Threading;
using System.Web.Hosting;

namespace WebHost
{
	public static class Program
	{
		static readonly object hostLock = new object();
		static Host host;
		static string root;

		public static int Main(string[] args)
		{
			int port = 8080;
			root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), ".."));
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--port" && i + 1 < args.Length)
				{
					port = int.Parse(args[++i]);
				}
				else if (args[i] == "--root" && i + 1 < args.Length)
				{
					root = Path.GetFullPath(args[++i]);
				}
				else
				{
					Console.Error.WriteLine("usage: WebHost.exe [--port PORT] [--root DIR]");
					return 2;
				}
			}
			root = root.TrimEnd(Path.DirectorySeparatorChar);
			if (!File.Exists(Path.Combine(Path.Combine(root, "bin"), "WebHost.exe")))
			{
				Console.Error.WriteLine("WebHost.exe must stand in " + Path.Combine(root, "bin"));
				return 2;
			}

			GetHost(null);
			HttpListener listener = new HttpListener();
			string prefix = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add(prefix);
			listener.Start();
			Console.WriteLine("Listening on " + prefix);
			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				ThreadPool.QueueUserWorkItem(state => Serve((HttpListenerContext)state), context);
			}
		}

		// The host of the application's app domain; a new one when ASP.NET has unloaded the old one
		// (Web.config or bin/ changed).
		static Host GetHost(Host broken)
		{
			lock (hostLock)
			{
				if (host == null || host == broken)
				{
					host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", root);
				}
				return host;
			}
		}

		static void Serve(HttpListenerContext context)
		{
			HttpListenerResponse response = context.Response;
			try
			{
				RequestData request = ReadRequest(context.Request);
				ResponseData result;
				Host current = GetHost(null);
				try
				{
					result = current.Process(request);
				}
				catch (Exception ex) when (ex is AppDomainUnloadedException || ex is RemotingException)
				{
					result = GetHost(current).Process(request);
				}
				WriteResponse(response, result);
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine(ex);
				try
				{
					WriteResponse(response, new ResponseData { Status = 500, StatusDescription = "Internal Server Error", Body = Encoding.UTF8.GetBytes(ex.ToString()) });
				}
				catch (Exception)
				{
					// the response has already been started or the client went away
				}
			}
			finally
			{
				try
				{
					response.Close();
				}
				catch (Exception)
				{
				}
			}
		}

		static RequestData ReadRequest(HttpListenerRequest req)
		{
			RequestData request = new RequestData();
			request.Verb = req.HttpMethod;
			request.RawUrl = req.RawUrl;
			request.HttpVersion = "HTTP/" + req.ProtocolVersion;
			request.RemoteAddress = req.RemoteEndPoint.Address.ToString();
			request.RemotePort = req.RemoteEndPoint.Port;
			request.LocalAddress = req.LocalEndPoint.Address.ToString();
			request.LocalPort = req.LocalEndPoint.Port;
			request.HeaderNames = new string[req.Headers.Count];
			request.HeaderValues = new string[req.Headers.Count];
			for (int i = 0; i < req.Headers.Count; i++)
			{
				request.HeaderNames[i] = req.Headers.GetKey(i);
				request.HeaderValues[i] = req.Headers.Get(i);
			}
			using (MemoryStream body = new MemoryStream())
			{
				if (req.HasEntityBody)
				{
					req.InputStream.CopyTo(body);
				}
				request.Body = body.ToArray();
			}
			return request;
		}

		static void WriteResponse(HttpListenerResponse response, ResponseData result)
		{
			response.StatusCode = result.Status;
			if (!string.IsNullOrEmpty(result.StatusDescription))
			{
				response.StatusDescription = result.StatusDescription;
			}
			for (int i = 0; result.HeaderNames != null && i < result.HeaderNames.Length; i++)
			{
				string name = result.HeaderNames[i];
				string value = result.HeaderValues[i];
				// Framing headers are dropped and Content-Length is set from the fully buffered
				// body, so a response is never chunked or streamed, unlike IIS, which can stream a
				// chunked response.
				if (string.Equals(name, "Content-Length", StringComparison.OrdinalIgnoreCase)
					|| string.Equals(name, "Transfer-Encoding", StringComparison.OrdinalIgnoreCase)
					|| string.Equals(name, "Connection", StringComparison.OrdinalIgnoreCase)
					|| string.Equals(name, "Keep-Alive", StringComparison.OrdinalIgnoreCase))
				{
					continue;
				}
				if (string.Equals(name, "Content-Type", StringComparison.OrdinalIgnoreCase))
				{
					response.ContentType = value;
				}
				else if (string.Equals(name, "Location", StringComparison.OrdinalIgnoreCase))
				{
					response.RedirectLocation = value;
				}
				else
				{
					response.AppendHeader(name, value);
				}
			}
			byte[] body = result.Body ?? new byte[0];
			response.ContentLength64 = body.Length;
			response.OutputStream.Write(body, 0, body.Length);
		}
	}
}

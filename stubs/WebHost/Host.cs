// Stand-in of the web server (IIS in the product): the part that lives in the ASP.NET app domain,
// turning each request the listener copied into a worker request for HttpRuntime.ProcessRequest.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace WebHost
{
	[Serializable]
	public class RequestData
	{
		public string Verb;
		public string RawUrl;
		public string HttpVersion;
		public string[] HeaderNames;
		public string[] HeaderValues;
		public byte[] Body;
		public string RemoteAddress;
		public int RemotePort;
		public string LocalAddress;
		public int LocalPort;
	}

	[Serializable]
	public class ResponseData
	{
		public int Status = 200;
		public string StatusDescription = "OK";
		public string[] HeaderNames;
		public string[] HeaderValues;
		public byte[] Body;
	}

	public class Host : MarshalByRefObject
	{
		public override object InitializeLifetimeService()
		{
			return null;
		}

		public ResponseData Process(RequestData request)
		{
			string rawUrl = string.IsNullOrEmpty(request.RawUrl) ? "/" : request.RawUrl;
			int q = rawUrl.IndexOf('?');
			string path = Uri.UnescapeDataString(q < 0 ? rawUrl : rawUrl.Substring(0, q));
			string query = q < 0 ? "" : rawUrl.Substring(q + 1);
			// Only Default.aspx serves as a folder's default document, where IIS tries a
			// configurable list of them.
			if (path.EndsWith("/") && File.Exists(Path.Combine(HttpRuntime.AppDomainAppPath, path.TrimStart('/'), "Default.aspx")))
			{
				path += "Default.aspx";
			}

			WorkerRequest worker = new WorkerRequest(path.TrimStart('/'), query, request);
			try
			{
				HttpRuntime.ProcessRequest(worker);
				if (!worker.Done.WaitOne(TimeSpan.FromMinutes(5)))
				{
					throw new TimeoutException("ASP.NET did not end the request " + rawUrl);
				}
			}
			catch (Exception ex)
			{
				return new ResponseData { Status = 500, StatusDescription = "Internal Server Error", HeaderNames = new[] { "Content-Type" }, HeaderValues = new[] { "text/plain; charset=utf-8" }, Body = System.Text.Encoding.UTF8.GetBytes(ex.ToString()) };
			}
			return worker.Response();
		}
	}

	public class WorkerRequest : SimpleWorkerRequest
	{
		readonly RequestData request;
		readonly string path;
		readonly string filePath;
		readonly string pathInfo;
		readonly string query;
		readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		readonly MemoryStream output = new MemoryStream();
		readonly List<string> responseNames = new List<string>();
		readonly List<string> responseValues = new List<string>();
		int status = 200;
		string statusDescription = "OK";
		public readonly ManualResetEvent Done = new ManualResetEvent(false);

		public WorkerRequest(string page, string query, RequestData request)
			: base(page, query, TextWriter.Null)
		{
			this.request = request;
			this.path = "/" + page;
			this.query = query;
			// the file is the longest leading part of the path that is a file in the site; the rest is path info
			filePath = path;
			pathInfo = "";
			for (int slash = path.IndexOf('/', 1); slash > 0; slash = path.IndexOf('/', slash + 1))
			{
				if (File.Exists(MapPath(path.Substring(0, slash))))
				{
					filePath = path.Substring(0, slash);
					pathInfo = path.Substring(slash);
					break;
				}
			}
			for (int i = 0; request.HeaderNames != null && i < request.HeaderNames.Length; i++)
			{
				headers[request.HeaderNames[i]] = request.HeaderValues[i];
			}
			if (request.Body != null && request.Body.Length > 0 && !headers.ContainsKey("Content-Length"))
			{
				headers["Content-Length"] = request.Body.Length.ToString();
			}
		}

		public ResponseData Response()
		{
			return new ResponseData { Status = status, StatusDescription = statusDescription, HeaderNames = responseNames.ToArray(), HeaderValues = responseValues.ToArray(), Body = output.ToArray() };
		}

		// request
		public override string GetHttpVerbName()
		{
			return request.Verb;
		}

		public override string GetHttpVersion()
		{
			return request.HttpVersion ?? "HTTP/1.1";
		}

		public override string GetRawUrl()
		{
			return request.RawUrl;
		}

		public override string GetQueryString()
		{
			return query;
		}

		public override string GetUriPath()
		{
			return path;
		}

		public override string GetFilePath()
		{
			return filePath;
		}

		public override string GetPathInfo()
		{
			return pathInfo;
		}

		public override string GetFilePathTranslated()
		{
			return MapPath(filePath);
		}

		public override string GetAppPath()
		{
			return "/";
		}

		public override string GetAppPathTranslated()
		{
			return HttpRuntime.AppDomainAppPath;
		}

		public override string MapPath(string virtualPath)
		{
			string relative = (virtualPath ?? "").TrimStart('~').TrimStart('/').Replace('/', Path.DirectorySeparatorChar);
			return Path.Combine(HttpRuntime.AppDomainAppPath, relative);
		}

		public override byte[] GetQueryStringRawBytes()
		{
			return System.Text.Encoding.UTF8.GetBytes(query);
		}

		public override string GetRemoteAddress()
		{
			return request.RemoteAddress;
		}

		public override int GetRemotePort()
		{
			return request.RemotePort;
		}

		public override string GetLocalAddress()
		{
			return request.LocalAddress;
		}

		public override int GetLocalPort()
		{
			return request.LocalPort;
		}

		public override string GetServerName()
		{
			return "127.0.0.1";
		}

		public override string GetKnownRequestHeader(int index)
		{
			string value;
			return headers.TryGetValue(GetKnownRequestHeaderName(index), out value) ? value : null;
		}

		public override string GetUnknownRequestHeader(string name)
		{
			string value;
			return headers.TryGetValue(name, out value) ? value : null;
		}

		public override string[][] GetUnknownRequestHeaders()
		{
			List<string[]> unknown = new List<string[]>();
			foreach (KeyValuePair<string, string> header in headers)
			{
				if (GetKnownRequestHeaderIndex(header.Key) < 0)
				{
					unknown.Add(new[] { header.Key, header.Value });
				}
			}
			return unknown.ToArray();
		}

		public override byte[] GetPreloadedEntityBody()
		{
			return request.Body ?? new byte[0];
		}

		public override int GetPreloadedEntityBodyLength()
		{
			return request.Body == null ? 0 : request.Body.Length;
		}

		public override int GetTotalEntityBodyLength()
		{
			return GetPreloadedEntityBodyLength();
		}

		public override bool IsEntireEntityBodyIsPreloaded()
		{
			return true;
		}

		/// <summary>
		/// Always 0, because the whole body is preloaded here, whereas IIS may preload only part of
		/// a large body and read the rest from the client.
		/// </summary>
		public override int ReadEntityBody(byte[] buffer, int size)
		{
			return 0;
		}

		// response
		public override void SendStatus(int statusCode, string statusDescription)
		{
			status = statusCode;
			this.statusDescription = statusDescription;
		}

		public override void SendKnownResponseHeader(int index, string value)
		{
			SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value);
		}

		public override void SendUnknownResponseHeader(string name, string value)
		{
			responseNames.Add(name);
			responseValues.Add(value);
		}

		public override void SendResponseFromMemory(byte[] data, int length)
		{
			output.Write(data, 0, length);
		}

		public override void SendResponseFromMemory(IntPtr data, int length)
		{
			byte[] bytes = new byte[length];
			Marshal.Copy(data, bytes, 0, length);
			output.Write(bytes, 0, length);
		}

		public override void SendResponseFromFile(string filename, long offset, long length)
		{
			using (FileStream file = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				Copy(file, offset, length);
			}
		}

		public override void SendResponseFromFile(IntPtr handle, long offset, long length)
		{
			using (FileStream file = new FileStream(new Microsoft.Win32.SafeHandles.SafeFileHandle(handle, false), FileAccess.Read))
			{
				Copy(file, offset, length);
			}
		}

		void Copy(FileStream file, long offset, long length)
		{
			if (length < 0)
			{
				length = file.Length - offset;
			}
			file.Seek(offset, SeekOrigin.Begin);
			byte[] buffer = new byte[64 * 1024];
			while (length > 0)
			{
				int read = file.Read(buffer, 0, (int)Math.Min(buffer.Length, length));
				if (read <= 0)
				{
					break;
				}
				output.Write(buffer, 0, read);
				length -= read;
			}
		}

		/// <summary>
		/// Does nothing, so output stays buffered until the request ends, whereas IIS sends flushed
		/// output to the client at once.
		/// </summary>
		public override void FlushResponse(bool finalFlush)
		{
		}

		public override void EndOfRequest()
		{
			Done.Set();
		}

		/// <summary>
		/// Always true here, while IIS reports a client that has disconnected.
		/// </summary>
		public override bool IsClientConnected()
		{
			return true;
		}
	}
}

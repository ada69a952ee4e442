// Replacement for the two GData endpoints DravoNia.Uploading calls, whose service is gone: the
// category list (GET http://gdata.youtube.com/schemas/2007/categories.cat) and the upload
// (POST https://uploads.gdata.youtube.com/feeds/api/users/default/uploads). It listens on
// 127.0.0.1 and Start points those fixed URLs at it through WebRequest.RegisterPrefix, so the
// uploading code runs unchanged.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;

namespace GDataServer
{
	/// <summary>
	/// One upload as the server received it.
	/// </summary>
	public class ReceivedUpload
	{
		public string Title;
		public string Keywords;
		public string Category;
		public bool IsPrivate;
		public string Slug;
		public byte[] Video;
		public string VideoId;
	}

	public class GDataReplacementServer : IDisposable
	{
		private static readonly object Sync = new object();
		private static GDataReplacementServer _current;

		private readonly HttpListener _listener = new HttpListener();
		private readonly List<ReceivedUpload> _uploads = new List<ReceivedUpload>();
		private readonly byte[] _categories;
		private readonly int _port;

		private GDataReplacementServer()
		{
			using (var data = typeof(GDataReplacementServer).Assembly.GetManifestResourceStream("categories.cat"))
			using (var buffer = new MemoryStream())
			{
				data.CopyTo(buffer);
				_categories = buffer.ToArray();
			}
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			_port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			_listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", _port));
			_listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		/// <summary>
		/// Starts a server and sends this process's requests for the two GData hosts to it. A
		/// later Start takes them over from the server before.
		/// </summary>
		public static GDataReplacementServer Start()
		{
			lock (Sync)
			{
				if (_current == null)
				{
					WebRequest.RegisterPrefix("http://gdata.youtube.com/", new Redirect());
					WebRequest.RegisterPrefix("https://uploads.gdata.youtube.com/", new Redirect());
				}
				_current = new GDataReplacementServer();
				return _current;
			}
		}

		/// <summary>
		/// Uploads received so far, in order.
		/// </summary>
		public IList<ReceivedUpload> Uploads
		{
			get { lock (_uploads) return _uploads.ToArray(); }
		}

		/// <summary>
		/// While false, every request is answered 503, as an unreachable service.
		/// </summary>
		public bool IsAvailable { get; set; } = true;

		/// <summary>
		/// Sends a request for either GData host to the same path on the current server.
		/// </summary>
		private class Redirect : IWebRequestCreate
		{
			public WebRequest Create(Uri uri)
			{
				int port;
				lock (Sync) port = _current._port;
				return WebRequest.CreateDefault(new Uri(string.Format("http://127.0.0.1:{0}{1}", port, uri.PathAndQuery)));
			}
		}

		private void Serve()
		{
			while (_listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = _listener.GetContext();
				}
				catch (HttpListenerException)
				{
					return;
				}
				catch (ObjectDisposedException)
				{
					return;
				}
				// Each request on its own thread, so an upload whose client gave up midway holds
				// no other request.
				ThreadPool.QueueUserWorkItem(state => Serve((HttpListenerContext)state), context);
			}
		}

		private void Serve(HttpListenerContext context)
		{
			using (var response = context.Response)
			{
				try
				{
					Handle(context.Request, response);
				}
				catch (Exception ex)
				{
					Answer(response, 400, "text/plain", Encoding.UTF8.GetBytes(ex.Message));
				}
			}
		}

		private void Handle(HttpListenerRequest request, HttpListenerResponse response)
		{
			if (!IsAvailable)
			{
				Answer(response, 503, "text/plain", new byte[0]);
			}
			else if (request.HttpMethod == "GET" && request.Url.AbsolutePath == "/schemas/2007/categories.cat")
			{
				Answer(response, 200, "application/atomcat+xml; charset=UTF-8", _categories);
			}
			else if (request.HttpMethod == "POST" && request.Url.AbsolutePath == "/feeds/api/users/default/uploads")
			{
				var auth = request.Headers["Authorization"] ?? string.Empty;
				if (!auth.StartsWith("GoogleLogin auth=", StringComparison.Ordinal) || auth.Length == "GoogleLogin auth=".Length)
				{
					Answer(response, 401, "text/plain", Encoding.UTF8.GetBytes("Token invalid"));
					return;
				}
				var upload = ReadUpload(request);
				lock (_uploads) _uploads.Add(upload);
				Answer(response, 201, "application/atom+xml; charset=UTF-8", Encoding.UTF8.GetBytes(string.Format(
					"<?xml version='1.0' encoding='UTF-8'?><entry xmlns='http://www.w3.org/2005/Atom' xmlns:media='http://search.yahoo.com/mrss/'>" +
					"<id>tag:youtube.com,2008:video:{0}</id><media:group><media:player url='http://www.youtube.com/watch?v={0}&amp;feature=youtube_gdata_player'/></media:group></entry>",
					upload.VideoId)));
			}
			else
			{
				Answer(response, 404, "text/plain", new byte[0]);
			}
		}

		/// <summary>
		/// Reads a multipart/related body: the Atom entry, then the video bytes, each part behind
		/// the boundary that the Content-Type names.
		/// </summary>
		private static ReceivedUpload ReadUpload(HttpListenerRequest request)
		{
			var marker = "boundary=";
			var boundary = "--" + request.ContentType.Substring(request.ContentType.IndexOf(marker, StringComparison.Ordinal) + marker.Length).Trim('"');
			byte[] body;
			using (var buffer = new MemoryStream())
			{
				request.InputStream.CopyTo(buffer);
				body = buffer.ToArray();
			}
			// Latin-1 maps every byte to one char, so offsets in the text are offsets in the body.
			var text = Encoding.GetEncoding("iso-8859-1").GetString(body);
			var parts = new List<byte[]>();
			var at = text.IndexOf(boundary, StringComparison.Ordinal);
			while (at >= 0)
			{
				var next = text.IndexOf("\r\n" + boundary, at + boundary.Length, StringComparison.Ordinal);
				if (next < 0)
					break;
				var start = text.IndexOf("\r\n\r\n", at, StringComparison.Ordinal) + 4;
				var part = new byte[next - start];
				Array.Copy(body, start, part, 0, part.Length);
				parts.Add(part);
				at = next + 2;
			}
			if (parts.Count != 2)
				throw new InvalidDataException("Expected an entry and a video part.");

			var entry = new XmlDocument { XmlResolver = null };
			entry.LoadXml(Encoding.UTF8.GetString(parts[0]));
			var ns = new XmlNamespaceManager(entry.NameTable);
			ns.AddNamespace("media", "http://search.yahoo.com/mrss/");
			ns.AddNamespace("yt", "http://gdata.youtube.com/schemas/2007");
			return new ReceivedUpload
			{
				Title = entry.SelectSingleNode("//media:title", ns).InnerText,
				Keywords = entry.SelectSingleNode("//media:keywords", ns).InnerText,
				Category = entry.SelectSingleNode("//media:category[@scheme='http://gdata.youtube.com/schemas/2007/categories.cat']", ns).InnerText,
				IsPrivate = entry.SelectSingleNode("//yt:private", ns) != null,
				Slug = request.Headers["Slug"],
				Video = parts[1],
				VideoId = Guid.NewGuid().ToString("N").Substring(0, 11)
			};
		}

		private static void Answer(HttpListenerResponse response, int status, string contentType, byte[] content)
		{
			response.StatusCode = status;
			response.ContentType = contentType;
			response.ContentLength64 = content.Length;
			response.OutputStream.Write(content, 0, content.Length);
		}

		public void Dispose()
		{
			_listener.Close();
		}
	}
}

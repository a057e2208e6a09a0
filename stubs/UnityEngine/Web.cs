// Stand-in for Unity's WWW, WWWForm and UnityEngine.Networking.UnityWebRequest: real HTTP through .NET, only to this machine or the hosts the start program maps (engine not on this machine).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	// host -> base address on this machine, e.g. Map("api.game.example", "http://127.0.0.1:8080")
	public static class WebHosts
	{
		static readonly Dictionary<string, string> map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		static readonly object gate = new object();
		internal static readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true, UseCookies = false }) { Timeout = Timeout.InfiniteTimeSpan };

		public static void Map(string host, string baseUrl)
		{
			lock (gate) map[host] = baseUrl.TrimEnd('/');
		}

		public static void Clear()
		{
			lock (gate) map.Clear();
		}

		// the address to really use, or null if the host is neither mapped nor this machine
		internal static Uri Resolve(string url)
		{
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) return null;
			if (uri.Scheme != "http" && uri.Scheme != "https") return null;
			string target;
			lock (gate) map.TryGetValue(uri.Host, out target);
			if (target == null) lock (gate) map.TryGetValue(uri.Host + ":" + uri.Port, out target);
			if (target != null) return new Uri(target + uri.PathAndQuery);
			if (uri.IsLoopback) return uri;
			return null;
		}

		// a WebSocket address to really use, mapped by "host:port" or host, or null if neither mapped nor this machine
		public static Uri ResolveSocket(Uri uri)
		{
			string target;
			lock (gate) if (!map.TryGetValue(uri.Host + ":" + uri.Port, out target)) map.TryGetValue(uri.Host, out target);
			if (target != null) return new UriBuilder(target) { Scheme = uri.Scheme, Path = uri.AbsolutePath, Query = uri.Query.TrimStart('?') }.Uri;
			return uri.IsLoopback ? uri : null;
		}

		internal static string ReasonPhrase(int code)
		{
			switch (code)
			{
				case 400: return "Bad Request";
				case 401: return "Unauthorized";
				case 403: return "Forbidden";
				case 404: return "Not Found";
				case 500: return "Internal Server Error";
				case 502: return "Bad Gateway";
				case 503: return "Service Unavailable";
			}
			return "";
		}
	}

	// one HTTP exchange run on the thread pool; the WWW/UnityWebRequest objects read its results
	internal sealed class WebExchange
	{
		public volatile bool done;
		public byte[] body = new byte[0];
		public string error;
		public long status;
		public Dictionary<string, string> headers = new Dictionary<string, string>();
		public float progress;
		readonly CancellationTokenSource cancel = new CancellationTokenSource();

		public void Start(string url, string method, byte[] content, Dictionary<string, string> requestHeaders, int timeoutSeconds)
		{
			if (url != null && url.StartsWith("file://"))
			{
				string path = Uri.UnescapeDataString(url.Substring(7));
				if (path.StartsWith("/") && path.Length > 2 && path[2] == ':') path = path.Substring(1);
				try { body = File.ReadAllBytes(path); status = 200; }
				catch (Exception) { error = "Couldn't open file " + path; }
				done = true;
				return;
			}
			Uri target = WebHosts.Resolve(url);
			if (target == null)
			{
				error = "Cannot resolve destination host";
				done = true;
				return;
			}
			if (timeoutSeconds > 0) cancel.CancelAfter(TimeSpan.FromSeconds(timeoutSeconds));
			Task.Run(async () =>
			{
				try
				{
					HttpRequestMessage req = new HttpRequestMessage(new HttpMethod(method), target);
					if (content != null)
					{
						req.Content = new ByteArrayContent(content);
						string ct = null;
						if (requestHeaders != null)
							foreach (KeyValuePair<string, string> h in requestHeaders)
								if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) ct = h.Value;
						if (ct != null) req.Content.Headers.TryAddWithoutValidation("Content-Type", ct);
					}
					if (requestHeaders != null)
						foreach (KeyValuePair<string, string> h in requestHeaders)
						{
							if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) continue;
							if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null) req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					using (HttpResponseMessage resp = await WebHosts.client.SendAsync(req, cancel.Token))
					{
						status = (long)resp.StatusCode;
						Dictionary<string, string> hs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
						hs["STATUS"] = "HTTP/1.1 " + status + " " + resp.ReasonPhrase;
						foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Headers) hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Content.Headers) hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						headers = hs;
						body = await resp.Content.ReadAsByteArrayAsync(cancel.Token);
						if (status >= 400) error = status + " " + (string.IsNullOrEmpty(resp.ReasonPhrase) ? WebHosts.ReasonPhrase((int)status) : resp.ReasonPhrase);
					}
				}
				catch (OperationCanceledException)
				{
					error = cancel.IsCancellationRequested && timeoutSeconds > 0 ? "Request timeout" : "Request aborted";
				}
				catch (Exception)
				{
					error = "Cannot connect to destination host";
				}
				progress = 1f;
				done = true;
			});
		}

		public void Abort()
		{
			cancel.Cancel();
		}
	}

	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, byte[]>> fields = new List<KeyValuePair<string, byte[]>>();
		readonly List<string> fileNames = new List<string>();
		readonly List<string> contentTypes = new List<string>();
		readonly string boundary = "----" + Guid.NewGuid().ToString("N");
		bool multipart;

		public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
		public void AddField(string fieldName, string value, Encoding e) { Add(fieldName, e.GetBytes(value ?? ""), null, null); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream"); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, "application/octet-stream"); }

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			multipart = true;
			Add(fieldName, contents, fileName ?? "file.dat", mimeType ?? "application/octet-stream");
		}

		void Add(string name, byte[] data, string fileName, string type)
		{
			fields.Add(new KeyValuePair<string, byte[]>(name, data));
			fileNames.Add(fileName);
			contentTypes.Add(type);
		}

		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> h = new Dictionary<string, string>();
				h["Content-Type"] = multipart ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded";
				return h;
			}
		}

		public byte[] data
		{
			get
			{
				if (!multipart)
				{
					StringBuilder sb = new StringBuilder();
					for (int i = 0; i < fields.Count; i++)
					{
						if (i > 0) sb.Append('&');
						sb.Append(WWW.EscapeURL(fields[i].Key)).Append('=').Append(WWW.EscapeURL(Encoding.UTF8.GetString(fields[i].Value)));
					}
					return Encoding.UTF8.GetBytes(sb.ToString());
				}
				MemoryStream ms = new MemoryStream();
				for (int i = 0; i < fields.Count; i++)
				{
					StringBuilder head = new StringBuilder();
					head.Append("--").Append(boundary).Append("\r\n");
					head.Append("Content-Disposition: form-data; name=\"").Append(fields[i].Key).Append('"');
					if (fileNames[i] != null) head.Append("; filename=\"").Append(fileNames[i]).Append('"');
					head.Append("\r\n");
					head.Append("Content-Type: ").Append(contentTypes[i] ?? "text/plain; charset=\"utf-8\"").Append("\r\n\r\n");
					byte[] hb = Encoding.UTF8.GetBytes(head.ToString());
					ms.Write(hb, 0, hb.Length);
					ms.Write(fields[i].Value, 0, fields[i].Value.Length);
					ms.Write(new byte[] { 13, 10 }, 0, 2);
				}
				byte[] tail = Encoding.UTF8.GetBytes("--" + boundary + "--\r\n");
				ms.Write(tail, 0, tail.Length);
				return ms.ToArray();
			}
		}
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly WebExchange exchange = new WebExchange();
		readonly string urlValue;
		Texture2D textureValue;
		AssetBundle bundleValue;

		public WWW(string url)
		{
			urlValue = url;
			exchange.Start(url, "GET", null, null, 0);
		}

		public WWW(string url, WWWForm form)
		{
			urlValue = url;
			exchange.Start(url, "POST", form.data, form.headers, 0);
		}

		public WWW(string url, byte[] postData)
		{
			urlValue = url;
			Dictionary<string, string> h = new Dictionary<string, string>();
			h["Content-Type"] = "application/x-www-form-urlencoded";
			exchange.Start(url, postData == null ? "GET" : "POST", postData, h, 0);
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			urlValue = url;
			exchange.Start(url, postData == null ? "GET" : "POST", postData, headers, 0);
		}

		/// <summary>
		/// Version, hash and CRC are ignored and nothing is cached, so each of these overloads
		/// downloads afresh. Unity keeps a cache keyed by version or hash and checks a nonzero CRC.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }
		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) { return new WWW(url); }
		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc) { return new WWW(url); }

		public override bool keepWaiting { get { return !exchange.done; } }

		public string url { get { return urlValue; } }
		public bool isDone { get { return exchange.done; } }
		public float progress { get { return exchange.done ? 1f : exchange.progress; } }
		/// <summary>
		/// Stays 0 until the exchange finishes. Unity reports real upload progress while the
		/// request runs.
		/// </summary>
		public float uploadProgress { get { return exchange.done ? 1f : 0f; } }
		public int bytesDownloaded { get { return exchange.done ? exchange.body.Length : 0; } }

		public string error
		{
			get
			{
				if (!exchange.done) return null;
				return exchange.error;
			}
		}

		public byte[] bytes { get { return exchange.done ? exchange.body : new byte[0]; } }

		public string text
		{
			get
			{
				byte[] b = bytes;
				int start = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, start, b.Length - start);
			}
		}

		public Dictionary<string, string> responseHeaders { get { return exchange.done ? new Dictionary<string, string>(exchange.headers) : new Dictionary<string, string>(); } }

		/// <summary>
		/// The first Texture2D built here is kept and returned on every later access. Unity
		/// allocates a new texture on each access.
		/// </summary>
		public Texture2D texture
		{
			get
			{
				if (textureValue == null)
				{
					textureValue = new Texture2D(2, 2);
					textureValue.LoadImage(bytes);
				}
				return textureValue;
			}
		}

		/// <summary>
		/// Returns the same readable texture as texture. Unity gives a texture whose pixels cannot
		/// be read from script.
		/// </summary>
		public Texture2D textureNonReadable { get { return texture; } }

		public AssetBundle assetBundle
		{
			get
			{
				if (bundleValue == null && exchange.done && exchange.error == null) bundleValue = AssetBundle.LoadFromMemory(bytes);
				return bundleValue;
			}
		}

		public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }

		public void Dispose() { if (!exchange.done) exchange.Abort(); }

		public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }

		public static string EscapeURL(string s, Encoding e)
		{
			if (s == null) return null;
			StringBuilder sb = new StringBuilder();
			foreach (byte b in e.GetBytes(s))
			{
				char c = (char)b;
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*') sb.Append(c);
				else if (c == ' ') sb.Append('+');
				else sb.Append('%').Append(b.ToString("x2"));
			}
			return sb.ToString();
		}

		public static string UnEscapeURL(string s) { return UnEscapeURL(s, Encoding.UTF8); }

		public static string UnEscapeURL(string s, Encoding e)
		{
			if (s == null) return null;
			List<byte> bytes = new List<byte>();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '+') bytes.Add((byte)' ');
				else if (c == '%' && i + 2 < s.Length && Uri.IsHexDigit(s[i + 1]) && Uri.IsHexDigit(s[i + 2]))
				{
					bytes.Add(Convert.ToByte(s.Substring(i + 1, 2), 16));
					i += 2;
				}
				else bytes.AddRange(e.GetBytes(c.ToString()));
			}
			return e.GetString(bytes.ToArray());
		}
	}
}

namespace UnityEngine.Networking
{
	public class DownloadHandler : IDisposable
	{
		internal WebExchange exchange;
		public bool isDone { get { return exchange != null && exchange.done; } }
		public byte[] data { get { return exchange == null || !exchange.done ? null : exchange.body; } }

		public string text
		{
			get
			{
				byte[] b = data;
				if (b == null) return "";
				int start = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, start, b.Length - start);
			}
		}

		public void Dispose() { }
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler { }

	public sealed class DownloadHandlerTexture : DownloadHandler
	{
		public DownloadHandlerTexture() { }
		/// <summary>
		/// The readable flag is ignored.
		/// </summary>
		public DownloadHandlerTexture(bool readable) { }

		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				if (data != null) t.LoadImage(data);
				return t;
			}
		}

		public static Texture2D GetContent(UnityWebRequest www) { return ((DownloadHandlerTexture)www.downloadHandler).texture; }
	}

	public sealed class DownloadHandlerAssetBundle : DownloadHandler
	{
		/// <summary>
		/// The url, version, hash and crc arguments are all dropped, so no CRC check is ever made.
		/// Unity fails a bundle whose nonzero CRC does not match.
		/// </summary>
		public DownloadHandlerAssetBundle(string url, uint crc) { }
		public DownloadHandlerAssetBundle(string url, uint version, uint crc) { }
		public DownloadHandlerAssetBundle(string url, Hash128 hash, uint crc) { }
		public AssetBundle assetBundle { get { return data == null ? null : AssetBundle.LoadFromMemory(data); } }
		public static AssetBundle GetContent(UnityWebRequest www) { return ((DownloadHandlerAssetBundle)www.downloadHandler).assetBundle; }
	}

	public class UploadHandler : IDisposable
	{
		internal byte[] payload;
		public byte[] data { get { return payload; } }
		public string contentType { get; set; }
		public void Dispose() { }
	}

	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data) { payload = data; }
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }
	}

	public class UnityWebRequest : IDisposable
	{
		public const string kHttpVerbGET = "GET";
		public const string kHttpVerbHEAD = "HEAD";
		public const string kHttpVerbPOST = "POST";
		public const string kHttpVerbPUT = "PUT";
		public const string kHttpVerbCREATE = "CREATE";
		public const string kHttpVerbDELETE = "DELETE";

		public enum Result { InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3, DataProcessingError = 4 }

		readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>();
		WebExchange exchange;
		bool sent;

		public UnityWebRequest() { }
		public UnityWebRequest(string url) { this.url = url; }
		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

		public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
		{
			this.url = url;
			this.method = method;
			this.downloadHandler = downloadHandler;
			this.uploadHandler = uploadHandler;
		}

		public string url { get; set; }
		public Uri uri { get { return new Uri(url); } set { url = value.ToString(); } }
		public string method { get; set; } = "GET";
		public int timeout { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		public UploadHandler uploadHandler { get; set; }
		/// <summary>
		/// chunkedTransfer, useHttpContinue and redirectLimit are stored but never read. Redirects
		/// follow HttpClient's own limit, while Unity honours redirectLimit.
		/// </summary>
		public bool chunkedTransfer { get; set; }
		public bool useHttpContinue { get; set; } = true;
		public int redirectLimit { get; set; } = 32;
		public bool disposeDownloadHandlerOnDispose { get; set; } = true;
		public bool disposeUploadHandlerOnDispose { get; set; } = true;

		public bool isDone { get { return exchange != null && exchange.done; } }
		public long responseCode { get { return isDone ? exchange.status : -1; } }
		public bool isNetworkError { get { return isDone && exchange.error != null && exchange.status == 0; } }
		public bool isHttpError { get { return isDone && exchange.status >= 400; } }
		public string error { get { return isDone ? exchange.error : null; } }
		public Result result { get { return !isDone ? Result.InProgress : isNetworkError ? Result.ConnectionError : isHttpError ? Result.ProtocolError : Result.Success; } }
		/// <summary>
		/// Both progress values jump from 0 to 1 when the exchange completes. Unity reports
		/// intermediate progress.
		/// </summary>
		public float downloadProgress { get { return isDone ? 1f : 0f; } }
		public float uploadProgress { get { return isDone ? 1f : 0f; } }
		public ulong downloadedBytes { get { return isDone ? (ulong)exchange.body.Length : 0UL; } }
		public ulong uploadedBytes { get { return isDone && uploadHandler != null && uploadHandler.data != null ? (ulong)uploadHandler.data.Length : 0UL; } }
		public bool isModifiable { get { return !sent; } }

		/// <summary>
		/// No check is made once the request is sent, so a late header is stored but never used.
		/// Unity throws in that case.
		/// </summary>
		public void SetRequestHeader(string name, string value) { requestHeaders[name] = value; }
		public string GetRequestHeader(string name) { string v; return requestHeaders.TryGetValue(name, out v) ? v : null; }

		public string GetResponseHeader(string name)
		{
			if (!isDone) return null;
			string v;
			return exchange.headers.TryGetValue(name.ToUpperInvariant(), out v) ? v : null;
		}

		public Dictionary<string, string> GetResponseHeaders() { return isDone ? new Dictionary<string, string>(exchange.headers) : null; }

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation();
			op.webRequest = this;
			// A second send returns an already completed operation over the first exchange. Unity
			// throws InvalidOperationException.
			if (sent) { op.Complete(); return op; }
			sent = true;
			exchange = new WebExchange();
			if (downloadHandler != null) downloadHandler.exchange = exchange;
			Dictionary<string, string> h = new Dictionary<string, string>(requestHeaders);
			byte[] body = uploadHandler == null ? null : uploadHandler.data;
			if (body != null && !h.ContainsKey("Content-Type")) h["Content-Type"] = uploadHandler.contentType ?? "application/octet-stream";
			exchange.Start(url, method, body, h, timeout);
			Action poll = null;
			poll = () =>
			{
				if (!exchange.done) return;
				Engine.pollers.Remove(poll);
				op.Complete();
			};
			if (exchange.done) op.Complete();
			else Engine.pollers.Add(poll);
			return op;
		}

		public AsyncOperation Send() { return SendWebRequest(); }

		public void Abort() { if (exchange != null) exchange.Abort(); }

		/// <summary>
		/// An unfinished exchange is not aborted and keeps running on the thread pool. Unity's
		/// Dispose aborts a request that is still in progress.
		/// </summary>
		public void Dispose()
		{
			if (disposeDownloadHandlerOnDispose && downloadHandler != null) downloadHandler.Dispose();
			if (disposeUploadHandlerOnDispose && uploadHandler != null) uploadHandler.Dispose();
		}

		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }
		public static UnityWebRequest Delete(string uri) { return new UnityWebRequest(uri, kHttpVerbDELETE); }
		public static UnityWebRequest Head(string uri) { return new UnityWebRequest(uri, kHttpVerbHEAD); }

		public static UnityWebRequest Put(string uri, byte[] bodyData)
		{
			return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));
		}

		public static UnityWebRequest Put(string uri, string bodyData) { return Put(uri, Encoding.UTF8.GetBytes(bodyData ?? "")); }

		public static UnityWebRequest Post(string uri, string postData)
		{
			UploadHandlerRaw up = new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData ?? ""));
			up.contentType = "application/x-www-form-urlencoded";
			return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), up);
		}

		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			UploadHandlerRaw up = new UploadHandlerRaw(formData.data);
			up.contentType = formData.headers["Content-Type"];
			return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), up);
		}

		public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
		{
			WWWForm f = new WWWForm();
			foreach (KeyValuePair<string, string> p in formFields) f.AddField(p.Key, p.Value);
			return Post(uri, f);
		}

		public static UnityWebRequest GetTexture(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerTexture(), null); }
		public static UnityWebRequest GetAssetBundle(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerAssetBundle(uri, 0), null); }
		public static UnityWebRequest GetAssetBundle(string uri, uint crc) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerAssetBundle(uri, crc), null); }
		public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerAssetBundle(uri, version, crc), null); }
		public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerAssetBundle(uri, hash, crc), null); }

		public static string EscapeURL(string s) { return WWW.EscapeURL(s); }
		public static string UnEscapeURL(string s) { return WWW.UnEscapeURL(s); }
	}
}

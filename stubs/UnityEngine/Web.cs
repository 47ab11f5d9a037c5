// Stand-in for UnityEngine.WWW and WWWForm (the Unity engine is not here): real HTTP through
// HttpClient, but only to loopback hosts (127.0.0.0/8, localhost, [::1]). Any other host gets
// `error` at once and nothing is sent (the device is offline). The request completes before the
// constructor returns, so the reply is there within the frame that asked.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => m_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
		public byte[] data
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, string> f in m_fields)
				{
					if (sb.Length > 0) sb.Append('&');
					sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
	}

	public class WWW : IDisposable
	{
		// No proxy and no redirects: a request can only ever reach the loopback host it names.
		static readonly HttpClient s_client = new HttpClient(new HttpClientHandler { UseProxy = false, AllowAutoRedirect = false }) { Timeout = TimeSpan.FromSeconds(30) };
		byte[] m_bytes = new byte[0];

		public string url { get; }
		public string error { get; private set; }
		public bool isDone { get; private set; }
		public byte[] bytes => m_bytes;
		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(m_bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}
		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(m_bytes);
				return t;
			}
		}

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, "application/x-www-form-urlencoded") { }

		WWW(string url, byte[] post, string contentType)
		{
			this.url = url;
			if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
				error = "Bad URL: " + url;
			else if (!IsLoopback(uri))
				error = "Cannot resolve destination host";
			else
			{
				try
				{
					HttpRequestMessage req = new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, uri);
					if (post != null)
					{
						req.Content = new ByteArrayContent(post);
						req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
					}
					using (HttpResponseMessage res = s_client.Send(req))
					{
						m_bytes = res.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
						if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
					}
				}
				catch (Exception e)
				{
					error = e.Message;
				}
			}
			isDone = true;
		}

		internal static bool IsLoopback(Uri uri)
		{
			string host = uri.Host.Trim('[', ']');
			if (string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase)) return true;
			return IPAddress.TryParse(host, out IPAddress ip) && IPAddress.IsLoopback(ip);
		}

		public void Dispose() { }
	}
}

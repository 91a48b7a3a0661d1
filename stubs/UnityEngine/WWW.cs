// Stand-in for Unity's WWW and WWWForm: real HTTP. When the environment variable WWW_BASE_URL is
// set (for example http://127.0.0.1:8765), every request goes to that scheme and host instead,
// path and query kept: that setting points the fixed URLs in the code at this machine. A failed
// request leaves text empty. Each request is logged with its answer.
using System;
using System.Collections;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly StringBuilder myBody = new StringBuilder();
		readonly Hashtable myHeaders = new Hashtable();

		public WWWForm() { myHeaders["Content-Type"] = "application/x-www-form-urlencoded"; }

		public void AddField(string fieldName, string value)
		{
			if (myBody.Length > 0) myBody.Append('&');
			myBody.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
		}

		public byte[] data { get { return Encoding.UTF8.GetBytes(myBody.ToString()); } }
		public Hashtable headers { get { return myHeaders; } }
	}

	public class WWW
	{
		/// <summary>
		/// Requests here give up after 30 seconds and leave text empty; Unity's WWW has no such
		/// time limit.
		/// </summary>
		static readonly HttpClient theClient = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task myTask;
		byte[] myBytes = new byte[0];

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, byte[] postData, Hashtable headers)
		{
			HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, Redirect(url));
			string contentType = "application/x-www-form-urlencoded";
			if (postData != null) req.Content = new ByteArrayContent(postData);
			if (headers != null)
			{
				foreach (DictionaryEntry h in headers)
				{
					if ((string)h.Key == "Content-Type") contentType = (string)h.Value;
					else req.Headers.TryAddWithoutValidation((string)h.Key, (string)h.Value);
				}
			}
			if (req.Content != null) req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
			myTask = Fetch(req);
		}

		async Task Fetch(HttpRequestMessage req)
		{
			string answer;
			try
			{
				HttpResponseMessage res = await theClient.SendAsync(req).ConfigureAwait(false);
				byte[] body = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (res.IsSuccessStatusCode) myBytes = body;
				answer = (int)res.StatusCode + " " + res.ReasonPhrase + ", " + body.Length + " bytes";
			}
			catch (Exception e)
			{
				answer = "failed: " + e.Message;
			}
			Debug.Log("[WWW] " + req.Method + " " + req.RequestUri + " -> " + answer);
		}

		static string Redirect(string url)
		{
			string baseUrl = Environment.GetEnvironmentVariable("WWW_BASE_URL");
			if (string.IsNullOrEmpty(baseUrl)) return url;
			Uri u = new Uri(url), b = new Uri(baseUrl);
			return new UriBuilder(u) { Scheme = b.Scheme, Host = b.Host, Port = b.Port }.Uri.AbsoluteUri;
		}

		public bool isDone { get { return myTask.IsCompleted; } }

		public string text { get { return isDone ? Encoding.UTF8.GetString(myBytes) : string.Empty; } }

		public Texture2D texture
		{
			get
			{
				Texture2D tex = new Texture2D(0, 0);
				if (isDone) tex.LoadImage(myBytes);
				return tex;
			}
		}

		public void LoadImageIntoTexture(Texture2D tex) { if (isDone) tex.LoadImage(myBytes); }
	}
}

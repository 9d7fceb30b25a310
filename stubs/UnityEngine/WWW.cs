// Stand-in for the Unity engine: WWW, an HTTP request made with .NET's HttpClient. Every http(s) URL is sent to the
// server stand-in (stubs/Server) instead of its host: http://127.0.0.1:<port>/<host><path>?<query>, the port from
// the setting STUB_SERVER_PORT (default 8765); no request reaches a host the code names, and redirects are not
// followed. The request starts when the WWW is made; the engine hands the answer over at the beginning of the next
// frame (EngineSystems.FrameBegin waits for it, at most 10 s of real time from the start, then the error is
// "timeout"), so a WWW is never done in the frame it was made and always done in the next one. error is null on
// success and a message when the connection fails, the status is not 2xx or the URL is not http(s). A coroutine
// can yield it.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IAwaitable
	{
		const int TimeoutSeconds = 10;
		const int DefaultPort = 8765;

		static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { AllowAutoRedirect = false, UseCookies = false, UseProxy = false });
		static readonly List<WWW> inFlight = new List<WWW>();

		class Answer
		{
			public byte[] body;
			public string error;
		}

		readonly Task<Answer> request;
		readonly CancellationTokenSource cancel = new CancellationTokenSource(TimeSpan.FromSeconds(TimeoutSeconds));
		bool done;
		string errorText;
		byte[] body = new byte[0];

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
		{
		}

		// A POST when postData is given, else a GET.
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			string target = Rewrite(url);
			if (target == null)
			{
				request = Task.FromResult(new Answer { body = new byte[0], error = "unsupported URL: " + url });
			}
			else
			{
				HttpRequestMessage message = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, target);
				if (postData != null)
				{
					message.Content = new ByteArrayContent(postData);
					message.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
				}
				if (headers != null)
				{
					foreach (KeyValuePair<string, string> header in headers) AddHeader(message, header.Key, header.Value);
				}
				request = Send(message, cancel.Token);
			}
			inFlight.Add(this);
		}

		// http://127.0.0.1:<port>/<host><path>?<query>, or null for a URL that is not http(s).
		static string Rewrite(string url)
		{
			Uri uri;
			if (url == null || !Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)) return null;
			int port;
			if (!int.TryParse(Environment.GetEnvironmentVariable("STUB_SERVER_PORT"), out port) || port <= 0) port = DefaultPort;
			return "http://127.0.0.1:" + port + "/" + uri.Host + uri.PathAndQuery;
		}

		static void AddHeader(HttpRequestMessage message, string name, string value)
		{
			if (message.Content != null && string.Equals(name, "Content-Type", StringComparison.OrdinalIgnoreCase))
			{
				message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(value);
			}
			else if (!message.Headers.TryAddWithoutValidation(name, value) && message.Content != null)
			{
				message.Content.Headers.TryAddWithoutValidation(name, value);
			}
		}

		static async Task<Answer> Send(HttpRequestMessage message, CancellationToken token)
		{
			using (message)
			using (HttpResponseMessage response = await client.SendAsync(message, token).ConfigureAwait(false))
			{
				byte[] content = await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
				string error = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
				return new Answer { body = content, error = error };
			}
		}

		// Waits for every request in flight and marks it done (at the beginning of a frame).
		internal static void DeliverAll()
		{
			foreach (WWW www in inFlight.ToArray()) www.Finish();
			inFlight.Clear();
		}

		internal static void AbortAll()
		{
			foreach (WWW www in inFlight) www.cancel.Cancel();
			inFlight.Clear();
		}

		void Finish()
		{
			try
			{
				Answer answer = request.GetAwaiter().GetResult();
				body = answer.body;
				errorText = answer.error;
			}
			catch (OperationCanceledException)
			{
				errorText = "timeout";
			}
			catch (Exception e)
			{
				errorText = e.Message;
			}
			cancel.Dispose();
			done = true;
		}

		public bool isDone
		{
			get { return done; }
		}

		public string error
		{
			get { return errorText; }
		}

		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(body);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		bool IAwaitable.IsDone
		{
			get { return done; }
		}
	}
}

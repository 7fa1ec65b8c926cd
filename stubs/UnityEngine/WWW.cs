// Stand-in for the game engine's WWW and WWWForm: real requests over HttpClient to this machine
// (loopback) and file:// URLs; any other host is not reached, as on a closed network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public partial class WWWForm
	{
		internal readonly Dictionary<string, string> fields = new Dictionary<string, string>();
	}

	public partial class WWW : IDisposable
	{
		private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		private readonly Task _task;
		public string url { get; private set; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }

		public WWW(string url)
		{
			this.url = url;
			_task = Task.Run(() => Fetch(url));
		}

		public bool isDone { get { return _task.IsCompleted; } }

		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				if (bytes != null) t.LoadImage(bytes);
				return t;
			}
		}

		private async Task Fetch(string address)
		{
			try
			{
				Uri uri = new Uri(address);
				if (uri.IsFile) { bytes = File.ReadAllBytes(uri.LocalPath); return; }
				if (!IsLocal(uri)) { error = "Could not resolve host: " + uri.Host; return; }
				HttpResponseMessage response = await _client.GetAsync(uri);
				bytes = await response.Content.ReadAsByteArrayAsync();
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		/// <summary>Only this machine is reached.</summary>
		public static bool IsLocal(Uri uri)
		{
			return uri.IsLoopback || uri.Host.StartsWith("127.");
		}

		public void Dispose() { }
	}
}

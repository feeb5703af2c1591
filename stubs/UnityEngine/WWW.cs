// Stand-in for the Unity engine: WWW (a download over HttpClient, or a file:// read; polled through isDone).
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		readonly string address;
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		volatile bool done;
		byte[] data = new byte[0];
		string failure, folder;

		public WWW(string url)
		{
			address = url;
			if (url.StartsWith("http://") || url.StartsWith("https://"))
			{
				Task.Run(Fetch);
				return;
			}
			try
			{
				var path = new Uri(url).LocalPath;
				if (Directory.Exists(path))
					folder = path;
				else
					data = File.ReadAllBytes(path);
			}
			catch (Exception e)
			{
				failure = e.Message;
			}
			done = true;
		}

		async Task Fetch()
		{
			try
			{
				using (var response = await client.GetAsync(address, cancel.Token))
				{
					data = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode)
						failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				failure = e.Message;
			}
			done = true;
		}

		public string url { get { return address; } }
		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1f : 0f; } }

		/// <summary>Null on success (and while downloading).</summary>
		public string error { get { return done ? failure : null; } }

		public byte[] bytes { get { return done ? data : new byte[0]; } }
		public string text { get { return new TextAsset(bytes).text; } }

		public Texture2D texture
		{
			get
			{
				var t = new Texture2D(2, 2);
				t.LoadImage(bytes);
				return t;
			}
		}

		/// <summary>A bundle over a downloaded zip, or over the folder a file:// URL names.</summary>
		public AssetBundle assetBundle { get { return !done || failure != null ? null : folder != null ? new AssetBundle(folder) : AssetBundle.FromZip(data); } }

		/// <summary>Aborts a download in progress.</summary>
		public void Dispose() { cancel.Cancel(); }
	}
}

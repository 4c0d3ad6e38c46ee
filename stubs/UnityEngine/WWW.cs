// Stand-in for Unity's UnityEngine.WWW (engine replacement, see README): an HTTP GET on a background task.
// The setting WWW_HOSTS ("host=ip:port,...", an environment variable of the run) sends a host's connections elsewhere,
// as a hosts file would, without touching the URL.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		byte[] data;
		string failure;
		volatile bool finished;

		public WWW(string url)
		{
			Task.Run(async () =>
			{
				try
				{
					using (HttpClient client = new HttpClient(Handler()))
					{
						HttpResponseMessage response = await client.GetAsync(url);
						if (!response.IsSuccessStatusCode)
							failure = (int)response.StatusCode + " " + response.ReasonPhrase;
						else
							data = await response.Content.ReadAsByteArrayAsync();
					}
				}
				catch (Exception e)
				{
					failure = e.GetBaseException().Message;
				}
				finished = true;
			});
		}

		static SocketsHttpHandler Handler()
		{
			Dictionary<string, string> map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (string entry in (Environment.GetEnvironmentVariable("WWW_HOSTS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] kv = entry.Split('=');
				if (kv.Length == 2)
					map[kv[0].Trim()] = kv[1].Trim();
			}
			SocketsHttpHandler handler = new SocketsHttpHandler { ConnectTimeout = TimeSpan.FromSeconds(10) };
			handler.ConnectCallback = async (context, token) =>
			{
				string host = context.DnsEndPoint.Host;
				int port = context.DnsEndPoint.Port;
				string target;
				if (map.TryGetValue(host, out target))
				{
					int colon = target.LastIndexOf(':');
					host = colon < 0 ? target : target.Substring(0, colon);
					if (colon >= 0)
						port = int.Parse(target.Substring(colon + 1));
				}
				Socket socket = new Socket(SocketType.Stream, ProtocolType.Tcp) { NoDelay = true };
				try
				{
					await socket.ConnectAsync(host, port, token);
					return new NetworkStream(socket, true);
				}
				catch
				{
					socket.Dispose();
					throw;
				}
			};
			return handler;
		}

		public bool isDone { get { return finished; } }

		public string error { get { return finished ? failure : null; } }

		public byte[] bytes { get { return finished ? data : null; } }

		/// <summary>
		/// This stays 0 until the download finishes, whereas Unity's WWW counts bytes as they
		/// arrive.
		/// </summary>
		public int bytesDownloaded { get { return finished && data != null ? data.Length : 0; } }
	}
}

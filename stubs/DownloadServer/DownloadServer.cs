// Stand-in for the game's download server (not rebuilt): serves the files of one folder over HTTP
// on this machine, by name. A request for NAME_hs.bin that the folder lacks is answered with the
// 16-byte MD5 of the data file NAME.* beside it, which is the hash file that the game checks.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading.Tasks;

public sealed class DownloadServer : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	readonly string folder;
	public string Url { get; }
	public int Requests;

	/// <summary>The files that ship with the stand-in.</summary>
	public static string DefaultFolder => Path.Combine(AppContext.BaseDirectory, "download-files");

	public DownloadServer(string folder)
	{
		this.folder = folder;
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Url = $"http://127.0.0.1:{port}/";
		listener.Prefixes.Add(Url);
		listener.Start();
		Task.Run(Serve);
	}

	async Task Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext ctx;
			try { ctx = await listener.GetContextAsync(); }
			catch (Exception) { return; }
			Requests++;
			byte[] body;
			try { body = Find(Path.GetFileName(ctx.Request.Url.AbsolutePath)); }
			catch (IOException) { body = null; }
			if (body == null) ctx.Response.StatusCode = 404;
			else
			{
				ctx.Response.ContentLength64 = body.Length;
				await ctx.Response.OutputStream.WriteAsync(body);
			}
			ctx.Response.Close();
		}
	}

	byte[] Find(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		var path = Path.Combine(folder, name);
		if (File.Exists(path)) return File.ReadAllBytes(path);
		if (name.EndsWith("_hs.bin"))
		{
			var stem = name.Substring(0, name.Length - "_hs.bin".Length);
			var data = Directory.GetFiles(folder, stem + ".*").FirstOrDefault(f => !f.EndsWith("_hs.bin"));
			if (data != null) return MD5.HashData(File.ReadAllBytes(data));
		}
		return null;
	}

	public void Dispose() { listener.Stop(); listener.Close(); }
}

// A plain stand-in for the game maker's web configuration server, on 127.0.0.1 only.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

public class WebConfigServer {
	private readonly HttpListener listener = new HttpListener();
	private readonly string root = AppContext.BaseDirectory;

	public string ConfigUrl { get; private set; }
	public string ImagesUrl { get; private set; }

	public static WebConfigServer Start() {
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		WebConfigServer server = new WebConfigServer();
		string baseUrl = "http://127.0.0.1:" + port + "/";
		server.ConfigUrl = baseUrl + "apps/webconfigurator/android/api_v2.php";
		server.ImagesUrl = baseUrl + "apps/webconfigurator/ads_480x320/";
		server.listener.Prefixes.Add(baseUrl);
		server.listener.Start();
		Task.Run(server.Loop);
		return server;
	}

	public void Stop() {
		try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
	}

	private async Task Loop() {
		while (listener.IsListening) {
			HttpListenerContext context;
			try { context = await listener.GetContextAsync(); } catch (Exception) { return; }
			try { Answer(context); } catch (Exception) { } finally { context.Response.Close(); }
		}
	}

	private void Answer(HttpListenerContext context) {
		string path = context.Request.Url.AbsolutePath;
		string file = null, type = null;
		int ads = path.IndexOf("/ads_480x320/", StringComparison.Ordinal);
		if (path.EndsWith("/api_v2.php", StringComparison.Ordinal)) {
			string app = context.Request.QueryString["app"];
			if (!string.IsNullOrEmpty(app)) { file = Path.Combine(root, Path.GetFileName(app) + ".json"); type = "application/json"; }
		} else if (ads >= 0) {
			string name = Path.GetFileName(Uri.UnescapeDataString(path.Substring(ads + "/ads_480x320/".Length)));
			if (name.Length > 0) { file = Path.Combine(root, "ads_480x320", name); type = "image/jpeg"; }
		}
		if (file == null || !File.Exists(file)) { context.Response.StatusCode = 404; return; }
		byte[] body = File.ReadAllBytes(file);
		context.Response.StatusCode = 200;
		context.Response.ContentType = type;
		context.Response.ContentLength64 = body.Length;
		context.Response.OutputStream.Write(body, 0, body.Length);
	}
}

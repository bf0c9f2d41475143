// Stand-in for the pinball game's web server (not the real server): serves the table list, table files, ratings, the version and event logging from a data folder.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public static class PinballServer
{
	const string RatingSalt = "RATING_HASH_SALT_PLACEHOLDER";
	static readonly object LogLock = new object();

	public static int Main(string[] args)
	{
		if (args.Length < 1)
		{
			Console.Error.WriteLine("usage: PinballServer PORT [DATA_DIR]");
			return 1;
		}
		int port = int.Parse(args[0], CultureInfo.InvariantCulture);
		string dataDir = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "data");
		Start(port, dataDir);
		Console.WriteLine("PinballServer listening on port " + port + ", data " + dataDir);
		Thread.Sleep(Timeout.Infinite);
		return 0;
	}

	public static HttpListener Start(int port, string dataDir)
	{
		var listener = new HttpListener();
		listener.Prefixes.Add("http://*:" + port + "/");
		listener.Start();
		new Thread(() => Serve(listener, dataDir)) { IsBackground = true }.Start();
		return listener;
	}

	static void Serve(HttpListener listener, string dataDir)
	{
		while (true)
		{
			HttpListenerContext context;
			try
			{
				context = listener.GetContext();
			}
			catch (Exception)
			{
				return; // the listener was stopped or closed
			}
			Task.Run(() => Answer(context, dataDir));
		}
	}

	static void Answer(HttpListenerContext context, string dataDir)
	{
		try
		{
			var (status, type, body) = Handle(context.Request, dataDir);
			context.Response.StatusCode = status;
			context.Response.ContentType = type;
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
		catch (Exception)
		{
			context.Response.Abort(); // the client went away or the listener was closed
		}
	}

	static (int, string, byte[]) Handle(HttpListenerRequest request, string dataDir)
	{
		string path = request.Url.AbsolutePath;
		if (path.StartsWith("/Pinball/", StringComparison.Ordinal))
			path = path.Substring("/Pinball".Length);
		var query = request.QueryString;
		string tables = Path.Combine(dataDir, "Tables");
		switch (path)
		{
			case "/GetTableList.php":
				var lines = Directory.GetFiles(tables, "*.pinb").Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal)
					.Select(n => n + "|" + File.ReadLines(Path.Combine(tables, n)).FirstOrDefault()?.Trim());
				return Text(200, string.Join("\n", lines));
			case "/GetRating.php":
				return Rating(dataDir, query["Table"] ?? "", query["Hash"] ?? "");
			case "/GetVersion.php":
				return Text(200, File.ReadAllText(Path.Combine(dataDir, "version.txt")).Trim());
			case "/LogEvent.php":
				string line = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture)
					+ "\t" + query["Event"] + "\t" + query["Session"] + "\t" + query["Total"] + "\n";
				lock (LogLock)
					File.AppendAllText(Path.Combine(dataDir, "events.log"), line);
				return Text(200, "OK");
		}
		if (path.StartsWith("/Tables/", StringComparison.Ordinal))
		{
			string name = Uri.UnescapeDataString(path.Substring("/Tables/".Length));
			string file = Path.Combine(tables, name);
			if (SafeName(name) && File.Exists(file))
				return (200, "application/octet-stream", File.ReadAllBytes(file));
		}
		return Text(404, "Not found");
	}

	static (int, string, byte[]) Rating(string dataDir, string table, string hash)
	{
		byte[] md5 = MD5.HashData(Encoding.UTF8.GetBytes(table + RatingSalt));
		if (hash != Convert.ToHexStringLower(md5))
			return Text(403, "Forbidden");
		if (!SafeName(table) || !File.Exists(Path.Combine(dataDir, "Tables", table + ".pinb")))
			return Text(404, "Not found");
		string votesFile = Path.Combine(dataDir, "Votes", table + ".txt");
		int[] votes = File.Exists(votesFile)
			? File.ReadAllLines(votesFile).Where(l => l.Trim().Length > 0).Select(l => int.Parse(l.Trim(), CultureInfo.InvariantCulture)).ToArray()
			: new int[0];
		return Text(200, votes.Length == 0 ? "0" : votes.Average().ToString(CultureInfo.InvariantCulture));
	}

	static bool SafeName(string name)
	{
		return name.Length > 0 && !name.Contains('/') && !name.Contains('\\') && !name.Contains("..");
	}

	static (int, string, byte[]) Text(int status, string text)
	{
		return (status, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(text));
	}
}

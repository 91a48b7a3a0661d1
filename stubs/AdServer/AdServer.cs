// Stand-in for the ad-settings server that ApplicationLogin posts to (the ad service cannot be had
// here). An HTTP server on 127.0.0.1: POST /spals/post/post_android.php takes the login form and
// answers the ad-settings XML blocks of the settings file, after a new USERID when the form has no
// id; GET serves the files of a folder (the house and icon ad images). Each request is logged.
// Usage: AdServer <port> <settings file> <folder>
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

public class AdServer : IDisposable
{
	public const string LOGIN_PATH = "/spals/post/post_android.php";

	readonly HttpListener myListener = new HttpListener();
	readonly string mySettingsFile;
	readonly string myFolder;

	/// <summary>The form of each login, in order.</summary>
	public readonly List<NameValueCollection> logins = new List<NameValueCollection>();

	public AdServer(int port, string settingsFile, string folder)
	{
		mySettingsFile = settingsFile;
		myFolder = folder;
		myListener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		myListener.Start();
		Task.Run(Serve);
	}

	public static void Main(string[] args)
	{
		if (args.Length != 3)
		{
			Console.WriteLine("Usage: AdServer <port> <settings file> <folder>");
			Environment.Exit(2);
		}
		using (new AdServer(int.Parse(args[0]), args[1], args[2]))
		{
			Console.WriteLine("Ad server on http://127.0.0.1:" + args[0] + "/ (Ctrl+C stops it)");
			ManualResetEvent stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
			stop.WaitOne();
		}
	}

	async Task Serve()
	{
		while (myListener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = await myListener.GetContextAsync();
			}
			catch (Exception)
			{
				return;
			}
			Answer(context);
		}
	}

	void Answer(HttpListenerContext context)
	{
		HttpListenerRequest req = context.Request;
		byte[] body = new byte[0];
		int status = 200;
		string note;
		if (req.HttpMethod == "POST" && req.Url.AbsolutePath == LOGIN_PATH)
		{
			NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd());
			lock (logins) logins.Add(form);
			string answer = string.Empty;
			note = "login " + form;
			if (string.IsNullOrEmpty(form["id"]))
			{
				string id = Guid.NewGuid().ToString("N");
				answer = "<USERID>" + id + "</USERID>\n";
				note += ": new USERID " + id;
			}
			body = Encoding.UTF8.GetBytes(answer + File.ReadAllText(mySettingsFile));
		}
		else
		{
			string path = Path.Combine(myFolder, Uri.UnescapeDataString(req.Url.AbsolutePath).TrimStart('/'));
			note = "file " + path;
			if (req.HttpMethod == "GET" && File.Exists(path)) body = File.ReadAllBytes(path);
			else status = 404;
		}
		Console.WriteLine("[AdServer] " + req.HttpMethod + " " + req.Url.AbsolutePath + " -> " + status + ", " + body.Length + " bytes; " + note);
		context.Response.StatusCode = status;
		context.Response.OutputStream.Write(body, 0, body.Length);
		context.Response.Close();
	}

	public void Dispose()
	{
		myListener.Close();
	}
}

// Stand-in for the ARDI server, which can't be had here. It serves the driver configuration API
// from a folder of files that a user writes, prints what the drivers push to it, and listens on
// the consolidator port(s) printing each NAME=VALUE line it receives.
//
//   dotnet run --project stubs/ArdiHost -- <http-port> <config-folder>
//
// Files of the folder:
//   driverdata-<port>.xml                    GET /api/driverdata?port=<port>
//   sourcedata-<asset>-<mode>-<profile>.xml  GET /api/sourcedata?asset=<asset>&mode=<mode>&profile=<profile>
//   lookuptables.txt                         GET /api/getlookuptables
// A request with no matching file answers 404. POST /api/sourcepush prints "sourcepush: <body>".
// Every "subport" attribute of the driverdata files names a consolidator port to listen on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace ArdiHost
{
	class Program
	{
		static void Main(string[] args)
		{
			int port = int.Parse(args[0]);
			string folder = args[1];

			HashSet<int> subports = new HashSet<int>();
			foreach (string file in Directory.GetFiles(folder, "driverdata-*.xml"))
				foreach (Match m in Regex.Matches(File.ReadAllText(file), "subport=\"(\\d+)\""))
					subports.Add(int.Parse(m.Groups[1].Value));
			foreach (int subport in subports)
				new Thread(() => Consolidator(subport)) { IsBackground = true }.Start();

			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://*:" + port + "/");
			listener.Start();
			Console.WriteLine("ARDI stand-in serving " + Path.GetFullPath(folder) + " on port " + port);
			while (true) {
				HttpListenerContext context = listener.GetContext();
				ThreadPool.QueueUserWorkItem(_ => Serve(context, folder));
			}
		}

		static void Serve(HttpListenerContext context, string folder)
		{
			HttpListenerRequest req = context.Request;
			string file = null;
			string body = "";
			switch (req.Url.AbsolutePath) {
			case "/api/driverdata":
				file = "driverdata-" + req.QueryString["port"] + ".xml";
				break;
			case "/api/sourcedata":
				file = "sourcedata-" + req.QueryString["asset"] + "-" + req.QueryString["mode"] + "-" + req.QueryString["profile"] + ".xml";
				break;
			case "/api/getlookuptables":
				file = "lookuptables.txt";
				break;
			case "/api/sourcepush":
				using (StreamReader rd = new StreamReader(req.InputStream))
					Console.WriteLine("sourcepush: " + rd.ReadToEnd());
				body = "OK";
				break;
			}
			if (file != null) {
				string path = Path.Combine(folder, Path.GetFileName(file));
				if (File.Exists(path))
					body = File.ReadAllText(path);
				else
					context.Response.StatusCode = 404;
			} else if (req.Url.AbsolutePath != "/api/sourcepush")
				context.Response.StatusCode = 404;
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		static void Consolidator(int port)
		{
			TcpListener listener = new TcpListener(IPAddress.Any, port);
			listener.Start();
			Console.WriteLine("Consolidator listening on port " + port);
			while (true) {
				TcpClient client = listener.AcceptTcpClient();
				new Thread(() => {
					using (StreamReader rd = new StreamReader(client.GetStream())) {
						string line;
						while ((line = rd.ReadLine()) != null)
							if (line != "")
								Console.WriteLine("consolidator: " + line);
					}
					client.Close();
				}) { IsBackground = true }.Start();
			}
		}
	}
}

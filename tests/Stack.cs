using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;
using Xunit;

namespace DriverTests
{
	/// <summary>
	/// Starts the ARDI stand-in and the built drivers as processes, against a configuration folder
	/// and an eDNA data file that each test writes, on free ports.
	/// </summary>
	public sealed class Stack : IDisposable
	{
		/// <summary>Services and points that most tests share; times are the API's seconds.</summary>
		public const string Plant =
			"service|SITE.LIVE|Plant live values|SSERVER|OK\n" +
			"service|SITE.HIST|Plant history|HISTORY|OK\n" +
			"service|SITE.CHAD|http://localhost/chad/svc|CHAD|OK\n" +
			"point|SITE|LIVE|AA001|Pump 1 Flow Rate|PUMP1.FLOW|Pump 1 flow|m3/h|42.5|OK\n" +
			"point|SITE|LIVE|AA002|Pump 1 Run State|PUMP1.STATE|Pump 1 state||1|OK\n" +
			"point|SITE|LIVE|AA003|Tank 1 Level|TANK1.LEVEL|Tank 1 level|%|63.2|OK\n" +
			"point|SITE|LIVE|AA004|Pump 2 Flow Rate|PUMP2.FLOW|Pump 2 flow|m3/h|17|OK\n" +
			"instance|1|0|Plant|Plant|Site\n" +
			"instance|2|1|Pump2|Plant!Pump2|Pump\n" +
			"chadpoint|2|SITE.LIVE.PUMP2.FLOW|Flow\n" +
			"user|operator|secret\n";

		/// <summary>2026-12-01 00:00:00 in the API's seconds.</summary>
		public const int T0 = 1796083199;

		public readonly string Folder = Directory.CreateTempSubdirectory("edna-test").FullName;
		public readonly string DataFile;
		public readonly int HttpPort = FreePort();
		private readonly List<Proc> Procs = new List<Proc>();
		public Proc Host;

		public Stack(string data)
		{
			DataFile = Path.Combine(Folder, "plant.txt");
			File.WriteAllText(DataFile, data);
		}

		public static int FreePort()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		public static string Point(string code, string address, string transform = "")
		{
			return "<point code=\"" + SecurityElement.Escape(code) + "\" address=\"" + SecurityElement.Escape(address) +
				"\" transform=\"" + SecurityElement.Escape(transform) + "\" />";
		}

		/// <summary>
		/// Writes one source of a driver: its driverdata file and its sourcedata file. Lookup tables are
		/// announced when Lookups was called first.
		/// </summary>
		public void Source(int driverPort, int subport, int id, int mode, string address, int rate, params string[] points)
		{
			File.WriteAllText(Path.Combine(Folder, "driverdata-" + driverPort + ".xml"),
				"<driver><lookups>" + (File.Exists(Path.Combine(Folder, "lookuptables.txt")) ? "present" : "absent") + "</lookups>" +
				"<source id=\"" + id + "\" subport=\"" + subport + "\" host=\"localhost\" /></driver>");
			File.WriteAllText(Path.Combine(Folder, "sourcedata-" + id + "-" + mode + "-1.xml"),
				"<source><connection><address>" + SecurityElement.Escape(address) + "</address><name>test</name><samplerate>" + rate +
				"</samplerate></connection><points>" + string.Concat(points) + "</points></source>");
		}

		public void Lookups(string text)
		{
			File.WriteAllText(Path.Combine(Folder, "lookuptables.txt"), text);
		}

		public Proc StartHost()
		{
			return Host = Start("stubs/ArdiHost", "ArdiHost", HttpPort + " " + Folder, "ARDI stand-in serving");
		}

		public Proc StartDriver(string folder, string name, int port, string extra = "")
		{
			return Start(folder, name, port + " localhost:" + HttpPort + " " + extra, "IPC Port Opened");
		}

		private Proc Start(string folder, string name, string args, string ready)
		{
			string root = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(root, "eDNADrivers.sln")))
				root = Path.GetDirectoryName(root.TrimEnd('/'));
			string configuration = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/')).Parent.Name;
			ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(root, folder, "bin", configuration, "net10.0", name + ".dll") + " " + args);
			info.WorkingDirectory = Folder;
			info.RedirectStandardOutput = true;
			info.RedirectStandardError = true;
			info.RedirectStandardInput = true;
			info.Environment["EZDNAAPI_DATA"] = DataFile;
			info.Environment["LD_LIBRARY_PATH"] = AppContext.BaseDirectory;
			Proc p = new Proc(Process.Start(info));
			Procs.Add(p);
			p.WaitFor(l => l.Contains(ready));
			return p;
		}

		/// <summary>Sends one line to a control port and returns the whole reply.</summary>
		public static string Send(int port, string line)
		{
			using (TcpClient client = new TcpClient("localhost", port)) {
				client.ReceiveTimeout = 30000;
				NetworkStream s = client.GetStream();
				byte[] bytes = Encoding.ASCII.GetBytes(line + "\n");
				s.Write(bytes, 0, bytes.Length);
				return new StreamReader(s).ReadToEnd();
			}
		}

		public void Dispose()
		{
			foreach (Proc p in Procs)
				p.Dispose();
			try {
				Directory.Delete(Folder, true);
			} catch {
			}
		}
	}

	/// <summary>A started process whose output lines are collected as they arrive.</summary>
	public sealed class Proc : IDisposable
	{
		private readonly Process P;
		private readonly List<string> Output = new List<string>();

		public Proc(Process p)
		{
			P = p;
			P.OutputDataReceived += (s, e) => { if (e.Data != null) lock (Output) Output.Add(e.Data); };
			P.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (Output) Output.Add(e.Data); };
			P.BeginOutputReadLine();
			P.BeginErrorReadLine();
			// A program that waits for Enter after its work reads the end of input instead.
			P.StandardInput.Close();
		}

		public List<string> Lines {
			get { lock (Output) return new List<string>(Output); }
		}

		/// <summary>Waits for a line that satisfies Match, from line From on, and returns it.</summary>
		public string WaitFor(Func<string, bool> Match, int From = 0, int Seconds = 30)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (watch.Elapsed.TotalSeconds < Seconds) {
				string line = Lines.Skip(From).FirstOrDefault(Match);
				if (line != null)
					return line;
				Thread.Sleep(100);
			}
			Assert.Fail("Expected line not seen; output was:\n" + string.Join("\n", Lines));
			return null;
		}

		public bool Exits(int Seconds)
		{
			return P.WaitForExit(Seconds * 1000);
		}

		public void Dispose()
		{
			try {
				P.Kill(true);
				P.WaitForExit(5000);
			} catch {
			}
		}
	}
}

/*
 * Runs a polling live-data driver whose main thread only waits on Shutdown while each core works
 * in its own thread. A core's MainThread connects, calls the overridable Poll, then UpdateValues.
 * Values reported through NewData pass through a lookup table and a Transformation, and only
 * values that differ from the last one sent are flagged. UpdateValues writes the flagged points
 * plus the per-cycle ExtraData to the consolidator over TCP, and posts the same pairs as a form to
 * the host's sourcepush endpoint. ExtraData is filled by OOBData, cleared before each Poll and
 * after each update, and Reload stops the worker through Shutdown before reloading.
 */
using System.Threading;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Text;

namespace ARDIDriverFramework
{
	public class ARDILiveDriver:ARDIDriver
	{
		public void Run(string[] Args)
		{
			base.ParseArguments(Args);
			base.InitLogging();
			base.Log(0, "Starting Driver on Port " + Port);
			base.InitIPC();
			this.Initialise();
			// If Shutdown is already set after initialisation, Run returns at once; otherwise it
			// checks Shutdown once a second, so a spindown can take up to a second to end Run.
			if (Shutdown)
				return;
			do {
				Thread.Sleep(1000);
			} while(!Shutdown);
		}

		public void Initialise()
		{
			base.GetDriverInfo();
		}

		/// <summary>
		/// Cores are matched by AssetID as text, so ID 7 matches "7" but not "07"; null is returned
		/// when none matches, and the cast throws if the matching core is not a live core.
		/// </summary>
		public ARDILiveDriverCore GetCoreByID(int ID)
		{
			string text = ID.ToString();
			foreach (ARDICore core in Cores) {
				if (core.AssetID == text)
					return (ARDILiveDriverCore)core;
			}
			return null;
		}

		public override ARDIIPCHandler CreateIPC()
		{
			return new ARDILiveIPCHandler();
		}
	}

	/// <summary>
	/// LastValue is the value last sent, NewValue the latest differing value, and Changed marks it
	/// as waiting for the next UpdateValues.
	/// </summary>
	internal class LivePointInfo:PointInfo
	{
		public string LastValue;
		public string NewValue;
		public bool Changed;
	}

	public class ARDILiveDriverCore:ARDICore
	{
		public string ConsolidatorHost = "";
		public bool Connected;
		public Thread WorkerThread;
		public bool Paused;
		private TcpClient Consolidator = null;
		private Dictionary<string, string> ExtraData = new Dictionary<string, string> ();

		public override void GetAdditionalConfig(Dictionary<string, string> Options)
		{
			ConsolidatorHost = Options ["host"];
			// "localhost" is replaced by the driver's Host without path or port, e.g.
			// "server:8080/ardi" is cut at '/' to "server:8080" and then at ':' to "server".
			if (ConsolidatorHost == "localhost") {
				ConsolidatorHost = Driver.Host;
				int separator = ConsolidatorHost.IndexOf ('/');
				if (separator != -1)
					ConsolidatorHost = ConsolidatorHost.Substring (0, separator);
				separator = ConsolidatorHost.IndexOf (':');
				if (separator != -1)
					ConsolidatorHost = ConsolidatorHost.Substring (0, separator);
			}
		}

		protected void OOBData(string Key, string Value)
		{
			// Add throws if the same key is reported twice in one cycle.
			this.ExtraData.Add (Key, Value);
		}

		protected void NewData(string Key, string Value)
		{
			try {
				// One address can feed several points, and each gets its own lookup and
				// transformation of the same raw value; an unknown Key throws here and is logged
				// at level 1.
				foreach (LivePointInfo livePointInfo in this.Addresses[Key]) {
					string text = Value;
					// Only integer text is looked up; non-numeric text passes unchanged, and an
					// index missing from the table gives "None / Unknown".
					if (livePointInfo.LookupID >= 0) {
						try {
							int index = int.Parse (text);
							try {
								text = Driver.LookupTables [livePointInfo.LookupID] [index];
							} catch {
								text = "None / Unknown";
							}
						} catch {
						}
					}
					if (livePointInfo.Tx != null) {
						try {
							text = livePointInfo.Tx.Apply (text);
						} catch {
							text = "^";
						}
					}
					// A value equal to the one last sent is not flagged, so repeated readings are
					// not resent.
					if (livePointInfo.LastValue != text) {
						livePointInfo.NewValue = text;
						livePointInfo.Changed = true;
					}
				}
			} catch (Exception ex) {
				this.Log (1, "NewData Failed For " + Key + " - " + ex.Message);
			}
		}

		public override PointInfo CreatePointInfo()
		{
			return new LivePointInfo ();
		}

		/// <summary>
		/// A new TCP connection is opened every cycle; if it fails, flagged points stay flagged for
		/// the next cycle, but that cycle's extra data is cleared unsent and the host receives only
		/// asset and port.
		/// </summary>
		private void UpdateValues()
		{
			// A client left open by a write that failed in the last cycle is released first.
			if (this.Consolidator != null)
				this.Consolidator.Close ();
			try {
				this.Consolidator = new TcpClient (this.ConsolidatorHost, Driver.SubPort);
			} catch (Exception ex) {
				this.Log (0, "ERROR: Couldn't Contact ARDI Consolidator - " + ex.Message);
				this.Consolidator = null;
			}
			StringBuilder stringBuilder = new StringBuilder ();
			// E.g. asset 12 on port 5000 with one changed point gives
			// "asset=12&port=5000&Temp=21.5".
			stringBuilder.Append ("asset=" + base.AssetID + "&port=" + Driver.Port);
			if (this.Consolidator != null) {
				TextWriter textWriter = new StreamWriter (this.Consolidator.GetStream ());
				foreach (string key in this.Addresses.Keys) {
					foreach (LivePointInfo livePointInfo in this.Addresses[key]) {
						if (livePointInfo.Changed) {
							// The consolidator gets raw "name=value" lines, while the host gets
							// the same pairs URL-encoded.
							textWriter.Write (livePointInfo.Name + "=" + livePointInfo.NewValue + "\r\n");
							stringBuilder.Append ("&" + WebUtility.UrlEncode (livePointInfo.Name) + "=" + WebUtility.UrlEncode (livePointInfo.NewValue));
							livePointInfo.Changed = false;
							livePointInfo.LastValue = livePointInfo.NewValue;
						}
					}
				}
				foreach (string key in this.ExtraData.Keys) {
					textWriter.Write (key + "=" + this.ExtraData [key] + "\r\n");
					stringBuilder.Append ("&" + WebUtility.UrlEncode (key) + "=" + WebUtility.UrlEncode (this.ExtraData [key]));
				}
				textWriter.Flush ();
				textWriter.Close ();
				try {
					this.Consolidator.Close ();
				} catch {
				}
				this.Consolidator = null;
			}
			HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create ("http://" + Driver.Host + "/api/sourcepush");
			// Names and values are URL-encoded above, so the body is plain ASCII.
			byte[] bytes = System.Text.Encoding.ASCII.GetBytes (stringBuilder.ToString ());
			httpWebRequest.Method = "POST";
			httpWebRequest.ContentType = "application/x-www-form-urlencoded";
			httpWebRequest.ContentLength = bytes.Length;
			try {
				using (Stream requestStream = httpWebRequest.GetRequestStream()) {
					requestStream.Write (bytes, 0, bytes.Length);
				}
				// The response body is read to the end and discarded.
				using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse ())
					new StreamReader (httpWebResponse.GetResponseStream ()).ReadToEnd ();
			} catch (Exception ex) {
				this.Log (0, "ERROR: Couldn't Update ARDI Host - " + ex.Message);
			}
			this.ExtraData.Clear ();
		}

		public void ForceUpdate()
		{
			this.UpdateValues ();
		}

		public override void Disconnect()
		{
			this.Connected = false;
		}

		public void MainThread()
		{
			// RecurringFailure sets the wait between failed connection attempts, and the loop
			// retries until Shutdown.
			RecurringFailure recurringFailure = new RecurringFailure ();
			while (!Shutdown) {
				if (!this.Connected) {
					this.Connected = this.Connect ();
					if (!this.Connected) {
						recurringFailure.Failure ();
						Thread.Sleep (recurringFailure.WaitTime);
						continue;
					}
				}
				try {
					if (!this.Paused) {
						this.ExtraData.Clear ();
						this.Poll ();
						this.OOBData ("HB_LSTUPD_" + base.AssetID, DateTime.Now.ToString ("yyyy MM dd HH mm ss"));
						this.OOBData ("HB_STAT_" + base.AssetID, "1");
						this.UpdateValues ();
					}
				} catch (Exception ex) {
					this.Log (0, "Exception During Poll: " + ex.Message);
				}
				// SampleRate is in seconds and is read again each cycle, e.g. 5 gives a 5000 ms
				// sleep.
				Thread.Sleep (SampleRate * 1000);
			}
			if (this.Consolidator != null && Consolidator.Connected) {
				this.Consolidator.Close ();
				this.Consolidator = null;
			}
			// After the loop a final update reports status 0, marking the source as stopped.
			this.OOBData ("HB_STAT_" + base.AssetID, "0");
			this.UpdateValues ();
			this.Log (0, "Exiting Main Thread");
		}

		public void StartThread()
		{
			// A still-running worker is aborted first, so this method leaves at most one
			// MainThread per core.
			if (this.WorkerThread != null && this.WorkerThread.IsAlive) {
				this.WorkerThread.Abort ();
				this.WorkerThread = null;
			}
			this.WorkerThread = new Thread (new ThreadStart (this.MainThread));
			this.WorkerThread.Start ();
		}

		public override void Start()
		{
			this.StartThread ();
		}

		/// <summary>
		/// Waits 1.2 sample periods so the worker can see Shutdown and send its stop heartbeat,
		/// then waits for it to end if it is still sleeping through a longer, earlier period.
		/// </summary>
		public override void Reload()
		{
			Shutdown = true;
			// E.g. SampleRate 10 gives a 12000 ms wait.
			Thread.Sleep (SampleRate * 1200);
			if (WorkerThread.IsAlive)
				this.WorkerThread.Join ();
			// Both flags are reset so that a worker started afterwards loops again and reconnects.
			Shutdown = false;
			Connected = false;
			base.Reload ();
		}

		/// <summary>
		/// The base does nothing; whatever an override reports through NewData and OOBData is sent
		/// by the UpdateValues call that follows in MainThread.
		/// </summary>
		public virtual void Poll()
		{
		}

		public virtual void Optimise()
		{
		}

		public void Pause()
		{
			// While paused the worker still loops, reconnects and sleeps, but neither polls nor
			// sends heartbeats.
			Paused = true;
		}

		public void Resume()
		{
			Paused = false;
		}
	}
}

using System.Globalization;
using System;
using System.IO;
using System.Collections.Generic;
using System.Net;

namespace ARDIDriverFramework
{
	/// <summary>
	/// Handles local control commands for a history driver; commands are '|' separated with the
	/// verb first, and anything unrecognised falls through to the base handler.
	/// </summary>
	public class ARDIHistoryIPCHandler:ARDIIPCHandler
	{
		public override void Command(string S, Stream Resp)
		{
			string[] fields = S.Split('|');
			int id = 0;
			ARDIHistoryDriver Driver = (ARDIHistoryDriver)this.Driver;
			switch (fields[0]) {
			// Pause and resume only validate the source ID here; no core state changes for history
			// sources.
			case "pause":
				try {
					id = int.Parse (fields [1]);
					if (id > 0) {
						if (Driver.GetCoreByID (id) != null) {
						}
					} else
						Driver.Log (0, "Unable to find a source with that ID number");
				} catch (Exception ex) {
					Driver.Log (0, "Unable to parse source ID - " + ex.Message);
				}
				break;
			case "resume":
				try {
					id = int.Parse (fields [1]);
					if (id > 0) {
						if (Driver.GetCoreByID (id) != null) {
						}
					} else
						Driver.Log (0, "Unable to find a source with that ID number");
				} catch (Exception ex) {
					Driver.Log (0, "Unable to parse source ID - " + ex.Message);
				}
				break;
			// Spindown stops the driver; restart restarts the whole driver and replies OK before
			// returning, skipping the shared SendOK at the end.
			case "spindown":
				Driver.Shutdown = true;
				break;
			case "restart":
				base.Driver.Restart ();
				this.SendOK (Resp);
				return;
			case "uprate":
				try {
					id = int.Parse (fields [1]);
					if (id > 0) {
						ARDIHistoryDriverCore core = Driver.GetCoreByID (id);
						if (core != null) {
							try {
								// The third field is the new rate; a missing or non-numeric value
								// is logged against the core and the rate is left unchanged.
								core.SampleRate = int.Parse (fields [2]);
							} catch (Exception ex) {
								core.Log (0, "Unable to set sample rate on driver core - " + ex.Message);
							}
						}
					} else
						Driver.Log (0, "Unable to find a source with that ID number");
				} catch (Exception ex) {
					Driver.Log (0, "Unable to parse source ID - " + ex.Message);
				}
				break;
			case "reload":
				try {
					id = int.Parse (fields [1]);
					if (id > 0) {
						ARDIHistoryDriverCore core = Driver.GetCoreByID (id);
						if (core != null) {
							try {
								core.Reload ();
							} catch (Exception ex) {
								core.Log (0, "An exception occured while reloading - " + ex.Message);
							}
						}
					} else
						Driver.Log (0, "Unable to find a source with that ID number");
				} catch (Exception ex) {
					Driver.Log (0, "Unable to parse source ID - " + ex.Message);
				}
				break;
			default:
				// HTTP query lines arrive through the same channel, e.g. "GET
				// /query?id=12&start=..." gives ID 12 from the text between offset 14 and the
				// first '&'.
				if (S.Length > 14 && S.Substring (0, 14) == "GET /query?id=") {
					int idEnd = S.IndexOf ("&");
					try {
						// If there is no '&', IndexOf returns -1 and Substring throws, so a query
						// without further parameters is answered as a failed one.
						id = int.Parse (S.Substring (14, idEnd - 14));
						if (id > 0) {
							ARDIHistoryDriverCore core = Driver.GetCoreByID (id);
							if (core != null) {
								try {
									// A successful query writes its own response and closes it,
									// so it returns without SendOK or the base handler.
									this.SendQueryToCore (S, core, Resp);
									Resp.Close ();
									return;
								} catch (Exception ex) {
									core.Log (0, "Unable to send query to driver core - " + ex.Message + " - " + ex.StackTrace);
								}
							}
						} else
							Driver.Log (0, "Unable to find a source with that ID number");
					} catch (Exception ex) {
						Driver.Log (0, "Unable to parse source ID - " + ex.Message);
					}
				}
				// Unknown commands and failed queries are passed to the base handler, which owns
				// the reply in that case.
				base.Command (S, Resp);
				return;
			}
			this.SendOK (Resp);
		}

		/// <summary>
		/// Parses query-string parameters and runs the query on the core, which writes results
		/// straight to the response stream.
		/// </summary>
		private void SendQueryToCore(string S, ARDIHistoryDriverCore Core, Stream Resp)
		{
			List<string> points = new List<string> ();
			Dictionary<string, string> parameters = new Dictionary<string, string> ();
			string startText = "";
			string endText = "";
			string func = "raw";
			TextWriter textWriter = new StreamWriter (Resp);
			// The first segment still holds the "GET /query?id" prefix as its key; it is added to
			// parameters like any other pair.
			foreach (string pair in S.Split ('&')) {
				string[] keyValue = pair.Split ('=');
				if (keyValue.Length > 1) {
					// A parameter with no '=' leaves keyValue with one element, and reading
					// keyValue[1] below then throws.
					keyValue [1] = WebUtility.UrlDecode (keyValue [1]);
				}
				if (keyValue[0] == "points") {
					// Point names are joined with '_', e.g. "points=a_b" queries points a and b.
					foreach (string point in keyValue[1].Split('_')){
						points.Add (point);
					}
				}
				if (keyValue[0] == "start") {
					startText = keyValue[1];
				}

				if (keyValue[0] == "end") {
					endText = keyValue[1];
				}

				if (keyValue[0] == "func") {
					func = keyValue[1];
				}

				// "function" is accepted as an alias for "func"; the default is "raw".
				if (keyValue[0] == "function")
					func = keyValue[1];

				// "followup" is stored under the key "first".
				if (keyValue[0] == "followup")
					keyValue[0] = "first";

				// A repeated parameter name makes Dictionary.Add throw.
				parameters.Add (keyValue[0], keyValue[1]);
			}
			// Start and end must be exactly "yyyy-MM-dd HH:mm:ss"; a missing value leaves the
			// empty string and ParseExact throws.
			DateTime start = DateTime.ParseExact (startText, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
			DateTime end = DateTime.ParseExact (endText, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
			Core.Log (1, "Started Query: " + func + " from " + start.ToString () + " to " + end.ToString ());
			Core.Query (func, start, end, points, parameters, textWriter);
			Core.Log (1, "Query complete on " + points.Count + " points");
		}
	}
}

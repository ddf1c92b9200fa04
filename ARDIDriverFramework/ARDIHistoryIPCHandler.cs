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
			string[] result = S.Split('|');
			int index = 0;
			ARDIHistoryDriver Driver = (ARDIHistoryDriver)this.Driver;
			string text = result[0];
			switch (text) {
			// Pause and resume only validate the source ID here; no core state changes for history
			// sources.
			case "pause":
				try {
					index = int.Parse (result [1]);
					if (index > 0) {
						if (Driver.GetCoreByID (index) != null) {
						}
					} else
						Driver.Log (0, "Unable to find a source with that ID number");
				} catch (Exception ex3) {
					Driver.Log (0, "Unable to parse source ID - " + ex3.Message);
				}
				break;
			case "resume":
				try {
					index = int.Parse (result [1]);
					if (index > 0) {
						if (Driver.GetCoreByID (index) != null) {
						}
					} else
						Driver.Log (0, "Unable to find a source with that ID number");
				} catch (Exception ex4) {
					Driver.Log (0, "Unable to parse source ID - " + ex4.Message);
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
					index = int.Parse (result [1]);
					if (index > 0) {
						ARDIHistoryDriverCore coreByID2 = Driver.GetCoreByID (index);
						if (coreByID2 != null) {
							try {
								// The third field is the new rate; a missing or non-numeric value
								// is logged against the core and the rate is left unchanged.
								coreByID2.SampleRate = int.Parse (result [2]);
							} catch (Exception ex5) {
								coreByID2.Log (0, "Unable to set sample rate on driver core - " + ex5.Message);
							}
						}
					} else
						Driver.Log (0, "Unable to find a source with that ID number");
				} catch (Exception ex6) {
					Driver.Log (0, "Unable to parse source ID - " + ex6.Message);
				}
				break;
			case "reload":
				try {
					index = int.Parse (result [1]);
					if (index > 0) {
						ARDIHistoryDriverCore coreByID3 = Driver.GetCoreByID (index);
						if (coreByID3 != null) {
							try {
								coreByID3.Reload ();
							} catch (Exception ex7) {
								coreByID3.Log (0, "An exception occured while reloading - " + ex7.Message);
							}
						}
					} else
						Driver.Log (0, "Unable to find a source with that ID number");
				} catch (Exception ex8) {
					Driver.Log (0, "Unable to parse source ID - " + ex8.Message);
				}
				break;
			default:
				// HTTP query lines arrive through the same channel, e.g. "GET
				// /query?id=12&start=..." gives ID 12 from the text between offset 14 and the
				// first '&'.
				if (S.Length > 14 && S.Substring (0, 14) == "GET /query?id=") {
					int num = S.IndexOf ("&");
					try {
						// If there is no '&', IndexOf returns -1 and Substring throws, so a query
						// without further parameters is answered as a failed one.
						string text2 = S.Substring (14, num - 14);
						index = int.Parse (text2);
						if (index > 0) {
							ARDIHistoryDriverCore coreByID = Driver.GetCoreByID (index);
							if (coreByID != null) {
								try {
									// A successful query writes its own response and closes it,
									// so it returns without SendOK or the base handler.
									this.SendQueryToCore (S, coreByID, Resp);
									Resp.Close ();
									return;
								} catch (Exception ex) {
									coreByID.Log (0, "Unable to send query to driver core - " + ex.Message + " - " + ex.StackTrace);
								}
							}
						} else
							Driver.Log (0, "Unable to find a source with that ID number");
					} catch (Exception ex2) {
						Driver.Log (0, "Unable to parse source ID - " + ex2.Message);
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
			List<string> list = new List<string> ();
			Dictionary<string, string> dictionary = new Dictionary<string, string> ();
			string text = "";
			string text2 = "";
			string func = "raw";
			new StreamReader (Resp);
			TextWriter textWriter = new StreamWriter (Resp);
			string[] array = S.Split ('&');
			// The first segment still holds the "GET /query?id" prefix as its key; it is added to
			// the dictionary like any other pair.
			foreach (string text3 in array) {
				string[] array2 = text3.Split ('=');
				if (array2.Length > 1) {
					// A parameter with no '=' leaves array2 with one element, and reading
					// array2[1] below then throws.
					array2 [1] = WebUtility.UrlDecode (array2 [1]);
				}
				if (array2[0] == "points") {
					// Point names are joined with '_', e.g. "points=a_b" queries points a and b.
					string[] array3 = array2[1].Split('_');
					foreach (string text4 in array3){
						list.Add (text4);
					}
				}
				if (array2[0] == "start") {
					text = array2[1];
				}

				if (array2[0] == "end") {
					text2 = array2[1];
				}

				if (array2[0] == "func") {
					func = array2[1];
				}

				// "function" is accepted as an alias for "func"; the default is "raw".
				if (array2[0] == "function")
					func = array2[1];

				if (array2[0] == "grain") {
					string text5 = array2[1];
				}

				// "followup" is stored under the key "first".
				if (array2[0] == "followup")
					array2[0] = "first";

				if (array2[0] == "context") {
					string text6 = array2[1];
				}

				// A repeated parameter name makes Dictionary.Add throw.
				dictionary.Add (array2[0], array2[1]);
			}
			// Start and end must be exactly "yyyy-MM-dd HH:mm:ss"; a missing value leaves the
			// empty string and ParseExact throws.
			DateTime start = DateTime.ParseExact (text, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
			DateTime end = DateTime.ParseExact (text2, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
			Core.Log (1, "Started Query: " + func + " from " + start.ToString () + " to " + end.ToString ());
			Core.Query (func, start, end, list, dictionary, textWriter);
			Core.Log (1, "Query complete on " + list.Count + " points");
		}
	}
}

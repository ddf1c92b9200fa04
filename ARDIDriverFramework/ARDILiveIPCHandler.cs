/*
 * Handles '|'-separated text commands for a live driver such as "pause|7" or "uprate|7|30". Pause,
 * resume, uprate and reload act on the core whose AssetID matches the ID, spindown stops
 * everything, and unrecognised text goes to the base handler. Commands that break out of the
 * switch are answered with OK even when the ID is bad, because failures are only logged.
 */
using System;
using System.IO;

namespace ARDIDriverFramework
{
	public class ARDILiveIPCHandler:ARDIIPCHandler
	{
		public override void Command(string S, Stream Resp)
		{
			string[] fields = S.Split('|');
			int id = 0;
			ARDILiveDriver Driver = (ARDILiveDriver)this.Driver;
			switch (fields [0]) {
			case "pause":
				try {
					// A missing ID field throws and is logged as a parse failure; an ID of 0 or
					// less is logged as not found, while a positive ID with no core is ignored
					// silently.
					id = int.Parse (fields [1]);
					if (id > 0) {
						ARDILiveDriverCore core = Driver.GetCoreByID (id);
						if (core != null)
							core.Pause ();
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
						ARDILiveDriverCore core = Driver.GetCoreByID (id);
						if (core != null)
							core.Resume ();
					} else
						Driver.Log (0, "Unable to find a source with that ID number");
				} catch (Exception ex) {
					Driver.Log (0, "Unable to parse source ID - " + ex.Message);
				}
				break;
			// Spindown stops every core and then the driver; each worker sends its stop heartbeat
			// as it ends.
			case "spindown":
				foreach (ARDICore core in Driver.Cores)
					core.Shutdown = true;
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
						ARDILiveDriverCore core = Driver.GetCoreByID (id);
						if (core != null) {
							try {
								// E.g. "uprate|7|30" makes core 7 sleep 30 seconds after its
								// current sleep ends; a missing or non-numeric rate is logged by
								// the core.
								core.SampleRate = int.Parse (fields [2]);
								Driver.Log (0, "Sample Rate Updated: " + fields [2]);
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
						ARDILiveDriverCore core = Driver.GetCoreByID (id);
						if (core != null) {
							try {
								// Reload blocks this handler for at least 1.2 sample periods while
								// the worker stops.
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
				// The base handler writes its own response, so no OK is sent here.
				base.Command (S, Resp);
				return;
			}
			this.SendOK (Resp);
		}
	}
}

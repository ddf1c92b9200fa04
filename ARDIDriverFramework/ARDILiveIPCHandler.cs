using System;
using System.IO;

namespace ARDIDriverFramework
{
	/// <summary>
	/// Handles local control commands for a live driver; replies OK after known commands and
	/// delegates others to the base handler.
	/// </summary>
	public class ARDILiveIPCHandler:ARDIIPCHandler
	{
		public override void Command(string S, Stream Resp)
		{
			string[] result = S.Split('|');
			int num = 0;
			ARDILiveDriver Driver = (ARDILiveDriver)this.Driver;
			string a = result [0];
			switch (a) {
			case "pause":
				try {
					// The second field is the source ID; IDs of zero or below are rejected, and a
					// missing field throws and is logged as a parse failure.
					num = int.Parse (result [1]);
					if (num > 0) {
						ARDILiveDriverCore coreByID = Driver.GetCoreByID (num);
						// An unknown ID is ignored silently; the reply is still OK.
						if (coreByID != null)
							coreByID.Pause ();
					} else
						Driver.Log (0, "Unable to find a source with that ID number");
				} catch (Exception ex) {
					Driver.Log (0, "Unable to parse source ID - " + ex.Message);
				}
				break;
			case "resume":
				try {
					num = int.Parse (result [1]);
					if (num > 0) {
						ARDILiveDriverCore coreByID2 = Driver.GetCoreByID (num);
						if (coreByID2 != null)
							coreByID2.Resume ();
					} else
						Driver.Log (0, "Unable to find a source with that ID number");
				} catch (Exception ex2) {
					Driver.Log (0, "Unable to parse source ID - " + ex2.Message);
				}
				break;
			// Spindown stops every core and then the driver; each worker sends its stop heartbeat
			// as it ends.
			case "spindown":
				foreach (ARDICore core in Driver.Cores)
					core.Shutdown = true;
				Driver.Shutdown = true;
				break;
			// Restart replies OK and returns directly so SendOK is not sent twice.
			case "restart":
				base.Driver.Restart ();
				this.SendOK (Resp);
				return;
			case "uprate":
				try {
					num = int.Parse (result [1]);
					if (num > 0) {
						ARDILiveDriverCore coreByID3 = Driver.GetCoreByID (num);
						if (coreByID3 != null) {
							try {
								// The new rate takes effect after the current sleep in the core's
								// main loop ends.
								coreByID3.SampleRate = int.Parse (result [2]);
								Driver.Log (0, "Sample Rate Updated: " + result [2]);
							} catch (Exception ex3) {
								coreByID3.Log (0, "Unable to set sample rate on driver core - " + ex3.Message);
							}
						}
					} else
						Driver.Log (0, "Unable to find a source with that ID number");
				} catch (Exception ex4) {
					Driver.Log (0, "Unable to parse source ID - " + ex4.Message);
				}
				break;
			case "reload":
				try {
					num = int.Parse (result [1]);
					if (num > 0) {
						ARDILiveDriverCore coreByID4 = Driver.GetCoreByID (num);
						if (coreByID4 != null) {
							try {
								// Reload blocks this handler for at least 1.2 sample periods while
								// the worker stops.
								coreByID4.Reload ();
							} catch (Exception ex5) {
								coreByID4.Log (0, "An exception occured while reloading - " + ex5.Message);
							}
						}
					} else
						Driver.Log (0, "Unable to find a source with that ID number");
				} catch (Exception ex6) {
					Driver.Log (0, "Unable to parse source ID - " + ex6.Message);
				}
				break;
			default:
				base.Command (S, Resp);
				return;
			}
			this.SendOK (Resp);
		}
	}
}

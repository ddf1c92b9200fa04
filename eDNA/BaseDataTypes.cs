////////////////////////////////////////////////////////////////////////
// Base C# wrapper for eDNA API
////////////////////////////////////////////////////////////////////////

using System;
using System.Collections.Generic;
using CybeDex.eDNA.EzDNAApiNet;

namespace eDNA
{
	////////////////////////////////////////////////////////
	// Static Container of eDNA Connectivity Configurations
	///////////////////////////////////////////////////////

	public static class eDNAOptions
	{
		/// <summary>
		/// eDNAPointList.FetchHistory hands a list to the threaded query only when it holds at
		/// least this many points and more than one.
		/// </summary>
		public static Int32 ThreadedQueryMinChannels = 6;
		/// <summary>
		/// When a list holds this many points or more, Begin uses this value minus one as its job
		/// count, so 20 points with the default of 12 run as 11 jobs.
		/// </summary>
		public static Int32 ThreadedQueryMaxThreads = 12;
	}

	/////////////////////////////////////
	//  User Service Creation Classes  //
	/////////////////////////////////////

	public class eDNAServices
	{
		public static void Start () {
		}

		public static eDNAService[] GetAllServices() {
			List<eDNAService> iList = new List<eDNAService>();

			UInt32 iKey = 0;
			string sT = "", sD = "", sServiceType = "", sS = "";

			try {
				// The first call uses empty filters and later calls pass back iKey; the loop adds
				// one service per entry while the status stays zero. Any exception ends the walk
				// quietly, and the services gathered so far are returned.
				Int32 iStatus = Configuration.DnaGetServiceEntry("", "", out iKey, out sT, out sD, out sServiceType, out sS);
				while (iStatus == 0) {
					iList.Add(new eDNAService(sT, sD, sServiceType, sS));
					iStatus = Configuration.DnaGetNextServiceEntry(iKey, out sT, out sD, out sServiceType, out sS);
				}
			} catch (Exception) {
			}

			return iList.ToArray();
		}

		public static Chad GetDefaultChad() {
			Chad iResult = new Chad();
			// Connect with no argument resolves the server URL itself. Its Boolean result is
			// dropped here, so callers check IsConnected on the returned object.
			iResult.Connect();
			
			return iResult;
		}
	}

	public class eDNAException : Exception
	{
		public eDNAException (string Msg) : base(Msg) {
		}
	}
}

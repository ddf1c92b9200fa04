////////////////////////////////////////////////////////////////////////
// Base C# wrapper for eDNA API
////////////////////////////////////////////////////////////////////////

using System;
using System.Collections.Generic;
using CybeDex.eDNA.EzDNAApiNet;  // This requires the eDNA EzAPI or EzDNAApi.Net.dll .NET standard wrapper eDNA to work.

namespace eDNA
{
	///////////////////////////////////////////
	// eDNA Service Interface/Object Classes
	//////////////////////////////////////////

	public class eDNAService
	{
		public enum ServiceMode
		{
			Active,
			Failed,
			Offline
		}
		public enum ServiceStyle
		{
			live,
			history,
			chad,
			boss,
			blob,
			config,
		}

		/// <summary>
		/// Status strings other than OOS, Failed or OK leave this default in place.
		/// </summary>
		public ServiceMode Mode = ServiceMode.Failed;
		public ServiceStyle Style;
		public string Name;
		public string Description;

		public eDNAService(string A, string B, string C, string D) {
			Name = A;
			Description = B;
			// Only the service type is upper-cased, so its match ignores case, while the status in
			// D must match exactly; for example "ok" leaves Mode at Failed. An unmatched type
			// leaves Style at its default, the first member, live.
			C = C.ToUpper();

			if (C == "SSERVER") Style = ServiceStyle.live;
			if (C == "HISTORY") Style = ServiceStyle.history;
			if (C == "HISTORY") Style = ServiceStyle.history;
			if (C == "BOSS") Style = ServiceStyle.boss;
			if (C == "BLOBSRV") Style = ServiceStyle.blob;
			if (C == "CHAD") Style = ServiceStyle.chad;
			if (C == "CMCFG") Style = ServiceStyle.config;

			if (D == "OOS") Mode = ServiceMode.Offline;
			if (D == "Failed") Mode = ServiceMode.Failed;
			if (D == "OK") Mode = ServiceMode.Active;
		}
	}

	public class HistoryData
	{
		public List<HistoryChannel> Channels = new List<HistoryChannel>();
	}

	public class HistoryChannel
	{
		public enum AggregationFunction
		{
			def,
			raw,
			min,
			max,
			avg
		}

		public string Point;

		public List<HistoryRecord> Records = new List<HistoryRecord>();

		/// <summary>
		/// AddSample takes T in seconds counted from 1970-01-01 00:00:01, the same base that
		/// eDNAPoint.FetchHistory subtracts, so a time sent there comes back unchanged. For
		/// example, T = 60 gives 00:01:01. Any state other than UNRELIABLE or BAD is stored as
		/// good.
		/// </summary>
		public void AddSample(double V, int T, string State)
		{
			HistoryRecord R = new HistoryRecord();
			R.Value = V;
			R.Stamp = (new DateTime(1970, 1, 1, 0, 0, 1)).AddSeconds(T);
			R.Quality = eDNAPoint.Quality.good;
			switch (State)
			{
				case "UNRELIABLE": R.Quality = eDNAPoint.Quality.questionable; break;
				case "BAD": R.Quality = eDNAPoint.Quality.bad; break;
			}
			Records.Add(R);
		}
	}

	public class HistoryRecord
	{
		public double Value;
		public DateTime Stamp;
		public eDNAPoint.Quality Quality;
	}

	public class eDNAPoint
	{
		public enum Quality
		{
			good,
			bad,
			questionable,
			Null
		}

		// Point Data
		public string Name;
		public string ID;
		public string ValueString;
		public double Value;
		public DateTime LastUpdate;
		public ushort Status;
		public string StatusString;
		public string Service;
		public string Server;
		/// <summary>
		/// Reference is filled only by eDNAPointList.CreateFromArray, with the input string that
		/// matched this point.
		/// </summary>
		public string Reference;

		/////////////////////////
		// Static Find Methods //
		/////////////////////////

		public static eDNAPoint FindPointByDescription(string Name)
		{
			// Split Out Name
			string[] P = Name.Split('.');
			// Name is read as server.service.description; parts after the third are ignored here.
			// A successful search keeps only its first record (index 0). A failed search call
			// throws with the library's last error message.
			if (P.Length < 3) return null;

			// Handle Results
			eDNAPoint Return = null;
			int handle = 0;
			string iServer = "", iService = "", iId = "", iAlternateName = "", iTag = "", iDescription = "", iEngUnits = "", iInstParms = "", iExtra = "";
			if (Configuration.EzFindPoints(P[0], P[1], "*", "*", "*", P[2], "*", "*", "*", out handle) == 0)
			{
				if (Configuration.EzFindPointsSize(handle) != 0)
				{
					if (Configuration.EzFindPointsRec(handle, 0, out iServer, out iService, out iId, out iAlternateName, out iTag, out iDescription, out iEngUnits, out iInstParms, out iExtra) == 0)
					{
						// Populate
						Return = new eDNAPoint();
						Return.ID = iId;
						// The name is built from the tag and not from the description, which lets
						// FindPointByName compare it with the name it was given.
						Return.Name = iServer + "." + iService + "." + iTag;
						Return.Server = iServer;
						Return.Service = iService;
					}
				}

				// The search handle is released whether or not a record was read.
				Configuration.EzFindPointsRemoveKey(handle);
			} else {
				string Msg = "";
				Configuration.EzFindPointsGetLastError(out Msg);
				throw new eDNAException(Msg);
			}
			return Return;
		}

		public static eDNAPoint FindPointByName(string Name) {
			// Split Out Name
			string[] P = Name.Split('.');
			if (P.Length < 3) return null;
			// Parts after the third are joined back into the tag, so "S.V.A.B" is searched as
			// server S, service V, tag "A.B".
			for (int i = 3; i < P.Length; i++)
				P[2] += "." + P[i];

			// Handle Results
			eDNAPoint Return = null;
			int handle = 0;
			string iServer = "", iService = "", iId = "", iAlternateName = "", iTag = "", iDescription = "", iEngUnits = "", iInstParms = "", iExtra = "";
			// This call passes the tag in the fifth argument, where FindPointByDescription passes
			// its text in the sixth.
			if (Configuration.EzFindPoints(P[0], P[1], "*", "*", P[2], "*", "*", "*", "*", out handle) == 0) {
				if (Configuration.EzFindPointsSize(handle) != 0) {
					if (Configuration.EzFindPointsRec(handle, 0, out iServer, out iService, out iId, out iAlternateName, out iTag, out iDescription, out iEngUnits, out iInstParms, out iExtra) == 0) {
						// Populate
						Return = new eDNAPoint();
						Return.ID = iId;
						Return.Name = iServer + "." + iService + "." + iTag;
						Return.Server = iServer;
						Return.Service = iService;
					}
				}

				Configuration.EzFindPointsRemoveKey(handle);
			} else {
				// When the tag search call fails, a description search is tried instead of
				// throwing. Its point is kept only if its Server.Service.Tag name equals Name
				// exactly; otherwise the result is null. FindPointByDescription can still throw on
				// its own failure.
				if (Return == null) {
					Return = FindPointByDescription(Name);
					if (Return == null || Return.Name != Name) return null;
					return Return;
				}
				string Msg = "";
				Configuration.EzFindPointsGetLastError(out Msg);
				throw new eDNAException(Msg);
			}

			// A search that ran but found no record falls back to the same description lookup and
			// the same exact-name rule.
			if (Return == null) {
				Return = FindPointByDescription(Name);
				if (Return == null || Return.Name != Name) return null;
			}
			return Return;
		}

		public string ShortID {
			get {
				// FetchHistory uses this Server.Service.ID form in place of Name whenever ID is
				// set.
				return this.Server + "." + this.Service + "." + ID;
			}
		}

		// Instance Methods
		public bool Bad {
			get {
				// Status is written only by eDNAPointList.UpdateValues, so a point never refreshed
				// that way has Status 0 and reports as not bad.
				if (this.Status == 0) {
					return false;
				} else {
					return true;
				}
			}
		}

		public void UpdateValue()
		{
			string sDesc = "", sUnits = "";
			// The out arguments write straight into Value, LastUpdate and StatusString. Status and
			// ValueString are left untouched.
			int Result = RealTime.DNAGetRTAll(this.Name, out this.Value, out this.LastUpdate, out this.StatusString, out sDesc, out sUnits);
			if (Result != 0)
			{
				string Msg = "";
				RealTime.GetRealTimeError(Result, out Msg);
				Console.WriteLine(Msg);
				throw new eDNAException(Msg);
			}
		}

		public HistoryChannel FetchHistory(DateTime Start, DateTime End, int SampleCount, HistoryChannel.AggregationFunction Func)
		{
			HistoryChannel Return = new HistoryChannel();
			Return.Point = Name;

			// Build Long Name
			string lpName = Name;
			if (!string.IsNullOrEmpty(ID))
			{
				lpName = ShortID;
			}

			// Build output
			UInt32 Handle = 0;
			// Both ends become whole seconds from 1970-01-01 00:00:01, the base AddSample adds
			// back. The cast drops fractions of a second.
			Int32 iStart = (int)(Start - new DateTime(1970, 1, 1, 0, 0, 1, 0)).TotalSeconds;
			Int32 iEnd = (int)(End - new DateTime(1970, 1, 1, 0, 0, 1, 0)).TotalSeconds;

			// Results (Convert)
			string sState = "";
			double dV   = 0;
			int iT      = 0;
			int iRes    = 0;
			int iSample = 0;
			// A positive SampleCount is passed on as is. A negative one is taken as a spacing: a
			// 3600-second window with SampleCount -60 gives 3600 / 60 = 60. A SampleCount of zero
			// reaches the division and throws DivideByZeroException.
			if (SampleCount > 0)
			{
				iSample = SampleCount;
			} else {
				iSample = (int)(End - Start).TotalSeconds / Math.Abs(SampleCount);
			}

			// A zero-length window always asks for one sample.
			if (iStart == iEnd) { iSample = 1; }

			switch (Func)
			{
				// def and raw both use the interpolated query.
				case HistoryChannel.AggregationFunction.def:
				case HistoryChannel.AggregationFunction.raw:
					iRes = History.DnaGetHistInterpUTC(lpName, iStart, iEnd, iSample, ref Handle);
					break;
				case HistoryChannel.AggregationFunction.min:
					iRes = History.DnaGetHistMinUTC(lpName, iStart, iEnd, iSample, ref Handle);
					break;
				case HistoryChannel.AggregationFunction.max:
					iRes = History.DnaGetHistMaxUTC(lpName, iStart, iEnd, iSample, ref Handle);
					break;
				case HistoryChannel.AggregationFunction.avg:
					iRes = History.DnaGetHistAvgUTC(lpName, iStart, iEnd, iSample, ref Handle);
					break;
			}

			if (iRes == 0)
			{
				// Records are read until the call returns nonzero, and each one becomes a sample
				// through AddSample.
				while (History.DnaGetNextHistUTC(Handle, ref dV, ref iT, ref sState) == 0)
				{
					Return.AddSample(dV, iT, sState);
				}
			} else {
				// This default text is kept if GetHistoryError itself fails. Either way the method
				// throws.
				string Msg = "Unknown History Fetch Error";
				try
				{
					History.GetHistoryError(iRes, ref Msg);
				} catch { }
				throw new eDNAException(Msg);
			}

			return Return;
		}

		public string GetUnits()
		{
			string Desc = "", sUnits = "";
			// This is the same call UpdateValue makes, so asking for units also refreshes Value,
			// LastUpdate and StatusString.
			int Result = RealTime.DNAGetRTAll(this.Name, out this.Value, out this.LastUpdate, out this.StatusString, out Desc, out sUnits);
			if (Result != 0)
			{
				String sError = "";
				RealTime.GetRealTimeError(Result, out sError);
				Console.WriteLine(sError);
				throw new eDNAException(sError);
			}

			return sUnits;
		}

		public string GetDescription()
		{
			string sDesc = "", sUnits = "";
			// Like GetUnits, this refreshes the point's live fields as a side effect.
			int Result = RealTime.DNAGetRTAll(this.Name, out this.Value, out this.LastUpdate, out this.StatusString, out sDesc, out sUnits);
			if (Result != 0)
			{
				String Msg = "";
				RealTime.GetRealTimeError(Result, out Msg);
				Console.WriteLine(Msg);
				throw new eDNAException(Msg);
			}

			return sDesc;
		}
	}

	// Point List
	public class eDNAPointList : List<eDNAPoint>
	{
		// Internal Collections
		private string[] PointIDs = null;

		// Functionality
		public static eDNAPointList CreateFromArray(string[] Items)
		{
			// Build out distinct list of Servers/Services
			List<string> Source = new List<string>();
			// Each item with at least two parts contributes its "Server.Service" prefix once;
			// items with no '.' are dropped.
			foreach (string Point in Items)
			{
				string[] Point_Parts = Point.Split(new char[] { '.' });
				if (Point_Parts.Length > 1)
				{
					string Service_Tag = Point_Parts[0] + "." + Point_Parts[1];
					if (!Source.Contains(Service_Tag))
						Source.Add(Service_Tag);
				}
			}


			// Build Result Data
			eDNAPointList Result = new eDNAPointList();

			// Stream All Points From All Referenced Services.
			foreach (string Service_Tag in Source)
			{
				string[] Service_Parts = Service_Tag.Split(new char[] { '.' });
				if (Service_Parts.Length < 2)
					return null;

				// Name
				Configuration.DnaClientSvcConnect(Service_Parts[0] + "." + Service_Parts[1]);

				// Calculate Server Prefix
				string Server_Prefix = Service_Parts[0] + "." + Service_Parts[1];

				// Find Points
				int Handle = 0;
				// Every point of the service is listed and then compared with the requested items.
				if (Configuration.EzFindPoints(Service_Parts[0], Service_Parts[1], "*", "*", "*", "*", "*", "*", "*", out Handle) == 0)
				{
					int iSize = Configuration.EzFindPointsSize(Handle);
					for (int i = 0; i < iSize; i++)
					{
						if (iSize != 0)
						{
							string Server="", Service="", Id="", AlternateName="", Tag="", Desc="", Units="", Extra="", InstParms="";
							if (Configuration.EzFindPointsRec(Handle, i, out Server, out Service, out Id, out AlternateName, out Tag, out Desc, out Units, out Extra, out InstParms) == 0)
							{
								// A record matches an item by its prefixed tag, prefixed ID,
								// prefixed alternate name, or bare description. Because of the
								// break, each record is added at most once, under the first item
								// it matches. The result follows the services' record order, not
								// the input order, and items that match nothing are missing from
								// it.
								string pdesc = Server_Prefix + "." + Tag;
								string pld = Server_Prefix + "." + Id;
								string ptd = Server_Prefix + "." + AlternateName;
								foreach (string P in Items)
								{
									if (pdesc == P || pld == P || Desc == P || ptd == P)
									{
										eDNAPoint ePoint = new eDNAPoint();
										ePoint.ID = Id;
										ePoint.Name = pdesc;
										ePoint.Server = Server;
										ePoint.Service = Service;
										ePoint.Reference = P;
										Result.Add(ePoint);
										break;
									}
								}
							}
						}
					}

					// Clean Up
					Configuration.EzFindPointsRemoveKey(Handle);
				}
			}

			// Complete
			return Result;
		}

		// Add
		public new void Add(eDNAPoint P)
		{
			// Clearing the cache makes UpdateValues rebuild its name array on its next call.
			PointIDs = null;
			base.Add(P);
		}

		public void Add(string PN)
		{
			PointIDs = null;
			eDNAPoint E = new eDNAPoint();
			// Only Name is set, so ID stays null and FetchHistory queries by Name.
			E.Name = PN;
			base.Add(E);
		}

		///////////////////////////////////////
		// RUNTIME - Fetch values of points  //
		///////////////////////////////////////

		public HistoryData FetchHistory(DateTime Start, DateTime End, int SampleCount, HistoryChannel.AggregationFunction Func, bool MultiThreaded = true)
		{
			HistoryData Result = new HistoryData();
			// An empty list returns null rather than an empty HistoryData.
			if (this.Count == 0) { return null; }
			if (this.Count == 1)
			{
				// Raw
				Console.WriteLine("Single Channel Execution?");
				// For a single point, any failure is swallowed and an empty channel list is
				// returned.
				try
				{
					Result.Channels.Add(this[0].FetchHistory(Start, End, SampleCount, Func));
				}
				catch { }
				return Result;
			}

			// Multithreaded Execution?
			if ((MultiThreaded) && (this.Count >= eDNAOptions.ThreadedQueryMinChannels))
			{
				// The threaded path returns channels grouped by job, not in list order.
				eDNAThreadedHistoryQuery Q = new eDNAThreadedHistoryQuery(this, Start, End, SampleCount, Func);
				Q.Begin();
				return Q.HD;
			}

			// Otherwise, normal fetch
			foreach (eDNAPoint P in this)
			{
				// Only eDNAException is caught, so that point is skipped and the loop goes on;
				// other exceptions propagate.
				try
				{
					Result.Channels.Add(P.FetchHistory(Start, End, SampleCount, Func));
				}
				catch (eDNAException)
				{
					Console.WriteLine("No History In Channel " + P.Name);
				}
			}

			return Result;
		}

		public void UpdateValues()
		{
			if (this.PointIDs == null || this.PointIDs.Length != this.Count)
			{
				// The names are cached, and built again after these Add methods or when a
				// removal through the inherited List methods changes the count.
				this.PointIDs = new string[this.Count];
				{
					int lPos = 0;
					foreach (eDNAPoint P in this)
					{
						PointIDs[lPos] = P.Name;
						lPos++;
					}
				}
			}
			// An empty list makes no call.
			if (this.PointIDs.Length == 0) { return; }

			string[] Units = new string[this.Count];
			string[] ValueStrings = new string[this.Count];
			DateTime[] Timestamps = new DateTime[this.Count];
			ushort[] States = new ushort[this.Count];
			double[] Values = new double[this.Count];

			System.Diagnostics.Stopwatch T = new System.Diagnostics.Stopwatch();
			T.Start();
			// All names go in one bulk call, and results come back in separate parallel arrays.
			int Result = RealTime.DNAGetRTCvtList(this.PointIDs, out Values, out ValueStrings, out Timestamps, out States, out Units);
			T.Stop();
			if (Result == 0)
			{
				if (Values != null)
				{
					// Results are paired with list entries by position, so the list order has to
					// match the cached name order.
					for (int i = 0; i < Values.Length; i++)
					{
						this[i].Value = Values[i];
						this[i].ValueString = ValueStrings[i];
						this[i].LastUpdate = Timestamps[i];
						this[i].Status = States[i];
					}
				}
			}
			else
			{
				String Msg = "";
				RealTime.GetRealTimeError(Result, out Msg);
				Console.WriteLine(Msg);
				throw new eDNAException(Msg);
			}
		}
	}

	// Threaded Query Support
	public class eDNAThreadedHistoryQuery
	{
		///////////////////////////////////////////////////////////////////
		// THREADED Implementation Notes
		//
		// Each channel is its own history query. Rather than running
		// them one after another, this class splits the point list into
		// several jobs and runs them on separate threads, up to
		// eDNAOptions.ThreadedQueryMaxThreads - 1 of them.
		//
		// The first job is executed on the calling thread, while the
		// remaining jobs each get a thread of their own. Once all jobs
		// have finished, their channels are merged into one result.
		///////////////////////////////////////////////////////////////////

		///////////////////////////////////////////////////////
		// Internal Class                                    //
		THHistoryJob[] JobList = null;
		/// <summary>
		/// Each job owns its own sublist and result, so the threads write to no shared collection.
		/// Error records a failure message.
		/// </summary>
		private class THHistoryJob
		{
			public eDNAThreadedHistoryQuery Parent;

			public eDNAPointList SubList = new eDNAPointList();
			public HistoryData Result = new HistoryData();
			public string Error;
			public int ID;

			public void Query()
			{
				System.Console.WriteLine("Running Query on Thread ID " + this.ID);
				System.Diagnostics.Stopwatch Watch = new System.Diagnostics.Stopwatch();
				Watch.Start();
				try
				{
					// MultiThreaded is false, so a job never starts another threaded query. A
					// one-point sublist also swallows its own errors.
					this.Result = this.SubList.FetchHistory(Parent.Start, Parent.End, Parent.Samples, Parent.Function, false);
					Watch.Stop();
					System.Console.WriteLine("Query " + this.ID + " Success After " + Watch.Elapsed + " seconds on " + this.SubList.Count + " points");
				}
				catch (Exception e)
				{
					Watch.Stop();
					Console.WriteLine("Query " + this.ID + " Failed After " + Watch.Elapsed + " seconds - " + e.Message + " / " + e.StackTrace);
					this.Error = e.Message;
				}
			}
		}

		public DateTime Start;
		public DateTime End;
		public eDNAPointList PL;
		public HistoryChannel.AggregationFunction Function;
		public int Samples;
		public HistoryData HD;

		public eDNAThreadedHistoryQuery(eDNAPointList List, DateTime StartTime, DateTime EndTime, int SampleCount, HistoryChannel.AggregationFunction Func) {
			PL = List;
			Start = StartTime;
			End = EndTime;
			Samples = SampleCount;
			Function = Func;
		}

		// Job Worker
		public void RunQueryJob(object x) {
			// x is the boxed job index passed to Thread.Start.
			int i = (int)x;
			try {
				JobList[i].Query();
			} catch (Exception e) {
				System.Console.WriteLine("Job Exception: "+e.Message+" / "+e.StackTrace);
				JobList[i].Error = e.Message;
			}
		}

		// Manages Job
		public bool Begin() {
			// Sort Into Jobs
			int Threads = this.PL.Count;
			// One job per point, up to the cap: 8 points give 8 jobs, 20 points with a maximum of
			// 12 give 11.
			if (Threads >= eDNAOptions.ThreadedQueryMaxThreads) { Threads = eDNAOptions.ThreadedQueryMaxThreads - 1; }
			System.Console.WriteLine("Distributing fetches for "+this.PL.Count+" Points Over "+Threads+" Threads.");

			int s = 0;
			JobList = new THHistoryJob[Threads];
			for (int i = 0; i < this.PL.Count; i++) {
				// Points are dealt round-robin: with 11 jobs, point 13 goes to job 2. Because
				// there are never more jobs than points, every job gets at least one point and no
				// slot stays null.
				int j = i % Threads;
				if (JobList[j] == null) { JobList[j] = new THHistoryJob(); }
				JobList[j].Parent = this;
				JobList[j].SubList.Add(this.PL[i]);
				JobList[j].ID = j;
				s++;
				if (s >= Threads) { s=0; }
			}
			// T[0] is never created, because job 0 runs on the calling thread; this is why both
			// loops below start at 1.
			System.Threading.Thread[] T = new System.Threading.Thread[Threads];

			// Run Jobs As Threads (Except First One, Which We Run On This Thread)!
			for (int i=1; i<Threads; i++) {
				T[i] = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(this.RunQueryJob));
				T[i].Start(i);
			}
			// Job 0 runs here and blocks until its fetch is done, while the other jobs run at the
			// same time.
			RunQueryJob(0);
			System.Console.WriteLine("Main Thread Ready");

			// Main Thread, Just Wait?
			bool Up = false;
			// Every 100 ms the loop checks the started threads, and it stops once none is alive.
			while (true) {
				Up = false;
				for (int i=1; i<Threads; i++) {
					if (T[i].IsAlive) {
						Up = true;
						break;
					}
				}
				if (!Up) { break; }
				System.Threading.Thread.Sleep(100);
			}

			// Merge Back
			this.HD = new HistoryData();
			// Channels are merged job by job. With 3 jobs and points 0 to 5, the order becomes 0,
			// 3, 1, 4, 2, 5.
			for (int i = 0; i < Threads; i++)
			{
				foreach (HistoryChannel HC in this.JobList[i].Result.Channels) {
					this.HD.Channels.Add(HC);
				}
			}

			// Complete
			return true;
		}
	}
}

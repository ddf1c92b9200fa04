using ARDIDriverFramework;
using eDNA;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PIHistoryDriver
{
    class Program
    {
        /// <summary>
        /// The main body of the ARDI driver.  In reality an ARDI driver will statically just look like this.
        /// </summary>
        static void Main(string[] args)
        {
            var Driver = new PIHistoryDriver();
            Driver.DebugLevel = 255;
            Driver.Run(args);
            // This waits for Enter so the console window stays open after Run returns.
            Console.ReadLine();
        }

        /// <summary>
        /// One half of the driver, the driver core, is what this portion is called.  This is an ARDI history driver
        /// so it's an ARDIHistoryDriver, that's the baseline need.
        /// </summary>
        private class PIHistoryDriver : ARDIHistoryDriver
        {
            /// <summary>
            /// For this level right here in the driver construction, I create a connection class (defined below)
            /// as the core basically of the driver.
            /// </summary>
            public override ARDICore CreateCore()
            {
                return new PIHistoryConnection();
            }
        }

        /// <summary>
        /// The Historical driver connection is the basic class here, it's what we'll be using as the core.
        /// </summary>
        private class PIHistoryConnection : ARDIHistoryDriverCore
        {
            private eDNAPointList EDNAList = new eDNAPointList();                              // The list of eDNA Points we can query with
            private Dictionary<string, List<string>> PathMapping = new Dictionary<string, List<string>>();     // <short name, <reference points>>

            /// <summary>
            /// When it's time to disconnect we basically do nothing, no keep-alive or anything.
            /// </summary>
            public override void Disconnect()
            {
                base.Disconnect();
            }



            /// <summary>
            /// To determine which functions our historian is capable of using, respond "yes" to the ones
            /// we are capable of using
            /// </summary>
            public override bool Supports(string S)
            {
                if (S == "max") return true;
                if (S == "min") return true;
                if (S == "avg") return true;
                // Anything other than these three aggregates is left for the base class to decide.
                return base.Supports(S);
            }

            /// <summary>
            /// Locates the eDNA services and maps the requested addresses to eDNA points.
            /// </summary>
            public override bool Connect()
            {
                Dictionary<string, List<string>> eDNAPointsUsed = new Dictionary<string, List<string>>();
                // First lets get all the eDNA points from the Addresses
                List<string> Paths = new List<string>();
                foreach (KeyValuePair<string, List<PointInfo>> kvp in Addresses)
                {
                    Paths.Add(kvp.Key);
                }

                // Log our connection attempt
                Log(0, "Connecting to Directory Service...");
                // Connect can be called again. Both lists are emptied first so stale points and
                // mappings from an earlier connection don't remain.
                EDNAList.Clear();        // Clear any left over garbage.
                PathMapping.Clear();

                // Enumerate all the addressed (Paths in this case)
                int TotalPaths = Paths.Count();
                int TotalMapped = 0;

                // Firstly: Is there even a chad SERVER to work with?  Search for the chad server.
                // The reason for this is, we need to identify the chad point name associated with each point.
                eDNAService[] allServices = eDNAServices.GetAllServices();
                bool IsChadServer = false;
                foreach (eDNAService a in allServices)
                {
                    // Only a CHaD service running in server mode counts. Other styles or client
                    // modes are skipped.
                    if ((a.Style == eDNAService.ServiceStyle.chad) && (a.Mode == eDNAService.ServiceMode.Active))
                    {
                        IsChadServer = true;
                        break;
                    }
                }
                Chad CS = null;

                if (IsChadServer)
                {
                    // All the chad server stuff converting eDNA point numbers to/from named tags is handled by the SDK.
                    Log(0, "CHaD Server Present In Service Directory");
                    CS = eDNAServices.GetDefaultChad();
                    // If CHaD is present but not connected, no paths are translated. The addresses
                    // go on to the point list exactly as given.
                    if (!CS.IsConnected) Log(0, "CHaD Server Unavailable.");
                    else
                    {
                        Log(0, "Connected To CHaD");
                        // A failure while listing instances ends the CHaD mapping without a log
                        // entry. Paths mapped up to that point are kept.
                        try
                        {

                            // Fetch the point list, remember, it will take some time for the CHaD server to load enough to have the full point list....
                            List<ChadInstance> ChadInstances = CS.GetAllInstances();
                            Log(0, "Inspecting " + ChadInstances.Count + " instances in CHaD");
                            foreach (ChadInstance CheckInstance in ChadInstances)
                            {
                                try
                                {
                                    List<ChadPoint> ChadPoints = CheckInstance.GetPoints(); // Get all the points within this instance/containing asset
                                    string PointFullAddress = "";
                                    foreach (ChadPoint cp in ChadPoints)
                                    {
                                        PointFullAddress = cp.Path + "." + cp.Attribute;

                                        // Paths is changed as matches are found. A second CHaD
                                        // point with the same path and attribute no longer
                                        // matches, so only the first point found is used.
                                        if (Paths.Contains(PointFullAddress))
                                        {
                                            try
                                            {
                                                // Only the first entry equal to this address is
                                                // rewritten, because of the break below. If the same
                                                // path was requested twice, the later copies stay as
                                                // long names and go on to the point list unchanged.
                                                for (int i = 0; i < Paths.Count; i++)
                                                {
                                                    if (Paths[i] == PointFullAddress)
                                                    {
                                                        // The path is swapped for its eDNA point in place.
                                                        // That way the point list built later holds point
                                                        // names where a match was found and the original
                                                        // addresses everywhere else.
                                                        Paths[i] = cp.EDNAPoint;
                                                        if (!eDNAPointsUsed.ContainsKey(cp.EDNAPoint))
                                                        {
                                                            eDNAPointsUsed.Add(cp.EDNAPoint, new List<string>());
                                                        }
                                                        try
                                                        {
                                                            // One eDNA point can serve several asset paths.
                                                            // Every long name is kept so each one gets its own
                                                            // copy of the samples when the query runs.
                                                            eDNAPointsUsed[cp.EDNAPoint].Add(PointFullAddress);
                                                        }
                                                        catch { }
                                                        break;
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                Log(0, "Individual Channel Failed - " + ex);
                                            }


                                        }
                                    }

                                }
                                catch (Exception ex)
                                {
                                    Log(0, "Failed to get data for CHaD Asset " + CheckInstance.Name + " ( " + CheckInstance.Path + " ) " + ex.Message + " / " + ex.StackTrace);
                                }
                            }
                        }
                        catch { }

                    }
                }
                else
                {
                    Log(0, "No CHaD Server Present In Service Directory");
                }


                bool IsLiveServer = false;
                Log(0, "Trying for Live Data rather than CHaD Services...");

                // The previous logic to search for a CHaD will have started a CHaD client in the background.
                // this is like the tear-up for any point we need to query, and is ok.  To prevent it interfering
                // with communications, we'll do a search for the Live service now, and if that succeeds, we'll start
                // using it.... when there's a CHaD service that's auto-started anyway
                eDNAService[] allservices = eDNAServices.GetAllServices();

                foreach (eDNAService s in allservices)
                {
                    if ((s.Style == eDNAService.ServiceStyle.live) && (s.Mode == eDNAService.ServiceMode.Active))
                    {
                        IsLiveServer = true;
                        Log(0, "Found an eDNA Live Service on the Network");
                        break;
                    }
                }

                // A Live server is required even when CHaD mapped everything, because without one
                // Connect fails.
                if (!IsLiveServer)
                {
                    Log(0, "No eDNA Services Found. Connection Failed.");
                    return false;
                }

                // Create the point list from our paths
                eDNAPointList TempList = eDNAPointList.CreateFromArray(Paths.ToArray());
                foreach (eDNAPoint TempPoint in TempList)
                {
                    try
                    {
                        // Several paths can produce the same point name. Their lists are merged
                        // under one key rather than throwing on a duplicate key.
                        if (!PathMapping.ContainsKey(TempPoint.Name))
                        {
                            PathMapping.Add(TempPoint.Name, new List<string>());
                        }
                        if (eDNAPointsUsed.ContainsKey(TempPoint.Reference))
                        {
                            foreach (string eachChadLongName in eDNAPointsUsed[TempPoint.Reference])
                            {
                                PathMapping[TempPoint.Name].Add(eachChadLongName);
                            }
                        }
                        // The point's own reference is always added after any CHaD long names. A
                        // query by plain reference then still maps back, and the entry is never
                        // empty.
                        PathMapping[TempPoint.Name].Add(TempPoint.Reference);
                    }
                    catch
                    {
                    }
                    // The point is added even if building its mapping threw. It can still be
                    // queried, but its samples may have no entry to be reported under.
                    EDNAList.Add(TempPoint);
                    TotalMapped++;
                }
                // TotalPaths counts the addresses requested, so the two numbers here can differ
                // when some points could not be found.
                Log(0, "Located " + EDNAList.Count + " EDNA points for historian query out of " + TotalPaths);
                Log(0, "Connected. Waiting for Query");

                return true;
            }




            /// <summary>
            /// Attempt to run the query from whatever historian we are using.  This will use all the streaming
            /// pushback functions that ARDI provides to minimize memory load and loading times.
            /// </summary>
            public override void Run(ref QueryInfo Q)
            {
                // Run the query
                string ReadMode = "interp";

                // What type of history fetch is this?
                switch (Q.Function)
                {
                    case "min":
                    case "max":
                    case "avg":
                        // Any function other than min, max or avg falls back to interpolated
                        // values. This matches what Supports reports.
                        ReadMode = Q.Function;
                        break;
                    case "value":
                    default:
                        break;
                }

                // From experience there's really no need to over-burden the CHaD server
                // with a kabillion channels and threads when the available number are limited
                // and we can send blocks of channels...
                eDNAOptions.ThreadedQueryMinChannels = 10;
                eDNAOptions.ThreadedQueryMaxThreads = 9;
                // An argument such as -t4 overrides the thread limit. A value that isn't a number
                // is ignored and the default of 9 stays.
                foreach (string arg in Environment.GetCommandLineArgs())
                {
                    if (arg.Length > 1)
                    {
                        if (arg[0] == '-' && arg[1] == 't')
                        {
                            try
                            {
                                eDNAOptions.ThreadedQueryMaxThreads = int.Parse(arg.Substring(2));
                            }
                            catch { }
                        }

                    }
                }

                // Create the point list for this query
                eDNAPointList PL = new eDNAPointList();
                foreach (QueryPoint QP in Q.Points)
                {
                    string EDPoint = QP.Address;
                    foreach (KeyValuePair<string, List<string>> NewMapping in PathMapping)
                    {
                        // Every mapping is scanned with no break, so if an address appears under
                        // several keys, the last key found is used.
                        if (NewMapping.Value.Contains(EDPoint))
                        {
                            EDPoint = NewMapping.Key;
                        }
                    }


                    foreach (eDNAPoint EP in EDNAList)
                    {
                        // Both the mapped name and the raw address are tried against both Name and
                        // Reference. Only the first matching point is added, so an address
                        // matching nothing is silently dropped from the query.
                        if (EP.Name == EDPoint ||
                            EP.Name == QP.Address ||
                            EP.Reference == EDPoint ||
                            EP.Reference == QP.Address
                            )
                        {
                            PL.Add(EP);
                            break;
                        }
                    }
                }
                Log(0, "Requesting History on " + PL.Count + " Data Points!");



                // Prepare sets our starting position in ARDI; the framework calls
                // Finish after Run returns, once the Samples are in
                Q.Prepare();

                try
                {
                    //
                    // Write the expanded point mapping information for assistance
                    // Shortname / Chad Longname / Point
                    //
                    System.IO.TextWriter writer = System.IO.File.CreateText("c:\\tmp\\querypointlist.csv");
                    int idx = -1;
                    writer.WriteLine("Short ID,Extended ID,Chad/Ref ID");
                    foreach(eDNAPoint tempedn in PL)
                    {
                        idx++;
                        // A point with no Reference gets a line with only two columns.
                        if (tempedn.Reference != null)
                        {
                            writer.WriteLine(tempedn.ShortID + "," + tempedn.Name + "," + tempedn.Reference);
                        }
                        else
                        {
                            writer.WriteLine(tempedn.ShortID + "," + tempedn.Name);
                        }
                    }

                    // Write to the files, clear and close
                    writer.Flush();
                    writer.Close();
                }
                catch (Exception evr)
                {
                    Console.WriteLine("Exception: " + evr.Message);
                }

                HistoryData history = new HistoryData();
                // The four reads are separate ifs over one ReadMode value, so exactly one of them
                // runs.
                if (ReadMode == "interp") history = PL.FetchHistory(Q.Start, Q.End, Q.Grain, HistoryChannel.AggregationFunction.raw, true);
                if (ReadMode == "min") history = PL.FetchHistory(Q.Start, Q.End, Q.Grain, HistoryChannel.AggregationFunction.min, true);
                if (ReadMode == "max") history = PL.FetchHistory(Q.Start, Q.End, Q.Grain, HistoryChannel.AggregationFunction.max, true);
                if (ReadMode == "avg") history = PL.FetchHistory(Q.Start, Q.End, Q.Grain, HistoryChannel.AggregationFunction.avg, true);

                // At this point, we've grabbed all of the hitory for all of the points.  Now we need to iterate that
                // history and pass it back into ARDI
                if (history != null)
                {
                    // Iterate the channels
                    foreach (HistoryChannel C in history.Channels)
                    {
                        // now itarate the records
                        foreach (HistoryRecord HR in C.Records)
                        {
                            // Records with Null quality are never passed back to ARDI.
                            if (HR.Quality != eDNAPoint.Quality.Null)
                            {
                                try
                                {
                                    // C.Point is used as the PathMapping key, so it must equal the
                                    // point Name the mapping was built with. A missing key throws,
                                    // and the catch drops that record without reporting.
                                    foreach (string EachMap in PathMapping[C.Point])
                                    {
                                        Q.Sample(EachMap, HR.Stamp, HR.Value.ToString());
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}

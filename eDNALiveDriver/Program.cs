/*
 * Runs an ARDI live driver whose core reads values from eDNA and passes them to ARDI channels.
 * Main hands control to the framework through Run, which gets the core from CreateCore. Connect
 * turns each channel address into an eDNA point name. It resolves those names first through a
 * connected CHaD history service and then directly through eDNAPointList, and records which
 * channels each point feeds. Poll refreshes all resolved points in one batch and sends each value
 * to every channel mapped to it, using the maps that Connect fills; Connect itself ends with a
 * first Poll.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ARDIDriverFramework;
using eDNA;
using System.Diagnostics;

namespace eDNALiveDriver
{
    class Program
    {
        static void Main(string[] args)
        {
            eDNALiveDriver driver = new eDNALiveDriver();
            driver.DebugLevel = LogLevel.Error | LogLevel.Information;
            driver.Run(args);
            // The exit message is logged only once Run has returned.
            driver.Log(LogLevel.Information, "Driver Exited");
        }
        private class eDNALiveDriver : ARDILiveDriver
        {
            public override ARDICore CreateCore()
            {
                // Each call yields a new connection whose collections start empty.
                return new eDNALiveConnection();
            }
        }

        private class eDNALiveConnection: ARDILiveDriverCore
        {
            /// <summary>
            /// Holds the eDNA points that Poll refreshes, with each point name added at most once.
            /// </summary>
            private eDNAPointList List = new eDNAPointList();
            /// <summary>
            /// Maps an eDNA point name to the channel paths (service prefix plus trimmed key) that
            /// it feeds; Poll turns these paths back into keys through ChannelKeys.
            /// </summary>
            private Dictionary<string, List<string>> PathMapping = new Dictionary<string, List<string>>();
            // Channel name (service + trimmed key) to the key it has in Addresses, which NewData takes.
            private Dictionary<string, string> ChannelKeys = new Dictionary<string, string>();

            /// <summary>
            /// Returns false only when there is neither a connected CHaD nor an active live
            /// service. Otherwise it starts eDNA services, marks the core connected and returns
            /// true, even if some channels stay unmapped.
            /// </summary>
            public override bool Connect()
            {
                string ServiceName = "";
                if (Address != null)
                {
                    // Only the text before the first ':' becomes the service prefix: Address
                    // "ABC:x" gives "ABC", while a null Address or one that starts with ':' leaves
                    // the prefix empty.
                    string[] parts = Address.Split(':');
                    if (parts[0] != "")
                    {
                        ServiceName = parts[0];
                    }

                }
                List<string> points = new List<string>();
                foreach (KeyValuePair<string, List<PointInfo>> kvp in Addresses)
                {
                    // Keys are trimmed before the prefix is added, so key " P1 " under prefix
                    // "ABC" becomes "ABCP1". Two keys that trim to the same name add that name
                    // twice, and ChannelKeys keeps the later key.
                    points.Add(ServiceName + kvp.Key.Trim());
                    ChannelKeys[ServiceName + kvp.Key.Trim()] = kvp.Key;
                }
                // count keeps the starting total for the final "mapped / count" log, because
                // points shrinks as channels are resolved.
                int count = points.Count;
                int mapped = 0;

                Log(LogLevel.Information, "Connecting to Directory Service...");
                // Clearing both collections lets Connect run again without keeping points or
                // mappings from an earlier attempt.
                List.Clear();
                PathMapping.Clear();

                //First Try loading from CHaD
                bool foundChad = false;
                // An active service of history style is taken as the sign that CHaD is present,
                // and the loop stops at the first match.
                foreach (eDNAService service in eDNAServices.GetAllServices())
                {
                    if (service.Style == eDNAService.ServiceStyle.history && service.Mode == eDNAService.ServiceMode.Active)
                    {
                        foundChad = true;
                        break;
                    }
                }
                Chad chad = null;
                if (foundChad)
                {
                    Log(LogLevel.Information, "CHaD Server Present In Service Directory");

                    // The result is kept in chad so that the fallback check below can tell whether
                    // CHaD was usable.
                    chad = eDNAServices.GetDefaultChad();
                    if (!chad.IsConnected)
                    {
                        Log(LogLevel.Information, "CHaD Server Unavailable.");
                    }
                    else
                    {
                        Log(LogLevel.Information, "Looking Up IDs from CHaD");
                        try
                        {
                            List<ChadInstance> instances = chad.GetAllInstances();
                            Console.WriteLine("Located " + instances.Count + " chad instances.");
                            foreach (ChadInstance instance in instances)
                            {
                                try
                                {
                                    List<ChadPoint> chadpoints = instance.GetPoints();
                                    string path = "";
                                    foreach (ChadPoint chadpoint in chadpoints)
                                    {
                                        // A CHaD point matches a channel when its Path, a dot and
                                        // its Attribute together equal that channel's point name;
                                        // for example, Path "ABC.P" with Attribute "V" gives
                                        // "ABC.P.V".
                                        path = chadpoint.Path + "." + chadpoint.Attribute;
                                        if (points.Contains(path))
                                        {
                                            try
                                            {
                                                try
                                                {
                                                    // One historian point can feed several channels, so
                                                    // each eDNA point name maps to a list of channel
                                                    // paths rather than to a single one, and is polled once.
                                                    if (!PathMapping.ContainsKey(chadpoint.EDNAPoint))
                                                    {
                                                        PathMapping.Add(chadpoint.EDNAPoint, new List<string>()); 
                                                        List.Add(chadpoint.GetPoint());
                                                    }
                                                    PathMapping[chadpoint.EDNAPoint].Add(path);
                                                    // Removing the matched path stops the direct lookup
                                                    // below from resolving it again, and anything still
                                                    // left in points at the end is reported as unmapped.
                                                    points.Remove(path);
                                                    mapped++;
                                                }
                                                catch { }
                                            }
                                            catch { }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failing instance is logged and skipped, so the remaining
                                    // instances are still searched.
                                    Log(LogLevel.Information, "Unable to process instance " + instance.Name + " / " + instance.Path + " - " + ex.Message + " / " + ex.StackTrace);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Log(LogLevel.Information, "Problem Processing CHaD Instances - " + ex.Message + " / " + ex.StackTrace);
                        }
                    }
                }
                else
                {
                    Log(LogLevel.Information, "No CHaD Server Present In Service Directory");
                }

                // The live-service check runs only when CHaD was absent or not connected; a
                // connected CHaD skips it even if it mapped no channels.
                if (chad == null || !chad.IsConnected)
                {
                    //Then Look for Live Data
                    bool live = false;

                    Log(LogLevel.Information, "Trying for Live Data rather than CHaD Services...");
                    foreach (eDNAService service in eDNAServices.GetAllServices())
                    {
                        if (service.Style == eDNAService.ServiceStyle.live && service.Mode == eDNAService.ServiceMode.Active)
                        {
                            live = true;
                            Log(LogLevel.Information, "Found an eDNA Live Service on the Network");
                            break;
                        }
                    }


                    if (!live)
                    {
                        Log(LogLevel.Information, "No eDNA Services Found. Connection Failed.");
                        Connected = false;
                        return false;
                    }
                }

                Log(LogLevel.Information, "Validation.");

                Log(LogLevel.Information, "Validating Points...");

                // Each channel still in points is looked up directly by name, and the point's
                // Reference is used as the channel path, both for the mapping and for removal from
                // points.
                foreach (eDNAPoint point in eDNAPointList.CreateFromArray(points.ToArray()))
                {
                    try
                    {
                        // A point that CHaD already mapped is polled once, for all its channels.
                        if (!PathMapping.ContainsKey(point.Name))
                        {
                            PathMapping.Add(point.Name, new List<string>());
                            List.Add(point);
                        }
                        PathMapping[point.Name].Add(point.Reference);
                        points.Remove(point.Reference);
                    }
                    catch { }
                    // mapped goes up for each point that CreateFromArray returns, whether or not
                    // adding it above succeeded.
                    mapped++;
                }
                // Services are started only after List is complete and before the first Poll.
                eDNAServices.Start();
                Connected = true;
                Log(LogLevel.Information, "Connected");
                Log(LogLevel.Information, "Mapped " + mapped + " / " + count + " Points");
                // By now points holds only the channels that neither CHaD nor the direct lookup
                // resolved.
                if (points.Count > 0)
                {
                    Log(LogLevel.Information, "Some Channels Unmapped...");
                }
                else
                {
                    Log(LogLevel.Information, "All Channels Mapped!");
                }
                foreach (string channel in points)
                {
                    Log(LogLevel.Information, "  Unmapped: " + channel);
                }
                try
                {
                    // An immediate Poll sends initial values, and any failure in it is swallowed
                    // so that Connect still returns true.
                    Poll();
                }
                catch { }
                return true;
            }

            /// <summary>
            /// Refreshes all points with a single UpdateValues call, then sends each point's value
            /// to every channel path in PathMapping, turning each path back into its Addresses key
            /// through ChannelKeys.
            /// </summary>
            public override void Poll()
            {
                Stopwatch stopWatch = new Stopwatch();
                stopWatch.Start();
                List.UpdateValues();
                stopWatch.Stop();
                foreach (eDNAPoint point in List)
                {
                    // A failure for one point, such as a path missing from ChannelKeys, is
                    // swallowed so that the other points are still sent.
                    try
                    {
                        // A non-empty ValueString is sent as text after dropping a trailing ".000",
                        // so "12.000" becomes "12" and "12.0005" stays. An empty ValueString falls
                        // back to the numeric Value.
                        if (point.ValueString != "")
                        {
                            // The trim rewrites ValueString on the point object itself before the
                            // value is sent.
                            if (point.ValueString.EndsWith(".000"))
                                point.ValueString = point.ValueString.Remove(point.ValueString.Length - 4);
                            foreach (string path in PathMapping[point.Name])
                            {
                                NewData(ChannelKeys[path], point.ValueString);
                            }
                        }
                        else
                        {
                            foreach (string path in PathMapping[point.Name])
                            {
                                // The numeric Value is sent in its ToString form.
                                NewData(ChannelKeys[path], point.Value.ToString());
                            }
                        }
                    }
                    catch { }
                }
                // The base Poll runs after every NewData call for this cycle.
                base.Poll();
            }
        }
    }
}

using System;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using System.Xml;

namespace ARDIDriverFramework
{
   /// <summary>
   /// This is the back-off delay shared by the configuration and network-port retry loops. Success
   /// resets it to two seconds.
   /// </summary>
   class RecurringFailure
   {
       public int WaitTime = 2000;

       public void Success()
       {
           WaitTime = 2000;
       }
       public void Failure()
       {
           WaitTime *= 2;
           // The wait doubles on each failure and is capped at two minutes: 2s, 4s, 8s, and so on
           // up to 120s after about six failures.
           if (WaitTime > 2 * 60 * 1000)
               WaitTime = 2 * 60 * 1000;
       }
   }
    // This class is responsible for handling commands from the physical IPC interface
    public class ARDIIPCHandler
    {
        // ARDI Driver
        public ARDIDriver Driver;

        // Process Command
        public virtual void Command(string S, Stream Resp)
        {
            SendError(Resp);
        }

        // Send Some Content
        public void SendContent(string S, Stream Resp)
        {
            // The writer is not disposed. Closing the stream instead ends the client connection
            // after one reply, so the handler's read loop sees the stream closed on the next read.
            StreamWriter Wr = new StreamWriter(Resp);
            Wr.WriteLine(S);
            Wr.Flush();

            Resp.Close();
        }

        // Send a Generic Error
        protected void SendError(Stream Resp)
        {
            StreamWriter Wr;
            try
            {
                Wr = new StreamWriter(Resp);
                // WriteLine adds its own newline after the "\n", so the client receives "ERROR"
                // followed by an empty line. SendOK does the same.
                Wr.WriteLine("ERROR\n");
                Wr.Flush();
                // Failures here are swallowed because the client may already have disconnected.
                Resp.Close();
            }
            catch { }

        }

        // Send a Generic OK
        protected void SendOK(Stream Resp)
        {
            StreamWriter Wr = new StreamWriter(Resp);
            Wr.WriteLine("OK\n");
            Wr.Flush();
            Resp.Close();
        }
    }
    // This class is responsible for a single ARDI driver.
    public class ARDIDriver
    {
        public int Port;
        public int SubPort;
        public string Host;
        public int DebugLevel = 1;
        public string LogFile = "";
        public bool Shutdown = false;
        public Dictionary<string, string> Options = new Dictionary<string, string>();
        public List<ARDICore> Cores = new List<ARDICore>();
        public Dictionary<int, LookupTable> LookupTables = new Dictionary<int, LookupTable>();
        Thread IPCHostThread = null;
        TcpListener IPCSocket = null;
        ARDIIPCHandler IPC = null;
        TextWriter LogWriter = null;

        public string ForceAddress = null;

        public virtual ARDICore CreateCore()
        {
            return null;
        }

        public virtual ARDIIPCHandler CreateIPC()
        {
            return null;
        }

        public void InitLogging()
        {
            if ( LogFile == "DEFAULT" ) {
                LogFile = "c:\\windows\\temp\\ardi-driver-" + Port.ToString() + ".log";
            }

            if (LogFile != "")
            {
                if (!File.Exists(LogFile))
                {
                    LogWriter = File.CreateText(LogFile);
                }
                else
                    LogWriter = File.AppendText(LogFile);
            }
            else
                LogWriter = Console.Out;

            Log(0, "-----DRIVER STARTUP------");
        }

        public void ParseArguments(string[] Args)
        {
            if (Args.Length > 0)
                Port = Int32.Parse(Args[0]);

            if (Args.Length > 1)
                Host = (Args[1]);

            // Arguments from the third onward are scanned for options. "--forceaddress" as the
            // last argument has no value; reading past the end throws, and the catch leaves
            // ForceAddress null.
            for (int i = 2; i < Args.Length; i++) {
                if (Args[i] == "--forceaddress") {
                    try {
                        ForceAddress = Args[i + 1];
                        i++;
                    } catch {

                    }
                }
            }
        }

        // This writes a message to the log stream
        public void Log(int LogLevel, string Message)
        {
            // DebugLevel acts as a bit mask: a message logs when any of its bits are set in
            // DebugLevel. Level 0 always logs.
            if ((LogLevel & DebugLevel) != 0 || LogLevel == 0)
            {
                // Output goes to LogWriter, set up in InitLogging: the log file, or the console.
                lock (LogWriter)
                {
                    LogWriter.WriteLine(Message);
                    LogWriter.Flush();
                }
            }
        }

        // Restart the driver
        public void Restart()
        {
            // Start shutting them all down.
            int MaxDelay = 0;
            foreach (ARDICore Core in Cores)
            {
                Core.Shutdown = true;
                if (Core.SampleRate > MaxDelay)
                    MaxDelay = Core.SampleRate;
            }

            // Wait for the Maximum sample time x 1.2 and then clear off the cores.
            Thread.Sleep((int)(1.2f * MaxDelay) * 1000);
            Cores.Clear();
            LookupTables.Clear();
            GetDriverInfo();
        }

        // Retrieve configuration information for this driver
        protected void GetDriverInfo()
        {
            RecurringFailure Fail = new RecurringFailure();

            // Try and connect to the server to retrieve our configuration
            while (!Shutdown) {
                try {
                    Log(1, "Requesting Driver Info from http://" + Host + "/api/driverdata?port=" + Port);
                    HttpWebRequest Req = (HttpWebRequest)WebRequest.Create("http://" + Host + "/api/driverdata?port=" + Port);
                    // Get the response
                    HttpWebResponse Resp = (HttpWebResponse)Req.GetResponse();
                    StreamReader Rd = new StreamReader(Resp.GetResponseStream());

                    // Load and parse (validate XML)
                    String XML = Rd.ReadToEnd();
                    // LoadDriverInfo reports parse failures by returning false, not by throwing,
                    // so a malformed reply still counts as a success and ends the retry loop.
                    LoadDriverInfo(XML);
                    Fail.Success();
                    break;
                } catch {
                    Log (0, "Unable to connect to ARDI to load configuration.");
                    Thread.Sleep(Fail.WaitTime);
                    Fail.Failure();
                }
            }
        }

        // Load a configuration into the driver
        private bool LoadDriverInfo(string S)
        {
            XmlDocument XD = new XmlDocument();

            try
            {
                XD.LoadXml(S);

                // Look for the LOOKUPS node
                XmlNodeList Nodes = XD.GetElementsByTagName("lookups");
                // Lookup tables load before any core is created, because each core checks
                // LookupTables while reading its points.
                if (Nodes.Count > 0 && Nodes[0].InnerText == "present")
                    LoadLookupTables();
                
                Nodes = XD.GetElementsByTagName("source");
                foreach (XmlNode N in Nodes)
                {
                    // SubPort is overwritten for every source, so it holds the value of the last
                    // source read.
                    this.SubPort = Int32.Parse(N.Attributes["subport"].Value);
                    // CreateCore must be overridden. The base version returns null, and the next
                    // line would then throw, abandoning the remaining sources.
                    ARDICore Core = this.CreateCore();
                    Core.AssetID = N.Attributes["id"].Value;

                    Core.Driver = this;
                    Cores.Add(Core);

                    // Format all of the attributes into a dictionary
                    Dictionary<string, string> Opts = new Dictionary<string, string>();

                    // Convert the Attributes to Reportable Options
                    foreach (XmlAttribute A in N.Attributes)
                        Opts.Add(A.Name, A.Value);

                    Core.GetAdditionalConfig(Opts);

                    Log(1, "Loaded New Source/Core " + N.Attributes["id"].Value);

                    try
                    {
                        // Initialise blocks in LoadConfig until the core's configuration arrives
                        // or the driver shuts down, so sources are brought up one after another.
                        Core.Initialise();
                    } catch (Exception E) {
                        Log(0, "Unable to initialise source " + Core.AssetID + " - " + E.Message);
                    }
                }

                return true;
            }
            catch (System.Exception E)
            {
                return false;
            }
        }

        // Run the IPC Port - this is a separate thread
        private void IPCThread()
        {
            RecurringFailure Fail = new RecurringFailure();

            while (!Shutdown)
            {
                try
                {
                    // Open the port for communication
                    IPCSocket = new TcpListener(IPAddress.Any, this.Port);
                    Log(1, "IPC Port Opened: " + Port.ToString());
                    Fail.Success();
                }
                catch (System.Exception E)
                {
                    Log(0, "Unable to open IPC port " + Port.ToString() + " - " + E.Message);
                    Fail.Failure();
                    // On this path the wait grows before sleeping, unlike the configuration loops,
                    // which sleep first. The first retry therefore waits four seconds.
                    Thread.Sleep(Fail.WaitTime);

                    try
                    {
                        IPCSocket.Stop();
                    }
                    catch { }
                    IPCSocket = null;
                }

                if (IPCSocket != null)
                {
                    try
                    {
                        IPCSocket.Start();
                    }
                    catch (System.Exception E)
                    {
                        Log(0, "Unable to START IPC port " + Port.ToString() + " - " + E.Message);
                        Fail.Failure();
                        Thread.Sleep(Fail.WaitTime);
                        IPCSocket = null;
                        continue;
                    }


                    int RecurringFailures = 0;
                    while (!Shutdown)
                    {
                        // Wait for an incoming connection
                        TcpClient Client = null;

                        try
                        {
                            Client = IPCSocket.AcceptTcpClient();
                            RecurringFailures = 0;
                        }
                        catch (Exception E)
                        {
                            RecurringFailures++;
                            // After four accept failures in a row, the listener is stopped and
                            // the outer loop builds a new one on the freed port.
                            if (RecurringFailures > 3)
                            {
                                IPCSocket.Stop();
                                break;
                            }
                        }

                        // If we have a new connection then process the commands on it.
                        if (Client != null)
                        {
                            // Read in the command from the Client
                            Stream S = Client.GetStream();
                            TextReader Rd = new StreamReader(S);

                            // One connection may carry many commands, one per line. The loop ends
                            // when the client closes, a read fails, or a handler closes the
                            // stream.
                            while (true)
                            {
                                string C = null;

                                try
                                {
                                    C = Rd.ReadLine();
                                }
                                catch
                                {
                                    break;
                                }

                                if (C == null)
                                    break;

                                // Commands run on the listener thread, so a slow command holds up
                                // every other client. A client gone before its reply, or a failing
                                // handler, ends only this connection.
                                try
                                {
                                    IPC.Command(C, S);
                                }
                                catch
                                {
                                    break;
                                }
                            }
                            Client.Close();
                        }
                    }
                }
            }
        }

        // Initialise the IPC functionality
        public void InitIPC()
        {
            // CreateIPC must be overridden. The base version returns null.
            IPC = CreateIPC();
            IPC.Driver = this;
            IPCHostThread = new Thread(new ThreadStart(IPCThread));
            IPCHostThread.Start();
        }

        // Load the lookup tables from the server
        private void LoadLookupTables()
        {
            HttpWebRequest Req = (HttpWebRequest)WebRequest.Create("http://" + Host + "/api/getlookuptables");
            // Get the response
            HttpWebResponse Resp = (HttpWebResponse)Req.GetResponse();
            TextReader Rd = new StreamReader(Resp.GetResponseStream());

            int Current = 0;

            string Ln = Rd.ReadLine();

            Log(1, "Loading Lookup Tables from Server");
            while (Ln != null)
            {
                string[] Components = Ln.Split('\t');

                if (Components.Length == 1)
                {
                    // Empty line
                    if (Components[0] == "")
                    {
                        Ln = Rd.ReadLine();
                        continue;
                    }

                    // New Lookup Table
                    if (Components[0][0] == '!')
                    {
                        // A header line such as "!xx12" selects table 12: the first three
                        // characters are skipped and the rest must parse as an integer.
                        Current = Int32.Parse(Components[0].Substring(3));
                    }
                }
                else
                {
                    // Data lines are "value<TAB>text". Rows with empty text are skipped, so those
                    // values resolve to "None / Unknown" during queries.
                    if (Components[1] == "")
                     {
                           Ln = Rd.ReadLine();
                           continue;
                     }

                    if (!LookupTables.ContainsKey(Current))
                        LookupTables.Add(Current, new LookupTable());

                    // A value repeated within one table throws from Dictionary.Add and aborts the
                    // whole load. Rows before any header land in table 0.
                    LookupTables[Current].Add(Int32.Parse(Components[0]), Components[1]);
                }

                Ln = Rd.ReadLine();
            }
            Log(1, "Lookup Table Loading Complete");
        }
    }

    public class PointInfo
    {
        public Transformation Tx = null;
        public string Name;
        public int LookupID = -1;
    }

    // This class is a single ARDI core - a single connection to a device (or a pair when in high-speed mode)
    public class ARDICore
    {
        public string Address;
        public int Profile = 1;
        public int SampleRate = 30;
        public ARDIDriver Driver;
        public bool Shutdown = false;
        public string AssetID;
        public  Dictionary<string, List<PointInfo>> Addresses = new Dictionary<string, List<PointInfo>>();
        public Dictionary<string, Transformation> Transformations = new Dictionary<string,Transformation>();
        TextWriter LogWriter = null;


        // This function is executed to retrieve any additional configuration in a driver specific manner
        // Default procedure is no additional information required.
        public virtual void GetAdditionalConfig(Dictionary<string, string> Options)
        {

        }

        // Connect gets called by some threads that need it.
        public virtual bool Connect()
        {
            return false;
        }

        // This returns the name of the driver to support the connection - used for logging
        // and also for lookup of the driver config.
        public virtual string GetDriverTypeName()
        {
            return "live";
        }

        // Initialise the Core
        public void Initialise()
        {
            InitLogging();
            
            LoadConfig();
        }

        private void InitLogging()
        {
            if (Driver.LogFile != "")
            {
                // The file path uses the asset, the profile and the driver type, so live and
                // historical cores for the same asset log separately.
                string LogFile = "c:\\windows\\temp\\ardi-source-" + this.AssetID + "-" + Profile.ToString() + "-" + GetDriverTypeName();
                // Opened shared, since a core recreated by a restart opens the file while the old
                // core's writer still holds it.
                if (!File.Exists(LogFile))
                {
                    LogWriter = new StreamWriter(File.Open(LogFile, FileMode.Create, FileAccess.Write, FileShare.ReadWrite));
                }
                else
                    LogWriter = new StreamWriter(File.Open(LogFile, FileMode.Append, FileAccess.Write, FileShare.ReadWrite));
            }
            else
                LogWriter = Console.Out;
        }

        // This writes a message to the log stream
        public void Log(int LogLevel, string Message)
        {
            if ((LogLevel & Driver.DebugLevel) != 0 || LogLevel == 0)
            {
                lock (LogWriter)
                {
                    LogWriter.WriteLine(Message);
                    LogWriter.Flush();
                }
            }
        }

        public virtual void Start()
        {

        }

        public void LoadConfig()
        {
            RecurringFailure Fail = new RecurringFailure();

            // Try and connect to the server to retrieve our configuration
            while (!Driver.Shutdown)
            {
                string M = "0";
                // The server is told the mode: 0 for live cores and 1 for any other type, such as
                // "hist".
                if (this.GetDriverTypeName() != "live")
                    M = "1";

                try
                {
                    Log(1, "Requesting Core Info from http://" + Driver.Host + "/api/sourcedata?asset=" + AssetID + "&mode=" + M + "&profile=" + Profile);
                    HttpWebRequest Req = (HttpWebRequest)WebRequest.Create("http://" + Driver.Host + "/api/sourcedata?asset=" + AssetID + "&mode=" + M + "&profile=" + Profile);

                    // Get the response
                    HttpWebResponse Resp = (HttpWebResponse)Req.GetResponse();
                    StreamReader Rd = new StreamReader(Resp.GetResponseStream());

                    // Load and parse (validate XML)
                    String XML = Rd.ReadToEnd();
                    // LoadCoreInfo appends, so the points of a failed earlier attempt are cleared.
                    Addresses.Clear();
                    LoadCoreInfo(XML);
                    // Start runs only after the configuration is loaded. For historical cores it
                    // calls Connect, and any exception it raises causes the configuration to be
                    // fetched again.
                    Start();
                    Fail.Success();
                    break;
                }catch{
                    Log(1, "Unable to connect to ARDI to load configuration.");
                    Thread.Sleep(Fail.WaitTime);
                    Fail.Failure();
                }
            }
        }

        // Load a configuration into the driver
        private bool LoadCoreInfo(string S)
        {
            XmlDocument XD = new XmlDocument();

            try
            {
                XD.LoadXml(S);

                XmlNodeList TopLevel = XD.GetElementsByTagName("connection");
                // Find the address for this core
                foreach (XmlNode N in TopLevel[0].ChildNodes)
                {
                    if (N.Name == "address")
                        this.Address = N.InnerText;
                    if (N.Name == "name")
                    {
                        String Name = N.InnerText;
                    }
                    if (N.Name == "samplerate")
                        SampleRate = Int32.Parse(N.InnerText);
                }

                TopLevel = XD.GetElementsByTagName("point");

                // Find all of the addresses we will be responsible for
                foreach (XmlNode N in TopLevel)
                {
                    PointInfo Pt = CreatePointInfo();

                    // A point element without the code, transform or address attribute throws
                    // here, and LoadCoreInfo returns false, keeping the points read so far.
                    Pt.Name = N.Attributes["code"].Value;
                    Pt.Tx = null;
                   
                    if (N.Attributes["transform"].Value != "")
                    {
                        Pt.Tx = new Transformation();
                        Pt.Tx.Expression = N.Attributes["transform"].Value;
                    }

                    // Check if this point requires a lookup table
                    string[] Elements = Pt.Name.Split(':');

                    // Codes shaped like "a:5:text" request lookup table 5. An unknown table leaves
                    // LookupID at -1, so the raw value is shown.
                    if (Elements.Length > 2 && Elements[2] == "text")
                    {
                        // Requests a lookup.
                        int lid = Int32.Parse(Elements[1]);
                        if (Driver.LookupTables.ContainsKey(lid))
                            Pt.LookupID = lid;
                    }

                    string Addr = N.Attributes["address"].Value;

                    if (!Addresses.ContainsKey(Addr))
                        Addresses.Add(Addr, new List<PointInfo>());

                    Addresses[Addr].Add(Pt);
                }

                Log(0, "Loaded " + Addresses.Count + " addresses");

                // Use the forced address if one was given on the command line.
                if (Driver.ForceAddress != null)
                    Address = Driver.ForceAddress;

                // Now to test - to reduce the number of addresses.
                foreach (String A in Environment.GetCommandLineArgs()) {
                    if (A.Length > 2)
                    {
                        if (A[0] == '-' && A[1] == 'e')
                        {
                            try
                            {
                                int Count = Int32.Parse(A.Substring(2));
                                List<string> Keys = new List<string>();

                                foreach (String K in Addresses.Keys)
                                    Keys.Add(K);
                                
                                // "-eN" keeps the first N addresses in dictionary order. The log
                                // line names Keys[N-1], and the catch absorbs the index error when
                                // N exceeds the count.
                                for (int i = Count; i < Keys.Count; i++)
                                    Addresses.Remove(Keys[i]);

                                Log(0, "Reducing Keys - you now end on " + Keys[Count - 1] + ".");
                            }
                            catch (Exception E)
                            {
                                Log(0, "Exception Processing Key Number");
                            }
                        }
                        if (A[0] == '-' && A[1] == 's')
                        {
                            try
                            {
                                int Count = Int32.Parse(A.Substring(2));
                                List<string> Keys = new List<string>();

                                foreach (String K in Addresses.Keys)
                                    Keys.Add(K);

                                // "-sN" removes the first N addresses. More than the number
                                // present throws and only logs a message, after the removals
                                // already made.
                                for (int i = 0; i < Count; i++)
                                    Addresses.Remove(Keys[i]);

                                Log(0, "Reducing Keys - you now end with " + Keys[Count] + ".");
                            }
                            catch (Exception E)
                            {
                                Log(0, "Exception Processing Key Number");
                            }
                        }
                    }
                }

                // Success!
                return true;
            }
            catch (System.Exception E)
            {
                return false;
            }
        }

        // An explicit reload message
        public virtual void Reload()
        {
            // LoadCoreInfo only appends to existing lists, so Addresses are cleared here, as
            // LoadConfig also does before each load.
            Disconnect();
            Addresses.Clear();
            LoadConfig();
        }

        public virtual void Disconnect()
        {
        }

        public virtual PointInfo CreatePointInfo()
        {
            return new PointInfo();
        }
    }

    public class LookupTable: Dictionary<int, string>
    {

    }

    // This class is a series of method overrides beyond the outstanding ARDIDriver
    // that manages historical requests
    public class ARDIHistoryDriver : ARDIDriver
    {
        public void Run(String[] Args)
        {
            // Process Command Line Arguments
            ParseArguments(Args);

            // Initialise Logging
            InitLogging();

            // Start Log Output
            Log(0, "Starting Historical Driver on Port " + Port.ToString());

            // Initialise IPC thread
            InitIPC();

            // Initialise the driver (pull all config down from the main server).
            Initialise();

            // The calling thread parks here until Shutdown is set. The network-port thread does
            // the work.
            if (!Shutdown)
            {
                while (!Shutdown)
                    Thread.Sleep(1000);
            }
        }

        public virtual bool Connect()
        {
            return false;
        }

        public void Initialise()
        {
            // Pull all config down from the main server - including our cores.
            GetDriverInfo();
        }

        public ARDIHistoryDriverCore GetCoreByID(int ID)
        {
            string N = ID.ToString();
            foreach (ARDICore C in Cores)
            {
                // Asset IDs are compared as text, so "007" never matches ID 7. A core that is not
                // a history core throws on the cast.
                if (N == C.AssetID)
                    return (ARDIHistoryDriverCore)C;
            }

            return null;
        }

        public override ARDIIPCHandler CreateIPC()
        {
            return new ARDIHistoryIPCHandler();
        }
    }

    // A historical driver core - descends all of the functionality
    // from the default core implementation.
    public class ARDIHistoryDriverCore : ARDICore
    {
        public class Channel
        {
            public class Sample
            {
                public string Value;
                public DateTime Stamp;

                public Sample(DateTime Tm, string Val)
                {
                    Value = Val;
                    Stamp = Tm;
                }
            }

            public List<Sample> Samples = new List<Sample>();
            public int Sequence;

            public Channel(int Nm)
            {
                Sequence = Nm;
            }
        }

        public class QueryInfo : Dictionary<int, Channel>
        {
            public float SecondsBetweenSamples;
            public int TotalSamples = 0;
            public int Grain = -100;
            public DateTime Start, End;
            public string Function = "interp";
            public List<QueryPoint> Points = new List<QueryPoint>();
            public Dictionary<string, List<int>> PointReverseLookup = new Dictionary<string, List<int>>();
            public Dictionary<string, string> Parameters = new Dictionary<string, string>();
            public ARDIHistoryDriverCore Core;
            private bool NativelySupported = false;


            public void Sample(int Name, DateTime Stamp, string Value)
            {
                Channel C = null;

                if (!this.TryGetValue(Name, out C))
                {
                    C = new Channel(Name);
                    this.Add(Name, C);
                }

                // Store the sample
                C.Samples.Add(new Channel.Sample(Stamp, Value));
            }

            public void Sample(string Name, DateTime Stamp, string Value)
            {
                // Samples for an address that no query point asked for are dropped silently.
                if (PointReverseLookup.ContainsKey(Name))
                {
                    // Find the channel to enter it into
                    foreach (int ID in PointReverseLookup[Name])
                    {
                        Channel C = null;

                        if (!this.TryGetValue(ID, out C))
                        {
                            C = new Channel(ID);
                            this.Add(ID, C);
                        }

                        // Store the sample
                        C.Samples.Add(new Channel.Sample(Stamp, Value));
                    }
                }
            }

            public void Prepare()
            {
                // Each position in Points becomes the channel number for its address. Several
                // points sharing an address all receive every sample stored under that address
                // name.
                this.PointReverseLookup.Clear();
                int Count = -1;
                // Generate Data Structures
                foreach (QueryPoint QP in this.Points)
                {
                    Count++;
                    try
                    {
                        if (!PointReverseLookup.ContainsKey(QP.Address))
                            PointReverseLookup.Add(QP.Address, new List<int>());

                        PointReverseLookup[QP.Address].Add(Count);
                    }
                    catch
                    {

                    }
                }

                // Check to see if the driver natively supports the function we are trying to
                // perform
                NativelySupported = Core.Supports(this.Function);
            }

            public void Cleanup()
            {

            }

            public void Finish(TextWriter Wrt)
            {
                // These lines form a minimal HTTP response head with a blank line ending the
                // headers. They are written only when the client passes a "showheaders" parameter,
                // and the CSV body follows directly.
                if (this.Parameters.ContainsKey("showheaders"))
                {
                    Wrt.WriteLine("HTTP/1.1 200 OK");
                    Wrt.WriteLine("Server: ");
                    Wrt.WriteLine("Date: " + DateTime.Now.ToString("r"));
                    Wrt.WriteLine("");
                }

                // If the driver is natively processing the function - then all we need to do is complete our formatting
                if (!NativelySupported)
                {
                    if (this.Function == "avg")
                    {
                        // Calculate the Average for each of the channels and return it with the timestamp of the first point;
                        foreach (QueryPoint QP in this.Points)
                        {
                            // Calculate the stats.
                            try
                            {
                                // A point with no samples has no channel. The indexer then throws,
                                // and the catch logs and drops that point from the output, so a
                                // client gets fewer rows than points rather than a zero.
                                Channel C = this[QP.ID];
                                if (QP.Tx != null && QP.Tx.Expression != "")
                                {
                                    float V = 0;
                                    float Average = 0;
                                    int Samples = 0;
                                    // Perform the transformation for each value before taking average.
                                    foreach (Channel.Sample S in C.Samples)
                                    {
                                        // Values that fail to parse are left out, so samples "4",
                                        // "x", "8" average to 12 / 2 = 6.
                                        if (!float.TryParse(QP.Tx.Apply(S.Value), out V))
                                            continue;
                                        Samples++;
                                        Average += V;
                                    }

                                    // Samples is zero when no value parses; the row then reads 0.
                                    if (Samples != 0)
                                        Wrt.WriteLine(QP.ID + "," + C.Samples[0].Stamp.ToString("yyyy-MM-dd HH:mm:ss") + "," + (Average / Samples).ToString());
                                    else
                                        Wrt.WriteLine(QP.ID + "," + C.Samples[0].Stamp.ToString("yyyy-MM-dd HH:mm:ss") + "," + 0);
                                }
                                else
                                {
                                    float V = 0;
                                    float Average = 0;
                                    int Samples = 0;
                                    foreach (Channel.Sample S in C.Samples)
                                    {
                                        if (!float.TryParse(S.Value, out V))
                                            continue;
                                        Samples++;
                                        Average += V;
                                    }
                                    if (Samples != 0)
                                        Wrt.WriteLine(QP.ID + "," + C.Samples[0].Stamp.ToString("yyyy-MM-dd HH:mm:ss") + "," + (Average / Samples).ToString());
                                    else
                                        Wrt.WriteLine(QP.ID + "," + C.Samples[0].Stamp.ToString("yyyy-MM-dd HH:mm:ss") + "," + 0);
                                }
                            }
                            catch (Exception E)
                            {
                                Core.Log(1, "Failed to return Query Point " + QP.Address + ": " + E.Message);
                            }
                        }
                        Wrt.Flush();
                        return;
                    }
                    else if (this.Function == "min")
                    {
                        // Find the minimum value for each channel return it with the timestamp of the first point.
                        foreach (QueryPoint QP in this.Points)
                        {
                            // Calculate the stats.
                            try
                            {
                                Channel C = this[QP.ID];
                                // A failed TryParse sets its out value to 0, so an unparsable
                                // value is put back to MaxValue and never becomes the minimum.
                                float Min = float.MaxValue;
                                float MinVal = float.MaxValue;
                                if (QP.Tx != null && QP.Tx.Expression != "")
                                {
                                    foreach (Channel.Sample S in C.Samples)
                                    {
                                        if (!float.TryParse(QP.Tx.Apply(S.Value), out Min))
                                            Min = float.MaxValue;

                                        if (Min < MinVal)
                                            MinVal = Min;
                                    }
                                    Wrt.WriteLine(QP.ID + "," + C.Samples[0].Stamp.ToString("yyyy-MM-dd HH:mm:ss") + "," + MinVal);
                                }
                                else
                                {
                                    foreach (Channel.Sample S in C.Samples)
                                    {
                                        if (!float.TryParse(S.Value, out Min))
                                            Min = float.MaxValue;
                                        if (Min < MinVal)
                                            MinVal = Min;
                                    }
                                    Wrt.WriteLine(QP.ID + "," + C.Samples[0].Stamp.ToString("yyyy-MM-dd HH:mm:ss") + "," + MinVal);
                                }

                            }
                            catch (Exception E)
                            {
                                Core.Log(1, "Failed to return Query Point " + QP.Address + ": " + E.Message);
                            }
                        }
                        Wrt.Flush();
                        return;
                    }
                    else if (this.Function == "max")
                    {
                        // Find the maximum value for each channel return it with the timestamp of the first point.
                        foreach (QueryPoint QP in this.Points)
                        {
                            // Calculate the stats.
                            try
                            {
                                Channel C = this[QP.ID];
                                // As with min, an unparsable sample is put back to MinValue, so
                                // it never becomes the maximum. If no value parses, MinValue is
                                // printed.
                                float Max = float.MinValue;
                                float MaxVal = float.MinValue;
                                if (QP.Tx != null && QP.Tx.Expression != "")
                                {
                                    foreach (Channel.Sample S in C.Samples)
                                    {
                                        if (!float.TryParse(QP.Tx.Apply(S.Value), out Max))
                                            Max = float.MinValue;

                                        if (Max > MaxVal)
                                            MaxVal = Max;
                                    }
                                    Wrt.WriteLine(QP.ID + "," + C.Samples[0].Stamp.ToString("yyyy-MM-dd HH:mm:ss") + "," + MaxVal);
                                }
                                else
                                {
                                    foreach (Channel.Sample S in C.Samples)
                                    {
                                        if (!float.TryParse(S.Value, out Max))
                                            Max = float.MinValue;
                                        if (Max > MaxVal)
                                            MaxVal = Max;
                                    }
                                    Wrt.WriteLine(QP.ID + "," + C.Samples[0].Stamp.ToString("yyyy-MM-dd HH:mm:ss") + "," + MaxVal);
                                }

                            }
                            catch (Exception E)
                            {
                                Core.Log(1, "Failed to return Query Point " + QP.Address + ": " + E.Message);
                            }
                        }
                        Wrt.Flush();
                        return;
                    }
                }

                // Output all data - optionally performing the tranformations
                foreach (QueryPoint QP in this.Points)
                {
                    // Calculate the stats.
                    try
                    {
                        Channel C = this[QP.ID];
                        if (QP.Tx != null && QP.Tx.Expression != "")
                        {
                            foreach (Channel.Sample S in C.Samples)
                            {
                                Wrt.WriteLine(QP.ID + "," + S.Stamp.ToString("yyyy-MM-dd HH:mm:ss") + "," + QP.Tx.Apply(S.Value));
                            }
                        }
                        else
                        {
                            foreach (Channel.Sample S in C.Samples)
                            {
                                // Perform Lookup Table
                                if (QP.LookupTable >= 0)
                                {
                                    try {
                                        // Values that are not integers are passed through
                                        // unchanged. An integer missing from the table, or a table
                                        // ID not loaded, becomes "None / Unknown". Either way, the
                                        // stored sample itself is overwritten.
                                        int Val = Int32.Parse(S.Value);
                                        try {
                                            S.Value = Core.Driver.LookupTables[QP.LookupTable][Val];
                                        }
                                        catch
                                        {
                                            S.Value = "None / Unknown";
                                        }
                                    }
                                    catch 
                                    {

                                    }
                                }
                                Wrt.WriteLine(QP.ID + "," + S.Stamp.ToString("yyyy-MM-dd HH:mm:ss") + "," + S.Value);
                            }
                        }
                    }
                    catch (Exception E)
                    {
                        Core.Log(1, "Failed to return Query Point " + QP.Address + ": " + E.Message);
                    }
                }
                Wrt.Flush();
            }
        }

        public class QueryPoint
        {
            public int ID;
            public string Address;
            public string Code;
            public int LookupTable = -1;
            public Transformation Tx;

            public QueryPoint(int id, string Addr, string Cd, Transformation Trns, int lid)
            {
                this.Address = Addr;
                this.Code = Cd;
                this.Tx = Trns;
                this.ID = id;
                this.LookupTable = lid;
            }
        }


        // Historical cores report themselves as "hist"
        public override string GetDriverTypeName()
        {
            return "hist";
        }

        public override void Start()
        {
            Connect();
        }

        // Returns true if the driver natively supports the named method
        public virtual bool Supports(string S)
        {
            // Only "interp" and "raw" are native by default, so avg, min and max are computed in
            // Finish unless a subclass claims them.
            if (S == "interp")
                return true;
            if (S == "raw")
                return true;

            return false;
        }

        protected void ProcessResults(ref QueryInfo Q, TextWriter Wrt)
        {
            // HTTP Formatting does in Q.Finish
            Q.Cleanup();
            Q.Finish(Wrt);
        }

        public virtual void Run(ref QueryInfo Q)
        {
            
        }

        public void Query(string Function, DateTime Start, DateTime End, List<string> Points, Dictionary<string, string> Parameters, TextWriter Wrt)
        {
            QueryInfo Q = new QueryInfo();
            Q.Core = this;
            Q.Function = Function;
            Q.Start = Start;
            Q.End = End;
            Q.Parameters = Parameters;

            try
            {
                // Grain is parsed as a float and truncated, so "2.5" gives 2; a missing key or bad
                // text falls back to -100, which asks for 100 evenly spaced samples over the
                // range.
                Q.Grain = (int)float.Parse(Parameters["grain"]);
            }
            catch
            {
                Q.Grain = -100;
            }

            // A grain below one second is taken as missing, since it cannot divide the range.
            if (Q.Grain == 0)
                Q.Grain = -100;

            Q.SecondsBetweenSamples = Q.Grain;
            // A negative grain is a sample count rather than an interval: grain -100 over a
            // one-hour range gives 3600 / 100 = 36 seconds between samples and 100 total samples.
            if (Q.SecondsBetweenSamples < 0)
            {
                Q.SecondsBetweenSamples = (float)((Q.End - Q.Start).TotalSeconds / -Q.Grain);
                Q.TotalSamples = -Q.Grain;
            }
            else
                Q.TotalSamples = (int)((Q.End - Q.Start).TotalSeconds / Q.Grain);

            // This is a well supported mechanism for performing operations over different
            // APIs with slight differences.
            List<QueryPoint> P = new List<QueryPoint>();
            int ID = 0;
            foreach (String S in Points)
            {
                string[] PtList = S.Split('|');
                // Each entry in PtList has one point to be processed.

                // Try and find the point....
                foreach (string Name in PtList)
                foreach (KeyValuePair<string, List<PointInfo>> AddrI in Addresses)
                {
                    // For each address
                    foreach (PointInfo Pt in AddrI.Value)
                    {
                        // The match is against each piece split on '|', in the order given.
                        if (Pt.Name == Name)
                        {
                            // IDs are handed out in match order across all addresses. One code
                            // configured under several addresses yields several query points.
                            // Finish reads a channel by this ID, and Prepare numbers points by
                            // list position, so the two agree only while Points keeps this order.
                            P.Add(new QueryPoint(ID, AddrI.Key, Pt.Name, Pt.Tx, Pt.LookupID));
                            ID++;
                        }
                    }
                }
            }

            // Points must be set before Run, because a subclass Run is expected to call Prepare,
            // which builds the address-to-ID map from this list.
            Q.Points = P;

            // Run the Query
            Run(ref Q);

            // Process Results
            ProcessResults(ref Q, Wrt);
        }
    }
}

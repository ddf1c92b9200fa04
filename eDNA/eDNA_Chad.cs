////////////////////////////////////////////////////////////////////////
// Base C# wrapper for eDNA API
////////////////////////////////////////////////////////////////////////

using System;
using System.Collections.Generic;
using CybeDex.eDNA.EzDNAApiNet;

namespace eDNA
{
	///////////////////////////////
	//  CHaD Data Classes        //
	///////////////////////////////

	public class ChadReference
	{
		public string Name;
		/// <summary>
		/// ID pairs with Name to identify a parent or class instance.
		/// </summary>
		public int ID;

		public ChadReference(string nm, int id) {
			Name = nm;
			ID = id;
		}
	}

	public class ChadInstance
	{
		public string Name;
		public ChadReference Parent;
		public ChadReference Class;
		public int ID;
		public string Path;
		/// <summary>
		/// The Chad finders set Origin; Children goes through it.
		/// </summary>
		public Chad Origin;

		// Child instances, looked up through the originating CHaD connection
		public List<ChadInstance> Children { get {
			// Each read of Children runs a new query by this instance's ID, and nothing is cached.
			return Origin.FindInstanceChildren(ID);
		} }

		// Points attached to this instance
		public List<ChadPoint> GetPoints() {
			List<ChadPoint> iResult = new List<ChadPoint>();

			int iHandle = 0;
			// Points are looked up by this instance's ID. A failed lookup call throws with the
			// last CHaD error.
			if (CHaD.EzChadGetPoint(CHaD.PointParameterType.iptFields, "", "", "", this.ID, "", "", "", "", "", "", ref iHandle) == 0) {
				int iSize = CHaD.EzChadGetPointSize(iHandle);

				// Set Init Vals
				string sServer="", sLinkedPoint="", sAttribute="", sPointLink="", sMemberName="";
				int iLink=0, iMemberAttribute=0, iInstance=0;
				string sReference="", sOrigin="", sPath="";

				for (int i = 0; i < iSize; i++) {
					try {
						// The same variables are reused for every record. A record that fails to
						// read is logged and skipped, and the rest are still read.
						CHaD.EzChadGetPointRec(iHandle, i, ref sServer, ref sLinkedPoint, ref sAttribute, ref iLink, ref sPointLink, ref iMemberAttribute, ref sMemberName, ref iInstance, ref sPath, ref sReference, ref sOrigin);
						ChadPoint Cp = new ChadPoint();
						Cp.EDNAPoint = sLinkedPoint;
						Cp.Path = sPath;
						// Attribute takes the member name, not the value read into sAttribute.
						Cp.Attribute = sMemberName;
						Cp.Server = sServer;
						iResult.Add(Cp);
					} catch (Exception e) {
						Console.WriteLine("Failed to access CHaD Point Record - " + this.ID + " - " + e.Message + " / " + e.StackTrace);
					}
				}
			} else {
				String Msg = "";
				CHaD.GetLastChadError(ref Msg);
				Console.WriteLine(Msg);
				throw new eDNAException(Msg);
			}

			return iResult;
		}
	}

	public class ChadPoint
	{
		public int ID;

		/// <summary>
		/// Only Name and Server are copied, so the point's ID stays null and its history is fetched
		/// by Name.
		/// </summary>
		public eDNAPoint GetPoint() {
			eDNAPoint P = new eDNAPoint();
			P.Name = EDNAPoint;
			P.Server = Server;
			return P;
		}

		public string EDNAPoint = "";
		public string Attribute = "";
		public string Path = "";
		public string Server = "";
	}

	///////////////////////////////
	//  CHaD Interface Classes   //
	///////////////////////////////

	public class Chad
	{
		// Internal
		private Int32 UserID = 0;
		/// <summary>
		/// Connect fills this with the server URL, and Authenticate reads it.
		/// </summary>
		private string ChadWebService = "";

		// Open Connection
		public bool Connect(eDNAService Srv=null) {
			// With no service, the library resolves the URL itself; otherwise the service's
			// Description is used as the URL.
			if (Srv == null) {
				CHaD.EzChadResolveServerUrl();
			} else {
				CHaD.EzChadSetServerUrl(Srv.Description);
			}

			// The URL is stored and the server info loaded only once the connection is confirmed.
			if (this.IsConnected) {
				CHaD.EzChadGetServerUrl(ref ChadWebService);
				this.LoadServerInfo();
				return true;
			} else {
				return false;
			}
		}

		// Authenticate as a specific user
		public bool Authenticate(string Username, string Password) {
			// Strip down CHaD Server Path
			String Clean = this.ChadWebService;
			String[] Segments = Clean.Split('/');
			Clean = Segments[0]+"/" + Segments[1]+"/" + Segments[2]+"/" + Segments[3] + "/";

			// A negative user ID means the login failed; it is reset to 0 and false is returned.
			this.UserID = Utility.DnaWebServicesLogin(Clean, Username, Password);
			if (UserID < 0) { UserID=0; return false; }
			return true;
		}

		// Determine if connected to CHaD server
		public bool IsConnected { get {
			// Any nonzero return counts as connected.
			if (CHaD.EzChadIsServerConnected() == 0) {
				return false;
			} else {
				return true;
			}
		} }

		// Pull down basic CHaD information from main instance
		public void LoadServerInfo() {
			// Connect calls this once the connection is confirmed.
			CHaD.EzChadLoadServer();
		}

		// Find a given instance in the database by Path
		public List<ChadInstance> FindInstanceByPath(string Path) {
			List<ChadInstance> iResult = new List<ChadInstance>();

			int iHandle = 0;
			// The path is split on '!' and everything except the last two segments is rebuilt as
			// the parent path. For "A!B!C!D" the loop keeps only A and B, giving "A!B!". Empty
			// segments are skipped and a '!' follows each kept segment.
			String[] iPathSplit = Path.Split(new char[] { '!' });
			string sParentPath = "";
			for (int i = 0; i < iPathSplit.Length - 2; i++) {
				if (iPathSplit[i] != "") {
					sParentPath += iPathSplit[i];
					sParentPath += "!";
				}
			}
			// The query passes only the rebuilt parent path, and every instance returned is
			// included without further filtering.
			if (CHaD.EzChadGetInstance(CHaD.InstanceParameterType.iptPath, "", "", -1, "", -1, sParentPath, "", -1, ref iHandle) == 0) {
				int iSize = CHaD.EzChadGetInstanceSize(iHandle);
				string sServer = "";
				string sParent = "PARENT";
				string sClass = "CLASS";
				string sPath = "PATH";
				string sInstance = "INSTANCE";
				int iClassId = -1;
				int iParentId = -1;
				int iId = -1;

				for (int i = 0; i < iSize; i++) {
					// Convert
					CHaD.EzChadGetInstanceRec(iHandle, i, ref sServer, ref sParent, ref iParentId, ref sClass, ref iClassId, ref sPath, ref sInstance, ref iId);
					ChadInstance Ins = new ChadInstance();
					Ins.Name = sInstance;
					Ins.ID = iId;
					// Each record gets new reference objects, so instances share no state even
					// though the read variables are reused.
					Ins.Parent = new ChadReference(sParent, iParentId);
					Ins.Class = new ChadReference(sClass, iClassId);
					Ins.Path = sPath;
					// Origin is set so that Children can query through this connection.
					Ins.Origin = this;
					iResult.Add(Ins);
				}
			} else {
				String Msg = "";
				CHaD.GetLastChadError(ref Msg);
				Console.WriteLine(Msg);
				throw new eDNAException(Msg);
			}

			return iResult;
		}

		// Find an instance by Name
		public List<ChadInstance> FindInstanceByName(string Name="%") {
			List<ChadInstance> iResult = new List<ChadInstance>();

			int iHandle = 0;
			// The name goes in the name field; the default "%" asks for all instances.
			if (CHaD.EzChadGetInstance(CHaD.InstanceParameterType.iptFields, "", "", -1, "", -1, "", Name, -1, ref iHandle) == 0) {
				int iSize = CHaD.EzChadGetInstanceSize(iHandle);
				string sServer = "";
				string sParent = "PARENT";
				string sClass = "CLASS";
				string sPath = "PATH";
				string sInstance = "INSTANCE";
				int iClassId = -1;
				int iParentId = -1;
				int iId = -1;

				for (int i = 0; i < iSize; i++) {
					// Convert
					CHaD.EzChadGetInstanceRec(iHandle, i, ref sServer, ref sParent, ref iParentId, ref sClass, ref iClassId, ref sPath, ref sInstance, ref iId);
					ChadInstance Ins = new ChadInstance();
					Ins.Name = sInstance;
					Ins.ID = iId;
					Ins.Parent = new ChadReference(sParent, iParentId);
					Ins.Class = new ChadReference(sClass, iClassId);
					Ins.Path = sPath;
					Ins.Origin = this;
					iResult.Add(Ins);
				}
			} else {
				String Msg = "";
				CHaD.GetLastChadError(ref Msg);
				Console.WriteLine(Msg);
				throw new eDNAException(Msg);
			}

			return iResult;
		}

		public List<ChadInstance> FindInstanceChildren(Int32 InstanceID) {
			List<ChadInstance> iResult = new List<ChadInstance>();

			int iHandle = 0;
			// Children are matched by the parent's numeric ID, with the name slot left empty.
			if (CHaD.EzChadGetInstance(CHaD.InstanceParameterType.iptWhereParent, "", "", InstanceID, "", -1, "", "", -1, ref iHandle) == 0) {
				int iSize = CHaD.EzChadGetInstanceSize(iHandle);
				string sServer = "";
				string sParent = "PARENT";
				string sClass = "CLASS";
				string sPath = "PATH";
				string sInstance = "INSTANCE";
				int iClassId = -1;
				int iParentId = -1;
				int iId = -1;

				for (int i = 0; i < iSize; i++) {
					// Convert
					CHaD.EzChadGetInstanceRec(iHandle, i, ref sServer, ref sParent, ref iParentId, ref sClass, ref iClassId, ref sPath, ref sInstance, ref iId);
					ChadInstance Ins = new ChadInstance();
					Ins.Name = sInstance;
					Ins.ID = iId;
					Ins.Parent = new ChadReference(sParent, iParentId);
					Ins.Class = new ChadReference(sClass, iClassId);
					Ins.Path = sPath;
					Ins.Origin = this;
					iResult.Add(Ins);
				}
			} else {
				String Msg = "";
				CHaD.GetLastChadError(ref Msg);
				Console.WriteLine(Msg);
				throw new eDNAException(Msg);
			}

			return iResult;
		}

		public List<ChadInstance> FindInstanceChildren(string Instance) {
			List<ChadInstance> iResult = new List<ChadInstance>();

			int iHandle = 0;
			// This overload passes the parent by name in the second string slot, with the ID left
			// at -1.
			if (CHaD.EzChadGetInstance(CHaD.InstanceParameterType.iptWhereParent, "", Instance, -1, "", -1, "", "", -1, ref iHandle) == 0) {
				int iSize = CHaD.EzChadGetInstanceSize(iHandle);
				string sServer = "";
				string sParent = "PARENT";
				string sClass = "CLASS";
				string sPath = "PATH";
				string sInstance = "INSTANCE";
				int iClassId = -1;
				int iParentId = -1;
				int iId = -1;

				for (int i = 0; i < iSize; i++) {
					// Convert
					CHaD.EzChadGetInstanceRec(iHandle, i, ref sServer, ref sParent, ref iParentId, ref sClass, ref iClassId, ref sPath, ref sInstance, ref iId);
					ChadInstance Ins = new ChadInstance();
					Ins.Name = sInstance;
					Ins.ID = iId;
					Ins.Parent = new ChadReference(sParent, iParentId);
					Ins.Class = new ChadReference(sClass, iClassId);
					Ins.Path = sPath;
					Ins.Origin = this;
					iResult.Add(Ins);
				}
			} else {
				String Msg = "";
				CHaD.GetLastChadError(ref Msg);
				Console.WriteLine(Msg);
				throw new eDNAException(Msg);
			}

			return iResult;
		}

		// Return Instace List
		public List<ChadInstance> GetAllInstances () {
			List<ChadInstance> iResult = new List<ChadInstance>();

			int iHandle = 0;
			// This is the same query as FindInstanceByName("%"); only the error logging differs.
			if (CHaD.EzChadGetInstance(CHaD.InstanceParameterType.iptFields, "", "", -1, "", -1, "", "%", -1, ref iHandle) == 0) {
				int iSize = CHaD.EzChadGetInstanceSize(iHandle);
				string sServer = "";
				string sParent = "PARENT";
				string sClass = "CLASS";
				string sPath = "PATH";
				string sInstance = "INSTANCE";
				int iClassId = -1;
				int iParentId = -1;
				int iId = -1;

				for (int i=0; i<iSize; i++) {
					// Convert
					CHaD.EzChadGetInstanceRec(iHandle, i, ref sServer, ref sParent, ref iParentId, ref sClass, ref iClassId, ref sPath, ref sInstance, ref iId);
					ChadInstance Ins = new ChadInstance();
					Ins.Name = sInstance;
					Ins.ID = iId;
					Ins.Parent = new ChadReference(sParent, iParentId);
					Ins.Class = new ChadReference(sClass, iClassId);
					Ins.Path = sPath;
					Ins.Origin = this;
					iResult.Add(Ins);
				}
			} else {
				String Msg = "";
				CHaD.GetLastChadError(ref Msg);
				Console.WriteLine(Msg);
				Console.WriteLine("Error Calling CHaD Function");
				throw new eDNAException(Msg);
			}

			return iResult;
		}

		// Get complete list of CHaD points
		public List<ChadPoint>GetAllPoints() {
			List<ChadPoint> iResult = new List<ChadPoint>();

			int iHandle = 0;
			// "%" in the third slot with instance -1 asks for all points.
			if (CHaD.EzChadGetPoint(CHaD.PointParameterType.iptFields, "", "", "%", -1, "", "", "", "", "", "", ref iHandle) == 0) {
				int iSize = CHaD.EzChadGetPointSize(iHandle);

				// Set Init Vals
				string sServer="", sLinkedPoint="", sAttribute="", sPointLink="", sMemberName="";
				int iLink=0, iMemberAttribute=0, iInstance=0;
				string sReference="", sOrigin="", sPath="";

				for (int i = 0; i < iSize; i++) {
					// Unlike GetPoints, a record that fails to read ends the whole call with its
					// exception.
					CHaD.EzChadGetPointRec(iHandle, i, ref sServer, ref sLinkedPoint, ref sAttribute, ref iLink, ref sPointLink, ref iMemberAttribute, ref sMemberName, ref iInstance, ref sPath, ref sReference, ref sOrigin);
					ChadPoint Cp = new ChadPoint();
					Cp.EDNAPoint = sLinkedPoint;
					Cp.Attribute = sMemberName;
					Cp.Path = sPath;
					Cp.Server = sServer;
					iResult.Add(Cp);
				}
			} else {
				String Msg = "";
				CHaD.GetLastChadError(ref Msg);
				Console.WriteLine(Msg);
				throw new eDNAException(Msg);
			}

			return iResult;
		}
	}
}

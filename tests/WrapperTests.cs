using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using eDNA;
using Xunit;

namespace DriverTests
{
	/// <summary>
	/// The eDNA wrapper's own calls, in this process, against the eDNA library stand-in that
	/// the build puts beside the tests.
	/// </summary>
	public class WrapperTests
	{
		// The native library reads its data file's name from the process environment, which
		// Environment.SetEnvironmentVariable does not change on Linux.
		[DllImport("libc")]
		private static extern int setenv(string name, string value, int overwrite);

		static WrapperTests()
		{
			string data = Path.Combine(Path.GetTempPath(), "edna-wrapper-tests.txt");
			File.WriteAllText(data, Stack.Plant + "instance|3|2|Motor|Plant!Pump2!Motor|Motor\n" +
				"sample|SITE.LIVE.AA001|" + Stack.T0 + "|40|OK\nsample|SITE.LIVE.AA001|" + (Stack.T0 + 300) + "|41|OK\n");
			setenv("EZDNAAPI_DATA", data, 1);
		}

		[Fact]
		public void ChadAuthenticateAcceptsAListedUserAndRefusesAWrongPassword()
		{
			Chad chad = eDNAServices.GetDefaultChad();
			Assert.True(chad.IsConnected);
			Assert.True(chad.Authenticate("operator", "secret"));
			Assert.False(chad.Authenticate("operator", "guess"));
		}

		[Fact]
		public void ChadFindsInstancesByNamePathAndParentAndListsPoints()
		{
			Chad chad = eDNAServices.GetDefaultChad();
			ChadInstance pump = Assert.Single(chad.FindInstanceByName("Pump2"));
			Assert.Equal(2, pump.ID);
			Assert.Equal("Plant!Pump2", pump.Path);
			Assert.Equal("Plant", pump.Parent.Name);
			Assert.Equal(1, pump.Parent.ID);
			Assert.Equal("Pump", pump.Class.Name);
			Assert.Equal(3, chad.FindInstanceByName().Count);

			Assert.Equal("Pump2", Assert.Single(chad.FindInstanceByPath("!Plant!Pump2!")).Name);
			Assert.Equal("Motor", Assert.Single(chad.FindInstanceByPath("Plant!Pump2!Motor!")).Name);
			Assert.Equal("Pump2", Assert.Single(chad.FindInstanceChildren(1)).Name);
			Assert.Equal("Pump2", Assert.Single(chad.FindInstanceChildren("Plant")).Name);
			ChadInstance plant = Assert.Single(chad.FindInstanceByName("Plant"));
			Assert.Equal("Pump2", Assert.Single(plant.Children).Name);
			Assert.Equal("Motor", Assert.Single(pump.Children).Name);

			ChadPoint point = Assert.Single(chad.GetAllPoints());
			Assert.Equal("SITE.LIVE.PUMP2.FLOW", point.EDNAPoint);
			Assert.Equal("Flow", point.Attribute);
			Assert.Equal("Plant!Pump2", point.Path);
			Assert.Equal("SITE.CHAD", point.GetPoint().Server);
		}

		[Fact]
		public void FindPointByNameAndByDescription()
		{
			eDNAPoint byName = eDNAPoint.FindPointByName("SITE.LIVE.PUMP1.FLOW");
			Assert.Equal("AA001", byName.ID);
			Assert.Equal("SITE.LIVE.PUMP1.FLOW", byName.Name);
			// A point found by name fetches its history.
			DateTime start = new DateTime(2026, 12, 1, 0, 0, 0);
			HistoryChannel history = byName.FetchHistory(start, start.AddMinutes(10), 300, HistoryChannel.AggregationFunction.raw);
			Assert.Equal(new[] { 40.0, 41.0 }, history.Records.Select(r => r.Value));

			eDNAPoint byDescription = eDNAPoint.FindPointByDescription("SITE.LIVE.Pump 1 flow");
			Assert.Equal("AA001", byDescription.ID);
			Assert.Equal("SITE.LIVE.PUMP1.FLOW", byDescription.Name);
			// The name search falls back to the description, whose match counts only under the same name.
			Assert.Null(eDNAPoint.FindPointByName("SITE.LIVE.Pump 1 flow"));
			Assert.Null(eDNAPoint.FindPointByName("SITE.LIVE"));
			Assert.Throws<eDNAException>(() => eDNAPoint.FindPointByName("SITE.NOSUCH.PUMP1.FLOW"));
		}

		[Fact]
		public void PointValueUnitsAndDescription()
		{
			eDNAPoint point = new eDNAPoint();
			point.Name = "SITE.LIVE.PUMP1.FLOW";
			point.UpdateValue();
			Assert.Equal(42.5, point.Value);
			Assert.Equal("OK", point.StatusString);
			Assert.Equal("m3/h", point.GetUnits());
			Assert.Equal("Pump 1 flow", point.GetDescription());

			// A list reads the values of the points it holds after one is removed.
			eDNAPointList list = new eDNAPointList();
			list.Add("SITE.LIVE.PUMP1.FLOW");
			list.Add("SITE.LIVE.TANK1.LEVEL");
			list.UpdateValues();
			list.RemoveAt(0);
			list.UpdateValues();
			Assert.Equal(63.2, Assert.Single(list).Value);

			eDNAPoint unknown = new eDNAPoint();
			unknown.Name = "SITE.LIVE.NOSUCH";
			Assert.Throws<eDNAException>(() => unknown.UpdateValue());
		}
	}
}

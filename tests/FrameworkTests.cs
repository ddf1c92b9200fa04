using System;
using System.Collections.Generic;
using System.IO;
using ARDIDriverFramework;
using Xunit;
using static ARDIDriverFramework.ARDIHistoryDriverCore;

namespace DriverTests
{
	/// <summary>Rules of the driver framework that the drivers rest on.</summary>
	public class FrameworkTests
	{
		private static Transformation Tx(string expression)
		{
			Transformation t = new Transformation();
			t.Expression = expression;
			return t;
		}

		[Fact]
		public void TransformationChainsApplyEveryStepKindAndSkipUnknownSteps()
		{
			// For 50: scaling 0..100 to 0..1000 gives 500, not below the cut of 5; plus 1.5 is
			// 501.5, rounded 502. For 0.1: scaled to 1, below 5, the expected 2 is 0 + 1.5
			// rounded.
			Transformation t = Tx("SCALE|0|100|0|1000^LOWCUT|5^OFFSET|1.5^ROUND|0^NOSUCH|1");
			Assert.Equal("502", t.Apply("50"));
			Assert.Equal("2", t.Apply("0.1"));
			// As the expected results show, 6553.5 * 10 = 65535 reads as -1, divided back by 10 is
			// -0.1; 300 is unchanged.
			Assert.Equal("-1", Tx("SIGNFIX|1").Apply("65535"));
			Assert.Equal("300", Tx("SIGNFIX|1").Apply("300"));
			Assert.Equal("-0.1", Tx("SIGNFIX|10").Apply("6553.5"));
			Transformation b = Tx("BPOINT|10^BINARY|Closed|Open");
			Assert.Equal("Open", b.Apply("12"));
			Assert.Equal("Closed", b.Apply("3"));
			Transformation m = Tx("MATCH|A|1|B|2^OFFSET|10");
			Assert.Equal("12", m.Apply("B"));
			// An unmatched value becomes 0 before the offset, so C gives 10.
			Assert.Equal("10", m.Apply("C"));

			// A changed expression takes effect only after Recompile.
			t.Expression = "OFFSET|1";
			Assert.Equal("502", t.Apply("50"));
			t.Recompile();
			Assert.Equal("51", t.Apply("50"));
		}

		private static string[] Finish(string function)
		{
			QueryInfo q = new QueryInfo();
			q.Core = new ARDIHistoryDriverCore();
			q.Function = function;
			q.Points = new List<QueryPoint> { new QueryPoint(0, "A", "a", null, -1), new QueryPoint(1, "B", "b", Tx("SCALE|0|10|0|100"), -1) };
			q.Prepare();
			DateTime t = new DateTime(2026, 12, 1, 8, 0, 0);
			foreach (string v in new[] { "4", "8", "6" })
				q.Sample("A", t.AddMinutes(int.Parse(v)), v);
			q.Sample("B", t, "1");
			q.Sample("B", t.AddMinutes(1), "2");
			StringWriter w = new StringWriter();
			q.Finish(w);
			return w.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
		}

		[Fact]
		public void FrameworkComputesAggregatesThatTheCoreDoesNotClaim()
		{
			// A's samples 4, 8 and 6 give avg 6, min 4, max 8, each row at the earliest time
			// 08:04; B, scaled by 10, gives 15, 10 and 20 at 08:00.
			Assert.Equal(new[] { "0,2026-12-01 08:04:00,6", "1,2026-12-01 08:00:00,15" }, Finish("avg"));
			Assert.Equal(new[] { "0,2026-12-01 08:04:00,4", "1,2026-12-01 08:00:00,10" }, Finish("min"));
			Assert.Equal(new[] { "0,2026-12-01 08:04:00,8", "1,2026-12-01 08:00:00,20" }, Finish("max"));
		}

		[Fact]
		public void LookupTablesTurnCodedNumbersIntoText()
		{
			string data = Stack.Plant +
				"point|SITE|LIVE|AA006|Valve 1|VALVE1.STATE|Valve 1 state||3|OK\n" +
				"point|SITE|LIVE|AA007|Valve 2|VALVE2.STATE|Valve 2 state||7|OK\n" +
				"point|SITE|LIVE|AA008|Valve 3|VALVE3.STATE|Valve 3 state||0|OK\n";
			using (Stack s = new Stack(data)) {
				int port = Stack.FreePort();
				// Table 5, then table 6; the row with no text is skipped.
				s.Lookups("!LT5\n0\tStopped\n1\tRunning\n3\t\n\n!LT6\n0\tShut\n");
				// The number after a code's first colon selects the table: PUMP1.STATE is 1,
				// Running; VALVE1 is 3, the skipped row, and VALVE2 is 7, absent, both None /
				// Unknown; VALVE3 is 0 in table 6, Shut.
				s.Source(port, Stack.FreePort(), 1, 0, "SITE.LIVE.", 1,
					Stack.Point("P1:5:text", "PUMP1.STATE"), Stack.Point("V1:5:text", "VALVE1.STATE"),
					Stack.Point("V2:5:text", "VALVE2.STATE"), Stack.Point("V3:6:text", "VALVE3.STATE"));
				s.StartHost();
				s.StartDriver("eDNALiveDriver", "eDNALiveDriver", port);
				s.Host.WaitFor(l => l == "consolidator: P1:5:text=Running");
				s.Host.WaitFor(l => l == "consolidator: V1:5:text=None / Unknown");
				s.Host.WaitFor(l => l == "consolidator: V2:5:text=None / Unknown");
				s.Host.WaitFor(l => l == "consolidator: V3:6:text=Shut");
			}
		}
	}
}

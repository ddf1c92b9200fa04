/*
 * Runs one PIHistoryDriver for the whole test class through an xUnit class fixture and checks its
 * raw, avg, min and max rows, the grain, response headers, threaded fetches and control commands.
 * Each row is point index, time, value. The range is always 00:00 to 01:00, and the expected rows
 * show the 01:00 sample is never returned.
 */
using System;
using System.Linq;
using System.Text;
using Xunit;

namespace DriverTests
{
	/// <summary>
	/// One built PIHistoryDriver, started with -e12 -t3, against the stand-ins. Points Flow (scaled
	/// x10) and Level have a sample every 5 minutes from 2026-12-01 00:00: Flow 40, 41, ... and Level
	/// 60, 62, ...; H0 to H9 have 100 * n + k.
	/// </summary>
	public sealed class HistoryDriver : IDisposable
	{
		public readonly Stack S;
		public readonly Proc Driver;
		/// <summary>
		/// The driver's control and query connections use this port; Query and the command tests
		/// send to it.
		/// </summary>
		public readonly int Port = Stack.FreePort();

		public HistoryDriver()
		{
			StringBuilder data = new StringBuilder(Stack.Plant);
			string[] points = new string[13];
			points[0] = Stack.Point("Flow", "SITE.LIVE.PUMP1.FLOW", "SCALE|0|100|0|1000");
			points[1] = Stack.Point("Level", "SITE.LIVE.TANK1.LEVEL");
			for (int n = 0; n < 10; n++) {
				data.Append("point|SITE|LIVE|AH" + n + "|History " + n + "|H" + n + "|History point " + n + "||0|OK\n");
				points[n + 2] = Stack.Point("H" + n, "SITE.LIVE.H" + n);
			}
			// The 13th address is left out by -e12, which keeps the first 12.
			points[12] = Stack.Point("Dropped", "SITE.LIVE.PUMP2.FLOW");
			for (int k = 0; k <= 12; k++) {
				// Sample k is at T0 + 300k seconds, so k = 12 falls on 01:00, the end of every
				// query range.
				int t = Stack.T0 + k * 300;
				// AA001, AA003 and AA004 are the ids of PUMP1.FLOW, TANK1.LEVEL and PUMP2.FLOW in
				// Stack.Plant.
				data.Append("sample|SITE.LIVE.AA001|" + t + "|" + (40 + k) + "|OK\n");
				data.Append("sample|SITE.LIVE.AA003|" + t + "|" + (60 + 2 * k) + "|OK\n");
				data.Append("sample|SITE.LIVE.AA004|" + t + "|" + k + "|OK\n");
				for (int n = 0; n < 10; n++)
					data.Append("sample|SITE.LIVE.AH" + n + "|" + t + "|" + (100 * n + k) + "|OK\n");
			}
			S = new Stack(data.ToString());
			// Source id 2 with mode 1 is written as sourcedata-2-1-1.xml; Query's default id of 2
			// must match it.
			S.Source(Port, Stack.FreePort(), 2, 1, "SITE.LIVE.", 60, points);
			S.StartHost();
			Driver = S.StartDriver("PIHistoryDriver", "PIHistoryDriver", Port, "-e12 -t3");
			Driver.WaitFor(l => l == "Connected. Waiting for Query");
		}

		/// <summary>
		/// An id with no source yields a single ERROR line, as ControlPortCommands checks with 99.
		/// </summary>
		public string[] Query(string points, string func, string grain, string extra = "", int id = 2)
		{
			string reply = Stack.Send(Port, "GET /query?id=" + id + "&points=" + points + "&start=2026-12-01 00:00:00&end=2026-12-01 01:00:00&func=" + func + "&grain=" + grain + extra);
			return reply.Split('\n', StringSplitOptions.RemoveEmptyEntries);
		}

		public void Dispose()
		{
			S.Dispose();
		}
	}

	public class HistoryDriverTests : IClassFixture<HistoryDriver>
	{
		private readonly HistoryDriver H;

		public HistoryDriverTests(HistoryDriver h)
		{
			H = h;
		}

		[Fact]
		public void RawQueryReturnsBothPointsOverTheRangeWithTheTransformation()
		{
			// With grain 600, rows fall on k = 0, 2, ..., 10: Flow 40 + k scaled by 10 gives 400
			// to 500, Level 60 + 2k gives 60 to 80.
			Assert.Equal(new[] {
				"0,2026-12-01 00:00:00,400", "0,2026-12-01 00:10:00,420", "0,2026-12-01 00:20:00,440",
				"0,2026-12-01 00:30:00,460", "0,2026-12-01 00:40:00,480", "0,2026-12-01 00:50:00,500",
				"1,2026-12-01 00:00:00,60", "1,2026-12-01 00:10:00,64", "1,2026-12-01 00:20:00,68",
				"1,2026-12-01 00:30:00,72", "1,2026-12-01 00:40:00,76", "1,2026-12-01 00:50:00,80",
			}, H.Query("Flow_Level", "raw", "600"));
			// Points joined with '|' in one entry are each queried, in that order.
			Assert.Equal(H.Query("Flow_Level", "raw", "1800"), H.Query("Flow|Level", "raw", "1800"));
		}

		[Fact]
		public void AverageMinimumAndMaximumPerInterval()
		{
			// The first 1800-second interval holds k = 0 to 5: Flow 40..45 averages 42.5, scaled
			// to 425, and Level 60..70 averages 65. The second holds k = 6 to 11.
			Assert.Equal(new[] { "0,2026-12-01 00:00:00,425", "0,2026-12-01 00:30:00,485", "1,2026-12-01 00:00:00,65", "1,2026-12-01 00:30:00,77" },
				H.Query("Flow_Level", "avg", "1800"));
			Assert.Equal(new[] { "0,2026-12-01 00:00:00,400", "0,2026-12-01 00:30:00,460", "1,2026-12-01 00:00:00,60", "1,2026-12-01 00:30:00,72" },
				H.Query("Flow_Level", "min", "1800"));
			Assert.Equal(new[] { "0,2026-12-01 00:00:00,450", "0,2026-12-01 00:30:00,510", "1,2026-12-01 00:00:00,70", "1,2026-12-01 00:30:00,82" },
				H.Query("Flow_Level", "max", "1800"));
		}

		[Fact]
		public void GrainGivesTheRowsAskedForAndShowHeadersWritesTheHead()
		{
			// Grain 300 gives one row per sample from 00:00 to 00:55, twelve in all; grain -4 asks
			// for four rows, 900 seconds apart, hence k = 0, 3, 6 and 9.
			Assert.Equal(12, H.Query("Level", "raw", "300").Length);
			string[] rows = H.Query("Level", "raw", "-4");
			Assert.Equal(new[] { "0,2026-12-01 00:00:00,60", "0,2026-12-01 00:15:00,66", "0,2026-12-01 00:30:00,72", "0,2026-12-01 00:45:00,78" }, rows);

			string[] reply = H.Query("Level", "raw", "-4", "&showheaders=1");
			Assert.Equal("HTTP/1.1 200 OK", reply[0]);
			Assert.Equal("Server: ", reply[1]);
			Assert.StartsWith("Date: ", reply[2]);
			Assert.Equal(rows, reply.Skip(3).ToArray());
		}

		[Fact]
		public void ThreadedQueryReturnsEveryPoint()
		{
			// Dropped is the 13th address, cut by -e12, so only ten points are fetched and it
			// yields no rows; the 20 rows are two per point, at k = 0 and 6.
			string[] rows = H.Query("H0_H1_H2_H3_H4_H5_H6_H7_H8_H9_Dropped", "raw", "1800");
			H.Driver.WaitFor(l => l == "Distributing fetches for 10 Points Over 2 Threads.");
			for (int n = 0; n < 10; n++)
				Assert.Equal(new[] { n + ",2026-12-01 00:00:00," + (100 * n), n + ",2026-12-01 00:30:00," + (100 * n + 6) }, rows.Where(r => r.StartsWith(n + ",")));
			Assert.Equal(20, rows.Length);
		}

		[Fact]
		public void ControlPortCommands()
		{
			Assert.Equal("OK", Stack.Send(H.Port, "pause|2").Trim());
			Assert.Equal("OK", Stack.Send(H.Port, "resume|2").Trim());
			Assert.Equal("OK", Stack.Send(H.Port, "uprate|2|5").Trim());
			Assert.Equal("OK", Stack.Send(H.Port, "reload|2").Trim());
			// The query after reload shows the source still answers with the same data.
			Assert.Equal(new[] { "0,2026-12-01 00:00:00,60", "0,2026-12-01 00:30:00,72" }, H.Query("Level", "raw", "1800"));
			Assert.Equal("ERROR", Stack.Send(H.Port, "frobnicate").Trim());
			Assert.Equal(new[] { "ERROR" }, H.Query("Level", "raw", "1800", "", 99));
		}

		[Fact]
		public void SpindownEndsTheDriver()
		{
			// A separate stack and port, so spindown leaves the shared fixture's driver running;
			// Exits waits up to 10 seconds for this one to end.
			using (Stack s = new Stack(Stack.Plant)) {
				int port = Stack.FreePort();
				s.Source(port, Stack.FreePort(), 2, 1, "SITE.LIVE.", 60, Stack.Point("Level", "SITE.LIVE.TANK1.LEVEL"));
				s.StartHost();
				Proc driver = s.StartDriver("PIHistoryDriver", "PIHistoryDriver", port);
				Assert.Equal("OK", Stack.Send(port, "spindown").Trim());
				Assert.True(driver.Exits(10));
			}
		}
	}
}

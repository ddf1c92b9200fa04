using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace DriverTests
{
	/// <summary>The built eDNALiveDriver against the ARDI stand-in and the eDNA library stand-in.</summary>
	public class LiveDriverTests
	{
		private const string Driver = "eDNALiveDriver";

		[Fact]
		public void SendsTransformedAndLookedUpValuesWithHeartbeatAndOnlyChangesAfterwards()
		{
			using (Stack s = new Stack(Stack.Plant)) {
				int port = Stack.FreePort();
				s.Lookups("!LT5\n0\tStopped\n1\tRunning\n");
				// The configured address is replaced by --forceaddress, whose service prefix names the points.
				s.Source(port, Stack.FreePort(), 1, 0, "NOWHERE.", 1,
					Stack.Point("Flow", "PUMP1.FLOW", "SCALE|0|100|0|1000"), Stack.Point("State:5:text", "PUMP1.STATE"), Stack.Point("Level", " TANK1.LEVEL"));
				s.StartHost();
				s.StartDriver(Driver, "eDNALiveDriver", port, "--forceaddress SITE.LIVE.");

				s.Host.WaitFor(l => l == "consolidator: Flow=425");
				s.Host.WaitFor(l => l == "consolidator: State:5:text=Running");
				s.Host.WaitFor(l => l == "consolidator: Level=63.200");
				s.Host.WaitFor(l => l == "consolidator: HB_STAT_1=1");
				s.Host.WaitFor(l => l.StartsWith("consolidator: HB_LSTUPD_1="));
				s.Host.WaitFor(l => l.StartsWith("sourcepush: asset=1&port=" + port + "&Flow=425&State%3A5%3Atext=Running&Level=63.200&HB_LSTUPD_1=") && l.EndsWith("&HB_STAT_1=1"));

				// Two more cycles with nothing changed resend nothing but the heartbeat.
				int mark = s.Host.Lines.Count;
				s.Host.WaitFor(l => l.StartsWith("sourcepush:"), mark);
				s.Host.WaitFor(l => l.StartsWith("sourcepush:"), s.Host.Lines.FindLastIndex(l => l.StartsWith("sourcepush:")) + 1);
				Assert.Single(s.Host.Lines, l => l.StartsWith("consolidator: Flow="));

				File.WriteAllText(s.DataFile, Stack.Plant.Replace("|42.5|", "|50|"));
				mark = s.Host.Lines.Count;
				s.Host.WaitFor(l => l == "consolidator: Flow=500", mark);
				s.Host.WaitFor(l => l.StartsWith("sourcepush: asset=1&port=" + port + "&Flow=500&HB_LSTUPD_1="), mark);
				Assert.Single(s.Host.Lines, l => l.StartsWith("consolidator: Level="));
			}
		}

		[Fact]
		public void ControlPortCommands()
		{
			using (Stack s = new Stack(Stack.Plant)) {
				int port = Stack.FreePort();
				// The lookup tables are loaded again by the restart below.
				s.Lookups("!LT5\n0\tStopped\n");
				s.Source(port, Stack.FreePort(), 1, 0, "SITE.LIVE.", 1, Stack.Point("Flow", "PUMP1.FLOW"), Stack.Point("Level", "TANK1.LEVEL"));
				s.StartHost();
				// -s1 drops the first address, so Flow is never mapped.
				Proc driver = s.StartDriver(Driver, "eDNALiveDriver", port, "-s1");
				s.Host.WaitFor(l => l.StartsWith("sourcepush: asset=1&port=" + port + "&Level=63.200&"));
				Assert.DoesNotContain(s.Host.Lines, l => l.Contains("Flow="));

				Assert.Equal("OK", Stack.Send(port, "pause|1").Trim());
				Thread.Sleep(1500);
				int pushes = s.Host.Lines.Count(l => l.StartsWith("sourcepush:"));
				Thread.Sleep(3000);
				Assert.Equal(pushes, s.Host.Lines.Count(l => l.StartsWith("sourcepush:")));

				Assert.Equal("OK", Stack.Send(port, "resume|1").Trim());
				s.Host.WaitFor(l => l.StartsWith("sourcepush:"), s.Host.Lines.Count);

				// A reload while the worker still sleeps through a longer, earlier period waits for it.
				Assert.Equal("OK", Stack.Send(port, "uprate|1|4").Trim());
				driver.WaitFor(l => l == "Sample Rate Updated: 4");
				Thread.Sleep(1500);
				Assert.Equal("OK", Stack.Send(port, "uprate|1|1").Trim());
				int mark = driver.Lines.Count;
				int hostMark = s.Host.Lines.Count;
				Assert.Equal("OK", Stack.Send(port, "reload|1").Trim());
				driver.WaitFor(l => l.StartsWith("Requesting Core Info"), mark);
				s.Host.WaitFor(l => l == "consolidator: HB_STAT_1=0", hostMark);
				s.Host.WaitFor(l => l == "consolidator: Level=63.200", hostMark);
				Assert.DoesNotContain(driver.Lines, l => l.Contains("An exception occured while reloading"));

				// A client that resets its connection before the reply ends only its own connection.
				mark = driver.Lines.Count;
				using (TcpClient gone = new TcpClient("localhost", port)) {
					gone.GetStream().Write(Encoding.ASCII.GetBytes("reload|1\n"));
					gone.LingerState = new LingerOption(true, 0);
				}
				driver.WaitFor(l => l.StartsWith("Requesting Core Info"), mark);

				Assert.Equal("OK", Stack.Send(port, "pause|abc").Trim());
				driver.WaitFor(l => l.StartsWith("Unable to parse source ID"));
				Assert.Equal("ERROR", Stack.Send(port, "frobnicate|1").Trim());

				// A restart stops the core, which sends its stop heartbeat, and loads the driver again.
				mark = driver.Lines.Count;
				Assert.Equal("OK", Stack.Send(port, "restart").Trim());
				s.Host.WaitFor(l => l == "consolidator: HB_STAT_1=0");
				driver.WaitFor(l => l == "Loaded New Source/Core 1", mark);

				// Spindown stops the source, which sends its stop heartbeat, and ends the driver.
				hostMark = s.Host.Lines.Count;
				Assert.Equal("OK", Stack.Send(port, "spindown").Trim());
				s.Host.WaitFor(l => l == "consolidator: HB_STAT_1=0", hostMark);
				Assert.True(driver.Exits(10));
			}
		}

		[Fact]
		public void ChannelAddressedByChadPathGetsTheLinkedPointsValue()
		{
			using (Stack s = new Stack(Stack.Plant)) {
				int port = Stack.FreePort();
				s.Source(port, Stack.FreePort(), 1, 0, "", 1, Stack.Point("Pump2Flow", "Plant!Pump2.Flow"));
				s.StartHost();
				Proc driver = s.StartDriver(Driver, "eDNALiveDriver", port);
				driver.WaitFor(l => l == "All Channels Mapped!");
				s.Host.WaitFor(l => l == "consolidator: Pump2Flow=17");
			}
		}
	}
}

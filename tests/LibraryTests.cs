using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using EZGem300CS;
using Xunit;

namespace EZGem300CS.Tests
{
	public class LibraryTests
	{
		// Keeps what is posted to it unrun, as a window busy elsewhere
		sealed class HeldContext : SynchronizationContext
		{
			public int Posted;
			public override void Post(SendOrPostCallback d, object state) { Interlocked.Increment(ref Posted); }
		}

		// JOB 20: Start, control state events in order (one drained with GetNextEvent), Stop, Dispose.
		[Fact]
		public void DriverLifeAndControlStateEvents()
		{
			var gem = new CEZGem300Lib();
			gem.Port = (short)TestUtil.FreePort();
			gem.PassiveMode = 1;
			var got = new List<string>();
			IntPtr sender = IntPtr.Zero;
			Action<short, string> handle = (id, via) =>
			{
				lock (got) got.Add(via + id);
				if (id == 1003) gem.GoOnlineLocal();   // queued while the callback runs: drained below
			};
			gem.OnEZGemEvent += (p, id, l) =>
			{
				sender = p;
				handle(id, "cb");
				short n = 0; int lp = 0;
				while (gem.GetNextEvent(ref n, ref lp) >= 0) handle(n, "q");
			};
			Func<List<string>> ctl = () => { lock (got) return got.Where(s => new[] { "1001", "1002", "1003" }.Any(s.EndsWith)).ToList(); };

			Assert.Equal(0, gem.Start());
			gem.GoOnlineRemote();
			Assert.True(TestUtil.WaitUntil(() => ctl().Count >= 2), string.Join(",", ctl()));
			gem.GoOffline();
			Assert.True(TestUtil.WaitUntil(() => ctl().Count >= 3), string.Join(",", ctl()));
			var l3 = ctl();
			Assert.Equal(new[] { "1003", "1002", "1001" }, l3.Select(s => s.Substring(s.Length - 4)).ToArray());
			Assert.Equal("q1002", l3[1]);
			Assert.NotEqual(IntPtr.Zero, sender);
			Assert.Equal("127.0.0.1", gem.GetIP());

			Assert.Equal(0, gem.Stop());
			Assert.True(gem.Stop() < 0);   // Stop twice refuses
			gem.Dispose();
			short e = 0; int lParam = 0;
			int bad = (int)EZ300_ERROR.ERR_INVALID_OBJECT;
			Assert.Equal(bad, gem.Start());
			Assert.Equal(bad, gem.Stop());
			Assert.Equal(bad, gem.SendEventReport(1001));
			Assert.Equal(bad, gem.CreateMsg(1, 1, 1));
			Assert.Equal(bad, gem.GetNextEvent(ref e, ref lParam));
			Assert.Equal(bad, gem.SetSVIDValue(2001, "1"));
			Assert.Equal("", gem.GetIP());
			Assert.Equal("", gem.GetAlarmText(4001));
			gem.Dispose();   // second Dispose is harmless

			// started under a synchronization context that runs nothing yet: Dispose without Stop releases the waiting callback
			var held = new HeldContext();
			var prev = SynchronizationContext.Current;
			gem = new CEZGem300Lib { Port = (short)TestUtil.FreePort(), PassiveMode = 1 };
			gem.OnEZGemEvent += (p, id, l) => { };
			SynchronizationContext.SetSynchronizationContext(held);
			try { Assert.Equal(0, gem.Start()); } finally { SynchronizationContext.SetSynchronizationContext(prev); }
			Assert.True(TestUtil.WaitUntil(() => held.Posted > 0), "event 10 not posted");
			var sw = System.Diagnostics.Stopwatch.StartNew();
			gem.Dispose();
			Assert.True(sw.ElapsedMilliseconds < 1000, "Dispose took " + sw.ElapsedMilliseconds + " ms");
		}

		// Start on a port in use fails and frees its handles; Stop refuses; a later Start succeeds.
		[Fact]
		public void StartFailureThenRetry()
		{
			using (var gem = new CEZGem300Lib())
			{
				var busy = new TcpListener(IPAddress.Loopback, 0);
				busy.Start();
				gem.Port = (short)((IPEndPoint)busy.LocalEndpoint).Port;
				gem.PassiveMode = 1;
				Assert.True(gem.Stop() < 0);   // before Start
				Assert.True(gem.Start() < 0);
				Assert.True(gem.Stop() < 0);   // a failed Start leaves it stopped
				busy.Stop();
				gem.Port = (short)TestUtil.FreePort();
				Assert.Equal(0, gem.Start());
				Assert.Equal(0, gem.Stop());
			}
		}

		// JOB 21: communication settings set and read back through the driver.
		[Fact]
		public void SettingsReadBack()
		{
			using (var gem = new CEZGem300Lib())
			{
				gem.DeviceID = 7; gem.Port = 5123; gem.PassiveMode = 0; gem.RetryCount = 4;
				gem.LinkTestInterval = 30; gem.T3 = 41; gem.T5 = 11; gem.T6 = 6; gem.T7 = 12; gem.T8 = 3;
				gem.CommRequest = 1;
				Assert.Equal(new short[] { 7, 5123, 0, 4, 30, 41, 11, 6, 12, 3, 1 }, new short[] { gem.DeviceID, gem.Port,
					gem.PassiveMode, gem.RetryCount, gem.LinkTestInterval, gem.T3, gem.T5, gem.T6, gem.T7, gem.T8, gem.CommRequest });
				gem.PassiveMode = 1;
				Assert.Equal(1, gem.PassiveMode);
			}
		}
	}
}

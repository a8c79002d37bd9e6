using System;
using System.Linq;
using Xunit;

namespace EZGem300CS.Tests
{
	// The host's requests through FmMain's window (JOBS 8-12): EC set, terminal messages, trace,
	// spooling, process programs and S1F15.
	[Collection("Window")]
	public class WindowHostTests
	{
		// A host linked to the window's driver (port 5000) and COMMUNICATING.
		static EzHost Link(Window w)
		{
			var host = new EzHost(5000);
			host.Send("S1F13 W <L>.");
			Assert.True(host.WaitFor("<< S1F14") != null, host.Output);
			Assert.True(TestUtil.WaitUntil(() => w.Ui(() => w.Find<System.Windows.Forms.Label>("txtControlState").Text) == "COMMUNICATING"));
			return host;
		}

		static void Logged(Window w, params string[] texts)
		{
			foreach (string t in texts) Assert.True(w.WaitLog(t), "no '" + t + "' in:\n" + string.Join("\n", w.Log));
		}

		// JOB 8: S2F15 sets 3003 in range and 3005 out of range (10..100): both logged, S2F16 sent,
		// S2F13 then shows 3003's new value and 3005's old one kept.
		[Fact]
		public void Job8_HostSetsEC()
		{
			using (var w = new Window())
			using (var host = Link(w))
			{
				host.Send("S2F15 W <L[2] <L[2] <U4 3003> <U2 70>> <L[2] <U4 3005> <U2 500>>>.");
				Logged(w, "(HOST SET) NEW EC: 3003=70", "(HOST SET) NEW EC: 3005=500");
				Assert.NotNull(host.WaitFor("<< S2F16"));
				host.Send("S2F13 W <L[2] <U4 3003> <U4 3005>>.");
				string r = host.WaitFor("<< S2F14");
				Assert.True(r != null && r.Contains("70") && r.Contains("50") && !r.Contains("500"), host.Output);
			}
		}

		// JOB 9: S10F3 logs its one line, S10F5 one log line per text line; both are acknowledged.
		[Fact]
		public void Job9_TerminalMessages()
		{
			using (var w = new Window())
			using (var host = Link(w))
			{
				host.Send("S10F3 W <L[2] <B 0x01> <A \"HELLO OPERATOR\">>.");
				Logged(w, "MESSAGE:(1) HELLO OPERATOR");
				Assert.NotNull(host.WaitFor("<< S10F4"));
				host.Send("S10F5 W <L[2] <B 0x02> <L[2] <A \"LINE ONE\"> <A \"LINE TWO\">>>.");
				Logged(w, "MESSAGE:(2) LINE ONE", "MESSAGE:(2) LINE TWO");
				Assert.NotNull(host.WaitFor("<< S10F6"));
				Assert.Equal(3, w.Log.Count(l => l.Contains("MESSAGE:(")));
			}
		}

		// JOB 10: S2F23 starts trace 7 (period 10, 3 samples, group 1, SVs 2001/2002); TOTSMP 0 stops it.
		[Fact]
		public void Job10_HostTrace()
		{
			using (var w = new Window())
			using (var host = Link(w))
			{
				host.Send("S2F23 W <L[5] <U4 7> <A \"000010\"> <U4 3> <U4 1> <L[2] <U4 2001> <U4 2002>>>.");
				Logged(w, "TraceStarted. TRID=7", "GetTraceInfo=0 : 10,3,{1},2001,2002");
				Assert.NotNull(host.WaitFor("<< S2F24"));
				host.Send("S2F23 W <L[5] <U4 7> <A \"000010\"> <U4 0> <U4 1> <L[2] <U4 2001> <U4 2002>>>.");
				Logged(w, "TraceStopped. TRID=7", "GetTraceInfo=0 : 10,0,{1},2001,2002");
			}
		}

		// JOB 11: with no host, reports spool (GemStart's online-remote report first) until
		// MaxSpoolCount 5: SPOOL FULL with both times; one more is refused; S6F23 0 sends the five.
		[Fact]
		public void Job11_Spooling()
		{
			using (var w = new Window())
			{
				Logged(w, "SPOOL UPDATED. SPOOL=1");
				for (int i = 0; i < 6 && !w.Log.Any(l => l.Contains("SPOOL FULL")); i++)
				{
					w.Click("btnProcessStart");
					Assert.True(TestUtil.WaitUntil(() => w.Log.Any(l => l.Contains("SPOOL=" + (i + 2)))), string.Join("\n", w.Log));
				}
				Logged(w, "SPOOL UPDATED. SPOOL=5", "SPOOL FULL.  SPOOL=5");
				string times = w.Log.First(l => l.Contains("START="));
				Assert.Matches(@"START=\S.* , FULL=\S", times);
				w.Click("btnProcessEnd");
				Assert.True(TestUtil.WaitUntil(() => w.Log.Count(l => l.Contains("SPOOL FULL")) == 2));
				Assert.DoesNotContain(w.Log, l => l.Contains("SPOOL=6"));
				using (var host = Link(w))
				{
					Assert.Null(host.WaitFor("<< S6F11", 300));
					host.Send("S6F23 W <U1 0>.");
					Assert.NotNull(host.WaitFor("<< S6F24"));
					Assert.True(TestUtil.WaitUntil(() => host.Blocks.Count(b => b.StartsWith("<< S6F11")) == 5), host.Output);
					Assert.Equal(4, host.Blocks.Count(b => b.StartsWith("<< S6F11") && b.Contains("1004")));
					Assert.False(TestUtil.WaitUntil(() => host.Blocks.Count(b => b.StartsWith("<< S6F11")) > 5, 300));
				}
			}
		}

		// JOB 12: S7F19 -> S7F20 with PPID1-4; S7F17 -> empty S7F18 and the PPID logged; S1F5 ->
		// empty S1F6; S1F15 -> S1F16 and HOST OFFLINE.
		[Fact]
		public void Job12_ProcessProgramsAndOffline()
		{
			using (var w = new Window())
			using (var host = Link(w))
			{
				host.Send("S7F19 W.");
				string r = host.WaitFor("<< S7F20");
				Assert.True(r != null && new[] { "PPID1", "PPID2", "PPID3", "PPID4" }.All(r.Contains), host.Output);
				host.Send("S7F17 W <L[1] <A \"RECIPE_9\">>.");
				r = host.WaitFor("<< S7F18");
				Assert.True(r != null && r.Replace(" ", "").Contains("<L[0]>"), host.Output);
				Logged(w, "RECIPE_9");
				host.Send("S1F5 W <B 0x01>.");
				r = host.WaitFor("<< S1F6");
				Assert.True(r != null && r.Replace(" ", "").Contains("<L[0]>"), host.Output);
				host.Send("S1F15 W.");
				Assert.NotNull(host.WaitFor("<< S1F16"));
				Logged(w, "CONTROL STATE = HOST OFFLINE");
				Assert.True(TestUtil.WaitUntil(() => w.Ui(() => w.Find<System.Windows.Forms.Label>("txtControlState").Text) == "HOST OFFLINE"));
			}
		}
	}
}

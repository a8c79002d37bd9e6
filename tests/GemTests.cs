/*
 * Exercises the library's GEM services with ezhost as the host: report definition and linking,
 * alarms, remote commands, equipment constants, terminal messages, traces, spooling and auto-reply
 * switching. Each test builds an Equipment configured by Setup and drives it with SML text. It
 * then checks both the blocks the host receives and the values read back through the library.
 * Blocks the host receives begin with "<< ", which every wait and count matches on.
 * SpoolThenTransmit connects the host only after spooling, so its early messages have nowhere to
 * go.
 */
using System;
using System.IO;
using System.Linq;
using EZGem300CS;
using Xunit;

namespace EZGem300CS.Tests
{
	// GEM services: the library side of JOBS 5-11, 23 and 24, with ezhost as the host.
	public class GemTests
	{
		/// <summary>
		/// The ids defined here are the only known ones. The tests use 2999, 9999, 4999, 77 and FOO
		/// as unknown values on purpose. EC 3001 starts at 500 within the range 100 to 1000.
		/// </summary>
		static void Setup(CEZGem300Lib g)
		{
			g.AddCEID(1004, "PROCESS STARTED", "");
			g.AddSVID(2002, "PPID", "A", "");
			g.AddSVID(2005, "PROCESS JOB STATE", "U1", "");
			g.AddSVID(2006, "WAFER SLOT ID", "OBJECT", "");
			g.AddSVID(2113, "SV_2113", "U2 ARRAY", "");
			g.AddECID(3001, "1PARAM_U2", "mm", "U2");
			g.SetECRange(3001, "100", "1000");
			g.SetECValue(3001, "500");
			g.AddALID(4001, "ALARM_1", "1");
			g.AddRemoteCommand("START");
		}

		/// <summary>
		/// Counts the host blocks that begin with the given prefix.
		/// </summary>
		static int Count(EzHost h, string start) { return h.Blocks.Count(b => b.StartsWith(start)); }

		[Fact]	// JOB 6, 23: linked report carries the SVs just set; GetReport/GetEventReport; AddStatusValueToMsg
		public void EventReportCarriesLinkedValues()
		{
			using (var eq = new Equipment(Setup))
			{
				var h = eq.Connect();
				h.Send("S2F33 W <L <U4 1> <L <L <U4 10> <L <U4 2002> <U4 2005> <U4 2006> <U4 2113>>>>>.");
				Assert.NotNull(h.WaitFor("<< S2F34"));
				h.Send("S2F35 W <L <U4 1> <L <L <U4 1004> <L <U4 10>>>>>.");
				Assert.NotNull(h.WaitFor("<< S2F36"));
				// GetReport returns the VID count, 4, and fills the buffer in link order, so a[2]
				// is 2006.
				var a = new int[255];
				Assert.Equal(4, eq.Gem.GetReport(10, a));
				Assert.Equal(2006, a[2]);
				Assert.Equal(1, eq.Gem.GetEventReport(1004, a));
				Assert.Equal(10, a[0]);
				// unknown VID / CEID: DRACK 4, LRACK 4, ERACK 1, nothing of them stored (1004 stays enabled)
				h.Send("S2F33 W <L <U4 2> <L <L <U4 11> <L <U4 2999>>>>>.");
				h.Send("S2F35 W <L <U4 3> <L <L <U4 9999> <L <U4 10>>>>>.");
				h.Send("S2F37 W <L <BOOLEAN FALSE> <L <U4 1004> <U4 9999>>>.");
				Assert.NotNull(h.WaitFor("<< S2F38"));
				// The four characters after "<B " in each S2F34, S2F36 and S2F38 reply are
				// collected in arrival order. The first two acknowledge the valid definitions, and
				// the last three answer the requests that name unknown ids.
				Assert.Equal("0x00 0x00 0x04 0x04 0x01", string.Join(" ", h.Blocks.Where(b => b.StartsWith("<< S2F3")).Select(b => b.Substring(b.IndexOf("<B ") + 3, 4))));
				Assert.True(eq.Gem.GetReport(11, a) < 0);
				Assert.True(eq.Gem.GetEventReport(9999, a) < 0);

				eq.Gem.SetSVIDValue(2002, "RECIPE_1234");
				eq.Gem.SetSVIDValue(2005, "1");
				eq.Gem.SetSVIDValue(2113, "2000,3000");
				// The OBJECT value 2006 is assembled item by item: a list holding 20 ASCII items.
				// In the S6F11 it then appears as L[20], between the U1 value of 2005 and the U2
				// array of 2113.
				eq.Gem.CloseMsg(2006);
				eq.Gem.OpenListItem(2006);
				for (int i = 0; i < 20; i++) eq.Gem.AddAsciiItem(2006, "WAFERID_" + i, 20);
				eq.Gem.CloseListItem(2006);
				Assert.Equal(0, eq.Gem.SendEventReport(1004));
				string r = h.WaitFor("<< S6F11");
				Assert.NotNull(r);
				Assert.Contains("<U4 1004>", r);
				Assert.Contains("<A \"RECIPE_1234\"> <U1 1> <L[20] <A \"WAFERID_0\">", r);
				Assert.Contains("<A \"WAFERID_19\">> <U2 2000 3000>", r);

				// This builds an S6F1 by hand from the current SV values. The wait prefix "<< S6F1
				// " ends in a space so that an S6F11 block cannot match it.
				int id = eq.Gem.CreateMsg(6, 1, 0);
				eq.Gem.OpenListItem(id);
				Assert.Equal(0, eq.Gem.AddStatusValueToMsg(id, 2002));
				Assert.Equal(0, eq.Gem.AddStatusValueToMsg(id, 2005));
				eq.Gem.CloseListItem(id);
				eq.Gem.SendMsg(id);
				Assert.Contains("<L[2] <A \"RECIPE_1234\"> <U1 1>>", h.WaitFor("<< S6F1 ") ?? "");

				Assert.True(eq.Gem.SendEventReport(9999) < 0);
				Assert.True(eq.Gem.AddStatusValueToMsg(id, 9999) < 0);
				Assert.True(eq.Gem.GetReport(77, a) < 0);
			}
		}

		[Fact]	// JOB 5, 23: alarm set then cleared, state/code/text read back
		public void AlarmSetAndClear()
		{
			using (var eq = new Equipment(Setup))
			{
				var h = eq.Connect();
				// The ALCD 129 is 0x81 as the host sees it in S5F1. GetAlarmCode returns 1, the
				// code given to AddALID in Setup.
				Assert.Equal(0, eq.Gem.SendAlarmReport(4001, 129));
				Assert.Equal(1, eq.Gem.GetAlarmState(4001));
				Assert.Equal(1, eq.Gem.GetAlarmCode(4001));
				Assert.Equal("ALARM_1", eq.Gem.GetAlarmText(4001));
				Assert.Contains("<L[3] <B 0x81> <U4 4001> <A \"ALARM_1\">>", h.WaitFor("<< S5F1") ?? "");
				Assert.Equal(0, eq.Gem.SendAlarmReport(4001, 0));
				Assert.Equal(0, eq.Gem.GetAlarmState(4001));
				Assert.True(TestUtil.WaitUntil(() => h.Blocks.Any(b => b.StartsWith("<< S5F1") && b.Contains("<B 0x00>"))));
				Assert.True(eq.Gem.SendAlarmReport(4999, 129) < 0);
				Assert.Equal("", eq.Gem.GetAlarmText(4999));
			}
		}

		[Fact]	// JOB 7: registered RCMD reaches the app and its reply; unregistered refused at once
		public void RemoteCommand()
		{
			using (var eq = new Equipment(Setup))
			{
				var h = eq.Connect();
				h.Send("S2F41 W <L <A \"START\"> <L <L <A \"LOTID\"> <A \"LOT1\">> <L <A \"N\"> <U4 7>>>>.");
				Assert.True(eq.WaitEvent(1030));
				int id = eq.Param(1030);
				string rcmd = "", name = "", val = "";
				int fmt = 0;
				// The return value is the parameter count, 2. Parameter index 1 is the second
				// pair, N = 7, whose format comes back as 54. No S2F42 may be sent until
				// ReplyRemoteCommand is called.
				Assert.Equal(2, eq.Gem.GetRemoteCommand(id, ref rcmd));
				Assert.Equal("START", rcmd);
				Assert.Equal(0, eq.Gem.GetRemoteCommandParam(id, 1, ref name, ref val, ref fmt));
				Assert.Equal(new object[] { "N", "7", 54 }, new object[] { name, val, fmt });
				Assert.True(eq.Gem.GetRemoteCommandParam(id, 2, ref name, ref val, ref fmt) < 0);
				Assert.Null(h.WaitFor("<< S2F42", 300));
				Assert.Equal(0, eq.Gem.ReplyRemoteCommand(id, 0));
				Assert.Contains("<B 0x00>", h.WaitFor("<< S2F42") ?? "");

				h.Send("S2F41 W <L <A \"FOO\"> <L>>.");
				Assert.True(TestUtil.WaitUntil(() => h.Blocks.Any(b => b.StartsWith("<< S2F42") && b.Contains("<B 0x01>"))));
				// The unregistered FOO is refused with 0x01 and raises no second 1030 event.
				Assert.Equal(1, eq.Events.Count(e => e.Key == 1030));
			}
		}

		[Fact]	// JOB 8: host sets ECs, one out of range refused and kept
		public void HostSetsEC()
		{
			using (var eq = new Equipment(Setup))
			{
				var h = eq.Connect();
				// 5000 lies above the range limit of 1000, so the local set fails. The host then
				// sends two values, 700 and 5.
				Assert.True(eq.Gem.SetECValue(3001, "5000") < 0);
				h.Send("S2F15 W <L <L <U4 3001> <U2 700>> <L <U4 3001> <U2 5>>>.");
				Assert.True(eq.WaitEvent(1015));
				int id = eq.Param(1015), ecid = 0;
				string v = "";
				// Each GetHostSetECID call yields the next EC of the request. 700 is applied, 5
				// falls outside the range and is refused, and a third call fails once the list is
				// used up. S2F13 then shows 700 was kept.
				Assert.True(eq.Gem.GetHostSetECID(id, ref ecid, ref v) >= 0);
				Assert.Equal(3001, ecid);
				Assert.Equal(0, eq.Gem.SetECValue(ecid, v));
				Assert.True(eq.Gem.GetHostSetECID(id, ref ecid, ref v) >= 0);
				Assert.Equal("5", v);
				Assert.True(eq.Gem.SetECValue(ecid, v) < 0);
				Assert.True(eq.Gem.GetHostSetECID(id, ref ecid, ref v) < 0);
				Assert.Equal(0, eq.Gem.ReplyHostSetECID(id, 0));
				Assert.NotNull(h.WaitFor("<< S2F16"));
				h.Send("S2F13 W <L <U4 3001>>.");
				Assert.Contains("<U2 700>", h.WaitFor("<< S2F14") ?? "");
			}
		}

		[Fact]	// JOB 9, 10: terminal messages line by line; trace start and stop
		public void TerminalAndTrace()
		{
			using (var eq = new Equipment(Setup))
			{
				var h = eq.Connect();
				h.Send("S10F5 W <L <B 0x01> <L <A \"LINE1\"> <A \"LINE2\">>>.");
				Assert.True(eq.WaitEvent(1050));
				int id = eq.Param(1050), tid = 0;
				string t = "";
				// The lines come back one per call, with the terminal id 1 taken from <B 0x01>. A
				// third call fails.
				Assert.True(eq.Gem.GetTerminalMsg(id, ref tid, ref t) >= 0);
				Assert.Equal("LINE1", t);
				Assert.True(eq.Gem.GetTerminalMsg(id, ref tid, ref t) >= 0);
				Assert.Equal(new object[] { 1, "LINE2" }, new object[] { tid, t });
				Assert.True(eq.Gem.GetTerminalMsg(id, ref tid, ref t) < 0);
				Assert.NotNull(h.WaitFor("<< S10F6"));

				h.Send("S2F23 W <L <U4 7> <A \"000010\"> <U4 5> <U4 1> <L <U4 2002> <U4 2005>>>.");
				Assert.True(eq.WaitEvent(1021, l => l == 7, 10000));
				int dsper = 0, tot = 0;
				string rpt = "", svs = "";
				Assert.Equal(0, eq.Gem.GetTraceInfo(7, ref dsper, ref tot, ref rpt, ref svs));
				// The period "000010" reads back as 10, the total as 5 and the SVs as "2002,2005".
				// A second S2F23 with total 0 raises event 1022 for trace 7.
				Assert.Equal(new object[] { 10, 5, "2002,2005" }, new object[] { dsper, tot, svs });
				Assert.NotNull(h.WaitFor("<< S2F24"));
				h.Send("S2F23 W <L <U4 7> <A \"000010\"> <U4 0> <U4 1> <L>>.");
				Assert.True(eq.WaitEvent(1022, l => l == 7, 10000));
				Assert.True(eq.Gem.GetTraceInfo(99, ref dsper, ref tot, ref rpt, ref svs) < 0);
			}
		}

		[Fact]	// JOB 11, 24: spooling while the host is away, then S6F23; settings read back; status file
		public void SpoolThenTransmit()
		{
			// A unique temporary folder receives the log and status files and is deleted after the
			// test.
			string dir = Path.Combine(Path.GetTempPath(), "gemtest" + Guid.NewGuid().ToString("N"));
			using (var eq = new Equipment(Setup))
			{
				// With no host connected, the event report and the alarm go to the spool, whose
				// limit is 2. The 1040 and 1041 events are expected with lParam 1 and then 2.
				eq.Gem.SetMaxSpoolCount(2);
				eq.Gem.SetMaxSpoolTransmitCount(1);
				Assert.Equal(2, eq.Gem.GetMaxSpoolCount());
				Assert.Equal(1, eq.Gem.GetMaxSpoolTransmitCount());
				Assert.Equal(0, eq.Gem.SendEventReport(1004));
				Assert.True(eq.WaitEvent(1040, l => l == 1, 5000));
				Assert.Equal(0, eq.Gem.SendAlarmReport(4001, 129));
				Assert.True(eq.WaitEvent(1041, l => l == 2, 5000));
				string st = "", full = "";
				Assert.Equal(0, eq.Gem.GetSpoolTime(ref st, ref full));
				Assert.NotEqual("", st);
				Assert.NotEqual("", full);
				Assert.True(eq.Gem.SendEventReport(1004) < 0);	// full, no overwrite: the new one is dropped
				eq.Gem.EnableSpoolOverwrite();
				Assert.Equal(0, eq.Gem.SendEventReport(1004));	// overwrite: the oldest (S6F11) goes
				Assert.Equal(2, eq.Gem.GetSpoolCount());

				var h = eq.Connect();
				Assert.Null(h.WaitFor("<< S5F1", 300));
				// One message at most may be transmitted, so only the S5F1 alarm is sent and one
				// item remains.
				h.Send("S6F23 W <U1 0>.");	// transmit: one at most
				Assert.NotNull(h.WaitFor("<< S6F24"));
				Assert.NotNull(h.WaitFor("<< S5F1"));
				Assert.Equal(1, eq.Gem.GetSpoolCount());
				h.Send("S6F23 W <U1 1>.");	// purge: the S6F11 left is thrown away
				Assert.True(TestUtil.WaitUntil(() => Count(h, "<< S6F24") == 2));
				Assert.Null(h.WaitFor("<< S6F11", 300));
				Assert.Equal(0, eq.Gem.GetSpoolCount());

				eq.Gem.DisableSpooling();
				h.Dispose();
				eq.Host = null;
				// With spooling off and the host gone, a report fails instead of being spooled,
				// and the count stays 0.
				Assert.True(eq.WaitEvent(2));
				Assert.True(eq.Gem.SendEventReport(1004) < 0);
				Assert.Equal(0, eq.Gem.GetSpoolCount());

				Assert.Equal(0, eq.Gem.SetLogFile(Path.Combine(dir, "GEM300.LOG")));
				Assert.Equal(0, eq.Gem.WriteEZGemStatus());
				// The first file in the folder not ending in .LOG is taken as the status file, and
				// it must mention EC 3001 and its value 500.
				string s = File.ReadAllText(Directory.GetFiles(dir).First(f => !f.EndsWith(".LOG")));
				Assert.Contains("3001", s);
				Assert.Contains("500", s);
			}
			Directory.Delete(dir, true);
		}

		[Fact]	// JOB 24: a disabled auto reply is left to the app; S1F3 values by format
		public void AutoReplyOffAndSvValues()
		{
			using (var eq = new Equipment(Setup))
			{
				var h = eq.Connect();
				eq.Gem.SetSVIDValue(2113, "1,2,3");
				h.Send("S1F3 W <L <U4 2113> <U4 2005> <U4 9999>>.");
				// 2113 is answered as a U2 list of 1, 2 and 3. 2005, never set in this test, comes
				// back as an empty U1, and the unknown 9999 as an empty list.
				Assert.Contains("<L[3] <U2 1 2 3> <U1> <L[0]>>", h.WaitFor("<< S1F4") ?? "");
				eq.Gem.DisableAutoReply(2, 17);
				h.Send("S2F17 W.");
				// With auto reply off, S2F17 reaches the app as event 401 carrying 2017, and no
				// S2F18 is sent within 500 ms.
				Assert.True(eq.WaitEvent(401, l => l == 2017, 5000));
				Assert.Null(h.WaitFor("<< S2F18", 500));
				eq.Gem.EnableAutoReply(2, 17);
				h.Send("S2F17 W.");
				Assert.NotNull(h.WaitFor("<< S2F18"));
			}
		}
	}
}

using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace EZGem300CS.Tests
{
	// JOBS 4-7 through FmMain's window, the host played by ezhost on the window's port.
	[Collection("Window")]
	public class WindowGemTests
	{
		static string Text(Window w, string name) { var c = w.Find<Control>(name); return w.Ui(() => c.Text); }

		// The host connects and goes COMMUNICATING (S1F13); with svs, report 10 holding them is linked
		// to the CEIDs.
		static EzHost Link(Window w, string svs = null, params int[] ceids)
		{
			var h = new EzHost(5000);
			Assert.True(TestUtil.WaitUntil(() => Text(w, "txtConnection") == "CONNECTED"), h.Output);
			h.Send("S1F13 W <L>.");
			Assert.True(TestUtil.WaitUntil(() => Text(w, "txtControlState") == "COMMUNICATING"), h.Output);
			if (svs == null) return h;
			h.Send("S2F33 W <L <U4 1> <L <L <U4 10> <L " + svs + ">>>>.");
			Assert.NotNull(h.WaitFor("<< S2F34"));
			h.Send("S2F35 W <L <U4 2> <L " + string.Concat(ceids.Select(c => "<L <U4 " + c + "> <L <U4 10>>> ")) + ">>.");
			Assert.NotNull(h.WaitFor("<< S2F36"));
			return h;
		}

		// The nth (from 1) S6F11 the host got for ceid, or null.
		static string Report(EzHost h, int ceid, int n = 1)
		{
			string s = null;
			TestUtil.WaitUntil(() => (s = h.Blocks.Where(b => b.StartsWith("<< S6F11") && b.Contains("<U4 " + ceid + "> <L")).Skip(n - 1).FirstOrDefault()) != null);
			return s;
		}

		// How many of the four verify buttons are enabled.
		static int Verify(Window w)
		{
			return new[] { "btn_CarrierVerifyOk", "btn_CarrierVerifyNG", "btn_SlotMapVerifyOK", "btn_SlotMapVerifyNG" }
				.Select(n => w.Find<Button>(n)).Count(b => w.Ui(() => b.Enabled));
		}

		// JOB 4: link, COMMUNICATING, (MSG<<)/(MSG>>) lines; the three buttons and the host's S1F17/S1F15 move
		// the control-state label and report 1001-1003 with SV 2001; verify buttons only in Online Local.
		[Fact]
		public void Job4_LinkAndControlState()
		{
			using (var w = new Window())
			using (var h = Link(w))
			{
				Assert.True(w.WaitLog("[EVENT] CONNECTED"));
				Assert.True(w.WaitLog("(MSG<<) S1F13") && w.WaitLog("(MSG>>) S1F14"), string.Join("\n", w.Log));
				Assert.Equal(0, Verify(w));
				h.Send("S2F33 W <L <U4 1> <L <L <U4 10> <L <U4 2001>>>>>.");
				h.Send("S2F35 W <L <U4 2> <L <L <U4 1001> <L <U4 10>>> <L <U4 1002> <L <U4 10>>> <L <U4 1003> <L <U4 10>>>>>.");
				Assert.NotNull(h.WaitFor("<< S2F36"));
				Assert.True(w.WaitLog("(MSG>>) S2F36"));

				w.Click("btnOnlineLocal");
				Assert.True(TestUtil.WaitUntil(() => Text(w, "txtControlState") == "ONLINE LOCAL"));
				Assert.Contains("<U1 2>", Report(h, 1002) ?? h.Output);
				Assert.Equal(4, Verify(w));
				Assert.True(w.WaitLog("CONTROL STATE = ONLINE_LOCAL"));

				w.Click("btnOnlineRemote");
				Assert.True(TestUtil.WaitUntil(() => Text(w, "txtControlState") == "ONLINE REMOTE"));
				Assert.Contains("<U1 3>", Report(h, 1003) ?? h.Output);
				Assert.Equal(0, Verify(w));

				w.Click("btnOffline");
				Assert.True(TestUtil.WaitUntil(() => Text(w, "txtControlState") == "HOST OFFLINE"), Text(w, "txtControlState"));
				Assert.Contains("<U1 1>", Report(h, 1001) ?? h.Output);
				Assert.Equal(0, Verify(w));

				h.Send("S1F17 W.");
				Assert.NotNull(h.WaitFor("<< S1F18"));
				Assert.True(TestUtil.WaitUntil(() => Text(w, "txtControlState") == "ONLINE REMOTE"));
				Assert.Contains("<U1 3>", Report(h, 1003, 2) ?? h.Output);
				h.Send("S1F15 W.");
				Assert.NotNull(h.WaitFor("<< S1F16"));
				Assert.True(TestUtil.WaitUntil(() => Text(w, "txtControlState") == "HOST OFFLINE"));
				Assert.True(w.WaitLog("CONTROL STATE = HOST OFFLINE"));
			}
		}

		// JOB 5: Alarm Set reaches the host as S5F1 set (0x81) with its text and logs Enabled and the text;
		// Alarm Clear sends it cleared.
		[Fact]
		public void Job5_AlarmSetAndClear()
		{
			using (var w = new Window())
			using (var h = Link(w))
			{
				w.Click("btnAlarmSet");
				Assert.NotNull(h.WaitFor("<< S5F1 W <L[3] <B 0x81> <U4 4001> <A \"ALARM_1\">>"));
				Assert.True(w.WaitLog("Enabled") && w.WaitLog("AlarmText=ALARM_1"), string.Join("\n", w.Log));
				w.Click("btnAlarmClear");
				Assert.NotNull(h.WaitFor("<< S5F1 W <L[3] <B 0x00> <U4 4001> <A \"ALARM_1\">>"));
			}
		}

		// JOB 6: unlinked, Process Start reports 1004 without values; linked, 1004 and 1005 carry 2002, 2003,
		// 2005 and the 20 wafer ids of 2006.
		[Fact]
		public void Job6_ProcessStartEnd()
		{
			using (var w = new Window())
			using (var h = Link(w))
			{
				w.Click("btnProcessStart");
				Assert.Contains("<U4 1004> <L[0]>>", Report(h, 1004) ?? h.Output);
				h.Send("S2F33 W <L <U4 1> <L <L <U4 10> <L <U4 2002> <U4 2003> <U4 2005> <U4 2006>>>>>.");
				h.Send("S2F35 W <L <U4 2> <L <L <U4 1004> <L <U4 10>>> <L <U4 1005> <L <U4 10>>>>>.");
				Assert.NotNull(h.WaitFor("<< S2F36"));
				const string Ids = "<A \"RECIPE_1234\"> <A \"LOTID_1234\"> <U1 {0}> <L[20] <A \"WAFERID_0\">";
				w.Click("btnProcessStart");
				string r = Report(h, 1004, 2) ?? h.Output;
				Assert.Contains(string.Format(Ids, 1), r);
				Assert.Contains("<A \"WAFERID_19\">>", r);
				Assert.Equal(20, r.Split(new[] { "WAFERID_" }, StringSplitOptions.None).Length - 1);
				w.Click("btnProcessEnd");
				Assert.Contains(string.Format(Ids, 0), Report(h, 1005) ?? h.Output);
			}
		}

		// JOB 7: host START / STOP: RCMD and params logged, S2F42 0, then 1004 / 1005 with SV 2005;
		// an unregistered command is refused (HCACK 1) and reaches no handler.
		[Fact]
		public void Job7_RemoteCommands()
		{
			using (var w = new Window())
			using (var h = Link(w, "<U4 2005>", 1004, 1005))
			{
				h.Send("S2F41 W <L[2] <A \"START\"> <L[1] <L[2] <A \"LOTID\"> <A \"LOT_1\">>>>.");
				Assert.True(w.WaitLog("RCMD=START") && w.WaitLog("PARAM: LOTID=LOT_1, Format="), string.Join("\n", w.Log));
				Assert.NotNull(h.WaitFor("<< S2F42 <L[2] <B 0x00>"));
				Assert.Contains("<L[1] <U1 1>>", Report(h, 1004) ?? h.Output);
				h.Send("S2F41 W <L[2] <A \"STOP\"> <L[0]>>.");
				Assert.True(w.WaitLog("RCMD=STOP"));
				Assert.Contains("<L[1] <U1 0>>", Report(h, 1005) ?? h.Output);
				Assert.Equal(2, h.Blocks.Count(b => b.StartsWith("<< S2F42 <L[2] <B 0x00>")));
				h.Send("S2F41 W <L[2] <A \"FOO\"> <L[0]>>.");
				Assert.NotNull(h.WaitFor("<< S2F42 <L[2] <B 0x01>"));
				Assert.False(w.WaitLog("RCMD=FOO", 500));
			}
		}
	}
}

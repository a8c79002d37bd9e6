/*
 * Drives E40 process jobs and E94 control jobs through an Equipment wrapper, most tests with a
 * connected ezhost sending SML requests. A host exchange runs in a fixed order. Request clears old
 * events, sends the SML and waits for the equipment event. The test reads the request through
 * CEZGem300Lib getters by the returned id and calls the matching Reply method. Reply then waits
 * for the host to print the secondary. One test creates, changes and deletes jobs from the
 * equipment side with no host connected.
 */
using System;
using System.Linq;
using Xunit;

namespace EZGem300CS.Tests
{
	// Process jobs (E40) and control jobs (E94) through CEZGem300Lib, the host played by ezhost (JOBS 15, 16, 25).
	public class JobTests
	{
		/// <summary>
		/// One process job: {0} is the job id and {1} the auto-start boolean. It holds carrier CAR1
		/// with slots 1, 2 and 3, recipe method 2 with PPID1, and two parameters, TEMP=100 and
		/// TIME=60. The tests read these back as cars 1, slots "1,2,3", meth 2 and pars 2.
		/// </summary>
		const string Job = "<L <A \"{0}\"> <B 0x0D> <L <L <A \"CAR1\"> <L <U1 1> <U1 2> <U1 3>>>> <L <U1 2> <A \"PPID1\"> <L <L <A \"TEMP\"> <A \"100\">> <L <A \"TIME\"> <A \"60\">>>> <BOOLEAN {1}> <L>>";

		static Equipment Start()
		{
			var e = new Equipment();
			Assert.Equal(0, e.StartResult);
			e.Connect();
			return e;
		}

		// The host's request: its event, then the message id it carries.
		static int Request(Equipment e, short id, string sml)
		{
			// Clearing first stops an event with the same id, left over from an earlier request,
			// from satisfying the wait below.
			e.ClearEvents();
			e.Host.Send(sml);
			Assert.True(e.WaitEvent(id, 5000), "event " + id);
			return e.Param(id);
		}

		static string Reply(Equipment e, string sf)
		{
			// A null result means the secondary did not appear within 5 s; the host's whole output
			// then goes into the failure message.
			string r = e.Host.WaitFor("<< " + sf, 5000);
			Assert.True(r != null, sf + " not seen: " + e.Host.Output);
			return r;
		}

		[Fact]
		public void HostMultiCreateReadBackThenDequeue()
		{
			using (var e = Start())
			{
				var g = e.Gem;
				// Both jobs go in one S16F15, PJ1 with auto start TRUE and PJ2 with FALSE; the
				// getters index them from 0, so index 1 is PJ2.
				int id = Request(e, 1801, "S16F15 W <L <U4 1> <L " + string.Format(Job, "PJ1", "TRUE") + " " + string.Format(Job, "PJ2", "FALSE") + ">>.");
				Assert.Equal(2, g.GetHostSetPrJobCount(id));
				string pj = "", ppid = "", car = "", slots = "", name = "", val = ""; int cars = 0, auto = 0, pars = 0, st = -1;
				Assert.Equal(0, g.GetHostSetPrJob(id, 1, ref pj, ref ppid, ref cars, ref auto, ref pars));
				Assert.Equal(new object[] { "PJ2", "PPID1", 1, 0, 2 }, new object[] { pj, ppid, cars, auto, pars });
				Assert.Equal(0, g.GetPrJobInfo("PJ1", ref ppid, ref cars, ref auto, ref pars));
				Assert.Equal(1, auto);
				Assert.Equal(0, g.GetPrJobCarrier("PJ1", 0, ref car, ref slots));
				Assert.Equal(new[] { "CAR1", "1,2,3" }, new[] { car, slots });
				Assert.Equal(0, g.GetPrJobParam("PJ2", 1, ref name, ref val));
				Assert.Equal(new[] { "TIME", "60" }, new[] { name, val });
				Assert.Equal(0, g.GetPrJobState("PJ1", ref st));
				Assert.Equal(0, st);
				int meth = 0;
				Assert.Equal(0, g.GetPrJobRecipeMethod("PJ1", ref meth));
				Assert.Equal(2, meth);
				Assert.Equal(0, g.ReplyHostSetPrJob(id));
				Assert.Contains("<L[2] <A \"PJ1\"> <A \"PJ2\">> <L[2] <BOOLEAN TRUE>", Reply(e, "S16F16"));

				Request(e, 1802, "S16F17 W <L <A \"PJ1\">>.");
				Assert.Equal(0, g.GetPrJobDeleted(ref pj));
				Assert.Equal("PJ1", pj);
				Assert.Equal(1, g.GetPrJobCount());
				Assert.Contains("TRUE", Reply(e, "S16F18"));
			}
		}

		[Fact]
		public void HostSetsRecipeVariablesStartMethodAndCommand()
		{
			using (var e = Start())
			{
				var g = e.Gem;
				// Substring(3) drops the template's leading "<L ", so the job's fields sit
				// directly in the S16F11 list after the U4, and the template's last ">" closes
				// that list.
				int id = Request(e, 1801, "S16F11 W <L <U4 1> " + string.Format(Job, "PJ", "FALSE").Substring(3) + ".");
				Assert.Equal(1, g.GetHostSetPrJobCount(id));
				Assert.Equal(0, g.ReplyHostSetPrJob(id));
				Assert.Contains("<A \"PJ\"> <L[2] <BOOLEAN TRUE>", Reply(e, "S16F12"));

				// S16F23 changes TEMP to 120 on PJ; reading parameter 0 afterwards gives the new
				// value, and n counts the one parameter sent.
				id = Request(e, 1803, "S16F23 W <L <U4 2> <A \"PJ\"> <L <L <A \"TEMP\"> <A \"120\">>>>.");
				string pj = "", list = "", name = "", val = "", cmd = ""; int n = 0, meth = -1;
				Assert.Equal(0, g.GetHostSetPrJobParam(id, ref pj, ref n));
				Assert.Equal(0, g.GetPrJobParam(pj, 0, ref name, ref val));
				Assert.Equal(new object[] { "PJ", 1, "TEMP", "120" }, new object[] { pj, n, name, val });
				Assert.Equal(0, g.ReplyHostSetPrJob(id));
				Reply(e, "S16F24");

				id = Request(e, 1804, "S16F25 W <L <U4 3> <L <A \"PJ\">> <BOOLEAN TRUE>>.");
				Assert.Equal(0, g.GetHostSetPrJobStartMethod(id, ref n, ref list, ref meth));
				Assert.Equal(new object[] { 1, "PJ", 1 }, new object[] { n, list, meth });
				Assert.Equal(0, g.ReplyHostSetPrJob(id));
				Reply(e, "S16F26");

				// an unknown command: the app sets its error code, the host sees it refused
				id = Request(e, 1805, "S16F5 W <L <U4 4> <A \"PJ\"> <A \"JUMP\"> <L>>.");
				Assert.Equal(0, g.GetPrJobCommand(id, ref pj, ref cmd));
				Assert.Equal(new[] { "PJ", "JUMP" }, new[] { pj, cmd });
				// 0x7e0f is 32271 in decimal, the U4 value the host then sees beside the text in
				// the refusing S16F6.
				Assert.Equal(0, g.SetPrJobErrorCode(id, pj, 0x7e0f, "INVALID COMMAND"));
				Assert.Equal(0, g.ReplyPrJobCommand(id));
				Assert.Contains("<BOOLEAN FALSE> <L[1] <L[2] <U4 32271> <A \"INVALID COMMAND\">>>", Reply(e, "S16F6"));
				Assert.True(g.ReplyPrJobCommand(id) < 0);   // answered once
			}
		}

		[Fact]
		public void EquipmentJobsCreatedSetAndDeleted()
		{
			// No host is connected here: every call comes from the equipment side, and each
			// creation is signalled by event 1809 or 1909.
			using (var e = new Equipment())
			{
				var g = e.Gem;
				int space = g.GetPrJobSpace();
				// Carriers are separated by commas and their slot lists by ';', so CARA gets slots
				// 1,2 and CARB slot 3; the 1 is read back as auto 1.
				Assert.Equal(0, g.CreatePrJob("EQ1", 1, "CARA,CARB", "1,2;3", "PPX"));
				Assert.True(e.WaitEvent(1809, 5000));
				Assert.True(g.CreatePrJob("EQ1", 0, "CARC", "1", "PPY") < 0);   // duplicate id
				// Only the first creation took space; the refused duplicate left it unchanged.
				Assert.Equal(space - 1, g.GetPrJobSpace());
				string ppid = "", car = "", slots = ""; int cars = 0, auto = 0, pars = 0, st = 0;
				Assert.Equal(0, g.GetPrJobCarrier("EQ1", 1, ref car, ref slots));
				Assert.Equal(new[] { "CARB", "3" }, new[] { car, slots });
				Assert.Equal(0, g.SetPrJobState("EQ1", 3));
				Assert.Equal(0, g.GetPrJobState("EQ1", ref st));
				Assert.Equal(3, st);
				Assert.Equal(0, g.AddPrJobParam("EQ1", "A", "1"));
				Assert.Equal(0, g.AddPrJobParam("EQ1", "B", "2"));
				Assert.Equal(0, g.GetPrJobInfo("EQ1", ref ppid, ref cars, ref auto, ref pars));
				Assert.Equal(new object[] { "PPX", 2, 1, 2 }, new object[] { ppid, cars, auto, pars });
				Assert.Equal(0, g.DeletePrJob("EQ1"));
				Assert.True(g.DeletePrJob("EQ1") < 0);
				Assert.True(g.GetPrJobInfo("EQ1", ref ppid, ref cars, ref auto, ref pars) < 0);
				Assert.True(g.SetPrJobState("NONE", 1) < 0);

				// Process job ids are given comma-separated; as with process jobs, a second
				// creation under the same id is refused.
				Assert.Equal(0, g.CreateCtrlJob("CJ9", "P1,P2", 0));
				Assert.True(e.WaitEvent(1909, 5000));
				Assert.True(g.CreateCtrlJob("CJ9", "P3", 0) < 0);
				Assert.Equal(0, g.SetCtrlJobState("CJ9", 3));
				Assert.Equal(0, g.GetCtrlJobState("CJ9", ref st));
				Assert.Equal(3, st);
				Assert.Equal(0, g.CreatePrJob("EQ2", 0, "", "", "PP"));
				Assert.Equal(0, g.DeleteAllPrJob());
				Assert.Equal(0, g.DeleteAllCtrlJob());
				Assert.Equal(0, g.GetPrJobCount() + g.GetCtrlJobCount());
			}
		}

		[Fact]
		public void HostControlJobThenCommandDeletesIt()
		{
			using (var e = Start())
			{
				var g = e.Gem;
				// One control job with PJ1 and PJ2, one material-out map from CARA slots 1,2 to
				// CARB slots 3,4, and StartMethod TRUE, which is read back as auto 1.
				string cjSml = "S14F9 W <L <A \"CJ1\"> <A \"ControlJob\"> <L <L <A \"ProcessingCtrlSpec\"> <L <L <A \"PJ1\"> <L> <L>> <L <A \"PJ2\"> <L> <L>>>>"
					+ " <L <A \"MtrlOutSpec\"> <L <L <L <A \"CARA\"> <L <U1 1> <U1 2>>> <L <A \"CARB\"> <L <U1 3> <U1 4>>>>>> <L <A \"StartMethod\"> <BOOLEAN TRUE>>>>.";
				int id = Request(e, 1901, cjSml);
				string cj = "", pj = "", sc = "", ss = "", dc = "", ds = ""; int n = 0, auto = 0, cmd = 0;
				Assert.Equal(0, g.GetHostSetCtrlJob(id, ref cj, ref n, ref auto));
				Assert.Equal(new object[] { "CJ1", 2, 1 }, new object[] { cj, n, auto });
				Assert.Equal(0, g.GetPrJobInCtrlJob("CJ1", 1, ref pj));
				Assert.Equal("PJ2", pj);
				Assert.Equal(0, g.GetCtrlJobMtrlOutMapCount("CJ1", ref n));
				Assert.Equal(1, n);
				Assert.Equal(0, g.GetCtrlJobMtrlOutInfo("CJ1", 0, ref sc, ref ss, ref dc, ref ds));
				Assert.Equal(new[] { "CARA", "1,2", "CARB", "3,4" }, new[] { sc, ss, dc, ds });
				Assert.Equal(0, g.ReplyCtrlJob(id));
				Assert.Contains("<L[2] <U1 0>", Reply(e, "S14F10"));

				// the same id again is refused at once, no event
				e.Host.Send(cjSml);
				// Counting blocks that hold <U1 1> tells this refusal apart from the accepted
				// S14F10 above, which carried <U1 0>; the job count staying at 1 shows nothing was
				// added.
				Assert.True(TestUtil.WaitUntil(() => e.Host.Blocks.Count(b => b.StartsWith("<< S14F10") && b.Contains("<U1 1> <L[1]")) == 1, 5000));
				Assert.Equal(1, g.GetCtrlJobCount());

				// Command 4 in S16F27 raises event 1902 after the reply and leaves no control job.
				id = Request(e, 1905, "S16F27 W <L <A \"CJ1\"> <U1 4> <L>>.");
				Assert.Equal(0, g.GetCtrlJobCommand(id, ref cj, ref cmd));
				Assert.Equal(new object[] { "CJ1", 4 }, new object[] { cj, cmd });
				Assert.Equal(0, g.ReplyCtrlJobCommand(id));
				Assert.True(e.WaitEvent(1902, 5000));
				Assert.Contains("<BOOLEAN TRUE>", Reply(e, "S16F28"));
				Assert.Equal(0, g.GetCtrlJobCount());
			}
		}
	}
}

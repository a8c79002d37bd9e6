/*
 * Drives CEZGem300Lib's substrate tracking and object services against an ezhost process, through
 * Equipment, which records the driver's events and the host's printed blocks. HostSees polls those
 * blocks. Request sends a host message and returns the message id that the driver's event carries.
 * State reads a substrate's three state numbers. The first test walks substrates through creation,
 * moves, state changes, host commands and deletion. The second checks that each object type's
 * table answers name, list and attribute queries.
 */
using System;
using System.Linq;
using Xunit;

namespace EZGem300CS.Tests
{
	// Substrates and object services (E90, E39) through CEZGem300Lib, the host played by ezhost (JOBS 17, 18, 25).
	public class SubstrateTests
	{
		/// <summary>
		/// True once a single recorded block contains every part, polled for up to 5 s. The search
		/// covers all blocks since start, so a later check needs a part that only the newer reply
		/// has.
		/// </summary>
		static bool HostSees(Equipment e, params string[] parts)
		{
			return TestUtil.WaitUntil(() => e.Host.Blocks.Any(b => parts.All(b.Contains)), 5000);
		}

		// The host's request: its event, then the message id it carries.
		static int Request(Equipment e, short id, string sml)
		{
			// Clearing first lets Param return this request's lParam, not one left by an earlier
			// event with the same id.
			e.ClearEvents();
			e.Host.Send(sml);
			Assert.True(e.WaitEvent(id, 5000), "event " + id);
			return e.Param(id);
		}

		static object[] State(CEZGem300Lib g, string id)
		{
			// The order is transport, processing, ID read, as the asserts below show. Starting at
			// -1 makes an unwritten value visible.
			int t = -1, p = -1, r = -1;
			Assert.Equal(0, g.GetSubstrateState(id, ref t, ref p, ref r));
			return new object[] { t, p, r };
		}

		[Fact]
		public void SubstratesMoveStatesAndHostCommands()
		{
			using (var e = new Equipment())
			{
				var g = e.Gem;
				Assert.Equal(0, e.StartResult);
				e.Connect();
				// the host links SVs 2541 (id) and 2547 (transport state) to CEID 1802
				e.Host.Send("S2F33 W <L <U4 1> <L <L <U4 1> <L <U4 2541> <U4 2547>>>>>.");
				// Links CEID 1802 to report 1. Only the reply to this second message is awaited.
				e.Host.Send("S2F35 W <L <U4 1> <L <L <U4 1802> <L <U4 1>>>>>.");
				Assert.True(HostSees(e, "<< S2F36"));

				Assert.Equal(0, g.CreateSubstLoc("CLEANING"));
				Assert.Equal(0, g.CreateSubstLoc("DRY"));
				Assert.Equal(0, g.CreateSubstBatchLoc("BATCH_1"));
				Assert.Equal(0, g.CreateSubstrate("SUBST.01"));
				Assert.Equal(0, g.CreateSubstrate("SUBST.02"));
				// A duplicate id is refused, so the counts below stay at 2.
				Assert.True(g.CreateSubstrate("SUBST.01") < 0);
				// The order is substrate locations, batch locations, substrates.
				Assert.Equal(new[] { 2, 1, 2 }, new[] { g.GetSubstLocCount(), g.GetSubstBatchLocCount(), g.GetSubstrateCount() });

				// move: AtSource -> AtWork sends 1802 with the STS SVs
				Assert.Equal(0, g.SetSubstrateMove("SUBST.01", "CLEANING", 1));
				Assert.True(HostSees(e, "S6F11", "1802", "SUBST.01"));
				string loc = "", sub = "", ids = ""; int n = -1;
				// Index 0 is CLEANING, the first location created, now holding SUBST.01, so its
				// count is 1.
				Assert.Equal(0, g.GetSubstLocation(0, ref loc, ref sub, ref n));
				Assert.Equal(new object[] { "CLEANING", "SUBST.01", 1 }, new object[] { loc, sub, n });
				Assert.Equal(0, g.GetSubstrate(0, ref sub, ref loc));
				Assert.Equal("SUBST.01CLEANING", sub + loc);
				// An unknown location or substrate makes the move fail.
				Assert.True(g.SetSubstrateMove("SUBST.01", "NOWHERE", 1) < 0);
				Assert.True(g.SetSubstrateMove("NOSUCH", "DRY", 1) < 0);

				// processing: 1812, 1820
				Assert.Equal(0, g.SetSubstProcState("SUBST.01", 1));
				Assert.True(HostSees(e, "S6F11", "1812"));
				// This processing state 2 shows up later as State's middle value.
				Assert.Equal(0, g.SetSubstProcState("SUBST.01", 2));
				Assert.True(HostSees(e, "S6F11", "1820"));

				// batch move of both; CLEANING is free again
				Assert.Equal(0, g.SetSubstBatchMove(2, "SUBST.01,SUBST.02", "BATCH_1", 1, 0));
				Assert.Equal(0, g.GetSubstBatchLoc(0, ref loc, ref n, ref ids));
				Assert.Equal(new object[] { "BATCH_1", 2, "SUBST.01,SUBST.02" }, new object[] { loc, n, ids });
				// Moving SUBST.01 into the batch empties CLEANING, so its count drops from 1 to 0.
				Assert.Equal(0, g.GetSubstLocation(0, ref loc, ref sub, ref n));
				Assert.Equal(0, n);
				Assert.True(g.SetSubstBatchMove(1, "SUBST.01", "BATCH_9", 1, 0) < 0);

				Assert.Equal(0, g.SetSubstTranState("SUBST.01", 2));
				Assert.True(HostSees(e, "S6F11", "1803"));
				Assert.Equal(0, g.SetSubstReadState("SUBST.02", 2));
				// SUBST.01 is transport 2, processing 2, read 0. SUBST.02 is transport 1,
				// processing 0, read 2.
				Assert.Equal(new object[] { 2, 2, 0 }, State(g, "SUBST.01"));
				Assert.Equal(new object[] { 1, 0, 2 }, State(g, "SUBST.02"));
				Assert.True(g.SetSubstTranState("SUBST.01", 7) < 0);

				// ID read, then the host proceeds (Confirmed) or cancels (ConfirmFailed)
				Assert.Equal(0, g.SetSubstIDRead("SUBST.01", "SUBST.01", 0));
				Assert.Equal(1, (int)State(g, "SUBST.01")[2]);
				int cmd = 0; string sid = "", lid = "";
				int msg = Request(e, 2003, "S2F41 W <L <A \"ProceedWithSubstrate\"> <L <L <A \"SubstID\"> <A \"SUBST.01\">>>>.");
				Assert.Equal(0, g.GetSubstHostCommand(msg, ref cmd, ref sid, ref lid));
				// ProceedWithSubstrate gives command 3; the S14F9 create below gives 1.
				Assert.Equal(new object[] { 3, "SUBST.01" }, new object[] { cmd, sid });
				// The reply sends S2F42 and moves the read state from 1 to 2.
				Assert.Equal(0, g.ReplySubstAction(msg, 0, 0, ""));
				Assert.True(HostSees(e, "<< S2F42"));
				Assert.Equal(2, (int)State(g, "SUBST.01")[2]);
				msg = Request(e, 2004, "S2F41 W <L <A \"CancelSubstrate\"> <L <L <A \"SubstID\"> <A \"SUBST.02\">>>>.");
				Assert.Equal(0, g.ReplySubstAction(msg, 0, 0, ""));
				Assert.Equal(3, (int)State(g, "SUBST.02")[2]);
				// The message was already answered, so a second reply fails.
				Assert.True(g.ReplySubstAction(msg, 0, 0, "") < 0);

				// host create / delete (S14F9 / S14F11 Substrate): the driver answers; a refused one raises no event
				string create = "S14F9 W <L <A \"\"> <A \"Substrate\"> <L <L <A \"ObjID\"> <A \"SUBST.03\">> <L <A \"SubstLocID\"> <A \"DRY\">>>>.";
				string delete = "S14F11 W <L <A \"\"> <A \"Substrate\"> <L <L <A \"ObjID\"> <A \"SUBST.03\">>>>.";
				msg = Request(e, 2001, create);
				Assert.Equal(0, g.GetSubstHostCommand(msg, ref cmd, ref sid, ref lid));
				Assert.Equal(new object[] { 1, "SUBST.03", "DRY" }, new object[] { cmd, sid, lid });
				// The driver has created SUBST.03 by the time event 2001 is seen.
				Assert.Equal(3, g.GetSubstrateCount());
				Assert.True(HostSees(e, "<< S14F10", "<A \"SUBST.03\">", "<U1 0>"));
				e.Host.Send(create);
				// Creating the same object again is refused with ack 1 and error 11.
				Assert.True(HostSees(e, "<< S14F10", "<U1 1>", "<U4 11>"));
				msg = Request(e, 2002, delete);
				Assert.Equal(2, g.GetSubstrateCount());
				Assert.True(HostSees(e, "<< S14F12", "<U1 0>"));
				// Clearing here lets the DoesNotContain check see only events from the second
				// delete.
				e.ClearEvents();
				e.Host.Send(delete);
				Assert.True(HostSees(e, "<< S14F12", "<U1 1>", "<U4 3>"));
				Assert.DoesNotContain(e.Events, v => v.Key == 2002);

				// delete one, unknown, all
				Assert.Equal(0, g.DeleteSubstrate("SUBST.02"));
				Assert.True(g.DeleteSubstrate("SUBST.02") < 0);
				Assert.Equal(0, g.DeleteAllSubstrate());
				Assert.Equal(0, g.GetSubstrateCount());
				Assert.Equal(0, g.GetSubstBatchLoc(0, ref loc, ref n, ref ids));
				Assert.Equal(0, n);
			}
		}

		[Fact]
		public void ObjectServicesReadTheTables()
		{
			using (var e = new Equipment())
			{
				var g = e.Gem;
				Assert.Equal(0, e.StartResult);
				// Sets up one object of each queried type: load port carrier CAR1, job PJ1 on that
				// carrier, control job CJ1, a substrate location, a batch location and a substrate
				// moved into CLEANING.
				Assert.Equal(0, g.SetLoadPort(1, 0, 0, "LP1", ""));
				Assert.Equal(0, g.SetCarrierIDRead(1, "CAR1", 0));
				Assert.Equal(0, g.CreatePrJob("PJ1", 1, "CAR1", "1,2", "PPID1"));
				Assert.Equal(0, g.CreateCtrlJob("CJ1", "PJ1", 1));
				g.CreateSubstLoc("CLEANING"); g.CreateSubstBatchLoc("BATCH_1"); g.CreateSubstrate("SUBST.01");
				Assert.Equal(0, g.SetSubstrateMove("SUBST.01", "CLEANING", 1));

				// Each row holds an object type, its only id, one attribute name and that
				// attribute's expected value.
				var expect = new[] {
					new[] { "Carrier", "CAR1", "CarrierIDStatus", "1" },
					new[] { "ProcessJob", "PJ1", "RecID", "PPID1" },
					new[] { "ControlJob", "CJ1", "ProcessingCtrlSpec", "PJ1" },
					new[] { "Substrate", "SUBST.01", "SubstLocID", "CLEANING" },
					new[] { "SubstLoc", "CLEANING", "SubstID", "SUBST.01" },
					new[] { "BatchLoc", "BATCH_1", "SubstLocState", "0" } };
				foreach (var x in expect)
				{
					string list = "", names = "", val = "";
					// With one object per type, the count is 1 and the list is just its id.
					Assert.Equal(1, g.GetObjectList(x[0], ref list));
					Assert.Equal(x[1], list);
					// The result must exceed 2, and the comma-separated names must include the
					// row's attribute.
					Assert.True(g.GetAttrName(x[0], ref names) > 2, x[0]);
					Assert.Contains(x[2], names.Split(','));
					Assert.Equal(1, g.GetAttrData(x[0], x[1], x[2], ref val));
					// Prefixing both sides with the type names the failing type in the assert
					// message.
					Assert.Equal(x[0] + x[3], x[0] + val);
					Assert.Equal(1, g.GetAttrData(x[0], x[1], "ObjType", ref val));
					Assert.Equal(x[0], val);
					// An unknown id or an unknown attribute makes the query fail.
					Assert.True(g.GetAttrData(x[0], "NOSUCH", x[2], ref val) < 0);
					Assert.True(g.GetAttrData(x[0], x[1], "NoSuchAttr", ref val) < 0);
				}
				string s = "";
				// Wafer is not one of the tables, so all three queries fail.
				Assert.True(g.GetObjectList("Wafer", ref s) < 0);
				Assert.True(g.GetAttrName("Wafer", ref s) < 0);
				Assert.True(g.GetAttrData("Wafer", "W1", "ObjID", ref s) < 0);
			}
		}
	}
}

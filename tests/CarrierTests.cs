/*
 * Drives the equipment library through load-port and carrier scenarios while ezhost plays the host
 * with SML text. Each test checks every step by the events the library raises and by reading port
 * and carrier state back. Start builds a connected equipment with two load ports. The helpers
 * Expect, Request, Port and Carrier wrap the repeated wait-and-assert patterns, so each test reads
 * as a plain sequence of equipment calls, host requests and state checks. Both tests run inside
 * using, so the equipment is disposed even when an assert fails.
 */
using System;
using System.Linq;
using Xunit;

namespace EZGem300CS.Tests
{
	// Load ports and carriers (E87) through CEZGem300Lib, the host played by ezhost (JOBS 13, 14, 25).
	public class CarrierTests
	{
		static Equipment Start()
		{
			// Turning off the automatic S3F17 reply means every carrier action waits for
			// ReplyCarrierAction, which lets a test inspect the request before answering it. Both
			// ports are defined before Connect, and each definition must return 0.
			var e = new Equipment(g => { g.AddCEID(1411, "CarrierIDVerifyOK", ""); g.DisableAutoReply(3, 17); });	// S3F17 as FmMain
			Assert.Equal(0, e.StartResult);
			Assert.Equal(0, e.Gem.SetLoadPort(1, 0, 0, "LP1", ""));
			Assert.Equal(0, e.Gem.SetLoadPort(2, 0, 0, "LP2", ""));
			e.Connect();
			return e;
		}

		static void Expect(Equipment e, short id, int lParam)
		{
			// The wait lasts up to five seconds and matches on both the id and the lParam. The
			// failure message names both, so a timeout shows which event was missing.
			Assert.True(e.WaitEvent(id, l => l == lParam, 5000), string.Format("event {0} {1}", id, lParam));
		}

		// The host's request: its event, then the message id it carries.
		static int Request(Equipment e, short id, string sml)
		{
			// Clearing first keeps an older event with the same id from satisfying the wait and
			// handing back a stale message id.
			e.ClearEvents();
			e.Host.Send(sml);
			Assert.True(e.WaitEvent(id, 5000), "event " + id);
			return e.Param(id);
		}

		static void Port(Equipment e, int port, string carrier, int transfer, int assoc)
		{
			string loc = "", car = ""; int acc = 0, tr = 0, res = 0, asc = 0;
			Assert.Equal(0, e.Gem.GetLoadPortInfo(port, ref loc, ref car, ref acc, ref tr, ref res, ref asc));
			// Location, carrier, transfer state and association are compared as one array, so a
			// single failure shows all four values. Access mode and reservation are read here but
			// not checked.
			Assert.Equal(new object[] { "LP" + port, carrier, transfer, assoc }, new object[] { loc, car, tr, asc });
		}

		static void Carrier(Equipment e, string id, int idStatus, int mapStatus, int access, string map)
		{
			string loc = "", slotMap = "", usage = ""; int ids = 0, sms = 0, acc = 0;
			Assert.Equal(0, e.Gem.GetCarrierInfo(id, ref loc, ref ids, ref sms, ref acc, ref slotMap, ref usage));
			// Location and usage are read but ignored. Only the ID status, slot-map status, access
			// state and slot map are compared.
			Assert.Equal(new object[] { idStatus, mapStatus, access, map }, new object[] { ids, sms, acc, slotMap });
		}

		[Fact]
		public void CarrierCycleWithHostProceed()
		{
			using (var e = Start())
			{
				var g = e.Gem;
				Assert.Equal(0, g.SetCarrierArrived(1));
				Expect(e, 1301, 1005);
				Port(e, 1, "", 5, 0);

				Assert.Equal(0, g.SetCarrierIDRead(1, "CAR1", 0));
				Expect(e, 1331, 1001);
				Expect(e, 1401, 1001);
				Port(e, 1, "CAR1", 5, 1);
				Carrier(e, "CAR1", 1, 0, 0, "");

				int id = Request(e, 1601, "S3F17 W <L <U4 1> <A \"ProceedWithCarrier\"> <A \"CAR1\"> <U1 1> <L " +
					"<L <A \"ContentMap\"> <L <L <A \"LOT1\"> <A \"W1\">> <L <A \"LOT1\"> <A \"W2\">>>> " +
					"<L <A \"SlotMap\"> <L <U1 3> <U1 3> <U1 1>>>>>.");
				// The request carries two content entries and three slots, so the action info must
				// report 2 and 3. The slot map comes back as the string "331", built from the U1
				// values 3, 3 and 1.
				int port = 0, nContent = 0, nSlots = 0; string car = "", text = "";
				Assert.Equal(0, g.GetCarrierActionInfo(id, ref port, ref car, ref nContent, ref nSlots));
				Assert.Equal(new object[] { 1, "CAR1", 2, 3 }, new object[] { port, car, nContent, nSlots });
				// Index 1 selects the second content entry, LOT1/W2. The index counts from zero.
				Assert.Equal(0, g.GetContentMapInfo(id, 1, ref text));
				Assert.Equal("LOT1,W2", text);
				Assert.Equal(0, g.GetSlotMapInfo(id, ref text));
				Assert.Equal("331", text);
				// Because Start turned off the auto reply, the host receives its S3F18 only after
				// this call.
				Assert.Equal(0, g.ReplyCarrierAction(id, 0));
				Assert.NotNull(e.Host.WaitFor("S3F18"));
				// as FmMain: the first ProceedWithCarrier confirms the ID; an unknown ID renames no carrier read with one
				Assert.True(g.SetCarrierIDStatus(1, "NO-SUCH", 2) < 0);
				Assert.Equal(0, g.SetCarrierIDStatus(1, "CAR1", 2));
				Expect(e, 1411, 1002);
				Assert.NotNull(e.Host.WaitFor("1411"));
				Carrier(e, "CAR1", 2, 0, 0, "");

				Assert.Equal(0, g.SetSlotMapRead(1, "CAR1", "331", 0));
				Expect(e, 1501, 1001);
				Assert.Equal(0, g.SetSlotMapStatus(1, "CAR1", 2));
				Expect(e, 1511, 1002);
				int state = 0; string lot = "", subst = "";
				// Slot 2 pairs with content entry 1, so it reads state 3, LOT1 and W2. Slot 26
				// lies outside the carrier and must return a negative code.
				Assert.Equal(0, g.GetSlotInfo("CAR1", 2, ref state, ref lot, ref subst));
				Assert.Equal(new object[] { 3, "LOT1", "W2" }, new object[] { state, lot, subst });
				Assert.True(g.GetSlotInfo("CAR1", 26, ref state, ref lot, ref subst) < 0);

				Assert.Equal(0, g.SetClampState(1, 1));
				Assert.Equal(0, g.SetDockState(1, 1));
				Assert.Equal(0, g.SetCarrierAccessState(1, 1, "CAR1"));
				Expect(e, 1321, 1001);
				Assert.Equal(0, g.SetCarrierAccessState(1, 2, "CAR1"));
				Carrier(e, "CAR1", 2, 2, 2, "331");

				Assert.Equal(0, g.SetCarrierRemoved(1));
				Expect(e, 1421, 1000);
				Expect(e, 1301, 1003);
				Port(e, 1, "", 3, 0);
				string s = "";
				// After removal the carrier record must be gone, so the lookup fails. The same
				// variables are passed for several refs because only the return code matters.
				Assert.True(g.GetCarrierInfo("CAR1", ref s, ref state, ref state, ref state, ref s, ref s) < 0);
			}
		}

		[Fact]
		public void CancelRejectAccessModeAndErrors()
		{
			using (var e = Start())
			{
				var g = e.Gem;
				Assert.Equal(0, g.SetCarrierIDRead(2, "CAR2", 0));
				int id = Request(e, 1602, "S3F17 W <L <U4 2> <A \"CancelCarrier\"> <A \"CAR2\"> <U1 2> <L>>.");
				Assert.Equal(0, g.ReplyCarrierAction(id, 0));
				Assert.Equal(0, g.SetCarrierIDStatus(2, "CAR2", 3));
				Expect(e, 1412, 2003);

				// rejected: CAACK and the error codes reach the host; nothing reserved
				id = Request(e, 1606, "S3F17 W <L <U4 3> <A \"ReserveAtPort\"> <A \"\"> <U1 2> <L>>.");
				// Both error codes are queued on the request before the reply with CAACK 4. The
				// host's S3F18 must then carry both texts and code 47.
				Assert.Equal(0, g.SetCarrierActionErrorCode(id, 47, "Invalid Parameter"));
				Assert.Equal(0, g.SetCarrierActionErrorCode(id, 49, "Load Port already in use"));
				Assert.Equal(0, g.ReplyCarrierAction(id, 4));
				string r = e.Host.WaitFor("Load Port already in use");
				Assert.True(r != null && r.Contains("S3F18") && r.Contains("Invalid Parameter") && r.Contains("47"), e.Host.Output);
				string loc = "", car = ""; int acc = 0, tr = 0, res = 0, asc = 0;
				Assert.Equal(0, g.GetLoadPortInfo(2, ref loc, ref car, ref acc, ref tr, ref res, ref asc));
				Assert.Equal(0, res);

				// S3F27 accepted: port 2 goes Auto, port 1 stays Manual
				id = Request(e, 1701, "S3F27 W <L <U1 1> <L <U1 2>>>.");
				int mode = 0; string ports = "";
				Assert.Equal(0, g.GetHostSetLoadPortAccessMode(id, ref mode, ref ports));
				// Mode 1 for the port list {2} comes back as the mode and the port string "2".
				Assert.Equal(new object[] { 1, "2" }, new object[] { mode, ports });
				Assert.Equal(0, g.ReplyCarrierAction(id, 0));
				Assert.NotNull(e.Host.WaitFor("S3F28"));
				Assert.Equal(0, g.GetLoadPortInfo(2, ref loc, ref car, ref acc, ref tr, ref res, ref asc));
				Assert.Equal(1, acc);
				Assert.Equal(0, g.GetLoadPortInfo(1, ref loc, ref car, ref acc, ref tr, ref res, ref asc));
				Assert.Equal(0, acc);

				// S3F25 out of service, applied to the transfer state
				id = Request(e, 1702, "S3F25 W <L <A \"OUT OF SERVICE\"> <U1 1> <L>>.");
				Assert.Equal(0, g.GetHostSetLoadPortServiceMode(id, ref mode, ref ports));
				Assert.Equal(new object[] { 0, "1" }, new object[] { mode, ports });
				Assert.Equal(0, g.ReplyCarrierAction(id, 0));
				Expect(e, 1301, 1001);

				// errors: unknown action answered at once, unknown ids and requests refused
				e.Host.Send("S3F17 W <L <U4 4> <A \"Fly\"> <A \"CAR2\"> <U1 2> <L>>.");
				// Splitting the output on "S3F18" gives one more piece than there are replies.
				// More than three pieces therefore means the replies to CancelCarrier,
				// ReserveAtPort and the unknown "Fly" action have all arrived, and "Fly" raised no
				// event for the app.
				Assert.True(TestUtil.WaitUntil(() => e.Host.Output.Split(new[] { "S3F18" }, StringSplitOptions.None).Length > 3, 5000), e.Host.Output);
				Assert.Contains("<U1 1>", e.Host.Blocks.Last(b => b.Contains("S3F18")));
				// The id still belongs to the S3F25 request, which has already been answered, so a
				// second reply is refused.
				Assert.True(g.ReplyCarrierAction(id, 0) < 0);
				Assert.True(g.DeleteCarrier("NOPE") < 0);
				// Port 9 was never defined by SetLoadPort.
				Assert.True(g.SetTransferState(9, 2) < 0);
				Assert.Equal(0, g.DeleteAllCarrier());
				Expect(e, 1421, 2000);
				// Deleting every carrier must also clear port 2's association with CAR2.
				Assert.Equal(0, g.GetLoadPortInfo(2, ref loc, ref car, ref acc, ref tr, ref res, ref asc));
				Assert.Equal("", car);
			}
		}
	}
}

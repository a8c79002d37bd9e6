/*
 * Drives FmMain's carrier panel through Window by clicking buttons, then waits for GEM300 log
 * lines and grid cells. Job13 runs a full load port and carrier cycle on ports 1 and 2, then
 * deletes carriers. Job14 links an EzHost on port 5000 and sends S3F17 carrier actions, S3F25 and
 * S3F27, then checks the log, the host's replies and the grids. Clear, Step and Expect work as a
 * set: clearing before a click means Expect can only match lines that click produced. The Window
 * collection makes xUnit run these tests one after another.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace EZGem300CS.Tests
{
	// The load port / carrier panel and the host's carrier actions through FmMain's window (JOBS 13, 14).
	[Collection("Window")]
	public class WindowCarrierTests
	{
		// listLog too: FmMain trims it past 25 lines off the UI thread (hangs)
		static void Clear(Window w) { var l = new[] { "listGem300Log", "listLog" }.Select(w.Find<ListBox>).ToList(); w.Ui(() => l.ForEach(x => x.Items.Clear())); }

		/// <summary>
		/// Each line gets its own 5 s wait, so their order in the log does not matter. A failure
		/// message prints the whole log.
		/// </summary>
		static void Expect(Window w, string what, params string[] lines)
		{
			foreach (var t in lines)
				Assert.True(w.WaitGem300Log(t, 5000), what + ": no '" + t + "' in\n" + string.Join("\n", w.Gem300Log));
		}

		// a click on a cleared GEM300 log, then its lines
		static void Step(Window w, string button, params string[] lines) { Clear(w); w.Click(button); Expect(w, button, lines); }

		/// <summary>
		/// The cell is read on the UI thread and compared with v.Equals, so a null cell fails
		/// without throwing. got keeps the last value seen, for the failure message.
		/// </summary>
		static void Cell(Window w, string grid, int row, int col, string v)
		{
			var g = w.Find<DataGridView>(grid);
			object got = null;
			Assert.True(TestUtil.WaitUntil(() => v.Equals(got = w.Ui(() => g.Rows[row].Cells[col].Value)), 5000),
				grid + row + col + ": " + got);
		}

		// JOB 13: a whole carrier cycle from the panel on port 1, then on port 2; a carrier row's slots;
		// delete carrier (empty ID box: its message, nothing deleted), by ID and all.
		[Fact]
		public void Job13_CarrierPanelCycleAndDelete()
		{
			using (var w = new Window())
			{
				// Going Online Local enables the verify buttons, which the cycle below needs.
				w.Click("btnOnlineLocal");
				var ok = w.Find<Button>("btn_CarrierVerifyOk");
				Assert.True(TestUtil.WaitUntil(() => w.Ui(() => ok.Enabled)), "verify buttons stay disabled");
				// r is the port's load port grid row. The carrier always lands in carrier row 0,
				// because each port's carrier is deleted at the end of its cycle.
				foreach (int p in new[] { 1, 2 })
				{
					// For example, for port 2, T is "Transfer State Changed.  Port=2, State=".
					string car = "CAR_" + p, P = "Port=" + p + ", State=", T = "Transfer State Changed.  " + P;
					int r = p - 1;
					w.Click("m_radioLoadPort" + p);
					// Toggling the check box twice shows Manual, then Auto again, in column 3.
					w.Click("cb_accessMode");
					Cell(w, "gridLoadPort", r, 3, "Manual");
					w.Click("cb_accessMode");
					Cell(w, "gridLoadPort", r, 3, "Auto");
					// Index 1 logs State=1 and shows OutOfService in column 4.
					w.Select("cb_TransferState", 1);
					Step(w, "btn_SetTransferState", T + "1");
					Cell(w, "gridLoadPort", r, 4, "OutOfService");
					Step(w, "btn_InService", T + "2");
					Step(w, "btn_LoadRequest", T + "3");
					// Transfer states go 2, 3, then 5, and state 5 shows TransferBlocked.
					Step(w, "btn_LoadComplete", T + "5");
					Cell(w, "gridLoadPort", r, 4, "TransferBlocked");
					w.SetText("tb_carrierid", car);
					// The ID read associates the carrier: it appears in load port column 2 and
					// carrier row 0, and its ID status reads WaitingForHost.
					Step(w, "btn_CarrierIdRead", "Association State Changed.  " + P + "1", "Carrier ID State Changed.  " + P + "1");
					Cell(w, "gridLoadPort", r, 2, car);
					Cell(w, "gridCarrier", 0, 0, car);
					Cell(w, "gridCarrier", 0, 2, "WaitingForHost");
					Step(w, "btn_CarrierVerifyNG", "Carrier ID Verification FAILED.  " + P + "3");
					Cell(w, "gridCarrier", 0, 2, "VerificationFailed");
					Step(w, "btn_CarrierVerifyOk", "Carrier ID Verification OK.  " + P + "2");
					Cell(w, "gridCarrier", 0, 2, "VerificationOK");
					w.Click("btn_CarrierDocked");
					Cell(w, "gridCarrier", 0, 1, "LP" + p + "_DOCKED");
					// Column 5 echoes the 25-character slot map.
					w.SetText("tb_CarrierSlotMap", "3300000000000000000000001");
					Step(w, "btn_CarrierSlotMapRead", "SlotMap State Changed.  " + P + "1");
					Cell(w, "gridCarrier", 0, 5, "3300000000000000000000001");
					Step(w, "btn_SlotMapVerifyNG", "SlotMap Verification FAILED.  " + P + "3");
					Step(w, "btn_SlotMapVerifyOK", "SlotMap Verification OK.  " + P + "2");
					Cell(w, "gridCarrier", 0, 3, "VerificationOK");
					w.Select("cb_CarrierAccessMode", 1);
					// Applies access mode index 1: the log shows State=1 and column 4 shows
					// InAccess.
					Step(w, "button5", "Carrier Access State Changed.  " + P + "1");
					Cell(w, "gridCarrier", 0, 4, "InAccess");

					// a click on the carrier row logs its 25 slots
					Clear(w);
					var g = w.Find<DataGridView>("gridCarrier");
					w.Ui(() =>
					{
						// OnCellContentClick is protected, so it is invoked by reflection on the
						// UI thread after row 0 is made current, as a click on the cell's content
						// would do.
						g.CurrentCell = g.Rows[0].Cells[0];
						typeof(DataGridView).GetMethod("OnCellContentClick", BindingFlags.Instance | BindingFlags.NonPublic)
							.Invoke(g, new object[] { new DataGridViewCellEventArgs(0, 0) });
					});
					// From "3300…1", slot 1 is 3, slot 3 is 0 and slot 25 is 1.
					Expect(w, "row click", "Reading slot information", car + "[1]=3 ", car + "[3]=0 ", car + "[25]=1 ", "End of slot information.");

					// After clamp, door open, door closed, unclamp and undock, column 1 shows the
					// plain port name again.
					foreach (var b in new[] { "btn_Clamped", "btn_CarrierDoorOpen", "btn_CarrierDoorClosed", "btn_Unclamped", "btn_CarrierUndocked" }) w.Click(b);
					Cell(w, "gridCarrier", 0, 1, "LP" + p);
					Step(w, "btn_UnloadRequest", T + "4");
					// button2 logs access 0, association 0, ID deleted and transfer state 3, and
					// it clears the port's carrier cells.
					Step(w, "button2", "Carrier Access State Changed.  " + P + "0", "Association State Changed.  " + P + "0",
						"Carrier ID Deleted.  " + P + "0", T + "3");
					Cell(w, "gridLoadPort", r, 2, "");
					Cell(w, "gridLoadPort", r, 6, "NotAssociated");
					Cell(w, "gridCarrier", 0, 0, "");
					Step(w, "button1", T + "5");
					Cell(w, "gridLoadPort", r, 4, "TransferBlocked");
				}

				// delete: an empty ID box, an ID, an unknown ID, all
				foreach (int p in new[] { 1, 2 })
				{
					w.Click("m_radioLoadPort" + p);
					w.SetText("tb_carrierid", "DEL_" + p);
					Step(w, "btn_CarrierIdRead", "Association State Changed.  Port=" + p + ", State=1");
				}
				Cell(w, "gridCarrier", 1, 0, "DEL_2");
				Clear(w);
				w.SetText("txtCarrierID_Delete", "");
				w.Click("btnDeleteCarrier");
				// An empty ID box raises a dialog, answered OK. Nothing reaches the GEM300 log
				// within 1.5 s.
				Assert.True(w.Answer("", DialogResult.OK));
				Assert.False(TestUtil.WaitUntil(() => w.Gem300Log.Count > 0, 1500));
				w.SetText("txtCarrierID_Delete", "DEL_1");
				Step(w, "btnDeleteCarrier", "GEM.DeleteCarrier('DEL_1') ->  Result=0", "Carrier ID Deleted.  Port=1, State=0");
				Cell(w, "gridLoadPort", 0, 2, "");
				// After DEL_1 is deleted, DEL_2 moves up to row 0 and row 1 is empty.
				Cell(w, "gridCarrier", 0, 0, "DEL_2");
				Cell(w, "gridCarrier", 1, 0, "");
				w.SetText("txtCarrierID_Delete", "NOPE");
				// Only the sign of the negative result is checked.
				Step(w, "btnDeleteCarrier", "GEM.DeleteCarrier('NOPE') ->  Result=-");
				Clear(w);
				w.Click("btnDeleteAllCarrier");
				// Deleting all carriers asks for confirmation first. The port 2 deletion line
				// shows DEL_2 went too.
				Assert.True(w.Answer("Delete All Carriers", DialogResult.OK));
				Expect(w, "delete all", "GEM.DeleteAllCarrier() ->  Result=0", "Carrier ID Deleted.  Port=2, State=0");
				Cell(w, "gridLoadPort", 1, 2, "");
				Cell(w, "gridCarrier", 0, 0, "");
			}
		}

		static string S3F17(string act, string car, int port, string attrs = "")
		{
			// The fields in order are data id 1, the action, the carrier, the port as U1, and the
			// attribute list; with no attributes it is an empty list.
			return string.Format("S3F17 W <L <U4 1> <A \"{0}\"> <A \"{1}\"> <U1 {2}> <L {3}>>.", act, car, port, attrs);
		}

		// JOB 14: the host's carrier actions (all 14), S3F25 and S3F27: GEM300 log, replies; the first
		// ProceedWithCarrier confirms the ID, the second the slot map; CancelCarrier sets them failed.
		[Fact]
		public void Job14_HostCarrierActions()
		{
			using (var w = new Window())
			using (var h = new EzHost(5000))
			{
				h.Send("S1F13 W <L>.");
				Assert.NotNull(h.WaitFor("<< S1F14"));
				w.Click("m_radioLoadPort1");
				w.SetText("tb_carrierid", "CARH");
				// The carrier ID is read first, so the host's actions find CARH on port 1.
				Step(w, "btn_CarrierIdRead", "Carrier ID State Changed.  Port=1, State=1");

				Clear(w);
				// The content map's two lot and wafer pairs give ContentMapCount =2.
				h.Send(S3F17("ProceedWithCarrier", "CARH", 1, "<L <A \"ContentMap\"> <L <L <A \"LOT1\"> <A \"W1\">> <L <A \"LOT1\"> <A \"W2\">>>>"));
				Expect(w, "proceed 1", "S3F17, ProceedWithCarrier !!!  MSGID=", "PORT =1, CARRIERID =CARH, ContentMapCount =2, SlotMapCount =0",
					"LOT1,W2", "Carrier ID Verification OK.  Port=1, State=2");
				Assert.NotNull(h.WaitFor("<< S3F18"));
				Cell(w, "gridCarrier", 0, 2, "VerificationOK");
				Clear(w);
				// The three slot values give SlotMapCount =3, logged as 331.
				h.Send(S3F17("ProceedWithCarrier", "CARH", 1, "<L <A \"SlotMap\"> <L <U1 3> <U1 3> <U1 1>>>"));
				Expect(w, "proceed 2", "SlotMapCount =3", "331", "SlotMap Verification OK.  Port=1, State=2");
				Cell(w, "gridCarrier", 0, 3, "VerificationOK");
				Clear(w);
				h.Send(S3F17("CancelCarrier", "CARH", 1));
				Expect(w, "cancel 1", "S3F17, CancelCarrier !!!", "SlotMap Verification FAILED.  Port=1, State=3");
				// after a new ID read a cancel (port 0: the panel's) fails the ID
				Step(w, "btn_CarrierIdRead", "Carrier ID State Changed.  Port=1, State=1");
				// Port 0 is resolved to the carrier's port: the log shows PORT=1.
				h.Send(S3F17("CancelCarrier", "CARH", 0));
				Expect(w, "cancel 2", "PORT=1, CARRIERID=CARH", "Carrier ID Verification FAILED.  Port=1, State=3");

				string[] acts = { "CancelCarrierAtPort", "Bind", "CancelBind", "ReserveAtPort", "CancelReservationAtPort", "CancelAllCarrierOut",
					"CancelCarrierNotification", "CancelCarrierOut", "CarrierIn", "CarrierNotification", "CarrierOut", "CarrierRelease" };
				foreach (var a in acts)
				{
					Clear(w);
					h.Send(S3F17(a, "CARH", 1));
					Expect(w, a, "S3F17, '" + a + "'   MSGID=", "PORT=1, CARRIERID=CARH");
					if (a == "Bind") { Expect(w, a, "Reservation State Changed.  Port=1, State=1"); Cell(w, "gridLoadPort", 0, 5, "Reserved"); }
					if (a == "CancelBind") { Expect(w, a, "Reservation State Changed.  Port=1, State=0"); Cell(w, "gridLoadPort", 0, 5, "NotReserved"); }
				}
				// 16 replies: 2 proceeds and 2 cancels before the loop, plus its 12 actions.
				Assert.True(TestUtil.WaitUntil(() => h.Blocks.Count(b => b.StartsWith("<< S3F18")) == 16, 5000), h.Output);

				Clear(w);
				// Port 2 goes OUT OF SERVICE: ServiceMode=0, transfer state 1, and OutOfService in
				// row 1.
				h.Send("S3F25 W <L <A \"OUT OF SERVICE\"> <U1 2> <L>>.");
				Expect(w, "S3F25", "S3F25, LoadPort Service Mode Change. MSGID=", "S3F25, ServiceMode=0, PortList=2", "Transfer State Changed.  Port=2, State=1");
				Assert.NotNull(h.WaitFor("<< S3F26"));
				Cell(w, "gridLoadPort", 1, 4, "OutOfService");
				Clear(w);
				// Access mode 0 for port 2 shows Manual in row 1, column 3.
				h.Send("S3F27 W <L <U1 0> <L <U1 2>>>.");
				Expect(w, "S3F27", "S3F27, LoadPort Access Mode Change. MSGID=", "S3F27, AccessMode=0, PortList=2");
				Assert.NotNull(h.WaitFor("<< S3F28"));
				Cell(w, "gridLoadPort", 1, 3, "Manual");
			}
		}
	}
}

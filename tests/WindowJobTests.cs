/*
 * Drives the process-job and control-job panels of FmMain against a live host link and checks the
 * GEM300 log, the job lists and the host's replies. Each test opens a Window and a host through
 * Link, then runs an ordered script: later steps depend on jobs created earlier, so the list
 * indexes and counts only hold when the steps run in this order. Step clears the log before each
 * action so that only that action's lines can satisfy its waits. Reply instead counts every block
 * the host has received so far.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace EZGem300CS.Tests
{
	// Process jobs (E40) and control jobs (E94) through FmMain's window, the host played by ezhost (JOBS 15, 16).
	[Collection("Window")]
	public class WindowJobTests
	{
		/// <summary>
		/// Job template: {0} is the process job id and {1} the AutoStart boolean. Cutting the
		/// leading "&lt;L " with Substring(3) splices the job's items into an outer list, so the
		/// job's own closing "&gt;" also closes that list.
		/// </summary>
		const string Job = "<L <A \"{0}\"> <B 0x0D> <L <L <A \"CAR1\"> <L <U1 1> <U1 2>>>> <L <U1 2> <A \"PP1\"> <L <L <A \"TEMP\"> <A \"100\">>>> <BOOLEAN {1}> <L>>";

		/// <summary>
		/// Sends S1F13 and waits for the S1F14 reply, so every test starts with communication
		/// established.
		/// </summary>
		static EzHost Link()
		{
			var h = new EzHost(5000);
			h.Send("S1F13 W <L>.");
			Assert.True(h.WaitFor("<< S1F14") != null, h.Output);
			return h;
		}

		// Sends sml (or clicks a button) on a cleared GEM300 log, then waits for the lines.
		static void Step(Window w, EzHost h, string sml, params string[] lines)
		{
			// Clearing the log first means a matching line left by an earlier step cannot pass
			// this step.
			var l = w.Find<ListBox>("listGem300Log");
			w.Ui(() => l.Items.Clear());
			// A string that starts with "S" is sent as SML and anything else is clicked as a
			// control name. Each expected line then gets up to 5000 ms.
			if (sml.StartsWith("S")) h.Send(sml); else w.Click(sml);
			foreach (var t in lines)
				Assert.True(w.WaitGem300Log(t, 5000), sml + ": no '" + t + "' in\n" + string.Join("\n", w.Gem300Log));
		}

		/// <summary>
		/// Only a ListBox or a ComboBox is handled; any other control fails the cast.
		/// </summary>
		static string[] Items(Window w, string name) { var c = w.Find<Control>(name); return w.Ui(() => (c is ListBox ? ((ListBox)c).Items.Cast<object>() : ((ComboBox)c).Items.Cast<object>()).Select(o => o.ToString()).ToArray()); }
		static string Text(Window w, string name) { var c = w.Find<Control>(name); return w.Ui(() => c.Text); }
		/// <summary>
		/// Counts every "&lt;&lt; sf" block received since the link opened, not since the last
		/// step. The two S16F6 checks therefore differ by part rather than by n.
		/// </summary>
		static int Replies(EzHost h, string sf, string part) { return h.Blocks.Count(b => b.StartsWith("<< " + sf) && b.Contains(part)); }
		static void Reply(EzHost h, string sf, string part, int n = 1)
		{
			Assert.True(TestUtil.WaitUntil(() => Replies(h, sf, part) >= n, 5000), sf + " '" + part + "' not seen:\n" + h.Output);
		}

		// JOB 15: host S16F11/S16F15 and panel create; refresh, select, set state, add 20 and read params,
		// recipe variables, start method, commands (unknown: 0x7e0f), dump, dequeue, delete one / by id / all.
		[Fact]
		public void Job15_ProcessJobs()
		{
			using (var w = new Window())
			using (var h = Link())
			{
				// PJA is created with AutoStart FALSE, and the log shows that parse as
				// AutoStart=0.
				Step(w, h, "S16F11 W <L <U4 1> " + string.Format(Job, "PJA", "FALSE").Substring(3) + ".",
					"JOBCOUNT=1", "PrJobID=PJA, CarrierCount=1, PPID=PP1, AutoStart=0, RecipeParameter=1", "CarrierID=CAR1, SlotList=1,2", "TEMP = 100");
				Reply(h, "S16F12", "<BOOLEAN TRUE>");
				Step(w, h, "S16F15 W <L <U4 2> <L " + string.Format(Job, "PJB", "TRUE") + " " + string.Format(Job, "PJC", "FALSE") + ">>.",
					"JOBCOUNT=2", "PrJobID=PJC, CarrierCount=1");
				Reply(h, "S16F16", "<A \"PJC\">");
				// Each entry is "control:value". In the slot map, ";" separates carriers, so
				// "1,2;3" gives CX slots 1,2 and CY slot 3, as the combo checks below show.
				foreach (var t in new[] { "textBox_Create_PrJobId:PJE", "textBox_prjob_autostart:1", "textBox_createpj_carrierlist:CX,CY", "textBox_caretepj_slotmap:1,2;3", "textBox_createpj_ppid:PPE" })
					w.SetText(t.Split(':')[0], t.Split(':')[1]);
				Step(w, h, "button_test_prjobcreate", "CreatePrJob=Result=0", "EQ create PrJob");
				// The same id a second time fails with a negative result.
				Step(w, h, "button_test_prjobcreate", "CreatePrJob=Result=-");
				w.Click("btn_Refresh");
				Assert.Equal(new[] { "PJA", "PJB", "PJC", "PJE" }, Items(w, "listPRJob"));
				// Index 3 is PJE, the last item in the refreshed order.
				w.Select("listPRJob", 3);
				Assert.Equal(new[] { "2", "TRUE", "PPE", "0", "0" }, new[] { "tb_carriers", "tb_autostart", "tb_ppid", "tb_params", "tb_PrJobState" }.Select(n => Text(w, n)));
				Assert.Equal(new[] { "CX [Slot=1,2]", "CY [Slot=3]" }, Items(w, "cb_PrjobCarrierID"));
				w.SetText("tb_PrJobState", "3");
				w.Click("btn_SetPrJobState");
				// Selecting another job and then PJE again reloads the fields from the stored job,
				// so the check sees the state that was saved and not the text just typed.
				w.Select("listPRJob", 0); w.Select("listPRJob", 3);
				Assert.Equal("3", Text(w, "tb_PrJobState"));
				// An empty state is refused with a message box whose caption is empty.
				w.SetText("tb_PrJobState", "");
				w.Click("btn_SetPrJobState");
				Assert.True(w.Answer("", DialogResult.OK), "no message for an empty state");
				w.Click("btnPJParamSet");
				Assert.True(w.Answer("", DialogResult.OK), "no 'parameter added' message");
				Step(w, h, "btn_ReadParameter", "PRJOB=PJE, RecipeParameter[20] : Name=Name_20, Value=Val_20", "PRJOB=PJE, RecipeMethod=1");
				w.Select("listPRJob", 0); w.Select("listPRJob", 3);
				Assert.Equal("20", Text(w, "tb_params"));

				Step(w, h, "S16F23 W <L <U4 3> <A \"PJA\"> <L <L <A \"TEMP\"> <A \"120\">>>>.", "PRJOB=PJA, ParmCount=1", "PJA : Parameter[1] Name=TEMP, Val=120");
				Reply(h, "S16F24", "TRUE");
				// After this, PJA reports AutoStart=1 in the button10 dump, even though it was
				// created with FALSE.
				Step(w, h, "S16F25 W <L <U4 4> <L <A \"PJA\"> <A \"PJB\">> <BOOLEAN TRUE>>.", "COUNT=2, PRJOBLIST=PJA,PJB, STARTMETHOD=1");
				Reply(h, "S16F26", "TRUE");
				Step(w, h, "S16F5 W <L <U4 5> <A \"PJA\"> <A \"START\"> <L>>.", "PRJOBID=PJA,  COMMAND=START");
				Reply(h, "S16F6", "<BOOLEAN TRUE>");
				Step(w, h, "S16F5 W <L <U4 6> <A \"PJA\"> <A \"JUMP\"> <L>>.", "PRJOBID=PJA,  COMMAND=JUMP");
				Reply(h, "S16F6", "<U4 32271> <A \"INVALID COMMAND\">");
				Step(w, h, "button10", "PrJob=PJA,PPID =PP1, AutoStart=1", "PrJob=PJE,PPID =PPE, AutoStart=1");

				// The list update arrives asynchronously, so the test waits for PJB to leave the
				// list instead of reading it once.
				Step(w, h, "S16F17 W <L <A \"PJB\">>.", "PrJobDeleted = PJB", "UpdatePrJobList");
				Reply(h, "S16F18", "<A \"PJB\">");
				Assert.True(TestUtil.WaitUntil(() => !Items(w, "listPRJob").Contains("PJB")));
				// The list is now PJA, PJC, PJE, so index 1 deletes PJC.
				w.Select("listPRJob", 1);
				w.Click("btn_DeletePrJob");
				w.Click("btn_Refresh");
				Assert.Equal(new[] { "PJA", "PJE" }, Items(w, "listPRJob"));
				// The refresh leaves nothing selected, so this click only raises the message.
				w.Click("btn_DeletePrJob");
				Assert.True(w.Answer("", DialogResult.OK), "no 'not selected' message");
				w.SetText("textBox_test_prjobid", "PJA");
				Step(w, h, "btn_DelPrJob", "nReturn:0");
				// PJA is already gone, so the second delete by id returns a negative value.
				Step(w, h, "btn_DelPrJob", "nReturn:-");
				foreach (var r in new[] { DialogResult.Cancel, DialogResult.OK })
				{
					// Cancel keeps PJE (one item left) and OK empties the list.
					w.Click("button3");
					Assert.True(w.Answer("DeleteAllPrJob", r));
					w.Click("btn_Refresh");
					Assert.Equal(r == DialogResult.OK ? 0 : 1, Items(w, "listPRJob").Length);
				}
			}
		}

		// JOB 16: host S14F9 and panel create; info by id, refresh, select, set state by the combo,
		// dumps, host command S16F27 CANCEL and its deletion (1902), delete one / by id / all.
		[Fact]
		public void Job16_ControlJobs()
		{
			using (var w = new Window())
			using (var h = Link())
			{
				// The log shows the parsed CJ1: two process jobs, source CARA slots 1,2,
				// destination CARB slot 3, and AutoStart from StartMethod TRUE.
				Step(w, h, "S14F9 W <L <A \"CJ1\"> <A \"ControlJob\"> <L <L <A \"ProcessingCtrlSpec\"> <L <L <A \"PJ1\"> <L> <L>> <L <A \"PJ2\"> <L> <L>>>>"
					+ " <L <A \"MtrlOutSpec\"> <L <L <L <A \"CARA\"> <L <U1 1> <U1 2>>> <L <A \"CARB\"> <L <U1 3>>>>>> <L <A \"StartMethod\"> <BOOLEAN TRUE>>>>.",
					"CreateObjectRequest[CJOB]", "-> CJOB ID =CJ1, PrJobCount=2, AutoStart=1", "-> PrJobID2] = PJ2", "SRC : CARA:1,2", "DEST: CARB:3");
				Reply(h, "S14F10", "<U1 0>");
				Assert.True(TestUtil.WaitUntil(() => Items(w, "listCtrlJob").SequenceEqual(new[] { "CJ1" })));
				foreach (var cj in new[] { "CJ2", "CJ3" })
				{
					w.SetText("textBox_createcj_id", cj); w.SetText("textBox_createcj_prjlist", "PX,PY,PZ"); w.SetText("textBox_createcj_autostart", "0");
					Step(w, h, "btnCreateCtrlJob", "CreateCtrlJob ACK= 0", "EQ create CtrlJob");
				}
				// CJ3 already exists, so the second create's ACK is negative.
				Step(w, h, "btnCreateCtrlJob", "CreateCtrlJob ACK= -");
				// button14 reports on CJ3, the last job created.
				Step(w, h, "button14", "CJ3's prjobCount =3");
				w.Click("btn_refresh_CJob");
				Assert.Equal(new[] { "CJ1", "CJ2", "CJ3" }, Items(w, "listCtrlJob"));
				w.Click("btn_SetCtrlJob");
				Assert.True(w.Answer("", DialogResult.OK), "no 'not selected' message");
				w.Select("listCtrlJob", 0);
				Assert.Equal(new[] { "TRUE", "0" }, new[] { Text(w, "tb_CtrlJobAutoStart"), Text(w, "tb_CtrlJobState") });
				Assert.Equal(new[] { "PJ1", "PJ2" }, Items(w, "listPrJobInCtrlJob"));
				// Combo index 3 reads back as state 3 and index 6 as 255. Reselecting reloads the
				// field, and CJ1 stays at 255 for the dump below.
				foreach (var s in new[] { 3, 6 })
				{
					w.Select("cb_ctrlJobState", s);
					w.Click("btn_SetCtrlJob");
					w.Select("listCtrlJob", 1); w.Select("listCtrlJob", 0);
					Assert.Equal(s == 6 ? "255" : "3", Text(w, "tb_CtrlJobState"));
				}
				// the dump lists each control job's own process jobs (PY, a host job, with its own AutoStart)
				Step(w, h, "S16F11 W <L <U4 1> " + string.Format(Job, "PY", "TRUE").Substring(3) + ".", "PrJobID=PY, CarrierCount=1");
				Step(w, h, "btn_GetControlJob", "space ctrl job=97", "CtrlJobId=CJ1,PrJobCount =2, AutoStart=1 , State=255", "CtrlJobId=CJ3,PrJobCount =3, AutoStart=0 , State=0",
					"PrJob=PJ2,PPID =", "PrJob=PY,PPID =PP1, AutoStart=1 , StateOfPrJob = 0", "PrJob=PY,strCarrierId =CAR1, strSlotMap=1,2");
				Step(w, h, "button9", "CtrlJobId=CJ1,PrJobCount =2, AutoStart=1", "CtrlJobId=CJ2,PrJobCount =3, AutoStart=0");

				Step(w, h, "S16F27 W <L <A \"CJ1\"> <U1 4> <L>>.", "CTRLJOBID=CJ1,  COMMAND=4", "Control Job Deleted.  CJobCount=2");
				Reply(h, "S16F28", "<BOOLEAN TRUE>");
				// With CJ1 deleted, index 0 is CJ2.
				w.Click("btn_refresh_CJob");
				w.Select("listCtrlJob", 0);
				w.Click("btn_deteteCtrlJob");
				w.Click("btn_refresh_CJob");
				Assert.Equal(new[] { "CJ3" }, Items(w, "listCtrlJob"));
				w.SetText("textBox_test", "CJ3");
				Step(w, h, "btnDelControlJob", "nReturn:0");
				Step(w, h, "btnDelControlJob", "nReturn:-");
				// The create fields still hold CJ3, so this recreates it and the delete-all loop
				// starts with exactly one job.
				w.Click("btnCreateCtrlJob");
				foreach (var r in new[] { DialogResult.Cancel, DialogResult.OK })
				{
					w.Click("btn_deleteAllCtrlJob");
					Assert.True(w.Answer("DeleteAllCtrlJob", r));
					w.Click("btn_refresh_CJob");
					Assert.Equal(r == DialogResult.OK ? 0 : 1, Items(w, "listCtrlJob").Length);
				}
			}
		}
	}
}

/*
 * Drives the substrate, object-service and message panels of FmMain and checks the window lists,
 * the GEM300 log and the host's messages. Has and Line read the ListBox items on the window's
 * thread; Has polls until a line contains the text, and Line returns that line or an empty string.
 * Job17 creates, moves and changes substrates from the panel and the host. Job18 reads object
 * attributes and exports them with stdout redirected to a file. Job19 sets up a report and event
 * link from the host before the button that triggers it.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

namespace EZGem300CS.Tests
{
	// Substrates (E90), object services (E39) and the window-message path through FmMain (JOBS 17-19).
	[Collection("Window")]
	public class WindowSubstTests
	{
		static bool Has(Window w, string list, string text, int ms = 5000)
		{
			var l = w.Find<ListBox>(list);
			return TestUtil.WaitUntil(() => w.Ui(() => l.Items.Cast<object>().Any(o => o.ToString().Contains(text))), ms);
		}
		static string Line(Window w, string list, string text)
		{
			var l = w.Find<ListBox>(list);
			// A missing line becomes "", so the callers can wait for an item to disappear.
			return w.Ui(() => l.Items.Cast<object>().Select(o => o.ToString()).FirstOrDefault(s => s.Contains(text))) ?? "";
		}
		static EzHost Link()
		{
			var h = new EzHost(5000);
			h.Send("S1F13 W <L>.");
			Assert.NotNull(h.WaitFor("<< S1F14"));
			return h;
		}
		// Clicks, then waits for the button to do its work: log line text.
		static void Do(Window w, string button, string text)
		{
			// Waits for the button to be enabled before clicking, and fails with "disabled" if it
			// never is.
			Assert.True(TestUtil.WaitUntil(() => w.Find<Button>(button).Enabled), button + " disabled");
			w.Click(button);
			Assert.True(w.WaitGem300Log(text), button + ": " + string.Join("\n", w.Gem300Log));
		}

		// JOB 17: locations at start; create, move (none chosen: its message), three states, ID read,
		// batch moves, host commands 2001-2004, delete, delete all; the lists follow.
		[Fact]
		public void Job17_Substrates()
		{
			using (var w = new Window())
			using (var h = Link())
			{
				// The location lists are filled at start, before any substrate exists.
				Assert.True(Has(w, "listLocation", "VISION") && Has(w, "listBatchLoc", "BATCH_2"));
				// Index 1 is SUBST.02 and index 0 is SUBST.01. Both are created so that each batch
				// move has a substrate.
				w.Select("comboSubstID", 1);
				Do(w, "btn_CreateSubstrate", "CreateSubstrate('SUBST.02') ->  RETURN=0");
				w.Select("comboSubstID", 0);
				Do(w, "btn_CreateSubstrate", "CreateSubstrate('SUBST.01') ->  RETURN=0");
				Assert.True(Has(w, "listSubstrate", "SUBST.01"));
				// With no location chosen, the move is refused with a message box whose caption is
				// empty.
				w.Click("btn_SubstMove");
				Assert.True(w.Answer("", DialogResult.OK), "no message for a move without location");
				// Location index 2 is VISION and transport state index 1 is AtWork, as the next
				// list checks show.
				w.Select("comboSubstLoc", 2); w.Select("comboTranState", 1);
				Do(w, "btn_SubstMove", "SetSubstrateMove ->  Result=0");
				Assert.True(Has(w, "listSubstrate", "SUBST.01   VISION          AtWork"));
				Assert.True(Has(w, "listLocation", "VISION    SUBST.01       Occupied"));
				w.Select("comboSubstReadResult", 0);
				Do(w, "btn_SetSubstIDReading", "SetSubstIDRead ->  Result=0");
				Assert.True(Has(w, "listSubstrate", "WaitingForHost"));
				// Each row is state-mode index, state-value index and the state text expected in
				// the substrate list.
				foreach (var s in new[] { new object[] { 0, 2, "AtDest" }, new object[] { 1, 1, "InProcessing" }, new object[] { 2, 2, "Confirmed" } })
				{
					w.Select("comboStateMode", (int)s[0]); w.Select("comboStateValue", (int)s[1]);
					w.Click("btn_SetState");
					Assert.True(Has(w, "listSubstrate", (string)s[2]), string.Join("\n", w.Gem300Log));
				}
				Do(w, "btn_BatchMove1", "SetSubstBatchMove() ->  Result = 0");
				// BATCH_1 then reports SubstCount=2.
				Assert.True(Has(w, "listBatch1Subst", "SUBST.02") && Has(w, "listBatchLoc", "BATCH_1   SubstCount=2"));
				Do(w, "btn_BatchMove2", "SetSubstBatchMove() ->  Result = 0");
				// Moving SUBST.01 into batch 2 leaves VISION unoccupied.
				Assert.True(Has(w, "listBatch2Subst", "SUBST.01") && Has(w, "listLocation", "VISION                   Unoccupied"));

				// The host commands show up as CommandMode 1 to 4: create SUBST.09 at DRY, delete
				// it, proceed with SUBST.01 and cancel SUBST.02.
				h.Send("S14F9 W <L <A \"\"> <A \"Substrate\"> <L <L <A \"ObjID\"> <A \"SUBST.09\">> <L <A \"SubstLocID\"> <A \"DRY\">>>>.");
				Assert.True(w.WaitGem300Log("CommandMode=1, SubstID=SUBST.09, LocationID=DRY"));
				Assert.True(Has(w, "listSubstrate", "SUBST.09   DRY"));
				h.Send("S14F11 W <L <A \"\"> <A \"Substrate\"> <L <L <A \"ObjID\"> <A \"SUBST.09\">>>>.");
				Assert.True(w.WaitGem300Log("CommandMode=2, SubstID=SUBST.09"));
				h.Send("S2F41 W <L <A \"ProceedWithSubstrate\"> <L <L <A \"SubstID\"> <A \"SUBST.01\">>>>.");
				Assert.True(w.WaitGem300Log("CommandMode=3, SubstID=SUBST.01"));
				Assert.NotNull(h.WaitFor("<< S2F42"));
				h.Send("S2F41 W <L <A \"CancelSubstrate\"> <L <L <A \"SubstID\"> <A \"SUBST.02\">>>>.");
				Assert.True(w.WaitGem300Log("CommandMode=4, SubstID=SUBST.02"));
				// Both S2F41 commands must have been answered.
				Assert.True(TestUtil.WaitUntil(() => h.Blocks.Count(b => b.StartsWith("<< S2F42")) == 2));
				Assert.True(TestUtil.WaitUntil(() => Line(w, "listSubstrate", "SUBST.09") == ""));

				w.Select("comboSubstID", 0);
				Do(w, "btn_DeleteSubstrate", "DeleteSubstrate('SUBST.01') ->  Result=0");
				Assert.True(TestUtil.WaitUntil(() => Line(w, "listSubstrate", "SUBST.01") == ""));
				w.Click("btn_DeleteAllSubstrate");
				Assert.True(w.Answer("DeleteAllSubstrate", DialogResult.OK));
				Assert.True(w.WaitGem300Log("DeleteAllSubstrate() ->  Result=0"));
				var ls = w.Find<ListBox>("listSubstrate");
				Assert.True(TestUtil.WaitUntil(() => w.Ui(() => ls.Items.Count == 0)));
			}
		}

		/// <summary>
		/// libc calls used to point file descriptor 1 (stdout) at a file while the export runs.
		/// </summary>
		[DllImport("libc")] static extern int dup(int fd);
		[DllImport("libc")] static extern int dup2(int fd, int to);
		[DllImport("libc")] static extern int open(string path, int flags, int mode);
		[DllImport("libc")] static extern int close(int fd);

		// JOB 18: type -> ids and attributes; Get Attr Name / Data; Get All writes ALL_DATA.TXT and the
		// notepad stand-in (found on PATH) prints it.
		[Fact]
		public void Job18_ObjectServices()
		{
			// A unique temporary directory, with the current directory and PATH saved so that the
			// finally block can restore them.
			string dir = Path.Combine(Path.GetTempPath(), "EZ_OBJ_" + Guid.NewGuid().ToString("N")), cwd = Environment.CurrentDirectory,
				path = Environment.GetEnvironmentVariable("PATH"), outFile = Path.Combine(dir, "notepad.out");
			Directory.CreateDirectory(dir);
			try
			{
				using (var w = new Window())
				{
					w.Select("comboSubstID", 2);
					Do(w, "btn_CreateSubstrate", "RETURN=0");
					// Type index 3 lists SUBST.03 and its 10 attributes. Attribute index 1 is
					// ObjType.
					w.Select("comboObjType", 3);
					Assert.Equal("SUBST.03", w.Ui(() => w.Find<ComboBox>("comboObjID").Items[0].ToString()));
					Assert.Equal(10, w.Ui(() => w.Find<ComboBox>("comboAttr").Items.Count));
					Do(w, "btnGetAttrName", "GetAttrName(Substrate) -> Count=10");
					Assert.True(w.WaitGem300Log("[Substrate](3) : AttrName=<SubstLocID>"));
					w.Select("comboObjID", 0); w.Select("comboAttr", 1);
					Do(w, "btnGetAttrData", "GetAttrData(Substrate,SUBST.03,ObjType) -> Count=1");
					Assert.True(w.WaitGem300Log("[Substrate] SUBST.03 : (1) Name=<ObjType>,Val=<Substrate>"));
					w.Select("comboObjType", 4);
					Assert.Equal("CLEANING", w.Ui(() => w.Find<ComboBox>("comboObjID").Items[0].ToString()));

					// ALL_DATA.TXT is written to the current directory, which is read back from
					// dir below.
					Environment.CurrentDirectory = dir;
					// Puts the stubs/notepad directory first on PATH, so the program started by
					// the button is found there.
					Environment.SetEnvironmentVariable("PATH", Path.Combine(TestUtil.Root, "stubs", "notepad") + ":" + path);
					// Saves stdout, then makes descriptor 1 the output file. The extra fd is
					// closed because descriptor 1 now holds the file.
					int saved = dup(1), fd = open(outFile, 0x41 /* O_WRONLY|O_CREAT */, 420);
					dup2(fd, 1); close(fd);
					try
					{
						w.Click("btnGetAllAttrData");
						Assert.True(w.Answer("", DialogResult.OK), "no 'file created' message");
						// An empty Invoke returns only after the click handler has finished behind
						// the closed message box.
						w.Ui(() => { });
						Assert.True(TestUtil.WaitUntil(() => File.ReadAllText(outFile).Contains("[BatchLoc:BATCH_2] : SubstLocState=<0>")),
							"notepad did not print the file");
					}
					finally { dup2(saved, 1); close(saved); }
					string all = File.ReadAllText(Path.Combine(dir, "ALL_DATA.TXT"));
					Assert.Contains("[Substrate:SUBST.03] : ObjType=<Substrate>", all);
					Assert.Contains("[SubstLoc:VISION] : SubstLocState=<0>", all);
				}
			}
			finally
			{
				Environment.CurrentDirectory = cwd;
				Environment.SetEnvironmentVariable("PATH", path);
				Directory.Delete(dir, true);
			}
		}

		// JOB 19: button15 sends SV 2003 and event 1004 to the form's own WndProc (WM_COPYDATA through
		// the user32 stand-in); the host sees S6F11 1004 carrying `testlot`.
		[Fact]
		public void Job19_WindowMessagePath()
		{
			using (var w = new Window())
			using (var h = Link())
			{
				// Defines report 77 carrying variable 2003 and links event 1004 to it, so the
				// event button15 raises reaches the host with that variable's value.
				h.Send("S2F33 W <L <U4 1> <L <L <U4 77> <L <U4 2003>>>>>.");
				Assert.NotNull(h.WaitFor("<< S2F34"));
				h.Send("S2F35 W <L <U4 1> <L <L <U4 1004> <L <U4 77>>>>>.");
				Assert.NotNull(h.WaitFor("<< S2F36"));
				w.Click("button15");
				string r = h.WaitFor("<< S6F11");
				Assert.NotNull(r);
				Assert.Contains("<U4 1004>", r);
				Assert.Contains("<A \"testlot\">", r);
			}
		}
	}
}

using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using EZGem300CS_DLL_Test;
using Xunit;

namespace EZGem300CS.Tests
{
	// The program's start, GEM start, Stop and Exit (JOBS 1-3).
	[Collection("Window")]
	public class ProgramTests
	{
		const string MainTitle = "EZGem300CS DLL Test", BoxTitle = "EZGem300CS DLL Test - Start";

		// JOB 1: the .exe with a TEST settings folder, the start-up box off, then on (closed as a user
		// does); the main window opens, GEM starts, closing it prints RUN END!.
		[Fact]
		public void Job1_StartWithSettingsAndBox()
		{
			foreach (bool box in new[] { false, true })
			{
				string dir = Path.Combine(Path.GetTempPath(), "EZ_TEST_" + Guid.NewGuid().ToString("N"));
				Directory.CreateDirectory(dir);
				File.WriteAllText(Path.Combine(dir, "GEM300EQPServer.setting.xml"),
					"<settings><aboutbox_startup>" + box.ToString().ToLower() + "</aboutbox_startup></settings>");
				var output = new StringBuilder();
				var psi = new ProcessStartInfo("mono", "\"" + typeof(FmMain).Assembly.Location + "\" -PATH \"" + dir + "\" -MACT ON")
				{ UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = dir };
				using (var p = Process.Start(psi))
				{
					p.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
					p.BeginOutputReadLine();
					try
					{
						if (box) Assert.True(TestUtil.WaitUntil(() => XWin.Close(BoxTitle), 20000), "no start-up box: " + output);
						// GemStart prints the log file's path once GEM has started.
						Assert.True(TestUtil.WaitUntil(() => { lock (output) return output.ToString().ToUpper().Contains("LOG"); }, 20000),
							"GEM did not start: " + output);
						Assert.False(XWin.Exists(BoxTitle));
						Assert.True(XWin.Close(MainTitle), "no main window");
						Assert.True(p.WaitForExit(15000), "still running after close");
						p.WaitForExit();
						Assert.Contains("RUN END!", output.ToString());
					}
					finally { if (!p.HasExited) p.Kill(); }
				}
				Directory.Delete(dir, true);
			}
		}

		// JOB 2: GEM starts from the timer after load: STARTED and the log path, grids and combo boxes
		// filled; a second window on the same port fails to start.
		[Fact]
		public void Job2_GemStartAndPortInUse()
		{
			using (var w = new Window())
			{
				var log = w.Log;
				int i = log.FindIndex(l => l.EndsWith("EZGEM(+) STARTED"));
				Assert.True(i >= 0, string.Join("\n", log));
				Assert.True(TestUtil.WaitUntil(() => w.Log.Count > i + 1), "no log path");
				Assert.False(w.Find<Button>("btnStart").Enabled);
				var grid = w.Find<DataGridView>("gridLoadPort");
				Assert.True(TestUtil.WaitUntil(() => w.Ui(() => grid.Rows.Count == 2 && "LP2".Equals(grid.Rows[1].Cells[1].Value))));
				Assert.Equal(6, w.Find<ComboBox>("comboObjType").Items.Count);
				Assert.Equal(3, w.Find<ComboBox>("comboSubstLoc").Items.Count);

				using (var w2 = new Window())
				{
					Assert.True(w2.WaitLog("EZGEM(+) FAILED TO START"));
					Assert.False(w2.Log.Any(l => l.Contains("EZGEM(+) STARTED")));
					Assert.True(w2.Find<Button>("btnStart").Enabled);
				}
			}
		}

		// JOB 3: Stop logs STOPPED and turns the timers off; Exit asks (No keeps the window), then stops
		// GEM and closes, so the port is free for the next start.
		[Fact]
		public void Job3_StopAndExit()
		{
			using (var w = new Window())
			{
				Assert.True(w.WaitLog("EZGEM(+) STARTED"));
				w.Click("btnStop");
				Assert.True(w.WaitLog("EZGEM(+) STOPPED"));
				Assert.False(w.Ui(() => w.Field<Timer>("timerCMS").Enabled || w.Field<Timer>("timer_SubstTracking").Enabled));
				Assert.True(w.Find<Button>("btnStart").Enabled);
			}
			using (var w = new Window())
			{
				Assert.True(w.WaitLog("EZGEM(+) STARTED"));
				w.Click("btn_exit");
				Assert.True(w.Answer("YesOrNo", DialogResult.No));
				Assert.False(TestUtil.WaitUntil(() => w.Closed, 500));
				w.Click("btn_exit");
				Assert.True(w.Answer("YesOrNo", DialogResult.Yes));
				Assert.True(TestUtil.WaitUntil(() => w.Closed), "Exit did not close the window");
				using (var w2 = new Window())
					Assert.True(w2.WaitLog("EZGEM(+) STARTED"), "Exit left the port in use");
			}
		}
	}
}

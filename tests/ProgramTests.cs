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

		// The .exe under mono with a TEST settings folder of its own (start-up box on or off).
		sealed class Exe : IDisposable
		{
			public readonly Process P;
			readonly StringBuilder m_out = new StringBuilder();
			readonly string m_dir = Path.Combine(Path.GetTempPath(), "EZ_TEST_" + Guid.NewGuid().ToString("N"));

			public Exe(bool box)
			{
				Directory.CreateDirectory(m_dir);
				File.WriteAllText(Path.Combine(m_dir, "GEM300EQPServer.setting.xml"),
					"<settings><aboutbox_startup>" + box.ToString().ToLower() + "</aboutbox_startup></settings>");
				P = new Process { StartInfo = new ProcessStartInfo("mono",
					"\"" + typeof(FmMain).Assembly.Location + "\" -PATH \"" + m_dir + "\" -MACT ON")
					{ UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = m_dir } };
				P.OutputDataReceived += (s, e) => { lock (m_out) m_out.AppendLine(e.Data); };
				P.ErrorDataReceived += (s, e) => { lock (m_out) m_out.AppendLine(e.Data); };
				P.Start();
				P.BeginOutputReadLine();
				P.BeginErrorReadLine();
			}

			public string Output { get { lock (m_out) return m_out.ToString(); } }

			// GemStart prints the log file's path once GEM has started.
			public bool WaitStarted() { return TestUtil.WaitUntil(() => Output.Contains(".LOG"), 20000); }

			public void Dispose()
			{
				if (!P.HasExited) P.Kill();
				P.WaitForExit(5000);
				P.Dispose();
				Directory.Delete(m_dir, true);
			}
		}

		// JOB 1: the start-up box off (the TEST folder's setting), then on and closed as a user does; the
		// main window opens, GEM starts, closing the window prints RUN END! and ends the program.
		[Fact]
		public void Job1_StartWithSettingsAndBox()
		{
			foreach (bool box in new[] { false, true })
				using (var exe = new Exe(box))
				{
					if (box) Assert.True(TestUtil.WaitUntil(() => XWin.Close(BoxTitle), 20000), "no start-up box: " + exe.Output);
					Assert.True(exe.WaitStarted(), "GEM did not start: " + exe.Output);
					Assert.False(XWin.Exists(BoxTitle));
					Assert.True(XWin.Close(MainTitle), "no main window");
					Assert.True(exe.P.WaitForExit(15000), "still running after close");
					exe.P.WaitForExit();
					Assert.Contains("RUN END!", exe.Output);
				}
		}

		// JOB 2: GEM starts from the timer after load: STARTED and the log path, grids and combo boxes
		// filled; with another program on the port, the window logs FAILED TO START.
		[Fact]
		public void Job2_GemStartAndPortInUse()
		{
			using (var w = new Window())
			{
				var log = w.Log;
				int i = log.FindIndex(l => l.EndsWith("EZGEM(+) STARTED"));
				Assert.True(i >= 0, string.Join("\n", log));
				Assert.True(TestUtil.WaitUntil(() => w.Log.Count > i + 1 && w.Log[i + 1].Contains(".LOG")), "no log path");
				Assert.False(w.Find<Button>("btnStart").Enabled);
				var grid = w.Find<DataGridView>("gridLoadPort");
				Assert.True(TestUtil.WaitUntil(() => w.Ui(() => grid.Rows.Count == 2 && "LP2".Equals(grid.Rows[1].Cells[1].Value))));
				Assert.Equal(6, w.Find<ComboBox>("comboObjType").Items.Count);
				Assert.Equal(3, w.Find<ComboBox>("comboSubstLoc").Items.Count);
			}
			using (var exe = new Exe(false))
			{
				Assert.True(exe.WaitStarted(), exe.Output);
				using (var w = new Window())
				{
					Assert.True(w.WaitLog("EZGEM(+) FAILED TO START"));
					Assert.DoesNotContain(w.Log, l => l.Contains("EZGEM(+) STARTED"));
					Assert.True(w.Find<Button>("btnStart").Enabled);
				}
			}
		}

		// JOB 3: Stop logs STOPPED and turns the timers off; Start again fills the grids and lists once and
		// turns them on; Exit asks (No keeps the window), then stops GEM and closes, so the port is free.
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
				w.Click("btnStart");
				Assert.True(TestUtil.WaitUntil(() => w.Log.Count(l => l.EndsWith("EZGEM(+) STARTED")) == 2));
				var grids = new[] { "gridLoadPort", "gridCarrier" }.Select(w.Find<DataGridView>).ToList();
				Assert.Equal("7 2 7 2", w.Ui(() => string.Join(" ", grids.Select(g => g.ColumnCount + " " + g.Rows.Count))));
				var lists = new[] { "comboObjType", "comboSubstID", "comboSubstLoc", "comboTranState", "comboStateMode", "comboSubstReadResult" };
				Assert.Equal(new[] { 6, 5, 3, 3, 3, 2 }, lists.Select(n => w.Find<ComboBox>(n).Items.Count).ToArray());
				Assert.True(w.Ui(() => w.Field<Timer>("timerCMS").Enabled && w.Field<Timer>("timer_SubstTracking").Enabled));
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

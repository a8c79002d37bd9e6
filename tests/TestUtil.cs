using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using EZGem300CS;

namespace EZGem300CS.Tests
{
	public static class TestUtil
	{
		// Under a shadow copy the native library is not beside the copied wrapper: put it there.
		static TestUtil()
		{
			try
			{
				string dir = Path.GetDirectoryName(typeof(CEZGem300Lib).Assembly.Location), so = Path.Combine(dir, "libEZGem300.so");
				if (!File.Exists(so)) File.Copy(Path.Combine(Root, "stubs", "EZGem300", "libEZGem300.so"), so);
			}
			catch { }
		}

		// The repo root: the first folder above the test assembly (its original place) that holds stubs/.
		public static string Root
		{
			get
			{
				string d = Path.GetDirectoryName(new Uri(typeof(TestUtil).Assembly.CodeBase).LocalPath);
				while (d != null && !Directory.Exists(Path.Combine(d, "stubs")))
					d = Path.GetDirectoryName(d);
				return d;
			}
		}

		public static int FreePort()
		{
			var l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		// Bounded polling: true as soon as ok() holds, false after ms.
		public static bool WaitUntil(Func<bool> ok, int ms = 10000)
		{
			var sw = Stopwatch.StartNew();
			while (true)
			{
				if (ok()) return true;
				if (sw.ElapsedMilliseconds > ms) return false;
				Thread.Sleep(20);
			}
		}
	}

	// The host stand-in process. Every printed message is a block: a line starting with ">>" (sent)
	// or "<<" (received) and the lines that follow it.
	public class EzHost : IDisposable
	{
		readonly Process m_proc;
		readonly List<string> m_blocks = new List<string>();

		public EzHost(int port, int waitSeconds = 600)
		{
			var psi = new ProcessStartInfo(Path.Combine(TestUtil.Root, "stubs", "EZGem300", "ezhost"),
				"-p " + port + " -w " + waitSeconds)
			{ UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
			m_proc = new Process { StartInfo = psi };
			m_proc.OutputDataReceived += (s, e) =>
			{
				if (e.Data == null) return;
				lock (m_blocks)
				{
					if (m_blocks.Count == 0 || e.Data.StartsWith(">>") || e.Data.StartsWith("<<") || e.Data.StartsWith("ezhost"))
						m_blocks.Add(e.Data);
					else
						m_blocks[m_blocks.Count - 1] += "\n" + e.Data;
				}
			};
			m_proc.Start();
			m_proc.BeginOutputReadLine();
		}

		// One SML message ending with '.', e.g. "S1F1 W."
		public void Send(string sml)
		{
			m_proc.StandardInput.WriteLine(sml);
			m_proc.StandardInput.Flush();
		}

		public List<string> Blocks { get { lock (m_blocks) return m_blocks.ToList(); } }

		public string Output { get { return string.Join("\n", Blocks); } }

		// The first printed block containing text, or null after ms.
		public string WaitFor(string text, int ms = 10000)
		{
			string found = null;
			TestUtil.WaitUntil(() => (found = Blocks.FirstOrDefault(b => b.Contains(text))) != null, ms);
			return found;
		}

		public bool Exited { get { return m_proc.HasExited; } }

		public void Dispose()
		{
			try { if (!m_proc.HasExited) m_proc.Kill(); m_proc.WaitForExit(3000); } catch { }
			m_proc.Dispose();
		}
	}

	// A driver started passive on a free port; its events and messages are recorded.
	public class Equipment : IDisposable
	{
		static Equipment() { TestUtil.FreePort(); }
		public readonly CEZGem300Lib Gem = new CEZGem300Lib();
		public readonly int Port = TestUtil.FreePort();
		public readonly int StartResult;
		public EzHost Host;
		public Action<int> OnMsg;
		readonly List<KeyValuePair<short, int>> m_events = new List<KeyValuePair<short, int>>();
		readonly List<int> m_msgs = new List<int>();

		public Equipment(Action<CEZGem300Lib> setup = null)
		{
			Gem.Port = (short)Port;
			Gem.PassiveMode = 1;
			Gem.OnEZGemEvent += OnEvent;
			Gem.OnEZGemMsg += (p, id) => { lock (m_msgs) m_msgs.Add(id); OnMsg?.Invoke(id); };
			setup?.Invoke(Gem);
			StartResult = Gem.Start();
		}

		// As FmMain.OnEventReceived: the callback's event, then the rest drained with GetNextEvent.
		void OnEvent(IntPtr p, short id, int lParam)
		{
			while (true)
			{
				lock (m_events) m_events.Add(new KeyValuePair<short, int>(id, lParam));
				if (Gem.GetNextEvent(ref id, ref lParam) < 0) break;
			}
		}

		public List<KeyValuePair<short, int>> Events { get { lock (m_events) return m_events.ToList(); } }
		public List<int> Msgs { get { lock (m_msgs) return m_msgs.ToList(); } }
		public void ClearEvents() { lock (m_events) m_events.Clear(); }

		// True once an event id (with an lParam that passes lParamOk) has been recorded.
		public bool WaitEvent(short id, int ms = 10000) { return WaitEvent(id, l => true, ms); }
		public bool WaitEvent(short id, Func<int, bool> lParamOk, int ms)
		{
			return TestUtil.WaitUntil(() => Events.Any(e => e.Key == id && lParamOk(e.Value)), ms);
		}

		// lParam of the last recorded event id, or int.MinValue.
		public int Param(short id)
		{
			var l = Events.Where(e => e.Key == id).ToList();
			return l.Count == 0 ? int.MinValue : l[l.Count - 1].Value;
		}

		// A host linked and COMMUNICATING (S1F13/S1F14 done, event 1010 seen).
		public EzHost Connect()
		{
			Host = new EzHost(Port);
			Host.Send("S1F13 W <L>.");
			if (!WaitEvent(1010) || Host.WaitFor("<< S1F14") == null)
				throw new Exception("link failed: " + Host.Output);
			return Host;
		}

		public void Dispose()
		{
			Host?.Dispose();
			Gem.Stop();
			Gem.Dispose();
		}
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using EZGem300CS_DLL_Test;
using Xunit;

namespace EZGem300CS.Tests
{
	// The program's window listens on the driver's default port: its tests never overlap.
	[CollectionDefinition("Window", DisableParallelization = true)]
	public class WindowCollection { }

	// FmMain run in the test process on its own STA thread, driven by control Name as a user does.
	public sealed class Window : IDisposable
	{
		FmMain m_form;
		readonly Thread m_thread;

		// Opens the window; with waitStart, waits until GemStart has logged its result.
		public Window(bool waitStart = true)
		{
			var shown = new ManualResetEventSlim();
			m_thread = new Thread(() =>
			{
				// Mono's WindowsFormsSynchronizationContext sends through one static control made on the
				// first UI thread: each window's thread gets a context of its own instead.
				WindowsFormsSynchronizationContext.AutoInstall = false;
				m_form = new FmMain();
				SynchronizationContext.SetSynchronizationContext(new FormContext(m_form));
				m_form.Shown += (s, e) => shown.Set();
				Application.Run(m_form);
			}) { IsBackground = true };
			m_thread.SetApartmentState(ApartmentState.STA);
			m_thread.Start();
			if (!shown.Wait(20000)) throw new Exception("the window did not open");
			if (waitStart && !TestUtil.WaitUntil(() => Log.Any(l => l.Contains("EZGEM(+)")), 20000))
				throw new Exception("GEM did not start: " + string.Join("\n", Log));
		}

		public FmMain Form { get { return m_form; } }
		public bool Closed { get { return !m_thread.IsAlive; } }

		// Runs f on the window's thread.
		public T Ui<T>(Func<T> f) { return (T)m_form.Invoke(f); }
		public void Ui(Action a) { m_form.Invoke(a); }

		public T Find<T>(string name) where T : Control
		{
			return Ui(() => (T)m_form.Controls.Find(name, true).Single());
		}

		// A private field of FmMain (timers, m_gem).
		public T Field<T>(string name)
		{
			return (T)typeof(FmMain).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(m_form);
		}

		// Clicks a button (or radio button, or toggles a check box); returns when the handler is done
		// or waits in a modal box (answer it with Answer).
		public void Click(string name)
		{
			Control c = Find<Control>(name);
			m_form.BeginInvoke((Action)(() =>
			{
				if (c is IButtonControl) ((IButtonControl)c).PerformClick();
				else if (c is RadioButton) ((RadioButton)c).PerformClick();
				else if (c is CheckBox) ((CheckBox)c).Checked = !((CheckBox)c).Checked;
			}));
			Ui(() => { });
		}

		public void SetText(string name, string text) { Control c = Find<Control>(name); Ui(() => c.Text = text); }
		public void Select(string name, int index) { var c = Find<ListControl>(name); Ui(() => c.SelectedIndex = index); }

		// Closes the open box whose caption is caption (a MessageBox or a dialog) with result r.
		public bool Answer(string caption, DialogResult r, int ms = 5000)
		{
			return TestUtil.WaitUntil(() => Ui(() =>
			{
				Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x != m_form && x.Text == caption);
				if (f != null) f.DialogResult = r;
				return f != null;
			}), ms);
		}

		static List<string> Lines(ListBox l) { return l.Items.Cast<object>().Select(o => o.ToString()).ToList(); }
		public List<string> Log { get { var l = Find<ListBox>("listLog"); return Ui(() => Lines(l)); } }
		public List<string> Gem300Log { get { var l = Find<ListBox>("listGem300Log"); return Ui(() => Lines(l)); } }
		public bool WaitLog(string text, int ms = 10000) { return TestUtil.WaitUntil(() => Log.Any(l => l.Contains(text)), ms); }
		public bool WaitGem300Log(string text, int ms = 10000) { return TestUtil.WaitUntil(() => Gem300Log.Any(l => l.Contains(text)), ms); }

		// Stops the driver (from this thread, so its callbacks can still reach the window), closes the
		// window and frees the driver.
		public void Dispose()
		{
			var gem = Field<CEZGem300Lib>("m_gem");
			gem.Stop();
			if (m_thread.IsAlive) { m_form.BeginInvoke((Action)m_form.Close); m_thread.Join(10000); }
			gem.Dispose();
		}
	}

	// Runs a callback on the form's thread (a closed form drops it).
	sealed class FormContext : SynchronizationContext
	{
		readonly Control m_c;
		public FormContext(Control c) { m_c = c; }
		public override void Send(SendOrPostCallback d, object s) { try { m_c.Invoke(d, s); } catch (ObjectDisposedException) { } catch (InvalidOperationException) { } }
		public override void Post(SendOrPostCallback d, object s) { try { m_c.BeginInvoke(d, s); } catch (ObjectDisposedException) { } catch (InvalidOperationException) { } }
	}

	// Top-level X windows of other processes (the program run as a .exe), by title; one connection.
	public static class XWin
	{
		const string X = "libX11.so.6";
		[DllImport(X)] static extern IntPtr XOpenDisplay(IntPtr name);
		[DllImport(X)] static extern IntPtr XDefaultRootWindow(IntPtr d);
		[DllImport(X)] static extern int XQueryTree(IntPtr d, IntPtr w, out IntPtr root, out IntPtr parent, out IntPtr kids, out int n);
		[DllImport(X)] static extern int XFetchName(IntPtr d, IntPtr w, out IntPtr name);
		[DllImport(X)] static extern int XFree(IntPtr p);
		[DllImport(X)] static extern int XSync(IntPtr d, bool discard);
		[DllImport(X)] static extern IntPtr XInternAtom(IntPtr d, string name, bool onlyIfExists);
		[DllImport(X)] static extern int XSendEvent(IntPtr d, IntPtr w, bool propagate, IntPtr mask, ref ClientMessage e);
		delegate int ErrorHandler(IntPtr d, IntPtr e);
		[DllImport(X)] static extern IntPtr XSetErrorHandler(IntPtr h);

		[StructLayout(LayoutKind.Sequential, Size = 192)]
		struct ClientMessage
		{
			public int type; public IntPtr serial; public int sendEvent; public IntPtr display, window, messageType;
			public int format; public IntPtr l0, l1, l2, l3, l4;
		}

		static IntPtr s_d;
		// A window that goes away during the walk (BadWindow) must not end the process.
		static readonly ErrorHandler s_ignore = (d, e) => 0;

		// Every window with this title (a window of this test process may linger with the same one).
		static void Find(IntPtr d, IntPtr w, string title, List<IntPtr> found)
		{
			IntPtr p;
			if (XFetchName(d, w, out p) != 0 && p != IntPtr.Zero)
			{
				string s = Marshal.PtrToStringAnsi(p);
				XFree(p);
				if (s == title) found.Add(w);
			}
			IntPtr r, parent, kids; int n;
			if (XQueryTree(d, w, out r, out parent, out kids, out n) == 0) return;
			for (int i = 0; i < n; i++) Find(d, Marshal.ReadIntPtr(kids, i * IntPtr.Size), title, found);
			if (kids != IntPtr.Zero) XFree(kids);
		}

		static List<IntPtr> Find(IntPtr d, string title) { var l = new List<IntPtr>(); Find(d, XDefaultRootWindow(d), title, l); return l; }

		public static bool Exists(string title) { return Use(d => Find(d, title).Count > 0); }

		// Asks the windows to close as a window manager does (WM_DELETE_WINDOW); false when none is found.
		public static bool Close(string title)
		{
			return Use(d =>
			{
				var ws = Find(d, title);
				foreach (IntPtr w in ws)
				{
					var e = new ClientMessage { type = 33, display = d, window = w, format = 32,
						messageType = XInternAtom(d, "WM_PROTOCOLS", false), l0 = XInternAtom(d, "WM_DELETE_WINDOW", false) };
					XSendEvent(d, w, false, IntPtr.Zero, ref e);
				}
				return ws.Count > 0;
			});
		}

		static bool Use(Func<IntPtr, bool> f)
		{
			lock (s_ignore)
			{
				if (s_d == IntPtr.Zero && (s_d = XOpenDisplay(IntPtr.Zero)) == IntPtr.Zero) throw new Exception("no X display");
				IntPtr prev = XSetErrorHandler(Marshal.GetFunctionPointerForDelegate(s_ignore));
				try { return f(s_d); }
				finally { XSync(s_d, false); XSetErrorHandler(prev); }
			}
		}
	}
}

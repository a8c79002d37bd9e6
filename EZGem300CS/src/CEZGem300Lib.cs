/*
 * Wraps one native EZ300 driver object behind a managed class: the constructor builds it, Start
 * hands the driver two callback delegates and starts it, and Stop and Dispose undo that. Almost
 * every other member forwards one Util call with m_pGem as its first argument. Driver callbacks
 * enter through OnFireEvent and OnFireMsg and reach the OnEZGemEvent and OnEZGemMsg subscribers.
 * When the thread that called Start had a synchronization context, they are posted to that thread
 * and waited on until they run or until m_evStop is set. Outgoing SECS messages take an id from
 * CreateMsg, CreateEmptyMsg or CreateReplyMsg, which the Add*Item and list calls then use before
 * SendMsg; received messages are read item by item with the Get*Item methods and the same id.
 * Arrays and strings cross to the driver through Marshal.AllocHGlobal buffers, and problems come
 * back as return codes: ERR_INVALID_OBJECT without a driver object, ERR_EXCEPTION after the
 * exception message is written to the console.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Diagnostics;


namespace EZGem300CS
{
	/// <summary>
	/// Owns exactly one native driver object for its lifetime. The expected order is construct,
	/// then any number of Start and Stop pairs, then Dispose. After Dispose, m_pGem is null and
	/// every method falls back to its no-driver result instead of touching freed memory.
	/// </summary>
	public class CEZGem300Lib : IDisposable
	{
		#region Constructor/Destructor & Member variables
		/// <summary>
		/// Native driver object, created in the constructor and deleted in DestructCEZGem300Lib.
		/// Each method and GetIP test it for null before use, and a null value turns most Int32
		/// results into ERR_INVALID_OBJECT.
		/// </summary>
		private unsafe CEZGem300* m_pGem;

		// Event
		public event ON_EZGEM_EVENT OnEZGemEvent;
		// Message
		public event ON_EZGEM_MSG OnEZGemMsg;

		// Flag is driver started
		private Int32 m_bStarted;

		// Allocated Handle
		private System.IntPtr m_ipEvent;
		// Allocated Handle
		private System.IntPtr m_ipMsg;

		// Event Handler pointer holder
		private GCHandle m_hDelHandleForEvent;
		// Message Handler pointer holder
		private GCHandle m_hDelHandleForMsg;
		// Delegates handed to the driver (kept alive while it may call them)
		private EZ_EVENT_PROC m_fnEvent;
		private EZ_MSG_PROC m_fnMsg;
		// Synchronization context of the thread that called Start
		private System.Threading.SynchronizationContext m_ctx;
		// Set by Stop: a callback waiting for that thread gives up
		private System.Threading.ManualResetEvent m_evStop = new System.Threading.ManualResetEvent(false);
		// Size of every out string buffer (EZ_BUF)
		private const Int32 EZ_BUF = 4096;

		#region M: Constructor - CEZGem300Lib()...
		/// <summary>
		/// Allocates raw native storage for one driver object, constructs the object in place and
		/// then initializes it with the argument 1. If the allocation returns null, construction is
		/// skipped and m_pGem stays null.
		/// </summary>
		public unsafe CEZGem300Lib()
		{
			CEZGem300* pGem = (CEZGem300*)Util.@new(1);
			try{
				// EZ300Construct's result becomes m_pGem. If it throws, the catch below deletes
				// the raw storage and rethrows, so a failed constructor does not leave the
				// allocation behind.
				m_pGem = (pGem != null) ? Util.EZ300Construct(pGem) : null;
			}
			catch{
				Util.delete(pGem);
				throw;
			}
			m_bStarted			= 0;

			// Runs outside the try, so it is reached only when construction did not throw.
			Util.EZ300Initialize(m_pGem, 1);
		}
		#endregion

		#region M: DestructCEZGem300Lib()...
		/// <summary>
		/// Runs only from Dispose(true). The driver's event handler is reset before the object is
		/// deleted, and m_pGem is set to null so a second Dispose skips the delete. The pinned
		/// handles for the event and message delegates are freed after that, when no callback can
		/// reach them.
		/// </summary>
		private unsafe void DestructCEZGem300Lib()
		{
			// A callback waiting for the starting thread gives up, as at Stop
			m_evStop.Set();

			// Release Driver
			if (m_pGem != null)
			{
				// The pointer is copied to a local before the reset and the delete, and the field
				// is cleared only after both calls have returned.
				CEZGem300* pGem = m_pGem;
				Util.EZ300ResetEventHandler(pGem);
				Util.delete(pGem);
				m_pGem		= null;
			}

			// Free Handles
			if (m_hDelHandleForEvent.IsAllocated)
				m_hDelHandleForEvent.Free();
			if (m_hDelHandleForMsg.IsAllocated)
				m_hDelHandleForMsg.Free();
		}
		#endregion

		#region M: InitializeComponent()...
		private void InitializeComponent()
		{
		}
		#endregion

		#endregion

		#region Events
		// Callbacks
		protected void raise_OnEZGemEvent(System.IntPtr value0, short value1, int value2)
		{
			// The event is copied to a local before the test, so a handler removed on another
			// thread between the null check and the call cannot leave a null delegate to invoke.
			ON_EZGEM_EVENT eh;
			eh = OnEZGemEvent;

			if (eh != null)
				eh(value0, value1, value2);
		}

		// 
		protected void raise_OnEZGemMsg(System.IntPtr value0, int value1)
		{
			// Uses the same local-copy rule as raise_OnEZGemEvent, for the message event.
			ON_EZGEM_MSG eh;
			eh = OnEZGemMsg;

			if (eh != null)
				eh(value0, value1);
		}

		// OnFire
		private void OnFireEvent(Int16 nEventId, Int32 lParam)
		{
			// The driver calls this through the function pointer registered in Start. The sender
			// passed to subscribers is m_ipEvent, the IntPtr form of the event delegate's
			// GCHandle, not this object. The event id and parameter are passed through unchanged.
			System.IntPtr	pObject	= m_ipEvent;
			// With no subscribers the callback returns at once. When no context was captured at
			// Start, the handler runs synchronously on whatever thread the driver called from.
			ON_EZGEM_EVENT eh = OnEZGemEvent;
			// Delivered on the thread that called Start when it runs a message loop, as the app's
			// handlers touch its controls
			if (eh != null && m_ctx != null)
				Deliver(() => eh(pObject, nEventId, lParam));
			else if (eh != null)
				eh(pObject, nEventId, lParam);
		}

		/// <summary>
		/// Message counterpart of OnFireEvent. The sender is m_ipMsg, and the only argument is the
		/// message id, the same lMsgId that the Get*Item, GetMsgInfo and Reply* methods of this
		/// class take.
		/// </summary>
		private void OnFireMsg(Int32 lMsgId)
		{
			// The sender is read from the field at call time, so it reflects the handle allocated
			// by the most recent Start.
			System.IntPtr	pObject	= m_ipMsg;
			ON_EZGEM_MSG eh = OnEZGemMsg;
			if (eh != null && m_ctx != null)
				Deliver(() => eh(pObject, lMsgId));
			else if (eh != null)
				eh(pObject, lMsgId);
		}

		// Posts a callback to the starting thread and waits until it has run, or until Stop
		private void Deliver(Action a)
		{
			// Each call gets its own wait handle, so two callbacks delivered close together each
			// wait only for their own handler.
			System.Threading.ManualResetEvent evDone = new System.Threading.ManualResetEvent(false);
			// Post queues the work and returns at once. The finally sets evDone even if the
			// handler throws, but the exception itself is raised on the starting thread and is not
			// returned to the driver.
			m_ctx.Post(o => { try { a(); } finally { evDone.Set(); } }, null);
			// Blocks the driver's calling thread until the posted handler has run or until
			// m_evStop is set. After Stop or Dispose the call returns even if the handler has not
			// run yet, and the queued handler may still run later on the starting thread.
			System.Threading.WaitHandle.WaitAny(new System.Threading.WaitHandle[] { evDone, m_evStop });
		}
		#endregion

		#region Properties
		//--------------------------------------------------------------------------
		// Inteface
		//--------------------------------------------------------------------------
		//Get and Set Device ID
		public unsafe Int16 DeviceID
		{
			// Each property in this region maps one getter and one setter of the driver onto Util.
			// The Int16 value is passed through unchanged, without any range check in this class.
			get { return	Util.get_Device_ID(m_pGem);	}
			set {			Util.set_Device_ID(m_pGem, value); }
		}

		// Port
		public unsafe Int16 Port
		{
			// Port number of the connection, forwarded as given.
			get { return Util.get_Port_Number(m_pGem); }
			set { Util.set_Port_Number(m_pGem, value); }
		}
		//Active or Passive Mode
		public unsafe Int16 PassiveMode
		{
			// The meaning of each mode value is defined by the driver, and the setter forwards
			// whatever number it is given.
			get { return Util.get_Active_Passive_Mode(m_pGem); }
			set { Util.set_Active_Passive_Mode(m_pGem, value); }
		}
		//Max Number of Retry
		public unsafe Int16 RetryCount
		{
			// Retry count read from and written to the driver, with no clamping here.
			get { return Util.get_Rety_Count(m_pGem); }
			set { Util.set_Rety_Count(m_pGem, value); }
		}
		//Link Test Period
		public unsafe Int16 LinkTestInterval
		{
			// Link test period forwarded as given, in whatever unit the driver uses.
			get { return Util.get_Link_Test_Interval(m_pGem); }
			set { Util.set_Link_Test_Interval(m_pGem, value); }
		}
		//T3 Timeout
		public unsafe Int16 T3
		{
			// The T3 to T8 timeouts below each map to one driver setting, and none is validated
			// here.
			get { return Util.get_T3_Reply_Timeout(m_pGem); }
			set { Util.set_T3_Reply_Timeout(m_pGem, value); }
		}
		//T5 Timeout
		public unsafe Int16 T5
		{
			get { return Util.get_T5_Connect_Separation_Timeout(m_pGem); }
			set { Util.set_T5_Connect_Separation_Timeout(m_pGem, value); }
		}
		//T6 Timeout
		public unsafe Int16 T6
		{
			get { return Util.get_T6_Control_Transaction_Timeout(m_pGem); }
			set { Util.set_T6_Control_Transaction_Timeout(m_pGem, value); }
		}
		//T7 Timeout
		public unsafe Int16 T7
		{
			get { return Util.get_T7_Not_Select_Timeout(m_pGem); }
			set { Util.set_T7_Not_Select_Timeout(m_pGem, value); }
		}
		//T8 Timeout
		public unsafe Int16 T8
		{
			get { return Util.get_T8_Network_Character_Timeout(m_pGem); }
			set { Util.set_T8_Network_Character_Timeout(m_pGem, value); }
		}
		//Communication Request
		public unsafe Int16 CommRequest
		{
			// Communication request setting forwarded as a raw Int16.
			get { return Util.get_Communication_Request(m_pGem); }
			set { Util.set_Communication_Request(m_pGem, value); }
		}
		public unsafe String GetIP()
		{
			try{
    		if (m_pGem != null)
				{
					// Copies the driver's null-terminated string into a new managed String. An
					// exception is logged and turned into an empty string, and a missing driver
					// object also yields an empty string.
					String	strGetIP = new String(Util.get_CeID_IP(m_pGem));
					return strGetIP;
				}
			}
			catch (Exception e){
				Console.WriteLine("GeGetIP() : Exception=" + e.Message);
				return "";
			}
			return "";
		}
		#endregion

		#region Methods
		//--------------------------------------------------------------------------
		// Methods
		//--------------------------------------------------------------------------
		// Start driver: hands the callbacks over, 0 when started
		public unsafe Int32 Start()
		{
			// Returns ERR_INVALID_OBJECT both when the driver object is missing and when an
			// earlier Start succeeded without a matching Stop, so a second Start never replaces
			// handles the driver is still using.
			try{
				if (m_pGem != null){
					if (m_bStarted != 0){
						return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
					}
					// Captured again on every Start. A UI thread's context makes callbacks run on
					// that thread through Deliver, while a thread without one leaves m_ctx null
					// and callbacks run on the driver's thread.
					m_ctx = System.Threading.SynchronizationContext.Current;
					// Clears the flag a previous Stop or Dispose set, so that Deliver waits for
					// handlers again.
					m_evStop.Reset();
					// The delegates are stored in fields rather than locals so the garbage
					// collector keeps them alive while the driver holds function pointers to them.
					m_fnEvent = new EZ_EVENT_PROC(OnFireEvent);
					m_fnMsg = new EZ_MSG_PROC(OnFireMsg);
					// The IntPtr values of these handles become the sender argument that
					// OnFireEvent and OnFireMsg pass to subscribers.
					m_hDelHandleForEvent = GCHandle.Alloc(m_fnEvent);
					m_hDelHandleForMsg = GCHandle.Alloc(m_fnMsg);
					m_ipEvent = GCHandle.ToIntPtr(m_hDelHandleForEvent);
					m_ipMsg = GCHandle.ToIntPtr(m_hDelHandleForMsg);
					// Handlers are registered before EZ300Start, so any callback raised while the
					// driver is starting already has a target.
					Util.EZ300SetEventHandler(m_pGem, Marshal.GetFunctionPointerForDelegate(m_fnEvent), Marshal.GetFunctionPointerForDelegate(m_fnMsg));
					// Marked as started before the start call, and cleared again below if that
					// call fails.
					m_bStarted = 1;
					Int32 EZ300Error = Util.EZ300Start(m_pGem);
					if (EZ300Error != 0){
						// Not started: a later Start can retry
						Util.EZ300ResetEventHandler(m_pGem);
						// Freeing both handles here means a later Start allocates new ones instead
						// of overwriting handles that were never freed.
						m_hDelHandleForEvent.Free();
						m_hDelHandleForMsg.Free();
						m_bStarted = 0;
					}
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				// An exception from any step, whether delegate creation, handle allocation or a
				// driver call, is logged and reported as ERR_EXCEPTION.
				Console.WriteLine("Start() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}

		/// <summary>
		/// Stops a started driver and releases the callback handles. Returns the driver's stop
		/// code, or ERR_INVALID_OBJECT when there is no driver object or the driver is not started,
		/// so a second Stop frees nothing a second time.
		/// </summary>
		public unsafe Int32 Stop()
		{
			if (m_pGem == null)
			{
				return (int)EZ300_ERROR.ERR_INVALID_OBJECT;
			}

			if (m_bStarted == 0)
			{
				return (int)EZ300_ERROR.ERR_INVALID_OBJECT;
			}

			// Set before EZ300Stop, so a driver thread blocked in Deliver is released rather than
			// waiting on a handler while the driver shuts down.
			m_evStop.Set();
			// The driver is stopped first, so no late callback reaches a released delegate.
			Int32 EZ300Error = Util.EZ300Stop(m_pGem);
			// Free Handles
			m_hDelHandleForEvent.Free();
			m_hDelHandleForMsg.Free();

			System.GC.Collect(); // need to do this to be sure the delegates are freed
			// Cleared last. From this point a new Start can register handlers again.
			m_bStarted = 0;
			return EZ300Error;
		}

		// Go to online remote
		public unsafe void GoOnlineRemote()
		{
			// GoOnlineRemote, GoOnlineLocal and GoOffline return nothing. The driver's result is
			// discarded, a missing driver object makes them a silent no-op, and an exception only
			// reaches the console.
			try{
				if (m_pGem != null)
				{
					Util.EZ300OnlineRemote(m_pGem);
				}
			}
			catch (Exception e){
				Console.WriteLine("GoOnlineRemote() : Exception=" + e.Message);
			}
		}
		// Go to online local
		public unsafe void GoOnlineLocal()
		{
			// Same pattern as GoOnlineRemote, for the online local state.
			try{
				if (m_pGem != null)
				{
					Util.EZ300OnlineLocal(m_pGem);
				}
			}
			catch (Exception e){
				Console.WriteLine("GoOnlineLocal() : Exception=" + e.Message);
			}
		}

		//   Go offline
		public unsafe void GoOffline()
		{
			// Same pattern as GoOnlineRemote, for the offline state.
			try{
				if (m_pGem != null)
				{
					Util.EZ300OffLine(m_pGem);
				}
			}
			catch (Exception e){
				Console.WriteLine("GoOffline() : Exception=" + e.Message);
			}
		}
		// Send Event Report
		public unsafe Int32 SendEventReport(Int32 CEID)
		{
			// Like most Int32 methods in this class, this returns the driver's code,
			// ERR_INVALID_OBJECT without a driver object, or ERR_EXCEPTION after logging an
			// exception to the console.
			try{
				if (m_pGem != null){
					Int32 EZ300Error = Util.EZ300SendEventReport(m_pGem, CEID);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch (Exception e){
				Console.WriteLine("SendEventReport() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}

		}

		// Send Event Report
		public unsafe Int32 SendEventReportEx(Int32 CEID, Int32 nTransactionID)
		{
			// Same as SendEventReport, with a caller-chosen transaction id passed through.
			// GetSysByteEx takes the same kind of id.
			try{
				if (m_pGem != null){
					Int32 EZ300Error = Util.EZ300SendEventReportEx(m_pGem, CEID, nTransactionID);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch (Exception e){
				Console.WriteLine("SendEventReportEx() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}

		}

		// Send Alarm Report
		public unsafe Int32 SendAlarmReport(Int32 ALID, Int16 ALCD)
		{
			try{
			if (m_pGem != null){
				// ALID and ALCD are forwarded as given; the meaning of the code values is left to
				// the driver.
				Int32 EZ300Error = Util.EZ300SendAlarmReport(m_pGem, ALID, ALCD);
				return EZ300Error;
				}
				else{
				return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch (Exception e){
				Console.WriteLine("SendAlarmReport() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}

		// Send AlarmReport Extension Version
		public unsafe Int32 SendAlarmReportEx(Int32 ALID, Int16 ALCD, Int16 nMode)
		{
			try{
				if (m_pGem != null){
					// nMode is an extra argument passed through untouched, and its values are
					// interpreted only by the driver.
					Int32 EZ300Error = Util.EZ300SendAlarmReportEx(m_pGem, ALID, ALCD, nMode);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch (Exception e){
				Console.WriteLine("SendAlarmReportEx() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}

		}

		// Set Stream & Function To DisabledAutoReply
		public unsafe Int32 DisableAutoReply(Int16 nStream, Int16 nFunction)
		{
			// Unlike its neighbours, this returns 0 rather than an error code both when there is
			// no driver object and after a logged exception.
			try{
				if (m_pGem != null){
					Int32 EZ300Error = Util.EZ300DisableAutoReply(m_pGem, nStream, nFunction);
					return EZ300Error;
				}
				else{
					return 0;
				}
			}
			catch (Exception e){
				Console.WriteLine("DisableAutoReply() : Exception=" + e.Message);
				return 0;
			}
		}

		// Set Stream & Function To Enabled Auto Reply	
		public unsafe Int32 EnableAutoReply(Int16 nStream, Int16 nFunction)
		{
			// Follows the same 0-on-failure convention as DisableAutoReply, for the reverse
			// setting.
			try{
				if (m_pGem != null){
					Int32 EZ300Error = Util.EZ300EnableAutoReply(m_pGem, nStream, nFunction);
					return EZ300Error;
				}
				else{
					return 0;
				}
			}
			catch (Exception e){
				Console.WriteLine("EnableAutoReply() : Exception=" + e.Message);
				return 0;
			}		

		}

		// Enable Spooling
		public unsafe void EnableSpooling()
		{
			// EnableSpooling and DisableSpooling return nothing; a missing driver object is a
			// silent no-op.
			try{
				if (m_pGem != null)
				{
					Util.EZ300EnableSpooling(m_pGem);
				}
			}
			catch (Exception e){
				Console.WriteLine("EnableSpooling() : Exception=" + e.Message);
			}
		}

		// Disable Spooling
		public unsafe void DisableSpooling()
		{
			try{
				if (m_pGem != null)
				{
					Util.EZ300DisableSpooling(m_pGem);
				}
			}
			catch (Exception e){
				Console.WriteLine("DisableSpooling() : Exception=" + e.Message);
			}
		}
		// Get Spooling Count
		public unsafe Int32 GetSpoolCount()
		{
			try{
				if (m_pGem != null){
					// The spool count and the error codes share this return value, so a negative
					// error code and a count come back through the same Int32.
					Int32 nSpoolCount = Util.EZ300GetSpoolCount(m_pGem);
					return nSpoolCount;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch (Exception e){
				Console.WriteLine("GetSpoolCount() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}

		// Get Spooling Actal Count
		public unsafe Int32 GetSpoolCountActual()
		{
			try{
				if (m_pGem != null){
					// The actual count uses the same combined convention as GetSpoolCount.
					Int32 nSpoolCount = Util.EZ300GetSpoolCountActual(m_pGem);
					return nSpoolCount;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch (Exception e){
				Console.WriteLine("GetSpoolCountActual() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}

		// Set the number of max spool message
		public unsafe void SetMaxSpoolCount(UInt32 nMaxSpoolCount)
		{
			try{
				if (m_pGem != null)
				{
					// The limit is taken as UInt32 here, while GetMaxSpoolCount returns it as
					// Int32.
					Util.EZ300SetMaxSpoolCount(m_pGem, nMaxSpoolCount);
				}
			}
			catch (Exception e){
				Console.WriteLine("SetmaxSpoolCount() : Exception=" + e.Message);
			}
		}
		// Get the number of max spool message

		public unsafe Int32 GetMaxSpoolCount()
		{
			try{
				if (m_pGem != null)
				{
					// The limit shares its return value with ERR_INVALID_OBJECT and ERR_EXCEPTION.
					Int32 nMaxSpoolCount = Util.EZ300GetMaxSpoolCount(m_pGem);
					return nMaxSpoolCount;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch (Exception e){
				Console.WriteLine("GetMaxSpoolCount() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Set the number of max spool transmit message
		public unsafe void SetMaxSpoolTransmitCount(UInt32 nMaxSpoolTransmit)
		{
			try{
				if (m_pGem != null)
				{
					// Takes the limit as UInt32 and returns nothing, so a driver rejection is not
					// visible to the caller.
					Util.EZ300SetMaxSpoolTransmitCount(m_pGem, nMaxSpoolTransmit);
				}
			}
			catch (Exception e){
				Console.WriteLine("SetMaxSpoolTransmitCount() : Exception=" + e.Message);
			}
		}
		// Get the number of max spool transmit message
		public unsafe Int32 GetMaxSpoolTransmitCount()
		{
			try{
				if (m_pGem != null)
				{
					// Read back as Int32, sharing the return value with the error codes.
					Int32 nMaxSpoolTransmit = Util.EZ300GetMaxSpoolTransmitCount(m_pGem);
					return nMaxSpoolTransmit;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch (Exception e){
				Console.WriteLine("GetMaxspoolTransmitCount() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}

		// Enable Spool Overwrite
		public unsafe void EnableSpoolOverwrite()
		{
			try{
				if (m_pGem != null)
				{
					// EnableSpoolOverwrite and DisableSpoolOverwrite return nothing, and failures
					// only reach the console.
					Util.EZ300EnableSpoolOverwrite(m_pGem);
				}
			}
			catch (Exception e){
				Console.WriteLine("EnableSpoolOverwrite() : Exception=" + e.Message);
			}
		}

		// Disable Spool Overwrite
		public unsafe void DisableSpoolOverwrite()
		{
			try{
				if (m_pGem != null)
				{
					Util.EZ300DisableSpoolOverwrite(m_pGem);
				}
			}
			catch (Exception e){
				Console.WriteLine("DisableSpoolOverwrite() : Exception=" + e.Message);
			}
		}

		// Add the value of SVID as body of the Host
		public unsafe Int32 AddStatusValueToMsg(Int32 lMsgId, Int32 SVID)
		{
			try{
				if (m_pGem != null){
					// Both ids are forwarded as given: lMsgId names a message being built, and
					// SVID names the status variable whose value is added.
					Int32 EZ300Error = Util.EZ300AddStatusValueToMsg(m_pGem, lMsgId, SVID);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("AddStatusValueToMsg() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Set the type of Time Format
		public unsafe Int32 SetTimeFormat(Int16 nTimeFormat)
		{
			// Returns 0 instead of an error code when there is no driver object or when the call
			// throws, as DisableAutoReply does.
			try{
				if (m_pGem != null){
					Int32 EZ300Error = Util.EZ300SetTimeFormat(m_pGem, nTimeFormat);
					return EZ300Error;
				}
				else{
					return 0;
				}
			}
			catch(Exception e){
				Console.WriteLine("SetTimeFormat() : Exception=" + e.Message);
				return 0;
			}
		}
		// Send with acknowledge about remote command that host received
		public unsafe Int32 ReplyRemoteCommand(Int32 lMsgId, Int32 HCACK)
		{
			try{
				if (m_pGem != null){
					// HCACK is narrowed to Int16 for the driver. In the default unchecked context
					// only the low 16 bits survive, so 65537 arrives as 1.
					Int32 EZ300Error = Util.EZ300ReplyRemoteCommand(m_pGem, lMsgId, (Int16) HCACK);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("ReplyRemoteCommand() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}

		// Reply about HostSetECID message
		public unsafe Int32 ReplyHostSetECID(Int32 lMsgId, Int16 EAC)
		{
			try{
				if (m_pGem != null){
					// EAC is already an Int16 and goes through unchanged.
					Int32 EZ300Error = Util.EZ300ReplyHostSetECID(m_pGem, lMsgId, EAC);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("ReplyHostSetECID() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}

		// Get Alarm Code
		public unsafe Int32 GetAlarmCode(Int32 ALID)
		{
			try{
				if (m_pGem != null){
					// On success the return is the alarm code itself, so it shares its range with
					// ERR_INVALID_OBJECT and ERR_EXCEPTION.
					Int32 ALCD = Util.EZ300GetAlarmCode(m_pGem, ALID);
					return ALCD;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetAlarmCode() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}

		// Get Alarm State
		public unsafe Int32 GetAlarmState(Int32 ALID)
		{
			try{
				if (m_pGem != null){
					// The alarm state comes back through the same Int32 as the error codes.
					Int32 EZ300Error = Util.EZ300GetAlarmState(m_pGem, ALID);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetAlarmState() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}

		// Write EZGem status data
		public unsafe Int32 WriteEZGemStatus()
		{
			try{
				if (m_pGem != null){
					// Takes no arguments, and the driver decides what status it writes and where.
					Int32 EZ300Error = Util.EZ300WriteEZGemStatus(m_pGem);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("WriteEZGemStatus() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get Report value from RPTID
		public unsafe Int32 GetReport(
			Int32 RPTID, // Report ID
			Int32[] VID)  // Array of Variable ID(VID)
		{
			// Starts null so the catch can tell whether the scratch block still needs freeing.
			int* pArray = null;
			try{
				if (m_pGem != null){
					// A 1020-byte scratch block, room for 255 Int32 values, which the driver fills
					// with the report's variable ids.
					pArray = (int*)Marshal.AllocHGlobal(1020);
		
					int nSize = Util.EZ300GetReport(m_pGem, RPTID, pArray);

					// Copies exactly nSize values; for example, nSize 3 fills VID[0..2]. VID must
					// be at least that long, otherwise the index exception is caught below, the
					// block is freed and ERR_EXCEPTION is returned. A negative nSize copies
					// nothing and is returned as it is.
					for(int i = 0;i < nSize;  i++) {
						VID[i] = *(pArray + i);
					}
					// An exception before this line leaves the free to the catch below.
					Marshal.FreeHGlobal((IntPtr)pArray); pArray = null;
					return nSize;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				// pArray is still non-null only when an exception came after the allocation, so
				// the block is freed exactly once on every path.
				if (pArray != null) Marshal.FreeHGlobal((IntPtr)pArray);
				Console.WriteLine("GetReport() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get Report value from CEID
		public unsafe Int32 GetEventReport(
			Int32 CEID, // Custom Event ID
			Int32[] RPTID)  // Report ID
		{
			int* pArray = null;
			try{
				if (m_pGem != null){
					// Uses the same 1020-byte scratch scheme as GetReport, here filled with the
					// report ids linked to the event.
					pArray = (int*)Marshal.AllocHGlobal(1020);

					int nSize = Util.EZ300GetEventReport(m_pGem, CEID, pArray);

					// The same rules as GetReport apply: RPTID must hold nSize entries, and a
					// negative nSize copies nothing.
					for(int i = 0;i < nSize;  i++) {
						RPTID[i] = *(pArray + i);
					}
					Marshal.FreeHGlobal((IntPtr)pArray); pArray = null;
					return nSize;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				if (pArray != null) Marshal.FreeHGlobal((IntPtr)pArray);
				Console.WriteLine("GetEventReport() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}

		//--------------------------------------------------------------------------
		// Functions for assembling/disassembling Messages
		//--------------------------------------------------------------------------

		// Let EZ300 know what SECS message should be sent.
		// It will return message ID to identify the message later.
		public unsafe Int32 CreateMsg(Int16 nStream, Int16 nFunction, Int16 nWbit)
		{
			try{
				if (m_pGem != null){
					// The value returned here is the lMsgId that the Add*Item, list and send
					// methods take. A failure returns an error code in its place, so the result
					// should be checked before it is used as an id.
					Int32 EZ300Error = Util.EZ300CreateMsg(m_pGem, nStream, nFunction, nWbit);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("CreateMsg() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}

		// Use CreateEmptyMsg method when sending S1F0 message to the host
		public unsafe Int32 CreateEmptyMsg()
		{
			try{
				if (m_pGem != null){
					// Takes no stream or function; the driver decides what the empty message
					// contains.
					Int32 EZ300Error = Util.EZ300CreateEmptyMsg(m_pGem);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("CreateEmptyMsg() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}

		// Create Reply message
		public unsafe Int32 CreateReplyMsg(Int32 lMsgId)
		{
			try{
				if (m_pGem != null){
					// lMsgId names an existing message, and the driver's result is returned
					// unchanged, like CreateMsg's.
					Int32 EZ300Error = Util.EZ300CreateReplyMsg(m_pGem, lMsgId);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("CreateReplyMsg() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}			
		}

		// Open list item when sending a message that contains L (list)
		public unsafe Int32 OpenListItem(Int32 lMsgId)
		{
			try{
				if (m_pGem != null){
					// OpenListItem and CloseListItem bracket the items of one list inside the
					// message named by lMsgId.
					Int32 EZ300Error = Util.EZ300OpenListItem(m_pGem, lMsgId);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("OpenListItem() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}

		// Close list item
		public unsafe Int32 CloseListItem(Int32 lMsgId)
		{
			try{
				if (m_pGem != null){
					// Ends the list most recently opened on this message.
					Int32 EZ300Error = Util.EZ300CloseListItem(m_pGem, lMsgId);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("CloseListItem() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}

		// Send message
		public unsafe Int32 SendMsg(Int32 lMsgId)
		{
			try{
				if (m_pGem != null){
					// Sends the message built under lMsgId and returns the driver's code.
					Int32 EZ300Error = Util.EZ300SendMsg(m_pGem, lMsgId);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SendMsg() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Send message extension version
		public unsafe Int32 SendMsgEx(Int32 lMsgId, Int32 nTransactionID)
		{
			try{
				if (m_pGem != null){
					// Same as SendMsg, with a caller-chosen transaction id that GetSysByteEx can
					// use later.
					Int32 EZ300Error = Util.EZ300SendMsgEx(m_pGem, lMsgId, nTransactionID);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SendMsgEx() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Close message
		public unsafe Int32 CloseMsg(Int32 lMsgId)
		{
			try{
				if (m_pGem != null){
					// Passes lMsgId to the driver's close call and returns its code.
					Int32 EZ300Error = Util.EZ300CloseMsg(m_pGem, lMsgId);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("CloseMsg() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}			
		}

		// Roll Back what you have put so far
		public unsafe Int32 AbortMsg(Int32 lMsgId)
		{
			try{
				if (m_pGem != null){
					// Discards the items added so far under lMsgId, through the driver's abort
					// call.
					Int32 EZ300Error = Util.EZ300AbortMsg(m_pGem, lMsgId);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("AbortMsg() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}			
		}

		// ***** Report Received
		public unsafe Int32 GetBinaryItem(Int32 lMsgId, Byte[] pnValue)
		{
			byte *BinaryBuff;
			Int32 Count;

			try{
				if (m_pGem != null){
					Count = 0;
					// The element count is found first. A B item at the next position gives its
					// own count. A list gives the count of its first sub item when that sub item
					// is binary, and otherwise Count stays 0. Any other format returns
					// ERR_INVALID_FORMAT before anything is read.
					ITEMTYPE format = (ITEMTYPE) Util.EZ300GetNextItemFormat(m_pGem, lMsgId);
					if (format == ITEMTYPE.ITEM_FORMAT_BINARY){
						Count = Util.EZ300GetNextItemCount(m_pGem, lMsgId);
						} else if (format == ITEMTYPE.ITEM_FORMAT_LIST){
						format = (ITEMTYPE) Util.EZ300GetSubItemFormat(m_pGem, lMsgId);
						if (format == ITEMTYPE.ITEM_FORMAT_BINARY){
							Count = Util.EZ300GetSubItemCount(m_pGem, lMsgId);
						}
					}
					else{
						return (Int32) EZ300_ERROR.ERR_INVALID_FORMAT;
					}

					// A caller array shorter than the count is rejected with ERR_BUFFERSIZE before
					// any driver read; for example, an 8-byte array for a 10-byte item. A null
					// array throws here and ends as ERR_EXCEPTION.
					if (pnValue.Length < Count){
						return (Int32) EZ300_ERROR.ERR_BUFFERSIZE;
					}

					BinaryBuff	= (byte*)Marshal.AllocHGlobal(Count);
					// The scratch buffer is sized from the count found above, but the copy loop
					// below uses the count that this read returns.
					Count = Util.EZ300GetBinaryItem(m_pGem, lMsgId, BinaryBuff);

					for(int i = 0; i < Count; i++){
						pnValue[i] = *(BinaryBuff + i);
					}
					Marshal.FreeHGlobal((IntPtr)BinaryBuff); BinaryBuff = null;
					return Count;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetBinaryItem() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}

		/// <summary>
		/// Uses the same lookup, size check and copy as GetBinaryItem, for a BOOLEAN item. Each
		/// returned byte maps to false when it is 0 and to true otherwise, so 0x02 reads as true.
		/// </summary>
		public unsafe Int32 GetBoolItem(Int32 lMsgId, bool[] pnValue)
		{
			Byte *BoolBuff;
			Int32 Count;

			try{
				if (m_pGem != null){
					Count = 0;
					ITEMTYPE format = (ITEMTYPE) Util.EZ300GetNextItemFormat(m_pGem, lMsgId);
					if (format == ITEMTYPE.ITEM_FORMAT_BOOLEAN){
						Count = Util.EZ300GetNextItemCount(m_pGem, lMsgId);
					}
					else if (format == ITEMTYPE.ITEM_FORMAT_LIST){
						format = (ITEMTYPE) Util.EZ300GetSubItemFormat(m_pGem, lMsgId);
						if (format == ITEMTYPE.ITEM_FORMAT_BOOLEAN){
							Count = Util.EZ300GetSubItemCount(m_pGem, lMsgId);
						}
					}
					else{
						return (Int32) EZ300_ERROR.ERR_INVALID_FORMAT;
					}

					if (pnValue.Length < Count){
						return (Int32) EZ300_ERROR.ERR_BUFFERSIZE;
					}
					BoolBuff	= (byte*)Marshal.AllocHGlobal(Count);
					Count = Util.EZ300GetBoolItem(m_pGem, lMsgId, BoolBuff);

					for(int i = 0;i < Count;i++){
						if(*(BoolBuff + i) == 0){
							pnValue[i] = false;
						}
						else{
							pnValue[i] = true;
						}
					}
					Marshal.FreeHGlobal((IntPtr)BoolBuff); BoolBuff = null;					
					return Count;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetBoolItem() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}

		}
		/// <summary>
		/// Same scheme as GetBinaryItem, for an I1 item. Each element is one signed byte, so the
		/// scratch size in bytes equals the count.
		/// </summary>
		public unsafe Int32 GetI1Item(Int32 lMsgId, SByte[] pnValue)
		{
			SByte *Buff;
			Int32 Count;

			try{

				if (m_pGem != null){
					Count = 0;
					ITEMTYPE format = (ITEMTYPE) Util.EZ300GetNextItemFormat(m_pGem, lMsgId);
					if (format == ITEMTYPE.ITEM_FORMAT_I1){
						Count = Util.EZ300GetNextItemCount(m_pGem, lMsgId);
					}
					else if (format == ITEMTYPE.ITEM_FORMAT_LIST){
						format = (ITEMTYPE) Util.EZ300GetSubItemFormat(m_pGem, lMsgId);
						if (format == ITEMTYPE.ITEM_FORMAT_I1){
							Count = Util.EZ300GetSubItemCount(m_pGem, lMsgId);
						}
					}
					else{
						return (Int32) EZ300_ERROR.ERR_INVALID_FORMAT;
					}

					if (pnValue.Length < Count){
						return (Int32) EZ300_ERROR.ERR_BUFFERSIZE;
					}
					Buff	= (sbyte*)Marshal.AllocHGlobal(Count);
					Count = Util.EZ300GetI1Item(m_pGem, lMsgId, Buff);

					for(int i = 0;i < Count;i++){
						pnValue[i] = *(Buff + i);
					}
					Marshal.FreeHGlobal((IntPtr)Buff); Buff = null;
					return Count;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetI1Item() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		/// <summary>
		/// Same scheme as GetBinaryItem, for a U1 item, with one byte per element.
		/// </summary>
		public unsafe Int32 GetU1Item(Int32 lMsgId, Byte[] pnValue)
		{
			byte *Buff;
			Int32 Count;

			try{
				if (m_pGem != null){
					Count = 0;
					ITEMTYPE format = (ITEMTYPE) Util.EZ300GetNextItemFormat(m_pGem, lMsgId);
					if (format == ITEMTYPE.ITEM_FORMAT_U1){
						Count = Util.EZ300GetNextItemCount(m_pGem, lMsgId);
					}
					else if(format == ITEMTYPE.ITEM_FORMAT_LIST){
						format = (ITEMTYPE) Util.EZ300GetSubItemFormat(m_pGem, lMsgId);
						if (format == ITEMTYPE.ITEM_FORMAT_U1){
							Count = Util.EZ300GetSubItemCount(m_pGem, lMsgId);
						}
					}
					else{
						return (Int32) EZ300_ERROR.ERR_INVALID_FORMAT;
					}

					if (pnValue.Length < Count){
						return (Int32) EZ300_ERROR.ERR_BUFFERSIZE;
					}
					Buff	= (byte*)Marshal.AllocHGlobal(Count);
					Count = Util.EZ300GetU1Item(m_pGem, lMsgId, Buff);

					for(int i = 0; i < Count; i++){
						pnValue[i] = *(Buff + i);
					}

					Marshal.FreeHGlobal((IntPtr)Buff); Buff = null;
					return Count;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetU1Item() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		/// <summary>
		/// Same scheme as GetBinaryItem, for an I2 item. Each element is two bytes, so a count of 5
		/// allocates 10 bytes.
		/// </summary>
		public unsafe Int32 GetI2Item(Int32 lMsgId, Int16[] pnValue)
		{
			Int16 *Buff;
			Int32 Count;

			try{
				if (m_pGem != null){
					Count = 0;
					ITEMTYPE format = (ITEMTYPE) Util.EZ300GetNextItemFormat(m_pGem, lMsgId);
					if (format == ITEMTYPE.ITEM_FORMAT_I2){
						Count = Util.EZ300GetNextItemCount(m_pGem, lMsgId);
					}
					else if (format == ITEMTYPE.ITEM_FORMAT_LIST){
						format = (ITEMTYPE) Util.EZ300GetSubItemFormat(m_pGem, lMsgId);
						if (format == ITEMTYPE.ITEM_FORMAT_I2){
							Count = Util.EZ300GetSubItemCount(m_pGem, lMsgId);
						}
					}
					else{
						return (Int32) EZ300_ERROR.ERR_INVALID_FORMAT;
					}
					if (pnValue.Length < Count){
						return (Int32) EZ300_ERROR.ERR_BUFFERSIZE;
					}
					Buff	= (short*)Marshal.AllocHGlobal(Count*2);
					Count = Util.EZ300GetI2Item(m_pGem, lMsgId, Buff);

					for(int i = 0;i < Count;i++){
						pnValue[i] = *(Buff + i);
					}

					Marshal.FreeHGlobal((IntPtr)Buff); Buff = null;
					return Count;
				}

				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetI2Item() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		/// <summary>
		/// Same scheme as GetI2Item, for unsigned 16-bit values.
		/// </summary>
		public unsafe Int32 GetU2Item(Int32 lMsgId, UInt16[] pnValue)
		{
			UInt16 *Buff;
			Int32 Count;

			try{
				if (m_pGem != null){
					Count = 0;
					ITEMTYPE format = (ITEMTYPE) Util.EZ300GetNextItemFormat(m_pGem, lMsgId);
					if (format == ITEMTYPE.ITEM_FORMAT_U2){
						Count = Util.EZ300GetNextItemCount(m_pGem, lMsgId);
					} else if (format == ITEMTYPE.ITEM_FORMAT_LIST){
						format = (ITEMTYPE) Util.EZ300GetSubItemFormat(m_pGem, lMsgId);
						if (format == ITEMTYPE.ITEM_FORMAT_U2){
							Count = Util.EZ300GetSubItemCount(m_pGem, lMsgId);
							}
						}
					else{
						return (Int32) EZ300_ERROR.ERR_INVALID_FORMAT;
					}
					if (pnValue.Length < Count){
						return (Int32) EZ300_ERROR.ERR_BUFFERSIZE;
					}
					Buff	= (ushort*)Marshal.AllocHGlobal(Count*2);
					Count = Util.EZ300GetU2Item(m_pGem, lMsgId, Buff);

					for(int i = 0;i < Count;i++){
						pnValue[i] = *(Buff + i);
					}
					
					Marshal.FreeHGlobal((IntPtr)Buff); Buff = null;
					return Count;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetU2Item() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}

		/// <summary>
		/// Same scheme as GetBinaryItem, for an I4 item. Each element is four bytes, so a count of
		/// 3 allocates 12 bytes.
		/// </summary>
		public unsafe Int32 GetI4Item(Int32 lMsgId, Int32[] pnValue)
		{
			Int32 *Buff;
			Int32 Count;

			try{
				if (m_pGem != null){
					Count = 0;
					ITEMTYPE format = (ITEMTYPE) Util.EZ300GetNextItemFormat(m_pGem, lMsgId);
					if (format == ITEMTYPE.ITEM_FORMAT_I4){
						Count = Util.EZ300GetNextItemCount(m_pGem, lMsgId);
					} else if (format == ITEMTYPE.ITEM_FORMAT_LIST){
						format = (ITEMTYPE) Util.EZ300GetSubItemFormat(m_pGem, lMsgId);
						if (format == ITEMTYPE.ITEM_FORMAT_I4){
							Count = Util.EZ300GetSubItemCount(m_pGem, lMsgId);
						}
					}
					else{
						return (Int32) EZ300_ERROR.ERR_INVALID_FORMAT;
					}
					if (pnValue.Length < Count){
						return (Int32) EZ300_ERROR.ERR_BUFFERSIZE;
					}
					Buff	= (int*)Marshal.AllocHGlobal(Count*4);
					Count = Util.EZ300GetI4Item(m_pGem, lMsgId, Buff);

					for(int i = 0;i < Count;i++) {
						pnValue[i] = *(Buff + i);
					}
					Marshal.FreeHGlobal((IntPtr)Buff); Buff = null;
					return Count;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetI4Item() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		/// <summary>
		/// Same scheme as GetI4Item, for unsigned 32-bit values.
		/// </summary>
		public unsafe Int32 GetU4Item(Int32 lMsgId, UInt32[] pnValue)
		{
			UInt32 *Buff;
			Int32 Count;

			try{
				if (m_pGem != null){
					Count = 0;
					ITEMTYPE format = (ITEMTYPE) Util.EZ300GetNextItemFormat(m_pGem, lMsgId);
					if (format == ITEMTYPE.ITEM_FORMAT_U4){
						Count = Util.EZ300GetNextItemCount(m_pGem, lMsgId);
					} else if (format == ITEMTYPE.ITEM_FORMAT_LIST){
						format = (ITEMTYPE) Util.EZ300GetSubItemFormat(m_pGem, lMsgId);
						if (format == ITEMTYPE.ITEM_FORMAT_U4){
							Count = Util.EZ300GetSubItemCount(m_pGem, lMsgId);
						}
					}
					else{
						return (Int32) EZ300_ERROR.ERR_INVALID_FORMAT;
					}
					if (pnValue.Length < Count){
						return (Int32) EZ300_ERROR.ERR_BUFFERSIZE;
					}
					Buff	= (uint*)Marshal.AllocHGlobal(Count*4);
					Count = Util.EZ300GetU4Item(m_pGem, lMsgId, Buff);

					for(int i = 0;i < Count;i++){
						pnValue[i] = *(Buff + i);
					}
					Marshal.FreeHGlobal((IntPtr)Buff); Buff = null;
					return Count;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetU4Item() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}

		/// <summary>
		/// Same scheme as GetBinaryItem, for an I8 item. Each element is eight bytes, so a count of
		/// 4 allocates 32 bytes.
		/// </summary>
		public unsafe Int32 GetI8Item(Int32 lMsgId, Int64[] pnValue)
		{
			Int64 *Buff;
			Int32 Count;

			try{
				if (m_pGem != null){
					Count = 0;
					ITEMTYPE format = (ITEMTYPE) Util.EZ300GetNextItemFormat(m_pGem, lMsgId);
					if (format == ITEMTYPE.ITEM_FORMAT_I8){
						Count = Util.EZ300GetNextItemCount(m_pGem, lMsgId);
					}
					else if (format == ITEMTYPE.ITEM_FORMAT_LIST){
						format = (ITEMTYPE) Util.EZ300GetSubItemFormat(m_pGem, lMsgId);
						if (format == ITEMTYPE.ITEM_FORMAT_I8){
							Count = Util.EZ300GetSubItemCount(m_pGem, lMsgId);
						}
					}
					else{
						return (Int32) EZ300_ERROR.ERR_INVALID_FORMAT;
					}
					if (pnValue.Length < Count){
						return (Int32) EZ300_ERROR.ERR_BUFFERSIZE;
					}
					Buff	= (long*)Marshal.AllocHGlobal(Count*8);
					Count = Util.EZ300GetI8Item(m_pGem, lMsgId, Buff);

					for(int i = 0;i < Count;i++)  {
						pnValue[i] = *(Buff + i);
					}
					Marshal.FreeHGlobal((IntPtr)Buff); Buff = null;
					return Count;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetI8Item() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}

		}
		/// <summary>
		/// Same scheme as GetI8Item, for unsigned 64-bit values.
		/// </summary>
		public unsafe Int32 GetU8Item(Int32 lMsgId, UInt64[] pnValue)
		{
			UInt64 *Buff;
			Int32 Count;

			try{
				if (m_pGem != null){
					Count = 0;
					ITEMTYPE format = (ITEMTYPE) Util.EZ300GetNextItemFormat(m_pGem, lMsgId);
					if (format == ITEMTYPE.ITEM_FORMAT_U8){
						Count = Util.EZ300GetNextItemCount(m_pGem, lMsgId);
					}
					else if (format == ITEMTYPE.ITEM_FORMAT_LIST){
						format = (ITEMTYPE) Util.EZ300GetSubItemFormat(m_pGem, lMsgId);
						if (format == ITEMTYPE.ITEM_FORMAT_U8){
							Count = Util.EZ300GetSubItemCount(m_pGem, lMsgId);
						}
					}
					else{
						return (Int32) EZ300_ERROR.ERR_INVALID_FORMAT;
					}
					if (pnValue.Length < Count){
						return (Int32) EZ300_ERROR.ERR_BUFFERSIZE;
					}
					Buff	= (ulong*)Marshal.AllocHGlobal(Count*8);
					Count = Util.EZ300GetU8Item(m_pGem, lMsgId, Buff);

					for(int i = 0;i < Count;i++) {
						pnValue[i] = *(Buff + i);
					}
					Marshal.FreeHGlobal((IntPtr)Buff); Buff = null;
					return Count;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetU8Item() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		/// <summary>
		/// Same scheme as GetBinaryItem, for an F4 item, with four bytes per float.
		/// </summary>
		public unsafe Int32 GetF4Item(Int32 lMsgId, Single[] pnValue)
		{
			float *Buff;
			Int32 Count;

			try{
				if (m_pGem != null){
					Count = 0;
					ITEMTYPE format = (ITEMTYPE) Util.EZ300GetNextItemFormat(m_pGem, lMsgId);
					if (format == ITEMTYPE.ITEM_FORMAT_F4){
						Count = Util.EZ300GetNextItemCount(m_pGem, lMsgId);
					}
					else if (format == ITEMTYPE.ITEM_FORMAT_LIST){
						format = (ITEMTYPE) Util.EZ300GetSubItemFormat(m_pGem, lMsgId);
						if (format == ITEMTYPE.ITEM_FORMAT_F4){
							Count = Util.EZ300GetSubItemCount(m_pGem, lMsgId);
						}
					}
					else{
						return (Int32) EZ300_ERROR.ERR_INVALID_FORMAT;
					}
					if (pnValue.Length < Count){
						return (Int32) EZ300_ERROR.ERR_BUFFERSIZE;
					}
					Buff	= (float*)Marshal.AllocHGlobal(Count*4);
					Count = Util.EZ300GetF4Item(m_pGem, lMsgId, Buff);

					for(int i = 0;i < Count;i++) {
						pnValue[i] = *(Buff + i);
					}
					Marshal.FreeHGlobal((IntPtr)Buff); Buff = null;
					return Count;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetF4Item() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}


		/// <summary>
		/// Same scheme as GetBinaryItem, for an F8 item, with eight bytes per double.
		/// </summary>
		public unsafe Int32 GetF8Item(Int32 lMsgId, Double[] pnValue)
		{
			double *Buff;
			Int32 Count;

			try{
				if (m_pGem != null){
					Count = 0;
					ITEMTYPE format = (ITEMTYPE) Util.EZ300GetNextItemFormat(m_pGem, lMsgId);
					if (format == ITEMTYPE.ITEM_FORMAT_F8){
						Count = Util.EZ300GetNextItemCount(m_pGem, lMsgId);
					}
					else if (format == ITEMTYPE.ITEM_FORMAT_LIST){
						format = (ITEMTYPE) Util.EZ300GetSubItemFormat(m_pGem, lMsgId);
						if (format == ITEMTYPE.ITEM_FORMAT_F8){
							Count = Util.EZ300GetSubItemCount(m_pGem, lMsgId);
						}
					}
					else{
						return (Int32) EZ300_ERROR.ERR_INVALID_FORMAT;
					}
					if (pnValue.Length < Count){
						return (Int32) EZ300_ERROR.ERR_BUFFERSIZE;
					}
					Buff	= (double*)Marshal.AllocHGlobal(Count*8);
					Count = Util.EZ300GetF8Item(m_pGem, lMsgId, Buff);

					for(int i = 0;i < Count;i++) {
						pnValue[i] = *(Buff + i);
					}
					Marshal.FreeHGlobal((IntPtr)Buff); Buff = null;
					return Count;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetF8Item() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}

		/// <summary>
		/// Copies the whole header array into native memory and passes it to the driver without a
		/// length. A null array throws on Length and ends as ERR_EXCEPTION.
		/// </summary>
		public unsafe Int32 SetMsgHead(Int32 lMsgId, Byte[] pnHeader)
		{
			Byte *Buff;
			Int32 Size;

			try{
				if (m_pGem != null){
					Size	= pnHeader.Length;
					Buff	= (byte *)Marshal.AllocHGlobal(Size);
					for(int i = 0; i < Size; i++){
						*(Buff + i) = pnHeader[i];
					}
					Int32 EZ300Error = Util.EZ300SetMsgHead(m_pGem, lMsgId, Buff);
					Marshal.FreeHGlobal((IntPtr)Buff); Buff = null;
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SetMsgHead() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}

		public unsafe Int32 SetMsgBody(Int32 lMsgId, Byte[] pnMsg, Int32 nSize)
		{
			Byte *Buff;
			Int32 Size;

			try{
				if (m_pGem != null){
					Size	= pnMsg.Length;
					// An nSize larger than the array is cut down to the array's length; for
					// example, nSize 20 with an 8-byte array sends 8 bytes. A smaller nSize sends
					// only the first nSize bytes.
					if (nSize > Size){
						nSize = Size;
					}
					Buff	= (byte *)Marshal.AllocHGlobal(nSize);
					for(int i = 0;i < nSize; i++){
						*(Buff + i) = pnMsg[i];
					}
					// The trimmed size, not the array length, is the byte count the driver
					// receives.
					Int32 EZ300Error = Util.EZ300SetMsgBody(m_pGem, lMsgId, Buff, nSize);
					Marshal.FreeHGlobal((IntPtr)Buff); Buff = null;
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SetMsgBody() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}

		public unsafe Int32 GetMsgHead(Int32 lMsgId, Byte[] pnHeadBuff)
		{
			Byte *pTempBuff = null;

			Int32 lSize;
			Int32 lCnt;

			try{
				if (m_pGem != null){
					// The header call passes no capacity, so the scratch buffer holds at least the
					// whole 10-byte header the driver writes; a shorter array then throws below.
					pTempBuff = (byte *)Marshal.AllocHGlobal(Math.Max(pnHeadBuff.Length, 10));
					// The returned value is the header length the driver reports, and that many
					// bytes are copied into pnHeadBuff.
					lSize = Util.EZ300GetMsgHead(m_pGem, lMsgId, pTempBuff);

					for (lCnt = 0; lCnt < lSize; lCnt++) {
						pnHeadBuff[lCnt] = *(pTempBuff + lCnt);
					}
					Marshal.FreeHGlobal((IntPtr)pTempBuff); pTempBuff = null;
					return lSize;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				// The scratch block is freed here only when the copy threw, because the normal
				// path has already nulled pTempBuff.
				if (pTempBuff != null) Marshal.FreeHGlobal((IntPtr)pTempBuff);
				Console.WriteLine("GetMsgHead() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}

		public unsafe Int32 GetMsgBody(Int32 lMsgId, Byte[] pnMsgBuff)
		{
			Byte *pTempBuff;
			Int32 lSize;
			Int32 lCnt;

			try{
				if (m_pGem != null){
					pTempBuff = (byte *)Marshal.AllocHGlobal(pnMsgBuff.Length);
					// The caller array's length is given to the driver as the capacity of the
					// scratch block.
					lSize = Util.EZ300GetMsgBody(m_pGem, lMsgId, pTempBuff, pnMsgBuff.Length);

					// Copies back exactly the lSize bytes the driver reports; a negative lSize
					// copies nothing and is returned as it is.
					for (lCnt = 0; lCnt < lSize; lCnt++) {
						pnMsgBuff[lCnt] = *(pTempBuff + lCnt);
					}
					Marshal.FreeHGlobal((IntPtr)pTempBuff); pTempBuff = null;
					return lSize;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetMsgBody() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;

			}
		}

		// Setting value about check message format
		public unsafe void SetFormatCheck(Int16 bEnabled)
		{
			try{
				if (m_pGem != null){
					// The Int16 goes to the driver as given, so values other than 0 and 1 reach it
					// unchanged.
					Util.EZ300SetFormatCheck(m_pGem, bEnabled);
				}
			}
			catch(Exception e){
				Console.WriteLine("SetFormatCheck() : Exception=" + e.Message);
			}
		}
		// Setting value about check message format
		public unsafe void SetFormatCheck([MarshalAs(UnmanagedType.U1)] bool bFormatCheck)
		{
			try{
				if (m_pGem != null){
					// The bool overload narrows the choice to exactly 0 or 1 before the same
					// driver call.
					Util.EZ300SetFormatCheck(m_pGem, (short) (bFormatCheck ? 1 : 0));  // FALSE or TRUE
				}
			}
			catch(Exception e){
				Console.WriteLine("SetFormatCheck() : Exception=" + e.Message);
			}
		}

		// Add L-type item with the number of sub items
		public unsafe Int32 AddListItem(Int32 lMsgId, Int32 lSubItemCount)
		{
			try{
				if (m_pGem != null){
					// lSubItemCount is the number of children declared for the list, and it is
					// forwarded without being checked against later additions.
					Int32 EZ300Error = Util.EZ300AddListItem(m_pGem, lMsgId, lSubItemCount);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("AddListItem() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Add a B-type of the message
		public unsafe Int32 AddBinaryItem(Int32 lMsgId, Byte[] pnValue)
		{
			Byte *Buff;
			UInt32 Size;

			try{
				if (m_pGem != null){
					// Size is kept as UInt32 for the copy loop, and cast back to Int32 for the
					// allocation and the driver call.
					Size	= (UInt32) pnValue.Length;
					Buff	= (byte *)Marshal.AllocHGlobal((Int32)Size);
					for(UInt32 i = 0; i < Size; i++){
						*(Buff + i) = pnValue[i];
					}
					// As in every Add*Item method, the buffer is freed after the driver call
					// returns, and the count passed is the number of elements, which for bytes is
					// also the byte count.
					Int32 EZ300Error = Util.EZ300AddBinaryItem(m_pGem, lMsgId, Buff, (Int32) Size);
					Marshal.FreeHGlobal((IntPtr)Buff); Buff = null;
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("AddBinaryItem() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}		

		}
		
		// Add bool item
		public unsafe Int32 AddBoolItem(Int32 lMsgId, bool[] pnValue)
		{
			Byte *Buff;
			Int32 Size;

			try{
				if (m_pGem != null){
					Size	= pnValue.Length;
					// One byte per flag. true is stored as 1 and false as 0, so an array of three
					// flags passes 3 bytes and Size 3.
					Buff	= (byte *)Marshal.AllocHGlobal(Size);
					for(int i = 0;i < Size; i++){
						*(Buff + i) = (byte) (pnValue[i] ? 1 : 0);
					}
					Int32 EZ300Error = Util.EZ300AddBoolItem(m_pGem, lMsgId, Buff, Size);
					Marshal.FreeHGlobal((IntPtr)Buff); Buff = null;
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("AddBoolItem() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}		


		}
		// Add I1 item
		public unsafe Int32 AddI1Item(Int32 lMsgId, SByte[] pnValue)
		{
			SByte *Buff;
			Int32 Size;

			try{
				if (m_pGem != null){
					Size	= pnValue.Length;
					// One signed byte per element; an empty array passes a count of 0.
					Buff	= (sbyte*)Marshal.AllocHGlobal(Size);
					for(int i = 0;i < Size; i++){
						*(Buff + i) = pnValue[i];
					}
					Int32 EZ300Error = Util.EZ300AddI1Item(m_pGem, lMsgId, Buff, Size);
					Marshal.FreeHGlobal((IntPtr)Buff); Buff = null;
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("AddI1Item() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}

		}
		// Add U1 item
		public unsafe Int32 AddU1Item(Int32 lMsgId, Byte[] pnValue)
		{
			byte *Buff;
			Int32 Size;

			try{
				if (m_pGem != null){
					Size	= pnValue.Length;
					// Same copy-and-free scheme as AddBinaryItem, with an Int32 length.
					Buff	= (byte *)Marshal.AllocHGlobal(Size);
					for(int i = 0;i < Size; i++){
						*(Buff + i) = pnValue[i];
					}
					Int32 EZ300Error = Util.EZ300AddU1Item(m_pGem, lMsgId, Buff, Size);
					Marshal.FreeHGlobal((IntPtr)Buff); Buff = null;
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("AddU1Item() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Add I2 Item
		public unsafe Int32 AddI2Item(Int32 lMsgId, Int16[] pnValue)
		{
			Int16 *Buff;
			Int32 Size;

			try{
				if (m_pGem != null){
					Size	= pnValue.Length;
					// Two bytes per element, so three values take 6 bytes and still pass Size 3,
					// the element count.
					Buff	= (short*)Marshal.AllocHGlobal(Size*2);
					for(int i = 0;i < Size; i++){
						*(Buff + i) = pnValue[i];
					}
					Int32 EZ300Error = Util.EZ300AddI2Item(m_pGem, lMsgId, Buff, Size);
					Marshal.FreeHGlobal((IntPtr)Buff); Buff = null;
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("AddI2Item() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}

		}
		// Add U2 item
		public unsafe Int32 AddU2Item(Int32 lMsgId, UInt16[] pnValue)
		{
			UInt16 *Buff;
			Int32 Size;

			try{
				if (m_pGem != null){
					Size	= pnValue.Length;
					// Same layout as AddI2Item, for unsigned 16-bit values.
					Buff	= (ushort*)Marshal.AllocHGlobal(Size*2);
					for(int i = 0;i < Size; i++){
						*(Buff + i) = pnValue[i];
					}
					Int32 EZ300Error = Util.EZ300AddU2Item(m_pGem, lMsgId, Buff, Size);
					Marshal.FreeHGlobal((IntPtr)Buff); Buff = null;
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("AddU2Item() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}

		}
		// Add I4 item
		public unsafe Int32 AddI4Item(Int32 lMsgId, Int32[] pnValue)
		{
			Int32 *Buff;
			Int32 Size;

			try{
				if (m_pGem != null){
					Size	= pnValue.Length;
					// Four bytes per element, so three values take 12 bytes and pass Size 3.
					Buff	= (int*)Marshal.AllocHGlobal(Size*4);
					for(int i = 0;i < Size; i++){
						*(Buff + i) = pnValue[i];
					}
					Int32 EZ300Error = Util.EZ300AddI4Item(m_pGem, lMsgId, Buff, Size);
					Marshal.FreeHGlobal((IntPtr)Buff); Buff = null;
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("AddI4Item() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}

		}
		// Add U4 item
		public unsafe Int32 AddU4Item(Int32 lMsgId, UInt32[] pnValue)
		{
			UInt32 *Buff;
			Int32 Size;

			try{
				if (m_pGem != null){
					Size	= pnValue.Length;
					// Same layout as AddI4Item, for unsigned 32-bit values.
					Buff	= (uint*)Marshal.AllocHGlobal(Size*4);
					for(int i = 0;i < Size; i++){
						*(Buff + i) = pnValue[i];
					}
					Int32 EZ300Error = Util.EZ300AddU4Item(m_pGem, lMsgId, Buff, Size);
					Marshal.FreeHGlobal((IntPtr)Buff); Buff = null;
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("AddU4Item() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}

		}
		// Add I8 item
		public unsafe Int32 AddI8Item(Int32 lMsgId, Int64[] pnValue)
		{
			Int64 *Buff;
			Int32 Size;

			try{
				if (m_pGem != null){
					Size	= pnValue.Length;
					// Eight bytes per element, so two values take 16 bytes and pass Size 2.
					Buff	= (long*)Marshal.AllocHGlobal(Size*8);
					for(int i = 0;i < Size; i++){
						*(Buff + i) = pnValue[i];
					}
					Int32 EZ300Error = Util.EZ300AddI8Item(m_pGem, lMsgId, Buff, Size);
					Marshal.FreeHGlobal((IntPtr)Buff); Buff = null;
					return EZ300Error;					
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("AddI8Item() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Add U8 item
		public unsafe Int32 AddU8Item(Int32 lMsgId, UInt64[] pnValue)
		{
			UInt64 *Buff;
			Int32 Size;

			try{
				if (m_pGem != null){
					Size	= pnValue.Length;
					// Same layout as AddI8Item, for unsigned 64-bit values.
					Buff	= (ulong*)Marshal.AllocHGlobal(Size*8);
					for(int i = 0;i < Size; i++){
						*(Buff + i) = pnValue[i];
					}
					Int32 EZ300Error = Util.EZ300AddU8Item(m_pGem, lMsgId, Buff, Size);
					Marshal.FreeHGlobal((IntPtr)Buff); Buff = null;
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("AddU8Item() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Add F4 item
		public unsafe Int32 AddF4Item(Int32 lMsgId, Single[] pnValue)
		{
			Single *Buff;
			Int32 Size;

			try{
				if (m_pGem != null){
					Size	= pnValue.Length;
					// Four bytes per float, with the element count passed.
					Buff	= (float*)Marshal.AllocHGlobal(Size*4);
					for(int i = 0;i < Size; i++){
						*(Buff + i) = pnValue[i];
					}
					Int32 EZ300Error = Util.EZ300AddF4Item(m_pGem, lMsgId, Buff, Size);
					Marshal.FreeHGlobal((IntPtr)Buff); Buff = null;
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("AddF4Item() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
			
		}
		// Add F8 item
		public unsafe Int32 AddF8Item(Int32 lMsgId, Double[] pnValue)
		{
			double *Buff;
			Int32 Size;

			try{
				if (m_pGem != null){
					Size	= pnValue.Length;
					// Eight bytes per double, with the element count passed.
					Buff	= (double*)Marshal.AllocHGlobal(Size*8);
					for(int i = 0;i < Size; i++){
						*(Buff + i) = pnValue[i];
					}
					Int32 EZ300Error = Util.EZ300AddF8Item(m_pGem, lMsgId, Buff, Size);
					Marshal.FreeHGlobal((IntPtr)Buff); Buff = null;
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("AddF8Item() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Enable Saving in Log file
		public unsafe void EnableLog()
		{
			try{
				if (m_pGem != null){
					// EnableLog and DisableLog return nothing, and a missing driver object is a
					// silent no-op.
					Util.EZ300EnableLog(m_pGem);
				}
			}
			catch(Exception e){
				Console.WriteLine("EnableLog() : Exception=" + e.Message);
			}
		}
		// Disable Saving in Log file
		public unsafe void DisableLog()
		{
			try{
				if (m_pGem != null){
					Util.EZ300DisableLog(m_pGem);
				}
			}
			catch(Exception e){
				Console.WriteLine("DisableLog() : Exception=" + e.Message);
			}		
		}

		// Enable Error Message
		public unsafe void EnableErrorMessage()
		{
			try{
				if (m_pGem != null){
					// EnableErrorMessage and DisableErrorMessage follow the same void,
					// silent-on-failure pattern.
					Util.EZ300EnableErrorMessage(m_pGem);
				}
			}
			catch(Exception e){
				Console.WriteLine("EnableErrorMessage() : Exception=" + e.Message);
			}
		}
		// Disable Error Message
		public unsafe void DisableErrorMessage()
		{
			try{
				if (m_pGem != null){
					Util.EZ300DisableErrorMessage(m_pGem);
				}
			}
			catch(Exception e){
				Console.WriteLine("DisableErrorMessage() : Exception=" + e.Message);
			}
		}
		// Disable saving in Log file by Secs Stream and Function
		public unsafe void SkipLog(Int16 nStream, Int16 nFunction)
		{
			try{
				if (m_pGem != null){
					// Excludes one stream and function pair from the log; SkipLogReset with the
					// same pair includes it again.
					Util.EZ300SkipLog(m_pGem, nStream, nFunction);
				}
			}
			catch(Exception e){
				Console.WriteLine("SkipLog() : Exception=" + e.Message);
			}
		}
		// Enalbe saving in Log file by Secs Stream and Function
		public unsafe void SkipLogReset(Int16 nStream, Int16 nFunction)
		{
			try{
				if (m_pGem != null){
					// Counterpart of SkipLog, taking the same stream and function pair.
					Util.EZ300SkipLogReset(m_pGem, nStream, nFunction);
				}
			}
			catch(Exception e){
				Console.WriteLine("SkipLogReset() : Exception=" + e.Message);
			}
		}
		// Get driver runtime state
		public unsafe Int32 GetRuntimeState()
		{
			try{
				if (m_pGem != null){
					// The state value shares its return value with the error codes.
					Int32 EZ300Error = Util.EZ300GetRuntimeState(m_pGem);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetRuntimeState() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}

		// Check if open list item
		public unsafe Int32 GetListItemOpen(Int32 lMsgId)
		{
			try{
				if (m_pGem != null){
					// Returns the driver's answer for the message named by lMsgId through the same
					// Int32 as the error codes.
					Int32 EZ300Error = Util.EZ300GetListItemOpen(m_pGem, lMsgId);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetListItemOpen() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;	
			}
		}
		// Close list item
		public unsafe Int32 GetListItemClose(Int32 lMsgId)
		{
			try{
				if (m_pGem != null){
					// Same return convention as GetListItemOpen.
					Int32 EZ300Error = Util.EZ300GetListItemClose(m_pGem, lMsgId);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetListItemClose() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;	
			}			
		}
		// Get List Item
		public unsafe Int32 GetListItem(Int32 lMsgId)
		{
			try{
				if (m_pGem != null){
					// The driver's result for the list item at the current position comes back
					// unchanged.
					Int32 EZ300Error = Util.EZ300GetListItem(m_pGem, lMsgId);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetListItem() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;	
			}			
		}

		// Get message format that now this driver received
		public unsafe Int32 GetNextItemFormat(Int32 lMsgId)
		{
			try{
				if (m_pGem != null){
					// Returns the raw format code that the item getters above cast to ITEMTYPE
					// before choosing a branch.
					Int32 EZ300Error = Util.EZ300GetNextItemFormat(m_pGem, lMsgId);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetNextItemFormat() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;	
			}				
		}
		// Get message format that now this driver received in list item 
		public unsafe Int32 GetSubItemFormat(Int32 lMsgId)
		{
			try{
				if (m_pGem != null){
					// The format of the first sub item of a list, as used by the Get*Item list
					// branch.
					Int32 EZ300Error = Util.EZ300GetSubItemFormat(m_pGem, lMsgId);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetSubItemFormat() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;	
			}
		}
		// Get the number of message format that now this driver received
		public unsafe Int32 GetNextItemCount(Int32 lMsgId)
		{
			try{
				if (m_pGem != null){
					// The element count of the next item, as used by the Get*Item methods to size
					// their scratch buffers.
					Int32 EZ300Error = Util.EZ300GetNextItemCount(m_pGem, lMsgId);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetNextItemCount() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;	
			}						
		}
		// Get the number of message format that now this driver received in list item 
		public unsafe Int32 GetSubItemCount(Int32 lMsgId)
		{
			try{
				if (m_pGem != null){
					// The element count of the first sub item of a list.
					Int32 EZ300Error = Util.EZ300GetSubItemCount(m_pGem, lMsgId);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetSubItemCount() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;	
			}									
		}
		// Setting log file retention
		public unsafe void SetLogRetention(Int16 nDays)
		{
			try{
				if (m_pGem != null){
					// The day count is forwarded as given, and the getter returns it as Int32.
					Util.EZ300SetLogRetention(m_pGem, nDays);
				}
			}
			catch(Exception e){
				Console.WriteLine("SetLogRetention() : Exception=" + e.Message);
			}
		}
		// Get log file retention
		public unsafe Int32 GetLogRetention()
		{
			try{
				if (m_pGem != null){
					// Retention comes back through the same Int32 as the error codes.
					Int32 EZ300Error = Util.EZ300GetLogRetention(m_pGem);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetLogRetention() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;	
			}			
		}
		// Get the value set with check message format
		public unsafe Int32 GetFormatCheck()
		{
			try{
				if (m_pGem != null){
					// Reads back the value that either SetFormatCheck overload last set in the
					// driver.
					Int32 EZ300Error = Util.EZ300GetFormatCheck(m_pGem);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetFormatCheck() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;	
			}			
		}
		// Set the max size of log file
		public unsafe void SetMaxLogFileSize(Int16 nMegaByte)
		{
			try{
				if (m_pGem != null){
					// The size in megabytes is forwarded as given, and nothing is returned.
					Util.EZ300SetMaxLogFileSize(m_pGem, nMegaByte);
				}
			}
			catch(Exception e){
				Console.WriteLine("SetMaxLogFileSize() : Exception=" + e.Message);
			}
		}
		// Set delete time to log file
		public unsafe Int32 SetLogDelTime(Int32 nDelTime)
		{
			try{
				if (m_pGem != null){
					// nDelTime is passed through unchanged; its unit and meaning belong to the
					// driver.
					Int32 EZ300Error = Util.EZ300SetLogDelTime(m_pGem, nDelTime);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SetLogDelTime() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get the size of the message queue
		public unsafe Int32 GetMsgQueSize()
		{
			try{
				if (m_pGem != null){
					// The queue size shares its return value with the error codes.
					Int32 EZ300Error = Util.EZ300GetMsgQueSize(m_pGem);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetMsgQueSize() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get SysByte
		public unsafe Double GetSysByte(Int32 lMsgId)
		{
			try{
				if (m_pGem != null){
					// The driver's value comes back as a Double. The error codes are Int32 values
					// widened to Double, so callers compare against them as numbers.
					Double EZ300Error = Util.EZ300GetSysByte(m_pGem, lMsgId);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetSysByte() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get SysByte with primary msg
		public unsafe Double GetSysByteEx(Int32 nTransactionID)
		{
			try{
				if (m_pGem != null){
					// Same Double convention as GetSysByte, keyed by a transaction id from
					// SendMsgEx or SendEventReportEx.
					Double EZ300Error = Util.EZ300GetSysByteEx(m_pGem, nTransactionID);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetSysByteEx() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Reset message received
		public unsafe Int32 ResetMsgReceived(Int32 lMsgId)
		{
			try{
				if (m_pGem != null){
					// Passes lMsgId to the driver's reset call and returns its code.
					Int32 EZ300Error = Util.EZ300ResetMsgReceived(m_pGem, lMsgId);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("ResetMsgReceived() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Send S9F3 message
		public unsafe Int32 SendS9F3(Int32 lMsgId)
		{
			try{
				if (m_pGem != null){
					// SendS9F3, SendS9F5, SendS9F7 and SendS9F11 each pass a message id to their
					// own driver call and return its code.
					Int32 EZ300Error = Util.EZ300SendS9F3(m_pGem, lMsgId);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SendS9F3() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Send S9F5 message
		public unsafe Int32 SendS9F5(Int32 lMsgId)
		{
			try{
				if (m_pGem != null){
					Int32 EZ300Error = Util.EZ300SendS9F5(m_pGem, lMsgId);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SendS9F5() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Send S9F7 message
		public unsafe Int32 SendS9F7(Int32 lMsgId)
		{
			try{
				if (m_pGem != null){
					Int32 EZ300Error = Util.EZ300SendS9F7(m_pGem, lMsgId);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SendS9F7() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Send S9F11 message
		public unsafe Int32 SendS9F11(Int32 lMsgId)
		{
			try{
				if (m_pGem != null){
					Int32 EZ300Error = Util.EZ300SendS9F11(m_pGem, lMsgId);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SendS9F11() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Set transfer state with port ID
		public unsafe Int32 SetTransferState(Int32 nPortID, Int32 nTransferState)
		{
			try{
				if (m_pGem != null){
					// The port id and state number are forwarded untouched; valid values are
					// decided by the driver.
					Int32 EZ300Error = Util.EZ300SetTransferState(m_pGem, nPortID, nTransferState);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SetTransferState() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}			
		}
		// Set carrier arrived at port
		public unsafe Int32 SetCarrierArrived(Int32 nPortID)
		{
			try{
				if (m_pGem != null){
					// SetCarrierArrived and SetCarrierRemoved take only the port id.
					Int32 EZ300Error = Util.EZ300SetCarrierArrived(m_pGem, nPortID);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SetCarrierArrived() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}		
		}
		// Set carrier removed from port
		public unsafe Int32 SetCarrierRemoved(Int32 nPortID)
		{
			try{
				if (m_pGem != null){
					Int32 EZ300Error = Util.EZ300SetCarrierRemoved(m_pGem, nPortID);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SetCarrierRemoved() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}			
		}
		// Set door state
		public unsafe Int32 SetDoorState(Int32 nPortID, Int32 nState)
		{
				try{
				if (m_pGem != null){
					// The door, dock and clamp setters share one shape: port id plus a state
					// number, passed through as given.
					Int32 EZ300Error = Util.EZ300SetDoorState(m_pGem, nPortID, nState);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SetDoorState() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}			
		}
		// Set dock state
		public unsafe Int32 SetDockState(Int32 nPortID, Int32 nState)
		{
			try{
				if (m_pGem != null){
					Int32 EZ300Error = Util.EZ300SetDockState(m_pGem, nPortID, nState);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SetDockState() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}						
		}
		// Set Clamp state
		public unsafe Int32 SetClampState(Int32 nPortID, Int32 nState)
		{
			try{
				if (m_pGem != null){
					Int32 EZ300Error = Util.EZ300SetClampState(m_pGem, nPortID, nState);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SetClampState() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}						
		}
		// Set LoadPort access mode
		public unsafe Int32 SetLoadPortAccessMode(Int32 nPortID, Int32 nMode)
		{
			try{
				if (m_pGem != null){
					// The access mode number is forwarded without being checked here.
					Int32 EZ300Error = Util.EZ300SetLoadPortAccessMode(m_pGem, nPortID, nMode);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SetLoadPortAccessMode() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}			
		}
		// Reply CarrierAction message to the host
		public unsafe Int32 ReplyCarrierAction(Int32 lMsgId, Int32 CAACK)
		{
			try{
				if (m_pGem != null){
					// CAACK is passed as a full Int32, unlike HCACK in ReplyRemoteCommand.
					Int32 EZ300Error = Util.EZ300ReplyCarrierAction(m_pGem, lMsgId, CAACK);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("ReplyCarrierAction() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}						
		}
		// Delete All carrier that exists now
		public unsafe Int32 DeleteAllCarrier()
		{
			try{
				if (m_pGem != null){
					// Removes every carrier the driver holds in a single call.
					Int32 EZ300Error = Util.EZ300DeleteAllCarrier(m_pGem);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("DeleteAllCarrier() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}			
		}
		// Get ProcessJob count that host sent EZ300 driver
		public unsafe Int32 GetHostSetPrJobCount(Int32 lMsgId)
		{
			try{
				if (m_pGem != null){
					// Returns the count the driver reports for the message named by lMsgId,
					// through the same Int32 as the error codes.
					Int32 EZ300Error = Util.EZ300GetHostSetPrJobCount(m_pGem, lMsgId);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetHostSetprJobCount() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}						
		}
		// Reply to host when Host sent this driver SetPrJob
		public unsafe Int32 ReplyHostSetPrJob(Int32 lMsgId)
		{
			try{
				if (m_pGem != null){
					// The reply is formed by the driver from lMsgId alone.
					Int32 EZ300Error = Util.EZ300ReplyHostSetPrJob(m_pGem, lMsgId);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("ReplyHostSetPrJob() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}										
		}
		// Reply to host when Host sent this driver PrJobCommand
		public unsafe Int32 ReplyPrJobCommand(Int32 lMsgId)
		{
			try{
				if (m_pGem != null){
					Int32 EZ300Error = Util.EZ300ReplyPrJobCommand(m_pGem, lMsgId);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("ReplyPrJobCommand() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}												
		}
		// Get Process job count
		public unsafe Int32 GetPrJobCount()
		{
			try{
				if (m_pGem != null){
					// GetPrJobCount and GetPrJobSpace return driver counts that share their range
					// with the error codes.
					Int32 EZ300Error = Util.EZ300GetPrJobCount(m_pGem);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetPrJobCount() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}															
		}
		// Get Process job space
		public unsafe Int32 GetPrJobSpace()
		{
			try{
				if (m_pGem != null){
					Int32 EZ300Error = Util.EZ300GetPrJobSpace(m_pGem);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetprJobSpace() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}																		
		}
		// Delete All process job that exists now
		public unsafe Int32 DeleteAllPrJob()
		{
			try{
				if (m_pGem != null){
					// Removes every process job the driver holds.
					Int32 EZ300Error = Util.EZ300DeleteAllPrJob(m_pGem);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("DeleteAllPrJob() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get control job count
		public unsafe Int32 GetCtrlJobCount()
		{
			try{
				if (m_pGem != null){
					// GetCtrlJobCount and GetCtrlJobSpace follow the same count-or-error
					// convention.
					Int32 EZ300Error = Util.EZ300GetCtrlJobCount(m_pGem);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetCtrlJobCount() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get control job space
		public unsafe Int32 GetCtrlJobSpace()
		{
			try{
				if (m_pGem != null){
					Int32 EZ300Error = Util.EZ300GetCtrlJobSpace(m_pGem);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetCtrlJobSpace() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Replying to host for CMSJobCreate
		public unsafe Int32 ReplyCtrlJob(Int32 lMsgId)
		{
			try{
				if (m_pGem != null){
					// The reply is formed by the driver from lMsgId alone.
					Int32 EZ300Error = Util.EZ300ReplyCtrlJob(m_pGem, lMsgId);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("ReplyCtrlJob() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Reply to host ctrljob command
		public unsafe Int32 ReplyCtrlJobCommand(Int32 lMsgId)
		{
			try{
				if (m_pGem != null){
					Int32 EZ300Error = Util.EZ300ReplyCtrlJobCommand(m_pGem, lMsgId);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("ReplyCtrlJobCommand() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Delete all control job that exists now
		public unsafe Int32 DeleteAllCtrlJob()
		{
			try{
				if (m_pGem != null){
					// Removes every control job the driver holds.
					Int32 EZ300Error = Util.EZ300DeleteAllCtrlJob(m_pGem);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("DeleteAllCtrlJob() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get the number of substrate location
		public unsafe Int32 GetSubstLocCount()
		{
			try{
				if (m_pGem != null){
					// GetSubstLocCount, GetSubstBatchLocCount and GetSubstrateCount return driver
					// counts, usable as the upper bound for the index-based getters further down.
					Int32 EZ300Error = Util.EZ300GetSubstLocCount(m_pGem);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetSubstLocCount() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get the number of substrate batch location
		public unsafe Int32 GetSubstBatchLocCount()
		{
			try{
				if (m_pGem != null){
					Int32 EZ300Error = Util.EZ300GetSubstBatchLocCount(m_pGem);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetSubstBatchLocCount() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get substrate count
		public unsafe Int32 GetSubstrateCount()
		{
			try{
				if (m_pGem != null){
					Int32 EZ300Error = Util.EZ300GetSubstrateCount(m_pGem);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetSubstrateCount() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Delete all substrate that exists now
		public unsafe Int32 DeleteAllSubstrate()
		{
			try{
				if (m_pGem != null){
					// Removes every substrate the driver holds.
					Int32 EZ300Error = Util.EZ300DeleteAllSubstrate(m_pGem);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("DeleteAllSubstrate() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}

		//--------------------------------------------------------------------------
		// GEM
		//--------------------------------------------------------------------------
		// Get next event from the driver's queue (<0 when empty)
		public unsafe Int32 GetNextEvent(ref Int16 nEventId, ref Int32 lParam)
		{
			try{
				if (m_pGem != null){
					// nEventId and lParam are filled in by the driver through the ref parameters.
					// With no driver object, or after an exception, they keep the caller's values.
					Int32 EZ300Error = Util.EZ300GetNextEvent(m_pGem, ref nEventId, ref lParam);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetNextEvent() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get stream, function, wait bit and system bytes of a message
		public unsafe Int32 GetMsgInfo(Int32 lMsgId, ref Int16 nStream, ref Int16 nFunction, ref Int16 nWbit, ref Int32 lSysByte)
		{
			try{
				if (m_pGem != null){
					// All four ref outputs are written by the driver. On the failure paths they
					// keep whatever the caller passed in.
					Int32 EZ300Error = Util.EZ300GetMsgInfo(m_pGem, lMsgId, ref nStream, ref nFunction, ref nWbit, ref lSysByte);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetMsgInfo() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Add ASCII item
		public unsafe Int32 AddAsciiItem(Int32 lMsgId, String strValue, Int32 nLen)
		{
			try{
				if (m_pGem != null){
					// strValue and nLen go to the driver as given, and nLen is not compared with
					// strValue.Length here.
					Int32 EZ300Error = Util.EZ300AddAsciiItem(m_pGem, lMsgId, strValue, nLen);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("AddAsciiItem() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get ASCII item
		public unsafe Int32 GetAsciiItem(Int32 lMsgId, ref String strValue)
		{
			sbyte *Buff;
			Int32 Count;

			try{
				if (m_pGem != null){
					Count = 0;
					ITEMTYPE format = (ITEMTYPE) Util.EZ300GetNextItemFormat(m_pGem, lMsgId);
					if (format == ITEMTYPE.ITEM_FORMAT_ASCII){
						Count = Util.EZ300GetNextItemCount(m_pGem, lMsgId);
					}
					else if (format == ITEMTYPE.ITEM_FORMAT_LIST){
						format = (ITEMTYPE) Util.EZ300GetSubItemFormat(m_pGem, lMsgId);
						if (format == ITEMTYPE.ITEM_FORMAT_ASCII){
							Count = Util.EZ300GetSubItemCount(m_pGem, lMsgId);
						}
					}
					else{
						return (Int32) EZ300_ERROR.ERR_INVALID_FORMAT;
					}
					// A negative count is an error code from the driver and is returned before any
					// allocation.
					if (Count < 0){
						return Count;
					}
					// One extra byte is allocated for the terminator; for example, "ABC" with a
					// count of 3 allocates 4 bytes.
					Buff	= (sbyte*)Marshal.AllocHGlobal(Count + 1);
					Count = Util.EZ300GetAsciiItem(m_pGem, lMsgId, Buff);
					if (Count >= 0){
						// The string is built from exactly Count bytes, so it does not depend on a
						// terminator. On a negative result strValue keeps its previous value.
						strValue = new String(Buff, 0, Count);
					}
					Marshal.FreeHGlobal((IntPtr)Buff); Buff = null;
					return Count;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetAsciiItem() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Set log file path
		public unsafe Int32 SetLogFile(String strPath)
		{
			try{
				if (m_pGem != null){
					// The path string is forwarded as given, and the driver's result is returned.
					Int32 EZ300Error = Util.EZ300SetLogFile(m_pGem, strPath);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SetLogFile() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get log file in use
		public unsafe Int32 GetCurLogFile(ref String strPath)
		{
			try{
				if (m_pGem != null){
					// Every out-string method below follows this pattern: NewBuf gives an
					// EZ_BUF-byte buffer, the driver fills it, and FreeBuf turns it into a String
					// and frees it. The string is assigned even when the driver reports failure,
					// in which case it holds whatever the driver left, or empty if it wrote
					// nothing.
					sbyte* pBuf0 = NewBuf();
					Int32 EZ300Error = Util.EZ300GetCurLogFile(m_pGem, pBuf0);
					strPath = FreeBuf(pBuf0);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetCurLogFile() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Set model name (MDLN)
		public unsafe Int32 SetModelName(String strModel)
		{
			try{
				if (m_pGem != null){
					// The model name is forwarded as given.
					Int32 EZ300Error = Util.EZ300SetModelName(m_pGem, strModel);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SetModelName() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Set software revision (SOFTREV)
		public unsafe Int32 SetSoftRev(String strSoftRev)
		{
			try{
				if (m_pGem != null){
					// The software revision string is forwarded as given.
					Int32 EZ300Error = Util.EZ300SetSoftRev(m_pGem, strSoftRev);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SetSoftRev() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Add collection event
		public unsafe Int32 AddCEID(Int32 CEID, String strName, String strDesc)
		{
			try{
				if (m_pGem != null){
					// Registers a collection event under CEID with its name and description, all
					// forwarded unchanged.
					Int32 EZ300Error = Util.EZ300AddCEID(m_pGem, CEID, strName, strDesc);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("AddCEID() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Add status variable
		public unsafe Int32 AddSVID(Int32 SVID, String strName, String strFormat, String strUnit)
		{
			try{
				if (m_pGem != null){
					// The format and unit are strings interpreted by the driver, so no type
					// checking happens here.
					Int32 EZ300Error = Util.EZ300AddSVID(m_pGem, SVID, strName, strFormat, strUnit);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("AddSVID() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Add equipment constant
		public unsafe Int32 AddECID(Int32 ECID, String strName, String strUnit, String strFormat)
		{
			try{
				if (m_pGem != null){
					// The parameter order here is unit then format, the reverse of AddSVID.
					Int32 EZ300Error = Util.EZ300AddECID(m_pGem, ECID, strName, strUnit, strFormat);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("AddECID() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Add alarm
		public unsafe Int32 AddALID(Int32 ALID, String strText, String strCode)
		{
			try{
				if (m_pGem != null){
					// The alarm text and code strings are forwarded as given.
					Int32 EZ300Error = Util.EZ300AddALID(m_pGem, ALID, strText, strCode);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("AddALID() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Add remote command
		public unsafe Int32 AddRemoteCommand(String strRCmd)
		{
			try{
				if (m_pGem != null){
					// Registers one command name with the driver.
					Int32 EZ300Error = Util.EZ300AddRemoteCommand(m_pGem, strRCmd);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("AddRemoteCommand() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Set status variable value
		public unsafe Int32 SetSVIDValue(Int32 SVID, String strValue)
		{
			try{
				if (m_pGem != null){
					// Values are passed as strings whatever the variable's format, leaving
					// conversion to the driver.
					Int32 EZ300Error = Util.EZ300SetSVIDValue(m_pGem, SVID, strValue);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SetSVIDValue() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Set equipment constant value
		public unsafe Int32 SetECValue(Int32 ECID, String strValue)
		{
			try{
				if (m_pGem != null){
					// Same string-value convention as SetSVIDValue, for equipment constants.
					Int32 EZ300Error = Util.EZ300SetECValue(m_pGem, ECID, strValue);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SetECValue() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Set equipment constant range
		public unsafe Int32 SetECRange(Int32 ECID, String strMin, String strMax)
		{
			try{
				if (m_pGem != null){
					// The limits are strings; any check of a value against them happens in the
					// driver.
					Int32 EZ300Error = Util.EZ300SetECRange(m_pGem, ECID, strMin, strMax);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SetECRange() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get remote command of S2F41 (returns parameter count)
		public unsafe Int32 GetRemoteCommand(Int32 lMsgId, ref String strRCmd)
		{
			try{
				if (m_pGem != null){
					sbyte* pBuf0 = NewBuf();
					// The command name arrives through the out buffer, and the return value
					// carries the parameter count or an error code.
					Int32 EZ300Error = Util.EZ300GetRemoteCommand(m_pGem, lMsgId, pBuf0);
					strRCmd = FreeBuf(pBuf0);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetRemoteCommand() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get alarm text ("" on failure)
		public unsafe String GetAlarmText(Int32 ALID)
		{
			try{
				if (m_pGem != null){
					sbyte* pBuf0 = NewBuf();
					Int32 EZ300Error = Util.EZ300GetAlarmText(m_pGem, ALID, pBuf0);
					String strText = FreeBuf(pBuf0);
					// The buffer has already been freed by FreeBuf. A negative driver result
					// discards the text and returns an empty string, the same as the no-driver and
					// exception paths.
					return (EZ300Error < 0) ? "" : strText;
				}
				else{
					return "";
				}
			}
			catch(Exception e){
				Console.WriteLine("GetAlarmText() : Exception=" + e.Message);
				return "";
			}
		}
		// Get remote command parameter
		public unsafe Int32 GetRemoteCommandParam(Int32 lMsgId, Int32 nIndex, ref String strName, ref String strValue, ref Int32 nFormat)
		{
			try{
				if (m_pGem != null){
					sbyte* pBuf0 = NewBuf(), pBuf1 = NewBuf();
					// nIndex picks one parameter within the count that GetRemoteCommand returned.
					// The name and value arrive in two separate buffers, and nFormat is written by
					// the driver.
					Int32 EZ300Error = Util.EZ300GetRemoteCommandParam(m_pGem, lMsgId, nIndex, pBuf0, pBuf1, ref nFormat);
					strName = FreeBuf(pBuf0); strValue = FreeBuf(pBuf1);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetRemoteCommandParam() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get next ECID/value pair of S2F15 (<0 at the end)
		public unsafe Int32 GetHostSetECID(Int32 lMsgId, ref Int32 ECID, ref String strValue)
		{
			try{
				if (m_pGem != null){
					sbyte* pBuf0 = NewBuf();
					// Called once per pair. strValue is overwritten on every call, including the
					// final negative one, so it should be read only after a non-negative return.
					Int32 EZ300Error = Util.EZ300GetHostSetECID(m_pGem, lMsgId, ref ECID, pBuf0);
					strValue = FreeBuf(pBuf0);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetHostSetECID() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get next line of terminal message (<0 at the end)
		public unsafe Int32 GetTerminalMsg(Int32 lMsgId, ref Int32 nTid, ref String strText)
		{
			try{
				if (m_pGem != null){
					sbyte* pBuf0 = NewBuf();
					// nTid and strText are overwritten on each call, including the last one that
					// signals the end.
					Int32 EZ300Error = Util.EZ300GetTerminalMsg(m_pGem, lMsgId, ref nTid, pBuf0);
					strText = FreeBuf(pBuf0);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetTerminalMsg() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get trace information
		public unsafe Int32 GetTraceInfo(Int32 TRID, ref Int32 nDsper, ref Int32 nTotSmpl, ref String strRptIDs, ref String strSvIDs)
		{
			try{
				if (m_pGem != null){
					sbyte* pBuf0 = NewBuf(), pBuf1 = NewBuf();
					// Two buffers are filled here, one with the report ids and one with the
					// variable ids, each as a single string.
					Int32 EZ300Error = Util.EZ300GetTraceInfo(m_pGem, TRID, ref nDsper, ref nTotSmpl, pBuf0, pBuf1);
					strRptIDs = FreeBuf(pBuf0); strSvIDs = FreeBuf(pBuf1);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetTraceInfo() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get spool start and full time
		public unsafe Int32 GetSpoolTime(ref String strStartTime, ref String strFullTime)
		{
			try{
				if (m_pGem != null){
					sbyte* pBuf0 = NewBuf(), pBuf1 = NewBuf();
					// Both times come back as strings in whatever format the driver writes.
					Int32 EZ300Error = Util.EZ300GetSpoolTime(m_pGem, pBuf0, pBuf1);
					strStartTime = FreeBuf(pBuf0); strFullTime = FreeBuf(pBuf1);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetSpoolTime() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Set message format file
		public unsafe Int32 SetFormatFile(String strFile)
		{
			try{
				if (m_pGem != null){
					// The format file path is forwarded as given.
					Int32 EZ300Error = Util.EZ300SetFormatFile(m_pGem, strFile);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SetFormatFile() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		//--------------------------------------------------------------------------
		// E87
		//--------------------------------------------------------------------------
		// Set load port
		public unsafe Int32 SetLoadPort(Int32 nPortID, Int32 nType, Int32 nAccessMode, String strLocation, String strDesc)
		{
			try{
				if (m_pGem != null){
					// Defines one load port; all five values go to the driver unchanged.
					Int32 EZ300Error = Util.EZ300SetLoadPort(m_pGem, nPortID, nType, nAccessMode, strLocation, strDesc);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SetLoadPort() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Set carrier ID read result
		public unsafe Int32 SetCarrierIDRead(Int32 nPortID, String strCarrierID, Int32 nResult)
		{
			try{
				if (m_pGem != null){
					// nResult is forwarded as a raw number alongside the carrier id.
					Int32 EZ300Error = Util.EZ300SetCarrierIDRead(m_pGem, nPortID, strCarrierID, nResult);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SetCarrierIDRead() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Set carrier ID status
		public unsafe Int32 SetCarrierIDStatus(Int32 nPortID, String strCarrierID, Int32 nStatus)
		{
			try{
				if (m_pGem != null){
					// Same shape as SetCarrierIDRead, carrying a status instead of a read result.
					Int32 EZ300Error = Util.EZ300SetCarrierIDStatus(m_pGem, nPortID, strCarrierID, nStatus);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SetCarrierIDStatus() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Set slot map read result
		public unsafe Int32 SetSlotMapRead(Int32 nPortID, String strCarrierID, String strSlotMap, Int32 nResult)
		{
			try{
				if (m_pGem != null){
					// The slot map travels as a string.
					Int32 EZ300Error = Util.EZ300SetSlotMapRead(m_pGem, nPortID, strCarrierID, strSlotMap, nResult);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SetSlotMapRead() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Set slot map status
		public unsafe Int32 SetSlotMapStatus(Int32 nPortID, String strCarrierID, Int32 nStatus)
		{
			try{
				if (m_pGem != null){
					// Same shape as SetCarrierIDStatus, for the slot map status.
					Int32 EZ300Error = Util.EZ300SetSlotMapStatus(m_pGem, nPortID, strCarrierID, nStatus);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SetSlotMapStatus() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Set carrier accessing state
		public unsafe Int32 SetCarrierAccessState(Int32 nPortID, Int32 nState, String strCarrierID)
		{
			try{
				if (m_pGem != null){
					// The argument order is port, state, then carrier id.
					Int32 EZ300Error = Util.EZ300SetCarrierAccessState(m_pGem, nPortID, nState, strCarrierID);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SetCarrierAccessState() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Delete carrier
		public unsafe Int32 DeleteCarrier(String strCarrierID)
		{
			try{
				if (m_pGem != null){
					// Removes the carrier with this id from the driver.
					Int32 EZ300Error = Util.EZ300DeleteCarrier(m_pGem, strCarrierID);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("DeleteCarrier() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get load port information
		public unsafe Int32 GetLoadPortInfo(Int32 nPortID, ref String strLocation, ref String strCarrierID, ref Int32 nAccess, ref Int32 nTransfer, ref Int32 nReservation, ref Int32 nAssociation)
		{
			try{
				if (m_pGem != null){
					sbyte* pBuf0 = NewBuf(), pBuf1 = NewBuf();
					// Two strings come back through buffers, and four numbers through ref
					// parameters written by the driver.
					Int32 EZ300Error = Util.EZ300GetLoadPortInfo(m_pGem, nPortID, pBuf0, pBuf1, ref nAccess, ref nTransfer, ref nReservation, ref nAssociation);
					strLocation = FreeBuf(pBuf0); strCarrierID = FreeBuf(pBuf1);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetLoadPortInfo() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get carrier information
		public unsafe Int32 GetCarrierInfo(String strCarrierID, ref String strLocation, ref Int32 nIDStatus, ref Int32 nSlotMapStatus, ref Int32 nAccessing, ref String strSlotMap, ref String strUsage)
		{
			try{
				if (m_pGem != null){
					sbyte* pBuf0 = NewBuf(), pBuf1 = NewBuf(), pBuf2 = NewBuf();
					// Three buffers are used; they are freed in the order location, slot map,
					// usage, matching the argument order of the driver call.
					Int32 EZ300Error = Util.EZ300GetCarrierInfo(m_pGem, strCarrierID, pBuf0, ref nIDStatus, ref nSlotMapStatus, ref nAccessing, pBuf1, pBuf2);
					strLocation = FreeBuf(pBuf0); strSlotMap = FreeBuf(pBuf1); strUsage = FreeBuf(pBuf2);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetCarrierInfo() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get slot information
		public unsafe Int32 GetSlotInfo(String strCarrierID, Int32 nSlot, ref Int32 nState, ref String strReader, ref String strSubstID)
		{
			try{
				if (m_pGem != null){
					sbyte* pBuf0 = NewBuf(), pBuf1 = NewBuf();
					// nSlot selects the slot within the carrier. The reader and substrate id
					// arrive as strings.
					Int32 EZ300Error = Util.EZ300GetSlotInfo(m_pGem, strCarrierID, nSlot, ref nState, pBuf0, pBuf1);
					strReader = FreeBuf(pBuf0); strSubstID = FreeBuf(pBuf1);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetSlotInfo() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get carrier action of S3F17
		public unsafe Int32 GetCarrierActionInfo(Int32 lMsgId, ref Int32 nPortID, ref String strCarrierID, ref Int32 nContentCount, ref Int32 nSlotMapCount)
		{
			try{
				if (m_pGem != null){
					sbyte* pBuf0 = NewBuf();
					// nContentCount and nSlotMapCount give the ranges for GetContentMapInfo and
					// GetSlotMapInfo on the same message.
					Int32 EZ300Error = Util.EZ300GetCarrierActionInfo(m_pGem, lMsgId, ref nPortID, pBuf0, ref nContentCount, ref nSlotMapCount);
					strCarrierID = FreeBuf(pBuf0);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetCarrierActionInfo() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get content map entry of S3F17
		public unsafe Int32 GetContentMapInfo(Int32 lMsgId, Int32 nIndex, ref String strContent)
		{
			try{
				if (m_pGem != null){
					sbyte* pBuf0 = NewBuf();
					// nIndex selects one content map entry within the count from
					// GetCarrierActionInfo.
					Int32 EZ300Error = Util.EZ300GetContentMapInfo(m_pGem, lMsgId, nIndex, pBuf0);
					strContent = FreeBuf(pBuf0);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetContentMapInfo() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get slot map of S3F17
		public unsafe Int32 GetSlotMapInfo(Int32 lMsgId, ref String strSlotMap)
		{
			try{
				if (m_pGem != null){
					sbyte* pBuf0 = NewBuf();
					// The whole slot map arrives as one string.
					Int32 EZ300Error = Util.EZ300GetSlotMapInfo(m_pGem, lMsgId, pBuf0);
					strSlotMap = FreeBuf(pBuf0);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetSlotMapInfo() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Set carrier action error code
		public unsafe Int32 SetCarrierActionErrorCode(Int32 lMsgId, Int32 nCode, String strText)
		{
			try{
				if (m_pGem != null){
					// Sets the error code and text against the message named by lMsgId.
					Int32 EZ300Error = Util.EZ300SetCarrierActionErrorCode(m_pGem, lMsgId, nCode, strText);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SetCarrierActionErrorCode() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get access mode of S3F27
		public unsafe Int32 GetHostSetLoadPortAccessMode(Int32 lMsgId, ref Int32 nMode, ref String strPortList)
		{
			try{
				if (m_pGem != null){
					sbyte* pBuf0 = NewBuf();
					// The affected ports arrive as one string in strPortList, and nMode is written
					// by the driver.
					Int32 EZ300Error = Util.EZ300GetHostSetLoadPortAccessMode(m_pGem, lMsgId, ref nMode, pBuf0);
					strPortList = FreeBuf(pBuf0);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetHostSetLoadPortAccessMode() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get service mode of S3F25
		public unsafe Int32 GetHostSetLoadPortServiceMode(Int32 lMsgId, ref Int32 nMode, ref String strPortList)
		{
			try{
				if (m_pGem != null){
					sbyte* pBuf0 = NewBuf();
					// Same shape as GetHostSetLoadPortAccessMode, for the service mode.
					Int32 EZ300Error = Util.EZ300GetHostSetLoadPortServiceMode(m_pGem, lMsgId, ref nMode, pBuf0);
					strPortList = FreeBuf(pBuf0);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetHostSetLoadPortServiceMode() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		//--------------------------------------------------------------------------
		// E40/E94
		//--------------------------------------------------------------------------
		// Create process job
		public unsafe Int32 CreatePrJob(String strPrJobID, Int32 nAutoStart, String strCarriers, String strSlots, String strPPID)
		{
			try{
				if (m_pGem != null){
					// Carriers and slots are passed as single strings, and nAutoStart as a number.
					Int32 EZ300Error = Util.EZ300CreatePrJob(m_pGem, strPrJobID, nAutoStart, strCarriers, strSlots, strPPID);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("CreatePrJob() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get process job by index
		public unsafe Int32 GetPrJob(Int32 nIndex, ref String strPrJobID, ref String strPPID, ref Int32 nCarrierCount, ref Int32 nAutoStart, ref Int32 nParamCount)
		{
			try{
				if (m_pGem != null){
					sbyte* pBuf0 = NewBuf(), pBuf1 = NewBuf();
					// nIndex runs within the count from GetPrJobCount. The job id and PPID arrive
					// through buffers.
					Int32 EZ300Error = Util.EZ300GetPrJob(m_pGem, nIndex, pBuf0, pBuf1, ref nCarrierCount, ref nAutoStart, ref nParamCount);
					strPrJobID = FreeBuf(pBuf0); strPPID = FreeBuf(pBuf1);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetPrJob() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get process job information
		public unsafe Int32 GetPrJobInfo(String strPrJobID, ref String strPPID, ref Int32 nCarrierCount, ref Int32 nAutoStart, ref Int32 nParamCount)
		{
			try{
				if (m_pGem != null){
					sbyte* pBuf0 = NewBuf();
					// Looks the job up by id instead of by index.
					Int32 EZ300Error = Util.EZ300GetPrJobInfo(m_pGem, strPrJobID, pBuf0, ref nCarrierCount, ref nAutoStart, ref nParamCount);
					strPPID = FreeBuf(pBuf0);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetPrJobInfo() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get carrier of process job
		public unsafe Int32 GetPrJobCarrier(String strPrJobID, Int32 nIndex, ref String strCarrierID, ref String strSlotMap)
		{
			try{
				if (m_pGem != null){
					sbyte* pBuf0 = NewBuf(), pBuf1 = NewBuf();
					// nIndex runs within the carrier count that GetPrJob or GetPrJobInfo reports.
					Int32 EZ300Error = Util.EZ300GetPrJobCarrier(m_pGem, strPrJobID, nIndex, pBuf0, pBuf1);
					strCarrierID = FreeBuf(pBuf0); strSlotMap = FreeBuf(pBuf1);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetPrJobCarrier() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get parameter of process job
		public unsafe Int32 GetPrJobParam(String strPrJobID, Int32 nIndex, ref String strName, ref String strValue)
		{
			try{
				if (m_pGem != null){
					sbyte* pBuf0 = NewBuf(), pBuf1 = NewBuf();
					// nIndex runs within the parameter count from GetPrJob or GetPrJobInfo.
					Int32 EZ300Error = Util.EZ300GetPrJobParam(m_pGem, strPrJobID, nIndex, pBuf0, pBuf1);
					strName = FreeBuf(pBuf0); strValue = FreeBuf(pBuf1);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetPrJobParam() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Add parameter to process job
		public unsafe Int32 AddPrJobParam(String strPrJobID, String strName, String strValue)
		{
			try{
				if (m_pGem != null){
					// The name and value are forwarded as strings.
					Int32 EZ300Error = Util.EZ300AddPrJobParam(m_pGem, strPrJobID, strName, strValue);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("AddPrJobParam() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get recipe method of process job
		public unsafe Int32 GetPrJobRecipeMethod(String strPrJobID, ref Int32 nMethod)
		{
			try{
				if (m_pGem != null){
					// nMethod is written by the driver.
					Int32 EZ300Error = Util.EZ300GetPrJobRecipeMethod(m_pGem, strPrJobID, ref nMethod);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetPrJobRecipeMethod() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get process job state
		public unsafe Int32 GetPrJobState(String strPrJobID, ref Int32 nState)
		{
			try{
				if (m_pGem != null){
					// nState is written by the driver; on the failure paths it keeps the caller's
					// value.
					Int32 EZ300Error = Util.EZ300GetPrJobState(m_pGem, strPrJobID, ref nState);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetPrJobState() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Set process job state
		public unsafe Int32 SetPrJobState(String strPrJobID, Int32 nState)
		{
			try{
				if (m_pGem != null){
					// The state number is forwarded without checking.
					Int32 EZ300Error = Util.EZ300SetPrJobState(m_pGem, strPrJobID, nState);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SetPrJobState() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Delete process job
		public unsafe Int32 DeletePrJob(String strPrJobID)
		{
			try{
				if (m_pGem != null){
					// Removes the job with this id from the driver.
					Int32 EZ300Error = Util.EZ300DeletePrJob(m_pGem, strPrJobID);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("DeletePrJob() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get deleted process job
		public unsafe Int32 GetPrJobDeleted(ref String strPrJobID)
		{
			try{
				if (m_pGem != null){
					sbyte* pBuf0 = NewBuf();
					// The id written into the buffer is returned whatever the driver result is, so
					// check the return value first.
					Int32 EZ300Error = Util.EZ300GetPrJobDeleted(m_pGem, pBuf0);
					strPrJobID = FreeBuf(pBuf0);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetPrJobDeleted() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get process job of S16F11/S16F15
		public unsafe Int32 GetHostSetPrJob(Int32 lMsgId, Int32 nIndex, ref String strPrJobID, ref String strPPID, ref Int32 nSlotMapCount, ref Int32 nAutoStart, ref Int32 nParamCount)
		{
			try{
				if (m_pGem != null){
					sbyte* pBuf0 = NewBuf(), pBuf1 = NewBuf();
					// nIndex runs within the count from GetHostSetPrJobCount for the same message.
					Int32 EZ300Error = Util.EZ300GetHostSetPrJob(m_pGem, lMsgId, nIndex, pBuf0, pBuf1, ref nSlotMapCount, ref nAutoStart, ref nParamCount);
					strPrJobID = FreeBuf(pBuf0); strPPID = FreeBuf(pBuf1);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetHostSetPrJob() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get recipe variables of S16F11/S16F15
		public unsafe Int32 GetHostSetPrJobParam(Int32 lMsgId, ref String strPrJobID, ref Int32 nParamCount)
		{
			try{
				if (m_pGem != null){
					sbyte* pBuf0 = NewBuf();
					// The job id arrives through a buffer, and the parameter count through a ref
					// parameter.
					Int32 EZ300Error = Util.EZ300GetHostSetPrJobParam(m_pGem, lMsgId, pBuf0, ref nParamCount);
					strPrJobID = FreeBuf(pBuf0);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetHostSetPrJobParam() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get start method of S16F25
		public unsafe Int32 GetHostSetPrJobStartMethod(Int32 lMsgId, ref Int32 nCount, ref String strPrJobList, ref Int32 nStartMethod)
		{
			try{
				if (m_pGem != null){
					sbyte* pBuf0 = NewBuf();
					// The job list arrives as one string, with its count in nCount.
					Int32 EZ300Error = Util.EZ300GetHostSetPrJobStartMethod(m_pGem, lMsgId, ref nCount, pBuf0, ref nStartMethod);
					strPrJobList = FreeBuf(pBuf0);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetHostSetPrJobStartMethod() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get process job command of S16F5
		public unsafe Int32 GetPrJobCommand(Int32 lMsgId, ref String strPrJobID, ref String strCommand)
		{
			try{
				if (m_pGem != null){
					sbyte* pBuf0 = NewBuf(), pBuf1 = NewBuf();
					// The job id and the command name arrive in two buffers.
					Int32 EZ300Error = Util.EZ300GetPrJobCommand(m_pGem, lMsgId, pBuf0, pBuf1);
					strPrJobID = FreeBuf(pBuf0); strCommand = FreeBuf(pBuf1);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetPrJobCommand() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Set process job error code
		public unsafe Int32 SetPrJobErrorCode(Int32 lMsgId, String strPrJobID, Int32 nCode, String strText)
		{
			try{
				if (m_pGem != null){
					// Attaches the error code and text to the job in the reply for lMsgId.
					Int32 EZ300Error = Util.EZ300SetPrJobErrorCode(m_pGem, lMsgId, strPrJobID, nCode, strText);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SetPrJobErrorCode() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Create control job
		public unsafe Int32 CreateCtrlJob(String strCtrlJobID, String strPrJobs, Int32 nAutoStart)
		{
			try{
				if (m_pGem != null){
					// The process jobs are passed as one string.
					Int32 EZ300Error = Util.EZ300CreateCtrlJob(m_pGem, strCtrlJobID, strPrJobs, nAutoStart);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("CreateCtrlJob() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get control job by index
		public unsafe Int32 GetCtrlJob(Int32 nIndex, ref String strCtrlJobID, ref Int32 nPrJobCount, ref Int32 nAutoStart)
		{
			try{
				if (m_pGem != null){
					sbyte* pBuf0 = NewBuf();
					// nIndex runs within the count from GetCtrlJobCount.
					Int32 EZ300Error = Util.EZ300GetCtrlJob(m_pGem, nIndex, pBuf0, ref nPrJobCount, ref nAutoStart);
					strCtrlJobID = FreeBuf(pBuf0);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetCtrlJob() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get control job information
		public unsafe Int32 GetCtrlJobInfo(String strCtrlJobID, ref Int32 nPrJobCount, ref Int32 nAutoStart)
		{
			try{
				if (m_pGem != null){
					// Only numbers come back, so no buffer is needed.
					Int32 EZ300Error = Util.EZ300GetCtrlJobInfo(m_pGem, strCtrlJobID, ref nPrJobCount, ref nAutoStart);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetCtrlJobInfo() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get control job state
		public unsafe Int32 GetCtrlJobState(String strCtrlJobID, ref Int32 nState)
		{
			try{
				if (m_pGem != null){
					// nState is written by the driver.
					Int32 EZ300Error = Util.EZ300GetCtrlJobState(m_pGem, strCtrlJobID, ref nState);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetCtrlJobState() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Set control job state
		public unsafe Int32 SetCtrlJobState(String strCtrlJobID, Int32 nState)
		{
			try{
				if (m_pGem != null){
					// The state number is forwarded as given.
					Int32 EZ300Error = Util.EZ300SetCtrlJobState(m_pGem, strCtrlJobID, nState);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SetCtrlJobState() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Delete control job
		public unsafe Int32 DeleteCtrlJob(String strCtrlJobID)
		{
			try{
				if (m_pGem != null){
					// Removes the control job with this id from the driver.
					Int32 EZ300Error = Util.EZ300DeleteCtrlJob(m_pGem, strCtrlJobID);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("DeleteCtrlJob() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get process job of control job
		public unsafe Int32 GetPrJobInCtrlJob(String strCtrlJobID, Int32 nIndex, ref String strPrJobID)
		{
			try{
				if (m_pGem != null){
					sbyte* pBuf0 = NewBuf();
					// nIndex runs within the process job count reported for the control job.
					Int32 EZ300Error = Util.EZ300GetPrJobInCtrlJob(m_pGem, strCtrlJobID, nIndex, pBuf0);
					strPrJobID = FreeBuf(pBuf0);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetPrJobInCtrlJob() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get material out map count of control job
		public unsafe Int32 GetCtrlJobMtrlOutMapCount(String strCtrlJobID, ref Int32 nCount)
		{
			try{
				if (m_pGem != null){
					// nCount is written by the driver and bounds nIndex in GetCtrlJobMtrlOutInfo.
					Int32 EZ300Error = Util.EZ300GetCtrlJobMtrlOutMapCount(m_pGem, strCtrlJobID, ref nCount);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetCtrlJobMtrlOutMapCount() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get material out map entry of control job
		public unsafe Int32 GetCtrlJobMtrlOutInfo(String strCtrlJobID, Int32 nIndex, ref String strSrcCarrierID, ref String strSrcSlot, ref String strDestCarrierID, ref String strDestSlot)
		{
			try{
				if (m_pGem != null){
					sbyte* pBuf0 = NewBuf(), pBuf1 = NewBuf(), pBuf2 = NewBuf(), pBuf3 = NewBuf();
					// Four buffers, freed in the order source carrier, source slot, destination
					// carrier, destination slot.
					Int32 EZ300Error = Util.EZ300GetCtrlJobMtrlOutInfo(m_pGem, strCtrlJobID, nIndex, pBuf0, pBuf1, pBuf2, pBuf3);
					strSrcCarrierID = FreeBuf(pBuf0); strSrcSlot = FreeBuf(pBuf1); strDestCarrierID = FreeBuf(pBuf2); strDestSlot = FreeBuf(pBuf3);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetCtrlJobMtrlOutInfo() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get control job of S14F9
		public unsafe Int32 GetHostSetCtrlJob(Int32 lMsgId, ref String strCtrlJobID, ref Int32 nPrJobCount, ref Int32 nAutoStart)
		{
			try{
				if (m_pGem != null){
					sbyte* pBuf0 = NewBuf();
					// Same outputs as GetCtrlJob, read from the message named by lMsgId.
					Int32 EZ300Error = Util.EZ300GetHostSetCtrlJob(m_pGem, lMsgId, pBuf0, ref nPrJobCount, ref nAutoStart);
					strCtrlJobID = FreeBuf(pBuf0);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetHostSetCtrlJob() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get control job command of S16F27
		public unsafe Int32 GetCtrlJobCommand(Int32 lMsgId, ref String strCtrlJobID, ref Int32 nCommand)
		{
			try{
				if (m_pGem != null){
					sbyte* pBuf0 = NewBuf();
					// The job id arrives as text, and the command as a number in nCommand.
					Int32 EZ300Error = Util.EZ300GetCtrlJobCommand(m_pGem, lMsgId, pBuf0, ref nCommand);
					strCtrlJobID = FreeBuf(pBuf0);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetCtrlJobCommand() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		//--------------------------------------------------------------------------
		// E90/E39
		//--------------------------------------------------------------------------
		// Create substrate location
		public unsafe Int32 CreateSubstLoc(String strLocID)
		{
			try{
				if (m_pGem != null){
					// Creates a location under the given id.
					Int32 EZ300Error = Util.EZ300CreateSubstLoc(m_pGem, strLocID);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("CreateSubstLoc() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Create substrate batch location
		public unsafe Int32 CreateSubstBatchLoc(String strLocID)
		{
			try{
				if (m_pGem != null){
					// Creates a batch location under the given id.
					Int32 EZ300Error = Util.EZ300CreateSubstBatchLoc(m_pGem, strLocID);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("CreateSubstBatchLoc() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Create substrate
		public unsafe Int32 CreateSubstrate(String strSubstID)
		{
			try{
				if (m_pGem != null){
					// Creates a substrate under the given id.
					Int32 EZ300Error = Util.EZ300CreateSubstrate(m_pGem, strSubstID);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("CreateSubstrate() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Delete substrate
		public unsafe Int32 DeleteSubstrate(String strSubstID)
		{
			try{
				if (m_pGem != null){
					// Removes the substrate with this id from the driver.
					Int32 EZ300Error = Util.EZ300DeleteSubstrate(m_pGem, strSubstID);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("DeleteSubstrate() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get substrate location by index
		public unsafe Int32 GetSubstLocation(Int32 nIndex, ref String strLocID, ref String strSubstID, ref Int32 nState)
		{
			try{
				if (m_pGem != null){
					sbyte* pBuf0 = NewBuf(), pBuf1 = NewBuf();
					// nIndex runs within the count from GetSubstLocCount.
					Int32 EZ300Error = Util.EZ300GetSubstLocation(m_pGem, nIndex, pBuf0, pBuf1, ref nState);
					strLocID = FreeBuf(pBuf0); strSubstID = FreeBuf(pBuf1);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetSubstLocation() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get substrate batch location by index
		public unsafe Int32 GetSubstBatchLoc(Int32 nIndex, ref String strLocID, ref Int32 nCount, ref String strSubstIDs)
		{
			try{
				if (m_pGem != null){
					sbyte* pBuf0 = NewBuf(), pBuf1 = NewBuf();
					// The substrate ids of the batch location arrive as one string, with their
					// count in nCount.
					Int32 EZ300Error = Util.EZ300GetSubstBatchLoc(m_pGem, nIndex, pBuf0, ref nCount, pBuf1);
					strLocID = FreeBuf(pBuf0); strSubstIDs = FreeBuf(pBuf1);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetSubstBatchLoc() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get substrate by index
		public unsafe Int32 GetSubstrate(Int32 nIndex, ref String strSubstID, ref String strLocID)
		{
			try{
				if (m_pGem != null){
					sbyte* pBuf0 = NewBuf(), pBuf1 = NewBuf();
					// nIndex runs within the count from GetSubstrateCount.
					Int32 EZ300Error = Util.EZ300GetSubstrate(m_pGem, nIndex, pBuf0, pBuf1);
					strSubstID = FreeBuf(pBuf0); strLocID = FreeBuf(pBuf1);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetSubstrate() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get substrate states
		public unsafe Int32 GetSubstrateState(String strSubstID, ref Int32 nTranState, ref Int32 nProcState, ref Int32 nReadState)
		{
			try{
				if (m_pGem != null){
					// All three states are written by the driver through ref parameters.
					Int32 EZ300Error = Util.EZ300GetSubstrateState(m_pGem, strSubstID, ref nTranState, ref nProcState, ref nReadState);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetSubstrateState() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Move substrate
		public unsafe Int32 SetSubstrateMove(String strSubstID, String strLocID, Int32 nTranState)
		{
			try{
				if (m_pGem != null){
					// Moves the substrate to strLocID and sets its transport state in the same
					// call.
					Int32 EZ300Error = Util.EZ300SetSubstrateMove(m_pGem, strSubstID, strLocID, nTranState);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SetSubstrateMove() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Move substrates to batch location
		public unsafe Int32 SetSubstBatchMove(Int32 nCount, String strSubstIDs, String strLocID, Int32 nTranState, Int32 nSlot)
		{
			try{
				if (m_pGem != null){
					// nCount and strSubstIDs describe the substrates being moved, and nSlot is
					// forwarded as given.
					Int32 EZ300Error = Util.EZ300SetSubstBatchMove(m_pGem, nCount, strSubstIDs, strLocID, nTranState, nSlot);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SetSubstBatchMove() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Set substrate transport state
		public unsafe Int32 SetSubstTranState(String strSubstID, Int32 nState)
		{
			try{
				if (m_pGem != null){
					// The transport, processing and reading state setters each take a substrate id
					// and a state number.
					Int32 EZ300Error = Util.EZ300SetSubstTranState(m_pGem, strSubstID, nState);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SetSubstTranState() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Set substrate processing state
		public unsafe Int32 SetSubstProcState(String strSubstID, Int32 nState)
		{
			try{
				if (m_pGem != null){
					Int32 EZ300Error = Util.EZ300SetSubstProcState(m_pGem, strSubstID, nState);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SetSubstProcState() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Set substrate ID reading state
		public unsafe Int32 SetSubstReadState(String strSubstID, Int32 nState)
		{
			try{
				if (m_pGem != null){
					Int32 EZ300Error = Util.EZ300SetSubstReadState(m_pGem, strSubstID, nState);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SetSubstReadState() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Set substrate ID read result
		public unsafe Int32 SetSubstIDRead(String strSubstID, String strReadID, Int32 nResult)
		{
			try{
				if (m_pGem != null){
					// nResult is forwarded as a raw number with the id that was read.
					Int32 EZ300Error = Util.EZ300SetSubstIDRead(m_pGem, strSubstID, strReadID, nResult);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("SetSubstIDRead() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get host substrate command
		public unsafe Int32 GetSubstHostCommand(Int32 lMsgId, ref Int32 nCommand, ref String strSubstID, ref String strLocID)
		{
			try{
				if (m_pGem != null){
					sbyte* pBuf0 = NewBuf(), pBuf1 = NewBuf();
					// nCommand, the substrate id and the location id are all filled by the driver.
					Int32 EZ300Error = Util.EZ300GetSubstHostCommand(m_pGem, lMsgId, ref nCommand, pBuf0, pBuf1);
					strSubstID = FreeBuf(pBuf0); strLocID = FreeBuf(pBuf1);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetSubstHostCommand() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Reply host substrate command
		public unsafe Int32 ReplySubstAction(Int32 lMsgId, Int32 nAck, Int32 nErrorCode, String strErrorText)
		{
			try{
				if (m_pGem != null){
					// The ack, error code and text go to the driver together for the message named
					// by lMsgId.
					Int32 EZ300Error = Util.EZ300ReplySubstAction(m_pGem, lMsgId, nAck, nErrorCode, strErrorText);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("ReplySubstAction() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get object ID list of a type
		public unsafe Int32 GetObjectList(String strObjType, ref String strObjIDs)
		{
			try{
				if (m_pGem != null){
					sbyte* pBuf0 = NewBuf();
					// The object ids come back as one string.
					Int32 EZ300Error = Util.EZ300GetObjectList(m_pGem, strObjType, pBuf0);
					strObjIDs = FreeBuf(pBuf0);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetObjectList() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get attribute names of a type
		public unsafe Int32 GetAttrName(String strObjType, ref String strAttrNames)
		{
			try{
				if (m_pGem != null){
					sbyte* pBuf0 = NewBuf();
					// The attribute names come back as one string.
					Int32 EZ300Error = Util.EZ300GetAttrName(m_pGem, strObjType, pBuf0);
					strAttrNames = FreeBuf(pBuf0);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetAttrName() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Get attribute data of an object
		public unsafe Int32 GetAttrData(String strObjType, String strObjID, String strAttrName, ref String strAttrData)
		{
			try{
				if (m_pGem != null){
					sbyte* pBuf0 = NewBuf();
					// Returns one attribute value of one object as a string.
					Int32 EZ300Error = Util.EZ300GetAttrData(m_pGem, strObjType, strObjID, strAttrName, pBuf0);
					strAttrData = FreeBuf(pBuf0);
					return EZ300Error;
				}
				else{
					return (Int32)EZ300_ERROR.ERR_INVALID_OBJECT;
				}
			}
			catch(Exception e){
				Console.WriteLine("GetAttrData() : Exception=" + e.Message);
				return (Int32)EZ300_ERROR.ERR_EXCEPTION;
			}
		}
		// Out string buffer of EZ_BUF bytes, empty until the driver writes it
		private static unsafe sbyte* NewBuf()
		{
			// Only the first byte is cleared. That is enough because FreeBuf stops at the first 0,
			// so an untouched buffer reads as an empty string.
			sbyte* pBuf = (sbyte*)Marshal.AllocHGlobal(EZ_BUF);
			*pBuf = 0;
			return pBuf;
		}
		// String of an out buffer; frees it
		private static unsafe String FreeBuf(sbyte* pBuf)
		{
			// The text is copied into a managed String before the block is freed, so the result
			// stays valid afterwards.
			String str = new String(pBuf);
			Marshal.FreeHGlobal((IntPtr)pBuf);
			return str;
		}
		#endregion

		// ----------------------------------------------------------------------------------
		#region M: Dispose(CE)...
		// Releases the native driver when called with true.
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing){
			// Native memory is released only when disposing is true. A false argument does nothing.
			if (disposing){
				// Deletes the driver object and frees the callback handles; it is reached from the
				// public Dispose.
				DestructCEZGem300Lib();
			}
		}
		#endregion

		#region M: public void Dispose(C2)...
		// Next a public Dispose() method so this class effectively implements 
		// IDisposeable - this means that clients have the possibility of
		// calling it directly to free resources early.
		public void Dispose() {
			// We call our implementation directly so pass true for true implementation
			// semantics - it sets m_pGem to null in the destructor so we don't
			// clobber entries later or have double deletion
			Dispose(true); 
		
			// This is new .Net idiom used in working with Disposable items. Effectively
			// it tells .NET that no further destructor calls are needed.
			GC.SuppressFinalize(this);		
		}
		#endregion
	}
}

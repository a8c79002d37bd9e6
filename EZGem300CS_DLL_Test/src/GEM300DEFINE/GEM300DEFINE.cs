/*
 * Collects the integer codes, strings and lookup tables the test program shares for a GEM300
 * library: carrier, slot map, substrate, control job and process job states, command and
 * acknowledge codes, SECS item formats, identifiers and event numbers. The string arrays and
 * dictionaries turn a state number into display text, with array index or dictionary key equal to
 * the matching integer constant. The same number often appears in more than one class, so a value
 * only has meaning next to the class it came from.
 */
using System;
using System.Collections.Generic;

namespace GEM300DEFINE
{
    public static class Constants
    {
        public const int MAX_LOADPORT = 2;
        /// <summary>
        /// MAX_SLOT is also the fixed length of stResult.wafers, so changing it changes that
        /// struct's marshalled byte size.
        /// </summary>
        public const int MAX_SLOT = 25;   
    }

    public static class CARRIER_TRANSFERSTATE_NAME
    {
        /// <summary>
        /// Indexed by the TRANSFER_STATE value, e.g. Name[TRANSFER_STATE.READY_TO_LOAD] is Name[3],
        /// "ReadyToLoad"; any index outside 0 to 5 throws IndexOutOfRangeException.
        /// </summary>
        public static readonly String[] Name = 
        { 
            "No State",                     // 0
            "OutOfService",                 // 1
            "InService",                    // 2
            "ReadyToLoad",                  // 3
            "ReadyToUnload",                // 4
            "TransferBlocked"               // 5
        };
    }

    public static class CARRIER_ACCESSING_NAME
    {
        /// <summary>
        /// Indexed by CARRIER_ACCESSING_STATE, whose values 0 to 3 line up with these four entries.
        /// </summary>
        public static readonly String[] Name =
        {
            "NotAccessed",   // 0
            "InAccess",      // 1
            "Completed",     // 2
            "Stopped"        // 3
        };
    }

    public static class CARRIER_IDSTATE_NAME
    {
        /// <summary>
        /// Indexed by CARRIERID_STATE; SLOTMAP_STATUS uses the same 0 to 3 numbers, so these labels
        /// read the same for slot map states.
        /// </summary>
        public static readonly String[] Name =
        {
            "NotRead",           // 0
            "WaitingForHost",    // 1
            "VerificationOK",    // 2
            "VerificationFailed" // 3
        };
    }

    public static class CARRIER_RESERVATION_STATE
    {
        /// <summary>
        /// A dictionary rather than an array because the codes are not contiguous: 255 stands for
        /// no state. Reading any other key, such as 2, through the indexer throws
        /// KeyNotFoundException, while TryGetValue returns false.
        /// </summary>
        public static readonly Dictionary<int, string> Name = new Dictionary<int, string>()
        {
            {0, "NotReserved"},
            {1, "Reserved"},
            {255, "NoState"}
        };
    }

    public static class CARRIER_ASSOCIATION_STATE
    {
        /// <summary>
        /// Same three keys as the reservation table, with 255 again for no state.
        /// </summary>
        public static readonly Dictionary<int, string> Name = new Dictionary<int, string>()
        {
            {0, "NotAssociated"},
            {1, "Associated"},
            {255, "NoState"}
        };
    }

    internal static class CARRIER_ACCESSING_STATE
    {
        public const int NOT_ACCESS = 0;
        public const int INACCESS = 1;
        public const int COMPLETED = 2;
        public const int STOPPED = 3;
    }

    internal static class CARRIER_DOCK
    {
        public const int UNDOCK = 0;
        public const int DOCK = 1;
    }

    internal static class CARRIER_DOOR
    {
        public const int CLOSE = 0;
        public const int OPEN = 1;
    }

    internal static class CARRIERID_STATE
    {
        public const int NO_READ = 0;
        public const int WAITFORHOST = 1;
        public const int VERIFY_OK = 2;
        public const int VERIFY_FAIL = 3;
    }

    internal static class CARRIERID_READ
    {
        /// <summary>
        /// Success is 0 and failure 1, the reverse of a true/false reading; SLOTMAP_READ follows
        /// the same rule.
        /// </summary>
        public const int OK = 0;
        public const int FAIL = 1;
    }

    internal static class SLOTMAP_STATUS
    {
        public const int NOT_READ = 0;
        public const int WAIT_FOR_HOST = 1;
        public const int VERIFY_OK = 2;
        public const int VERIFY_FAIL = 3;
    }

    internal static class SLOTMAP_READ
    {
        public const int OK = 0;
        public const int FAIL = 1;
    }

    internal static class CJOB_COMMAND
    {
        /// <summary>
        /// Command codes start at 1, so 0 names no command.
        /// </summary>
        public const int START = 1;
        public const int PUASE = 2;
        public const int RESUME = 3;
        public const int CANCEL = 4;
        public const int DESELECT = 5;
        public const int STOP = 6;
        public const int ABORT = 7;
        public const int CJHOQ = 8;
    }

    internal static class CTRLJOB_STATE
    {
        /// <summary>
        /// 255 lies outside the 0 to 5 range of real states, so it never collides with them.
        /// </summary>
        public const int NOSTATE = 255;

        public const int QUEUED = 0;
        public const int SELECTED = 1;
        public const int WAITFORSTART = 2;
        public const int EXECUTING = 3;
        public const int PAUSED = 4;

        public const int COMPLETED = 5;
    }

    internal static class STS_USAGE
    {
        public const int PRODUCT = 0;
        public const int TEST = 1;
        public const int FILLER = 2;
    }

    internal static class STS_PROC_STATE
    {
        public const int NEEDS_PROCESSING = 0;
        public const int IN_PROCESSING = 1;
        public const int PROCESSED = 2;
        public const int ABORTED = 3;
        public const int STOPPED = 4;
        public const int REJECTED = 5;
        public const int LOST = 6;
        public const int SKIPPED = 7;
    }

    internal static class STS_STATE
    {
        /// <summary>
        /// CEID_STS numbers the moves between these states: AT_SOURCE to AT_WORK is 1802 and
        /// AT_WORK to AT_DESTINATION is 1803.
        /// </summary>
        public const int AT_SOURCE = 0;
        public const int AT_WORK   = 1;
        public const int AT_DESTINATION = 2;
    }

    internal static class CAACK
    {
        public const int OK = 0;
        public const int INVALID_COMMAND = 1;
        public const int CANNOT_PERFORM_NOW = 2;
        public const int INVALID_DATA = 3;
        /// <summary>
        /// Codes run 0 to 3 and then 5; this class gives no name to 4.
        /// </summary>
        public const int INVALID_STATE= 5;
    }

    internal static class SVID_STS
    {
        /// <summary>
        /// USAGE, LOC, PROCESSING and STATE hold the same numbers as the matching STS_DVID_SUBST
        /// constants in GEM300_SVID, so either name yields the same identifier.
        /// </summary>
        public const int USAGE = 2540;
        public const int LOC = 2543;
        public const int PROCESSING = 2545;
        public const int STATE = 2547;
    }

    internal static class GEM300_SVID
    {
        public const int STS_DVID_SUBST_USAGE = 2540;
        public const int STS_DVID_SUBST_ID = 2541;
        public const int STS_DVID_SUBST_LOCATION = 2543;
        public const int STS_DVID_SUBST_DESTINATION = 2544;
        public const int STS_DVID_SUBST_PROCESS_STATE = 2545;
        public const int STS_DVID_SUBST_SOURCE = 2546;
        public const int STS_DVID_SUBST_STATE = 2547;
        
    }

    internal static class CEID_STS
    {
        /// <summary>
        /// The values are not in numeric order, with 1803 last. 1802 is also
        /// PJM_HOST_SET_PRJOB_DEQUE in EZGEM_EVENT300, so a bare number does not show which table
        /// it belongs to.
        /// </summary>
        public const int AT_SOURCE_TO_AT_WORK = 1802;
        public const int NEEDS_PROCESSING_TO_IN_PROCESS = 1812;
        public const int IN_PROCESS_TO_PROCESSED = 1820;
        public const int AT_WORK_TO_DESTINATION = 1803;
    }

    internal static class TRANSFER_STATE
    {
        public const int NOSTATE = 0;
        public const int OUTOFSERVICE = 1;
        public const int INSERVICE = 2;
        public const int READY_TO_LOAD = 3;
        public const int READY_TO_UNLOAD = 4;
        public const int TRANSFER_BLOCKED = 5;
    }

    internal static class ITEM_FORMAT
    {
        /// <summary>
        /// The tens digit groups the kind and, for 1, 2 and 4 byte numbers, the last digit is the
        /// width, while 8 byte types end in 0: I1 is 31, I4 is 34, I8 is 30.
        /// </summary>
        public const int LIST = 0;
        public const int BINARY = 10;
        public const int BOOLEAN = 11;
        public const int ASCII = 20;
        public const int I8 = 30;
        public const int I1 = 31;
        public const int I2 = 32;
        public const int I4 = 34;
        public const int F8 = 40;
        public const int F4 = 44;
        public const int U8 = 50;
        public const int U1 = 51;
        public const int U2 = 52;
        public const int U4 = 54;
        public const int OBJ = 60;
    }

    internal static class ITEM_TYPE
    {
        /// <summary>
        /// 1001 to 1005 overlap EZGEM_EVENT values such as CONTROL_HOSTOFFLINE, so compare these
        /// only with item types.
        /// </summary>
        public const int SVID = 1001;
        public const int CEID = 1002;
        public const int ECID = 1003;
        public const int ALARMOCCUR = 1004;
        public const int ALARMRESET = 1005;
    }

    internal static class EZGEM_EVENT300
    {
        /// <summary>
        /// Grouped by hundreds: 13xx carrier state changes, 14xx carrier id, 15xx slot map, 16xx
        /// and 17xx host carrier and port requests, 18xx process jobs, 19xx control jobs, 20xx
        /// substrates.
        /// </summary>
        public const int CMS_TRANSFER_STATE_CHANGE = 1301;
        public const int CMS_RESERVATION_STATE_CHANGE = 1311;
        public const int CMS_CARRIERACCESS_STATE_CHANGE = 1321;
        public const int CMS_ASSOCIATION_STATE_CHANGE = 1331;

        public const int CMS_CARRIERID_STATE_CHANGE = 1401;
        public const int CMS_CARRIERID_VERIFY_OK = 1411;
        public const int CMS_CARRIERID_VERIFY_FAILED = 1412;
        public const int CMS_CARRIER_DELETED = 1421;

        public const int CMS_SLOTMAP_STATE_CHANGE = 1501;
        public const int CMS_SLOTMAP_VERIFY_OK = 1511;
        public const int CMS_SLOTMAP_VERIFY_FAILED = 1512;

        public const int CMS_HOST_PROCEED_WITH_CARRIER = 1601;
        public const int CMS_HOST_CANCEL_CARRIER = 1602;
        public const int CMS_HOST_CANCEL_CARRIER_AT_PORT = 1603;
        public const int CMS_HOST_BIND = 1604;
        public const int CMS_HOST_CANCELBIND = 1605;
        public const int CMS_HOST_RESERVEATPORT = 1606;
        public const int CMS_HOST_CANCEL_RESERVATIONATPORT = 1607;
        public const int CMS_HOST_CANCEL_ALLCARRIEROUT = 1608;
        public const int CMS_HOST_CANCEL_CARRIER_NOTIFICATION = 1609;
        public const int CMS_HOST_CANCEL_CARRIER_OUT = 1610;
        public const int CMS_HOST_CARRIER_IN = 1611;
        public const int CMS_HOST_CARRIER_NOTIFICATION = 1612;
        public const int CMS_HOST_CARRIER_OUT = 1613;
        public const int CMS_HOST_CARRIER_RELEASE = 1614;

        public const int CMS_HOST_SET_ACCESSMODE_CHANGE = 1701;
        public const int CMS_HOST_SET_PORTSERVICE_CHANGE = 1702;

        public const int PJM_HOST_SET_PRJOB_CREATE = 1801;
        public const int PJM_HOST_SET_PRJOB_DEQUE = 1802;
        public const int PJM_HOST_SET_PRJOB_RECIPE_VAL = 1803;
        public const int PJM_HOST_SET_PRJOB_STARTMETHOD = 1804;
        public const int PJM_HOST_SET_PRJOB_COMMAND = 1805;
        public const int PJM_EQ_CREATE_PRJOB = 1809;

        public const int CJM_HOST_SET_CONTROLJOB_CREATE = 1901;
        public const int CJM_HOST_SET_CONTROLJOB_DELETE = 1902;
        public const int CJM_HOST_SET_CTRLJOB_COMMAND = 1905;
        public const int CJM_EQ_CREATE_CONTROLJOB = 1909;

        public const int STS_HOST_SET_SUBST_CREATE = 2001;
        public const int STS_HOST_SET_SUBST_DELETE =  2002;
        public const int STS_HOST_SET_PROCEED_SUBST = 2003;
        public const int STS_HOST_SET_CANCEL_SUBST =  2004;
    }

    internal static class EZGEM_EVENT
    {
        /// <summary>
        /// Grouped by range: 1 to 11 connection and key mode, 101 to 104 link test, 202 to 208
        /// message errors, 301 to 309 timeouts and retry limit, 401 and 402 message traffic, 1001
        /// and up control and host activity.
        /// </summary>
        public const int CONNECTED = 1;
        public const int DISCONNECTED = 2;
        public const int KEY_EVALUATION_MODE_START = 10;
        public const int KEY_RUNTIME_MODE_START = 11;
        public const int LINKTEST_REQUEST_IN = 101;
        public const int LINKTEST_REQUEST_OUT = 102;
        public const int LINKTEST_RESPONSE_IN = 103;
        public const int LINKTEST_RESPONSE_OUT = 104;
        public const int TRANSACTION_TIMEOUT = 202;
        public const int UNRECOGNIZED_DEVICEID = 203;
        public const int UNRECOGNIZED_STREAM = 204;
        public const int UNRECOGNIZED_FUNCTION = 205;
        public const int INVALID_DATA = 206;
        public const int DISCARD_MSG = 207;
        public const int ABORTMSG_IN = 208;
        public const int TIMEOUT_T1 = 301;
        public const int TIMEOUT_T2 = 302;
        public const int TIMEOUT_T3 = 303;
        public const int TIMEOUT_T4 = 304;
        public const int TIMEOUT_T5 = 305;
        public const int TIMEOUT_T6 = 306;
        public const int TIMEOUT_T7 = 307;
        public const int TIMEOUT_T8 = 308;
        public const int RETRY_LIMIT = 309;
        public const int MSG_IN = 401;
        public const int MSG_OUT = 402;
        public const int CONTROL_HOSTOFFLINE = 1001;
        public const int CONTROL_ONLINE_LOCAL = 1002;
        public const int CONTROL_ONLINE_REMOTE = 1003;
        public const int COMM_ESTABLISHED = 1010;
        public const int HOST_SENT_NEWECV = 1015;
        public const int TRACE_STARTED = 1021;
        public const int TRACE_STOPPED = 1022;
        public const int HOST_COMMAND = 1030;
        public const int SPOOL_UPDATED = 1040;
        public const int SPOOL_FULL = 1041;
        public const int TERMMSG = 1050;
        public const int TRANSACTION_OK = 1060;
        public const int VARIABLE_INDEADBAND = 1070;
    }

    internal static class GEM300_ERROR
    {
        // error code define
        public const int ERROR_GEM300_INVALID_JOBID = (-905);
        /// <summary>
        /// Every code is negative; -906 has no name here.
        /// </summary>
        public const int ERROR_GEM300_INVALID_CARRIER = (-907);
        public const int ERROR_GEM300_INVALID_SLOT = (-908);
        public const int ERROR_GEM300_INVALID_RECIPE = (-909);
        public const int ERROR_GEM300_INVALID_PRJOB = (-910);

    }

    internal static class CLAMP
    {
        public const int UNCLAMPED = 0;
        public const int CLAMPED = 1;
    }

    internal static class PRJOB_STATE
    {
        /// <summary>
        /// 255 lies outside the 0 to 10 range of real states, as in CTRLJOB_STATE.
        /// </summary>
        public const int NOSTATE = 255;
        public const int QUEUED = 0;
        public const int SETTINGUP = 1;
        public const int WAITINGFORSTART = 2;
        public const int PROCESSING = 3;
        public const int PROC_COMPLETED = 4;
        public const int PAUSING = 5;
        public const int PAUSED = 6;
        public const int STOPPING = 7;
        public const int STOPPED = 8;
        public const int ABORTING = 9;
        public const int ABORTED = 10;
    }

    internal static class PRJOB_COMMAND
    {
        /// <summary>
        /// Process job commands are strings, unlike the integer CJOB_COMMAND codes, and string
        /// equality in C# is case sensitive by default.
        /// </summary>
        public const string START = "START";
        public const string PAUSE = "PAUSE";
        public const string RESUME = "RESUME";
        public const string CANCEL = "CANCEL";
        public const string ABORT = "ABORT";
    }
}

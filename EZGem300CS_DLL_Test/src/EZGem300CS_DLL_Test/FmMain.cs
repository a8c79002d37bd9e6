/*
 * Runs an equipment-side GEM and GEM300 test form around one CEZGem300Lib instance. Form1_Load
 * subscribes the library's event and message callbacks and turns on a startup timer. GemStart
 * registers the CEIDs, SVIDs, ECIDs, ALIDs and remote commands, turns off automatic replies for
 * four message types, then starts the library and configures two load ports. Library events arrive
 * in OnEventReceived, which drains the event queue through ProcessEvent; ProcessEvent sends ids
 * above 1300 on to OnGem300Event, and raw SECS messages go to OnMsgReceived, which builds the
 * replies that were turned off. Control-state and START/STOP handling set SVIDs 2001 and 2005
 * before sending CEIDs 1001 to 1005.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GEM300DEFINE;

namespace EZGem300CS_DLL_Test
{
    public partial class FmMain : Form
    {
        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern IntPtr SendMessageA(IntPtr hWnd, UInt32 Msg, IntPtr wParam, IntPtr lParam);
        public const int WM_COPYDATA = 0x4A;

        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.ListBox listLog;
        private System.Windows.Forms.Label txtConnection;
        private System.Windows.Forms.Label txtControlState;
        private System.Windows.Forms.Button btnOffline;
        private System.Windows.Forms.Button btnOnlineLocal;
        private System.Windows.Forms.Button btnOnlineRemote;
        private System.Windows.Forms.Button btnAlarmSet;
        private System.Windows.Forms.Button btnAlarmClear;
        private System.Windows.Forms.Button btnProcessEnd;
        private System.Windows.Forms.Button btnProcessStart;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox cb_accessMode;
        private System.Windows.Forms.GroupBox gb_port;
        private System.Windows.Forms.RadioButton m_radioLoadPort2;
        private System.Windows.Forms.RadioButton m_radioLoadPort1;
        private System.Windows.Forms.Button btn_LoadRequest;
        private System.Windows.Forms.CheckBox cb_SlotMapVerificationHost;
        private System.Windows.Forms.CheckBox cb_CarrierVerificationHost;
        private System.Windows.Forms.Button btn_SetTransferState;
        private System.Windows.Forms.ComboBox cb_TransferState;
        private System.Windows.Forms.Button btn_LoadComplete;
        private System.Windows.Forms.Button btn_Clamped;
        private System.Windows.Forms.Button btn_Unclamped;
        private System.Windows.Forms.Button btn_CarrierIdRead;
        private System.Windows.Forms.TextBox tb_carrierid;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button btn_CarrierVerifyNG;
        private System.Windows.Forms.Button btn_CarrierVerifyOk;
        private System.Windows.Forms.Button btn_CarrierUndocked;
        private System.Windows.Forms.Button btn_CarrierDocked;
        private System.Windows.Forms.Button btn_CarrierDoorClosed;
        private System.Windows.Forms.Button btn_CarrierDoorOpen;
        private System.Windows.Forms.TextBox tb_CarrierSlotMap;
        private System.Windows.Forms.Button btn_CarrierSlotMapRead;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Button btn_SlotMapVerifyNG;
        private System.Windows.Forms.Button btn_SlotMapVerifyOK;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button btn_UnloadRequest;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Button btn_Refresh;
        private System.Windows.Forms.ListBox listPRJob;
        private System.Windows.Forms.ComboBox cb_PrjobCarrierID;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox tb_autostart;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tb_carriers;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btn_DeletePrJob;
        private System.Windows.Forms.TextBox tb_ppid;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox tb_params;
        private System.Windows.Forms.Button btn_SetPrJobState;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox tb_PrJobState;
        private System.Windows.Forms.Button btn_ReadParameter;
        private System.Windows.Forms.ListBox listGem300Log;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.Button btn_deleteAllCtrlJob;
        private System.Windows.Forms.Button btn_SetCtrlJob;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox tb_CtrlJobAutoStart;
        private System.Windows.Forms.Button btn_deteteCtrlJob;
        private System.Windows.Forms.Button btn_refresh_CJob;
        private System.Windows.Forms.ListBox listCtrlJob;
        private System.Windows.Forms.ListBox listPrJobInCtrlJob;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox tb_CtrlJobState;
        private System.Windows.Forms.Button btn_exit;
        private System.Windows.Forms.Button btn_InService;
        private System.Windows.Forms.GroupBox groupBox9;
        private System.Windows.Forms.Button button5;
        private System.Windows.Forms.ComboBox cb_CarrierAccessMode;
        private System.Windows.Forms.ComboBox cb_ctrlJobState;
        /// <summary>
        /// Form1_Load turns this timer on, and GemStart turns it off as its first step.
        /// </summary>
        private System.Windows.Forms.Timer timer_startgem;
        private System.Windows.Forms.Button button15;
        private System.Windows.Forms.Button btnDelControlJob;
        private System.Windows.Forms.TextBox textBox_test;
        private System.Windows.Forms.Button btn_DelPrJob;
        private System.Windows.Forms.TextBox textBox_test_prjobid;
        private System.Windows.Forms.Button btn_GetControlJob;
        private System.Windows.Forms.Button button_test_prjobcreate;
        private System.Windows.Forms.TextBox textBox_Create_PrJobId;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox textBox_prjob_autostart;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox textBox_createpj_carrierlist;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox textBox_caretepj_slotmap;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox textBox_createpj_ppid;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox textBox_createcj_id;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.TextBox textBox_createcj_autostart;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.TextBox textBox_createcj_prjlist;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Button btnCreateCtrlJob;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.GroupBox groupBox8;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ListBox listBatch2Subst;
        private System.Windows.Forms.ListBox listBatch1Subst;
        private System.Windows.Forms.ListBox listBatchLoc;
        private System.Windows.Forms.ListBox listSubstrate;
        private System.Windows.Forms.ListBox listLocation;
        private System.Windows.Forms.Timer timer_SubstTracking;
        private System.Windows.Forms.Button btn_BatchMove2;
        private System.Windows.Forms.Button btn_BatchMove1;
        private System.Windows.Forms.ComboBox comboSubstID;
        private System.Windows.Forms.Button btn_DeleteAllSubstrate;
        private System.Windows.Forms.Button btn_DeleteSubstrate;
        private System.Windows.Forms.Button btn_CreateSubstrate;
        private System.Windows.Forms.Button btn_SubstMove;
        private System.Windows.Forms.ComboBox comboTranState;
        private System.Windows.Forms.ComboBox comboSubstLoc;
        private System.Windows.Forms.Button btn_SetState;
        private System.Windows.Forms.ComboBox comboStateValue;
        private System.Windows.Forms.ComboBox comboStateMode;
        private System.Windows.Forms.TextBox tb_SubstIDRead;
        private System.Windows.Forms.Button btn_SetSubstIDReading;
        private System.Windows.Forms.ComboBox comboSubstReadResult;
        public System.Windows.Forms.Button btnDeleteAllCarrier;
        private System.Windows.Forms.Button btnDeleteCarrier;
        private System.Windows.Forms.TextBox txtCarrierID_Delete;
        public System.Windows.Forms.ComboBox comboObjType;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label21;
        public System.Windows.Forms.ComboBox comboObjID;
        private System.Windows.Forms.Label label22;
        public System.Windows.Forms.ComboBox comboAttr;
        private System.Windows.Forms.Button btnGetAttrName;
        private System.Windows.Forms.Button btnGetAttrData;
        private System.Windows.Forms.Button btnGetAllAttrData;
        private System.Windows.Forms.Button btnPJParamSet;
        private System.Windows.Forms.DataGridView gridLoadPort;
        private System.Windows.Forms.DataGridView gridCarrier;
        private System.Windows.Forms.Timer timerCMS;

        /// <summary>
        /// This is the one library instance that every handler and setup method below works
        /// through; its callbacks are attached in Form1_Load.
        /// </summary>
        private EZGem300CS.CEZGem300Lib m_gem = new EZGem300CS.CEZGem300Lib();

        /// <summary>
        /// GemStart sets this back to false after each successful library start.
        /// </summary>
        public bool m_bCarrierVerifyOK = false;
        public string m_strPrJobCarrierCount = "";
        public string m_strPrJobParams = "";
        public string m_strPrJobState = "";

        private System.ComponentModel.IContainer components = null;

        public FmMain()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Wires the callbacks before anything else so that events and messages raised once the
        /// library starts have a handler; the library itself is only started later, by GemStart.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            // Both callbacks pass in only ids and numeric parameters; each handler then pulls the
            // details back out of m_gem with getters that take that id.
            m_gem.OnEZGemEvent += new EZGem300CS.ON_EZGEM_EVENT(OnEventReceived);
            m_gem.OnEZGemMsg += new EZGem300CS.ON_EZGEM_MSG(OnMsgReceived);
 
            // Load port 1 is selected at start, and port 2 is explicitly cleared.
            m_radioLoadPort1.Checked = true;
            m_radioLoadPort2.Checked = false;

            // GemStart turns this timer back off first thing, and btnStart_Click offers a second
            // path into GemStart.
            timer_startgem.Enabled = true;

        }
        
        /// <summary>
        /// Drains every terminal text line that is attached to one host message id and logs each
        /// one with its terminal id; a message id with no lines produces no log entry.
        /// </summary>
        void OnTerminalMsg(int lMsgId)
        {
            int nTid = 0;
            string szMsg = "";

            // GetTerminalMsg returns a negative value when no lines are left for this id, and that
            // is the only exit from the loop; nTid and szMsg are overwritten on each pass.
            while (true)
            {
                int nRet = m_gem.GetTerminalMsg(lMsgId, ref nTid, ref szMsg);
                if (nRet < 0) break;

                AddLog("MESSAGE:(" + nTid.ToString() + ") " + szMsg);
            }
        }

        /// <summary>
        /// Applies each equipment constant the host sent in one message and then acknowledges the
        /// message once. The values are passed to SetECValue in the same order the library hands
        /// them out.
        /// </summary>
        void OnHostSentECV(int lMsgId)
        {
            int nEcid = 0;
            string szValue = "";

            // Each pass fetches one ECID and its text value; the loop ends on the first negative
            // return, so an empty request goes straight to the reply.
            while (true)
            {
                int nRet = m_gem.GetHostSetECID(lMsgId, ref nEcid, ref szValue);
                if (nRet < 0)
                    break;

                AddLog("(HOST SET) NEW EC: " + nEcid.ToString() + "=" + szValue);

                // This is the same SetECValue call AddECID uses for its start values, so a host
                // value goes through whatever range SetECRange set for that ECID.
                m_gem.SetECValue(nEcid, szValue);
            }

            // A single reply with code 0 goes out after the loop ends, whether any pairs were read
            // or none.
            m_gem.ReplyHostSetECID(lMsgId, 0);
        }

        /// <summary>
        /// Logs a host remote command and its parameters, acknowledges it with code 0, and then
        /// acts only on START and STOP.
        /// </summary>
        void OnRemoteCommand(int lMsgId)
        {
            string szRCmd = "", szParam = "", szValue = "";
            int nFormatCode = 0;

            // The return value is used as the parameter count; a zero or negative count skips the
            // loop below, and the command name is logged either way.
            int nParamCount = m_gem.GetRemoteCommand(lMsgId, ref szRCmd);
            AddLog("RCMD=" + szRCmd);

            // Parameters are read by index from 0 to count minus 1, and each one gives its name,
            // text value and format code through the same three ref variables.
            for (int i = 0; i < nParamCount; i++)
            {
                m_gem.GetRemoteCommandParam(lMsgId, i, ref szParam, ref szValue, ref nFormatCode);
                AddLog("PARAM: " + szParam + "=" + szValue + ", Format=" + nFormatCode.ToString());
            }

            // Every command gets code 0 here, including PP-SELECT, which GemStart also registers.
            // The reply goes out before START or STOP changes any value.
            m_gem.ReplyRemoteCommand(lMsgId, 0);

            // The comparison is exact and case-sensitive, so "start" matches neither branch and
            // gets only the reply above.
            if (szRCmd == "START")
            {
                // SVID 2005 is registered in AddSVID as PROCESS JOB STATE with format U1. It is
                // set before CEID 1004, which AddCEID names PROCESS STARTED, is sent. STOP below
                // mirrors this with "0" and CEID 1005.
                m_gem.SetSVIDValue(2005, "1");
                m_gem.SendEventReport(1004);
            }
            else if (szRCmd == "STOP")
            {
                m_gem.SetSVIDValue(2005, "0");
                m_gem.SendEventReport(1005);
            }
        }

        /// <summary>
        /// Central dispatch for one library event. For most cases lParam carries extra data, such
        /// as a stream/function pair, a message id or a trace id. Ids above 1300 are handed to
        /// OnGem300Event, and any other id that matches no case below is dropped without a log
        /// entry.
        /// </summary>
        void ProcessEvent(short nEventId, int lParam)
        {
            // GEM300 Event는 따로 처리 한다.
            if( nEventId > 1300 )
            {
                // The return keeps an id above 1300 out of the switch below, even if its value
                // equals one of the cases there.
                OnGem300Event(nEventId, lParam);
                return;
            }

            // Each control-state case writes SVID 2001 and sends the matching CEID: host offline
            // uses 1 and 1001, online local uses 2 and 1002, and online remote uses 3 and 1003.
            // AddCEID names these CEIDs OFFLINE, LOCAL and REMOTE.
            switch (nEventId)
            {
                case EZGEM_EVENT.CONNECTED:
                    AddLog("[EVENT] CONNECTED");
                    txtConnection.Text = "CONNECTED";
                    break;

                case EZGEM_EVENT.DISCONNECTED:
                    AddLog("[EVENT] NOT CONNECTED");
                    txtConnection.Text = "NOT CONNECTED";
                    txtControlState.Text = "NOT COMMUNICATING";
                    break;

                case EZGEM_EVENT.MSG_IN:
                    // lParam packs stream times 1000 plus function. For example, 6011 gives 6011 /
                    // 1000 = 6 and 6011 % 1000 = 11, which logs "S6F11".
                    AddLog("(MSG<<) S" + (lParam / 1000).ToString() + "F" + (lParam % 1000).ToString());
                    break;

                case EZGEM_EVENT.MSG_OUT:
                    AddLog("(MSG>>) S" + (lParam / 1000).ToString() + "F" + (lParam % 1000).ToString());
                    break;

                case EZGEM_EVENT.CONTROL_HOSTOFFLINE:
                    AddLog("[EVENT] CONTROL STATE = HOST OFFLINE");
                    txtControlState.Text = "HOST OFFLINE";
                    m_gem.SetSVIDValue(2001, "1");
                    m_gem.SendEventReport(1001);
                    break;

                case EZGEM_EVENT.CONTROL_ONLINE_LOCAL:
                    AddLog("[EVENT] CONTROL STATE = ONLINE_LOCAL");
                    txtControlState.Text = "ONLINE LOCAL";
                    m_gem.SetSVIDValue(2001, "2");
                    m_gem.SendEventReport(1002);
                    // In online local the four carrier-ID and slot-map verify buttons are enabled,
                    // and online remote disables them again. Only these two cases change the
                    // buttons.
                    btn_CarrierVerifyOk.Enabled = true;
                    btn_CarrierVerifyNG.Enabled = true;
                    btn_SlotMapVerifyOK.Enabled = true;
                    btn_SlotMapVerifyNG.Enabled = true;
                    break;
                    
                case EZGEM_EVENT.CONTROL_ONLINE_REMOTE:
                    AddLog("[EVENT] CONTROL STATE = ONLINE_REMOTE");
                    txtControlState.Text = "ONLINE REMOTE";
                    m_gem.SetSVIDValue(2001, "3");
                    m_gem.SendEventReport(1003);
                    btn_CarrierVerifyOk.Enabled = false;
                    btn_CarrierVerifyNG.Enabled = false;
                    btn_SlotMapVerifyOK.Enabled = false;
                    btn_SlotMapVerifyNG.Enabled = false;
                    break;

                // Only the label changes on this event; no SVID is set and no report is sent.
                case EZGEM_EVENT.COMM_ESTABLISHED:
                    txtControlState.Text = "COMMUNICATING";
                    break;

                case EZGEM_EVENT.HOST_COMMAND:
                    OnRemoteCommand(lParam);
                    break;

                case EZGEM_EVENT.HOST_SENT_NEWECV:
                    OnHostSentECV(lParam);
                    break;

                case EZGEM_EVENT.TERMMSG:
                    OnTerminalMsg(lParam);
                    break;

                case EZGEM_EVENT.SPOOL_UPDATED:
                    AddLog("[EVENT] SPOOL UPDATED. SPOOL=" + m_gem.GetSpoolCount().ToString());
                    break;

                case EZGEM_EVENT.SPOOL_FULL:
                    AddLog("[EVENT] SPOOL FULL.  SPOOL=" + m_gem.GetSpoolCount().ToString());
                    // SPOOL 시작 시간과 SPOOL FULL 시간을 조회 한다.
                    string szStartTime = "", szFullTime = "";
                    // szStartTime and szFullTime are declared inside this case section; C# scopes
                    // them over the whole switch block.
                    m_gem.GetSpoolTime(ref szStartTime, ref szFullTime);
                    AddLog("START=" + szStartTime + " , FULL=" + szFullTime);
                    break;

                case EZGEM_EVENT.TRACE_STARTED:
                    // For trace events lParam is the trace id, which is passed straight to
                    // GetTraceInfo.
                    AddLog(string.Format("TraceStarted. TRID={0}", lParam));

                    // 조회한 Trace 정보가 기존에 등록한 Trace 정보와 동일한지 확인
                    int nDSPer = 0, nTotSmpl = 0;
                    string szRptIDs = "", szSvIDs = "";
                    int nResult = m_gem.GetTraceInfo(lParam, ref nDSPer, ref nTotSmpl, ref szRptIDs, ref szSvIDs);
                    // The tripled braces print literal braces around the report ids. With nResult
                    // 0, 10, 5, report ids "1,2" and SV ids "2001" the line reads "GetTraceInfo=0
                    // : 10,5,{1,2},2001".
                    AddLog(string.Format("GetTraceInfo={0} : {1},{2},{{{3}}},{4}", nResult, nDSPer, nTotSmpl, szRptIDs, szSvIDs));
                    break;

                case EZGEM_EVENT.TRACE_STOPPED:
                    AddLog(string.Format("TraceStopped. TRID={0}", lParam));

                    // 조회한 Trace 정보가 기존에 등록한 Trace 정보와 동일한지 확인
                    nDSPer = 0; nTotSmpl = 0; szRptIDs = ""; szSvIDs = "";
                    // These locals were declared in the TRACE_STARTED section. C# scopes them over
                    // the whole switch block, but they must be assigned before being passed by
                    // ref, so the line above resets them first.
                    nResult = m_gem.GetTraceInfo(lParam, ref nDSPer, ref nTotSmpl, ref szRptIDs, ref szSvIDs);
                    AddLog(string.Format("GetTraceInfo={0} : {1},{2},{{{3}}},{4}", nResult, nDSPer, nTotSmpl, szRptIDs, szSvIDs));
                    break;
            }
        }


        /// <summary>
        /// Handles the GEM300 events that ProcessEvent forwards. The carrier state-change and
        /// verification cases only log a decoded port and state. Host-request cases pass lParam,
        /// used as a message id, to a dedicated OnEvent_ handler, and the four substrate requests
        /// share a single handler.
        /// </summary>
        public void OnGem300Event(short nEventID, int lParam)
        {
            // The same int is read two ways, as a port/state pair in the logging cases and as a
            // message id in the forwarding cases; which one applies depends only on the case.
            int lMsgId = lParam;

            switch (nEventID)
            {
                case EZGEM_EVENT300.CMS_TRANSFER_STATE_CHANGE:
                    // lParam packs port times 1000 plus state. For example, 2003 logs Port=2,
                    // State=3.
                    AddGem300Log(string.Format("Transfer State Changed.  Port={0}, State={1}", lParam / 1000, lParam % 1000));
                    break;

                case EZGEM_EVENT300.CMS_RESERVATION_STATE_CHANGE:
                    AddGem300Log(string.Format("Port-Carrier Reservation State Changed.  Port={0}, State={1}", lParam / 1000, lParam % 1000));
                    break;

                case EZGEM_EVENT300.CMS_CARRIERACCESS_STATE_CHANGE:
                    AddGem300Log(string.Format("Carrier Access State Changed.  Port={0}, State={1}", lParam / 1000, lParam % 1000));
                    break;

                case EZGEM_EVENT300.CMS_ASSOCIATION_STATE_CHANGE:
                    AddGem300Log(string.Format("Association State Changed.  Port={0}, State={1}", lParam / 1000, lParam % 1000));
                    break;

                case EZGEM_EVENT300.CMS_CARRIER_DELETED:
                    AddGem300Log(string.Format("Carrier ID Deleted.  Port={0}, State={1}", lParam / 1000, lParam % 1000));
                    break;

                case EZGEM_EVENT300.CMS_CARRIERID_STATE_CHANGE:
                    AddGem300Log(string.Format("Carrier ID State Changed.  Port={0}, State={1}", lParam / 1000, lParam % 1000));
                    break;

                case EZGEM_EVENT300.CMS_CARRIERID_VERIFY_OK:
                    AddGem300Log(string.Format("Carrier ID Verification OK.  Port={0}, State={1}", lParam / 1000, lParam % 1000));
                    break;

                case EZGEM_EVENT300.CMS_CARRIERID_VERIFY_FAILED:
                    AddGem300Log(string.Format("Carrier ID Verification FAILED.  Port={0}, State={1}", lParam / 1000, lParam % 1000));
                    break;

                case EZGEM_EVENT300.CMS_SLOTMAP_STATE_CHANGE:
                    AddGem300Log(string.Format("SlotMap State Changed.  Port={0}, State={1}", lParam / 1000, lParam % 1000));
                    break;

                case EZGEM_EVENT300.CMS_SLOTMAP_VERIFY_OK:
                    AddGem300Log(string.Format("SlotMap Verification OK.  Port={0}, State={1}", lParam / 1000, lParam % 1000));
                    break;

                case EZGEM_EVENT300.CMS_SLOTMAP_VERIFY_FAILED:
                    AddGem300Log(string.Format("SlotMap Verification FAILED.  Port={0}, State={1}", lParam / 1000, lParam % 1000));
                    break;
                case EZGEM_EVENT300.PJM_EQ_CREATE_PRJOB:
                    // Host samples Material;
                    AddGem300Log(string.Format("EQ create PrJob"));
                    break;
                case EZGEM_EVENT300.CJM_EQ_CREATE_CONTROLJOB:
                     //Host samples Material;
                    AddGem300Log(string.Format("EQ create CtrlJob"));
                    break;
                case EZGEM_EVENT300.CMS_HOST_SET_ACCESSMODE_CHANGE:
                    // From here on, each host request is passed on by message id, and any
                    // acknowledgement is left to the called handler; this switch sends no reply
                    // itself.
                    OnEvent_HostSetLoadPortAccessMode(lMsgId);
                    break;
                case EZGEM_EVENT300.CMS_HOST_SET_PORTSERVICE_CHANGE:
                    OnEvent_HostSetLoadPortServiceMode(lMsgId);
                    break;

                case EZGEM_EVENT300.CMS_HOST_PROCEED_WITH_CARRIER:
                    OnEvent_ProceedWithCarrier(lMsgId);
                    break;

                case EZGEM_EVENT300.CMS_HOST_CANCEL_CARRIER:
                    OnEvent_CancelCarrier(lMsgId);
                    break;

                case EZGEM_EVENT300.CMS_HOST_CANCEL_CARRIER_AT_PORT:
                    OnEvent_CancelCarrierAtPort(lMsgId);
                    break;                    
                case EZGEM_EVENT300.CMS_HOST_BIND:
                    OnEvent_Bind(lMsgId);
                    break;

                case EZGEM_EVENT300.CMS_HOST_CANCELBIND:
                    OnEvent_CancelBind(lMsgId);
                    break;

                case EZGEM_EVENT300.CMS_HOST_RESERVEATPORT:
                    OnEvent_ReserveAtPort(lMsgId);
                    break;

                case EZGEM_EVENT300.CMS_HOST_CANCEL_RESERVATIONATPORT:
                    OnEvent_CancelReservationAtPort(lMsgId);
                    break;

                case EZGEM_EVENT300.CMS_HOST_CANCEL_ALLCARRIEROUT:
                    OnEvent_CancelAllCarrierOut(lMsgId);
                    break;

                case EZGEM_EVENT300.CMS_HOST_CANCEL_CARRIER_NOTIFICATION:
                    OnEvent_CancelCarrierNotification(lMsgId);
                    break;

                case EZGEM_EVENT300.CMS_HOST_CANCEL_CARRIER_OUT:
                    OnEvent_CancelCarrierOut(lMsgId);
                    break;

                case EZGEM_EVENT300.CMS_HOST_CARRIER_IN:
                    OnEvent_CarrierIn(lMsgId);
                    break;

                case EZGEM_EVENT300.CMS_HOST_CARRIER_NOTIFICATION:
                    OnEvent_CarrierNotification(lMsgId);
                    break;

                case EZGEM_EVENT300.CMS_HOST_CARRIER_OUT:
                    OnEvent_CarrierOut(lMsgId);
                    break;

                case EZGEM_EVENT300.CMS_HOST_CARRIER_RELEASE:
                    OnEvent_CarrierRelease(lMsgId);
                    break;

                case EZGEM_EVENT300.PJM_HOST_SET_PRJOB_CREATE:
                    OnEvent_HostSetPrJobCreate(lMsgId);
                    break;
                case EZGEM_EVENT300.PJM_HOST_SET_PRJOB_DEQUE:
                    OnEvent_HostSetPrJobDeque(lMsgId);
                    break;

                case EZGEM_EVENT300.PJM_HOST_SET_PRJOB_RECIPE_VAL:
                    OnEvent_HostSetPrJobParamValue(lMsgId);
                    break;

                case EZGEM_EVENT300.PJM_HOST_SET_PRJOB_STARTMETHOD:
                    OnEvent_HostSetPrJobStartMethod(lMsgId);
                    break;

                case EZGEM_EVENT300.PJM_HOST_SET_PRJOB_COMMAND:
                    OnEvent_PrJobCommand(lMsgId);
                    break;

                case EZGEM_EVENT300.CJM_HOST_SET_CONTROLJOB_CREATE: // for test
                    OnEvent_HostSetControlJobCreate(lMsgId);
                    break;

                case EZGEM_EVENT300.CJM_HOST_SET_CTRLJOB_COMMAND: // for test
                    OnEvent_CtrlJobCommand(lMsgId);
                    break;

                case EZGEM_EVENT300.CJM_HOST_SET_CONTROLJOB_DELETE: // for test
                    // The only action for a control-job delete is to log the count of control jobs
                    // that GetCtrlJobCount returns after the event.
                    AddGem300Log(string.Format("Control Job Deleted.  CJobCount={0}", m_gem.GetCtrlJobCount()));
                    break;

                // Create, delete, proceed and cancel share one handler, which gets only the
                // message id and not this event id.
                case EZGEM_EVENT300.STS_HOST_SET_SUBST_CREATE:
                case EZGEM_EVENT300.STS_HOST_SET_SUBST_DELETE:
                case EZGEM_EVENT300.STS_HOST_SET_PROCEED_SUBST:
                case EZGEM_EVENT300.STS_HOST_SET_CANCEL_SUBST:
                    // sample
                    OnEvent_HostSetSubstAction(lMsgId);
                    break;

            }
        }

        /// <summary>
        /// Library event callback. It handles the event it was given and then pulls further events
        /// from the library queue one at a time. All of them go through ProcessEvent, in the order
        /// they are fetched.
        /// </summary>
        void OnEventReceived(IntPtr lpParam, short nEventId, int lParam)
        {
            // The event that came with the callback is processed first, before the queue is
            // polled.
            ProcessEvent(nEventId, lParam);

            while (true)
            {
                // The nEventId and lParam parameters are reused as ref outputs, so each pass
                // overwrites them with the next queued event.
                int nRet = m_gem.GetNextEvent(ref nEventId, ref lParam);

               
                // A negative return means the queue is empty; no other condition ends the loop.
                if( nRet < 0 ) break;

                ProcessEvent(nEventId, lParam);
            }
        }

        /// <summary>
        /// Handles raw SECS messages. It reads the header, answers S7F17, S7F19 and S1F5 with built
        /// replies when the W-bit is set and closes them otherwise, and resets S3F17 and S1F15
        /// without a reply. Other messages are left untouched. Afterwards it trims listLog to at
        /// most 25 entries, removing from index 0: with 30 entries the oldest 5 go.
        /// </summary>
        void OnMsgReceived(IntPtr lpParam, int lMsgId)
        {
            short nStrm = 0, nFunc = 0, nWBit = 0;
            int nObjId = 0;

            // Fills the stream, function, W-bit and object id from the message id. nObjId is not
            // read afterwards.
            m_gem.GetMsgInfo(lMsgId, ref nStrm, ref nFunc, ref nWBit, ref nObjId);

            // Automatic replies for S7F17, S7F19, S3F17 and S1F5 are turned off in GemStart, so these
            // branches build or reset the responses themselves. Removing a branch leaves that
            // message without a reply.
            if (nStrm == 7 && nFunc == 17)
            {
                // A reply is built only when the host asked for one through the W-bit; otherwise
                // the received message is closed.
                if (nWBit == 1)
                {
                    // Steps into the top-level list and then reads a single ASCII item. Only that
                    // first PPID is read, and it is only logged after the reply has gone out.
                    m_gem.GetListItem(lMsgId);

                    string szPPID = "";
                    m_gem.GetAsciiItem(lMsgId, ref szPPID);

                    // CreateReplyMsg returns a new handle, and lMsgId is reassigned so that every
                    // later call builds the reply instead of reading the request.
                    lMsgId = m_gem.CreateReplyMsg(lMsgId);
                    m_gem.OpenListItem(lMsgId);

                    // The list is closed with nothing added, so the S7F18 reply is an empty list.
                    m_gem.CloseListItem(lMsgId);
                    m_gem.SendMsg(lMsgId);
                    AddLog(szPPID);
                }
                else
                    m_gem.CloseMsg(lMsgId);
            }
            else if (nStrm == 3 && nFunc == 17)
            {
                // After opening the list the message is reset and no reply is built in this
                // branch.
                m_gem.GetListItemOpen(lMsgId);
                m_gem.ResetMsgReceived(lMsgId);
            }
            else if (nStrm == 1 && nFunc == 15)
            {
                m_gem.ResetMsgReceived(lMsgId);
            }
            else if (nStrm == 1 && nFunc == 5)
            {
                // No status form is defined here, so the S1F6 reply is an empty list.
                if (nWBit == 1)
                {
                    // The same reply-handle swap as for S7F17 is used here; Open followed directly
                    // by Close yields an empty list.
                    lMsgId = m_gem.CreateReplyMsg(lMsgId);
                    m_gem.OpenListItem(lMsgId);
                    m_gem.CloseListItem(lMsgId);
                    m_gem.SendMsg(lMsgId);
                }
                else
                    m_gem.CloseMsg(lMsgId);
            }
            else if (nStrm == 7 && nFunc == 19)
            {
                if (nWBit == 1)
                {
                    lMsgId = m_gem.CreateReplyMsg(lMsgId);
                    m_gem.OpenListItem(lMsgId);

                    // The reply lists four fixed PPIDs. Each length argument of 5 matches the five
                    // characters of its string, for example "PPID1".
                    m_gem.AddAsciiItem(lMsgId, "PPID1", 5);
                    m_gem.AddAsciiItem(lMsgId, "PPID2", 5);
                    m_gem.AddAsciiItem(lMsgId, "PPID3", 5);
                    m_gem.AddAsciiItem(lMsgId, "PPID4", 5);

                    m_gem.CloseListItem(lMsgId);
                    m_gem.SendMsg(lMsgId);
                }
                else
                    m_gem.CloseMsg(lMsgId);
            }

            // clear log window, every received message
            while (listLog.Items.Count > 25)
                listLog.Items.RemoveAt(0);
        }

        /// <summary>
        /// Registers eight alarms, ALIDs 4001 to 4008, in order, each with a name and a third text
        /// argument from "1" to "8". GemStart calls this before the library starts.
        /// </summary>
        public void AddALID()
        {
            m_gem.AddALID(4001, "ALARM_1", "1");
            m_gem.AddALID(4002, "ALARM_2", "2");
            m_gem.AddALID(4003, "ALARM_3", "3");
            m_gem.AddALID(4004, "ALARM_4", "4");
            m_gem.AddALID(4005, "ALARM_5", "5");
            m_gem.AddALID(4006, "ALARM_6", "6");
            m_gem.AddALID(4007, "ALARM_7", "7");
            m_gem.AddALID(4008, "ALARM_8", "8");
        }

        /// <summary>
        /// Registers 40 CEIDs before start: eight named ones, 1001 to 1008, and four blocks of
        /// eight numbered ones, 1011 to 1048. In the shown code only 1001 to 1005 are sent, by
        /// ProcessEvent and OnRemoteCommand.
        /// </summary>
        public void AddCEID()
        {
            // CEIDs needed for this exercise
            m_gem.AddCEID(1001, "OFFLINE", "");
            m_gem.AddCEID(1002, "LOCAL", "");
            m_gem.AddCEID(1003, "REMOTE", "");
            m_gem.AddCEID(1004, "PROCESS STARTED", "");
            m_gem.AddCEID(1005, "PROCESS STOPPED", "");
            m_gem.AddCEID(1006, "RECIPE  CREATED", "");
            m_gem.AddCEID(1007, "RECIPE  UPDATED", "");
            m_gem.AddCEID(1008, "RECIPE  DELETED", "");
            // Now these are just dummy CEIDs
            m_gem.AddCEID(1011, "1011", "");
            m_gem.AddCEID(1012, "1012", "");
            m_gem.AddCEID(1013, "1013", "");
            m_gem.AddCEID(1014, "1014", "");
            m_gem.AddCEID(1015, "1015", "");
            m_gem.AddCEID(1016, "1016", "");
            m_gem.AddCEID(1017, "1017", "");
            m_gem.AddCEID(1018, "1018", "");

            m_gem.AddCEID(1021, "1021", "");
            m_gem.AddCEID(1022, "1022", "");
            m_gem.AddCEID(1023, "1023", "");
            m_gem.AddCEID(1024, "1024", "");
            m_gem.AddCEID(1025, "1025", "");
            m_gem.AddCEID(1026, "1026", "");
            m_gem.AddCEID(1027, "1027", "");
            m_gem.AddCEID(1028, "1028", "");

            m_gem.AddCEID(1031, "1031", "");
            m_gem.AddCEID(1032, "1032", "");
            m_gem.AddCEID(1033, "1033", "");
            m_gem.AddCEID(1034, "1034", "");
            m_gem.AddCEID(1035, "1035", "");
            m_gem.AddCEID(1036, "1036", "");
            m_gem.AddCEID(1037, "1037", "");
            m_gem.AddCEID(1038, "1038", "");

            m_gem.AddCEID(1041, "1041", "");
            m_gem.AddCEID(1042, "1042", "");
            m_gem.AddCEID(1043, "1043", "");
            m_gem.AddCEID(1044, "1044", "");
            m_gem.AddCEID(1045, "1045", "");
            m_gem.AddCEID(1046, "1046", "");
            m_gem.AddCEID(1047, "1047", "");
            m_gem.AddCEID(1048, "1048", "");
        }

        /// <summary>
        /// Defines six equipment constants with units and formats. Only the U2 ones, 3001, 3003 and
        /// 3005, get a range and a start value here.
        /// </summary>
        public void AddECID()
        {
            m_gem.AddECID(3001, "1PARAM_U2", "mm", "U2");
            m_gem.AddECID(3002, "2PARAM_A" , "gram" , "A");
            m_gem.AddECID(3003, "3PARAM_U2", "mm", "U2");
            m_gem.AddECID(3004, "4PARAM_A", "gram", "A");
            m_gem.AddECID(3005, "5PARAM_U2", "mm", "U2");
            m_gem.AddECID(3006, "6PARAM_A", "gram", "A");

            // The range is set before the value so that the start value sits inside it: 500 is
            // within 100 to 1000, and 50 is within 10 to 100 for both 3003 and 3005.
            m_gem.SetECRange(3001, "100", "1000");
            m_gem.SetECValue(3001, "500");

            m_gem.SetECRange(3003, "10", "100");
            m_gem.SetECValue(3003, "50");

            m_gem.SetECRange(3005, "10", "100");
            m_gem.SetECValue(3005, "50");
        }

        /// <summary>
        /// Defines the status variables. Ids 2001 to 2006 are typed but get no start value here,
        /// and ProcessEvent and OnRemoteCommand later set 2001 and 2005. Ids 2011 to 2022 and 2111
        /// to 2122 cover one scalar and one array of each SECS format, with start values given as
        /// text.
        /// </summary>
        public void AddSVID()
        {
            // The third argument is the format name, and the fourth is left empty for every SVID
            // here.
            m_gem.AddSVID(2001, "CONTROL STATE", "U1","");
            m_gem.AddSVID(2002, "PPID", "A", "");
            m_gem.AddSVID(2003, "LOTID", "A", "");
            m_gem.AddSVID(2004, "ALARM SET", "L", "");
            m_gem.AddSVID(2005, "PROCESS JOB STATE", "U1", "" );
            m_gem.AddSVID(2006, "WAFER SLOT ID", "OBJECT", "");

            m_gem.AddSVID(2011, "SV_2011", "BINARY", "");
            // Every value is passed as a string, whatever its format. For example, "200" for U1
            // 2013 is within 0 to 255, and "-100" for I1 2017 is within -128 to 127.
            m_gem.SetSVIDValue(2011, "10");

            m_gem.AddSVID(2012, "SV_2012", "BOOL", "");
            m_gem.SetSVIDValue(2012, "1");

            m_gem.AddSVID(2013, "SV_2013", "U1", "");
            m_gem.SetSVIDValue(2013, "200");

            m_gem.AddSVID(2014, "SV_2014", "U2", "");
            m_gem.SetSVIDValue(2014, "3000");

            m_gem.AddSVID(2015, "SV_2015", "U4", "");
            m_gem.SetSVIDValue(2015, "40000");

            m_gem.AddSVID(2016, "SV_2016", "U8", "");
            m_gem.SetSVIDValue(2016, "500000");

            m_gem.AddSVID(2017, "SV_2017", "I1", "");
            m_gem.SetSVIDValue(2017, "-100");

            m_gem.AddSVID(2018, "SV_2018", "I2", "");
            m_gem.SetSVIDValue(2018, "-2000");

            m_gem.AddSVID(2019, "SV_2019", "I4", "");
            m_gem.SetSVIDValue(2019, "-3000");

            m_gem.AddSVID(2020, "SV_2020", "I8", "");
            m_gem.SetSVIDValue(2020, "-4000");

            m_gem.AddSVID(2021, "SV_2021", "F4", "");
            m_gem.SetSVIDValue(2021, "3.1415");

            m_gem.AddSVID(2022, "SV_2022", "F8", "");
            m_gem.SetSVIDValue(2022, "123.456");

            // Array values are comma-separated lists in one string. For example, "100,200,250" for
            // U1 ARRAY 2113 has three items, all within the U1 range.
            m_gem.AddSVID(2111, "SV_2111", "BINARY ARRAY", "");
            m_gem.SetSVIDValue(2111, "10,11,12");

            m_gem.AddSVID(2112, "SV_2112", "BOOL ARRAY", "");
            m_gem.SetSVIDValue(2112, "1,0,1,0");

            m_gem.AddSVID(2113, "SV_2113", "U1 ARRAY", "");
            m_gem.SetSVIDValue(2113, "100,200,250");

            m_gem.AddSVID(2114, "SV_2114", "U2 ARRAY", "");
            m_gem.SetSVIDValue(2114, "2000,3000,4000");

            m_gem.AddSVID(2115, "SV_2115", "U4 ARRAY", "");
            m_gem.SetSVIDValue(2115, "30000,40000,50000");

            m_gem.AddSVID(2116, "SV_2116", "U8 ARRAY", "");
            m_gem.SetSVIDValue(2116, "400000,500000,600000");

            m_gem.AddSVID(2117, "SV_2117", "I1 ARRAY", "");
            m_gem.SetSVIDValue(2117, "-100,101,-102,103");

            m_gem.AddSVID(2118, "SV_2118", "I2 ARRAY", "");
            m_gem.SetSVIDValue(2118, "-2000,3000,-4000,-5000");

            m_gem.AddSVID(2119, "SV_2119", "I4 ARRAY", "");
            m_gem.SetSVIDValue(2119, "-3000,-4000,-5000");

            m_gem.AddSVID(2120, "SV_2120", "I8 ARRAY", "");
            m_gem.SetSVIDValue(2120, "-40000,50000,-60000");

            m_gem.AddSVID(2121, "SV_2121", "F4 ARRAY", "");
            // The F4 and F8 array strings include spaces after the commas, unlike the integer
            // arrays.
            m_gem.SetSVIDValue(2121, "1.1, 2.2, 3.3, 4.4");

            m_gem.AddSVID(2122, "SV_2122", "F8 ARRAY", "");
            m_gem.SetSVIDValue(2122, "111.11, 222.22, 333.33");
        }

        /// <summary>
        /// Configures and starts the library. Everything from SetModelName through LinkTestInterval
        /// happens before Start. The spool limits, time format, online-remote switch, load ports
        /// and GUI setup happen only after Start returns 0. On failure only a log line is written
        /// and btnStart stays enabled, so btnStart_Click can call this again.
        /// </summary>
        public void GemStart()
        {
            // The startup timer is turned off before any setup runs.
            timer_startgem.Enabled = false;

            // The concatenation gives "MDLN++" as the model name and "V 1.00-" as the software
            // revision.
            m_gem.SetModelName("MDLN" + "++");
            m_gem.SetSoftRev("V 1.00" + "-");
            m_gem.PassiveMode = 1;

            // Registration runs in the order CEID, SVID, ECID, ALID, and all of it runs before
            // Start.
            AddCEID();
            AddSVID();
            AddECID();
            AddALID();

            // These four calls are what make OnMsgReceived responsible for replying to S7F17,
            // S7F19, S3F17 and S1F5.
            m_gem.DisableAutoReply(7, 17);
            m_gem.DisableAutoReply(7, 19);
            m_gem.DisableAutoReply(3, 17);
            m_gem.DisableAutoReply(1, 5);

            // adding RCMD
            m_gem.AddRemoteCommand("START");
            m_gem.AddRemoteCommand("STOP");
            m_gem.AddRemoteCommand("PP-SELECT");

            //FOR SEMI SPEC.
            m_gem.SetFormatCheck(1);
            // Format checking is switched on and given the file FORMAT.SML.
            m_gem.SetFormatFile("FORMAT.SML");

            //check message
            m_gem.EnableErrorMessage();

            // The path is relative, so it resolves against the process working directory; after
            // start, GetCurLogFile reports the file actually in use.
            m_gem.SetLogFile("LOG\\GEM300.LOG");

            // Set Link Test Inteval to 0. Disable Linktest!!
            m_gem.LinkTestInterval = 0;

            // Any nonzero return counts as failure, and the whole post-start block is then
            // skipped.
            if (m_gem.Start() != 0)
            {
                AddLog("EZGEM(+) FAILED TO START");
            }

            else
            {
                AddLog("EZGEM(+) STARTED");
                // The Start button is disabled only after a successful start.
                btnStart.Enabled = false;

                // The spool count, spool transmit count and time format are set only after a
                // successful start.
                m_gem.SetMaxSpoolCount(5);
                m_gem.SetMaxSpoolTransmitCount(5);
                m_gem.SetTimeFormat(14);

                // 설비가 ONLINE REMOTE 모드로 시작
                m_gem.GoOnlineRemote();


                int nDeviceAccessMode = 0;

                if (cb_accessMode.Checked)
                    nDeviceAccessMode = 1;

                // Both ports are given the same access mode, with names "LP1" and "LP2"; the
                // second argument is 0 for both.
                m_gem.SetLoadPort(1, 0, nDeviceAccessMode, "LP1", "");
                m_gem.SetLoadPort(2, 0, nDeviceAccessMode, "LP2", "");
                
                // These GUI defaults are applied only after the load ports have been configured,
                // so they do not affect the SetLoadPort calls above.
                cb_accessMode.Checked = true;
                cb_CarrierVerificationHost.Checked = true;
                cb_SlotMapVerificationHost.Checked = true;
                tb_carrierid.Text = "CARRIER_001";

                m_bCarrierVerifyOK = false;

                // InitGrid is called only after a successful start.
                InitGrid();

                // for comboObjType: GEM300 Object Type
                comboObjType.Items.Clear();
                // Fills the object-type list with six entries: three job or carrier types and
                // three substrate-tracking types.
                comboObjType.Items.Add("Carrier");
                comboObjType.Items.Add("ProcessJob");
                comboObjType.Items.Add("ControlJob");
                // for Substrate Tracking
                comboObjType.Items.Add("Substrate");
                comboObjType.Items.Add("SubstLoc");
                comboObjType.Items.Add("BatchLoc");

                // InitSubstrateSample is called only after a successful start.
                InitSubstrateSample();

                string szLogPath = "";
                // The log path is written both to the form log and to the console.
                m_gem.GetCurLogFile(ref szLogPath);

                AddLog(szLogPath);
                Console.WriteLine(szLogPath);
            }
        }
        /// <summary>
        /// Manual path into GemStart. Because btnStart is disabled only on success, the button can
        /// retry after a failed start.
        /// </summary>
        private void btnStart_Click(object sender, EventArgs e)
        {
            GemStart();
        }
    }
}

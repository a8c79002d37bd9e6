using System;
using System.Drawing;
using System.Windows.Forms;
using GEM300DEFINE;

namespace EZGem300CS_DLL_Test
{
    // The form's view: every control FmMain.cs declares, named as its field, and every handler wired.
    partial class FmMain
    {
        /// <summary>Set by Program from "-MACT ON".</summary>
        public bool MACT_MODE = false;
        // Buttons of the handlers that have no control in FmMain.cs.
        private Button button8, button9, button10, button14;

        static T Put<T>(Control p, T c, string name, string text, int x, int y, int w, int h) where T : Control
        {
            c.Name = name;
            if (text != null) c.Text = text;
            c.SetBounds(x, y, w, h);
            p.Controls.Add(c);
            return c;
        }
        static Button Btn(Control p, string name, string text, int x, int y, EventHandler h, int w = 120)
        {
            Button b = Put(p, new Button(), name, text, x, y, w, 25);
            if (h != null) b.Click += h;
            return b;
        }
        static Label Lbl(Control p, string name, string text, int x, int y, int w = 80)
        {
            return Put(p, new Label(), name, text, x, y + 3, w, 18);
        }
        static TextBox Txt(Control p, string name, int x, int y, int w = 120, string text = "")
        {
            return Put(p, new TextBox(), name, text, x, y, w, 22);
        }
        static ComboBox Cmb(Control p, string name, int x, int y, int w, params string[] items)
        {
            ComboBox c = Put(p, new ComboBox(), name, null, x, y, w, 22);
            c.DropDownStyle = ComboBoxStyle.DropDownList;
            c.Items.AddRange(items);
            return c;
        }
        static ListBox Lst(Control p, string name, int x, int y, int w, int h)
        {
            ListBox l = Put(p, new ListBox(), name, null, x, y, w, h);
            l.IntegralHeight = false;
            l.HorizontalScrollbar = true;
            return l;
        }
        static GroupBox Grp(Control p, string name, string text, int x, int y, int w, int h)
        {
            return Put(p, new GroupBox(), name, text, x, y, w, h);
        }
        static CheckBox Chk(Control p, string name, string text, int x, int y, int w)
        {
            return Put(p, new CheckBox(), name, text, x, y, w, 22);
        }
        static DataGridView Grid(Control p, string name, int x, int y, int w, int h)
        {
            DataGridView g = Put(p, new DataGridView(), name, null, x, y, w, h);
            g.AllowUserToAddRows = g.AllowUserToDeleteRows = false;
            g.ReadOnly = true;
            g.RowHeadersVisible = false;
            return g;
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            SuspendLayout();
            Name = "FmMain";
            Text = "EZGem300CS DLL Test";
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(1600, 1000);
            StartPosition = FormStartPosition.Manual;
            Location = new Point(0, 0);
            Load += Form1_Load;
            // The driver's threads must be gone before the program exits (a closed window leaves them running under Mono).
            FormClosed += (s, e) => m_gem.Stop();

            timer_startgem = new Timer(components) { Interval = 500 };
            timer_startgem.Tick += timer_startgem_Tick;
            timer_SubstTracking = new Timer(components) { Interval = 1000 };
            timer_SubstTracking.Tick += timerSTS_Tick;
            timerCMS = new Timer(components) { Interval = 1000 };
            timerCMS.Tick += timerCMS_Tick;

            // GEM (E30)
            GroupBox g = groupBox1 = Grp(this, "groupBox1", "GEM", 5, 5, 300, 290);
            btnStart = Btn(g, "btnStart", "Start", 10, 20, btnStart_Click, 135);
            btnStop = Btn(g, "btnStop", "Stop", 155, 20, btnStop_Click, 135);
            txtConnection = Put(g, new Label(), "txtConnection", "NOT CONNECTED", 10, 52, 280, 22);
            txtControlState = Put(g, new Label(), "txtControlState", "NOT COMMUNICATING", 10, 78, 280, 22);
            txtConnection.BorderStyle = txtControlState.BorderStyle = BorderStyle.Fixed3D;
            btnOffline = Btn(g, "btnOffline", "Offline", 10, 106, btnOffline_Click, 90);
            btnOnlineLocal = Btn(g, "btnOnlineLocal", "Online Local", 105, 106, btnOnlineLocal_Click, 90);
            btnOnlineRemote = Btn(g, "btnOnlineRemote", "Online Remote", 200, 106, btnOnlineRemote_Click, 90);
            btnAlarmSet = Btn(g, "btnAlarmSet", "Alarm Set", 10, 138, btnAlarmSet_Click, 135);
            btnAlarmClear = Btn(g, "btnAlarmClear", "Alarm Clear", 155, 138, btnAlarmClear_Click, 135);
            btnProcessStart = Btn(g, "btnProcessStart", "Process Start", 10, 170, btnProcessStart_Click, 135);
            btnProcessEnd = Btn(g, "btnProcessEnd", "Process End", 155, 170, btnProcessEnd_Click, 135);
            button15 = Btn(g, "button15", "SV/Event by WM", 10, 202, button15_Click, 135);
            btn_exit = Btn(g, "btn_exit", "Exit", 155, 202, btn_exit_Click, 135);

            // Load ports and carriers (E87)
            g = groupBox2 = Grp(this, "groupBox2", "Load Port / Carrier (E87)", 310, 5, 560, 290);
            gb_port = Grp(g, "gb_port", "Load Port", 10, 12, 150, 48);
            m_radioLoadPort1 = Put(gb_port, new RadioButton(), "m_radioLoadPort1", "Port 1", 10, 18, 65, 22);
            m_radioLoadPort2 = Put(gb_port, new RadioButton(), "m_radioLoadPort2", "Port 2", 78, 18, 65, 22);
            cb_accessMode = Chk(g, "cb_accessMode", "Auto Access", 170, 22, 110);
            cb_accessMode.CheckedChanged += cb_accessMode_CheckedChanged;
            cb_CarrierVerificationHost = Chk(g, "cb_CarrierVerificationHost", "ID Verify (Host)", 285, 22, 130);
            cb_SlotMapVerificationHost = Chk(g, "cb_SlotMapVerificationHost", "SlotMap Verify (Host)", 415, 22, 140);
            btn_LoadRequest = Btn(g, "btn_LoadRequest", "Load Request", 10, 65, btn_LoadRequest_Click, 105);
            cb_TransferState = Cmb(g, "cb_TransferState", 120, 66, 120, CARRIER_TRANSFERSTATE_NAME.Name);
            btn_SetTransferState = Btn(g, "btn_SetTransferState", "Set Transfer", 245, 65, btn_SetTransferState_Click, 95);
            btn_InService = Btn(g, "btn_InService", "In Service", 345, 65, btn_InService_Click, 100);
            btn_UnloadRequest = Btn(g, "btn_UnloadRequest", "Unload Request", 450, 65, btn_UnloadRequest_Click, 100);
            button1 = Btn(g, "button1", "Transfer Blocked", 10, 95, button1_Click, 105);
            btn_LoadComplete = Btn(g, "btn_LoadComplete", "Load Complete", 120, 95, btn_LoadComplete_Click);
            btn_Clamped = Btn(g, "btn_Clamped", "Clamped", 245, 95, btn_Clamped_Click, 95);
            btn_Unclamped = Btn(g, "btn_Unclamped", "Unclamped", 345, 95, btn_Unclamped_Click, 100);
            button2 = Btn(g, "button2", "Removed", 450, 95, button2_Click, 100);
            tb_carrierid = Txt(g, "tb_carrierid", 10, 126, 105);
            btn_CarrierIdRead = Btn(g, "btn_CarrierIdRead", "Carrier ID Read", 120, 125, btn_CarrierIdRead_Click);
            btn_CarrierDocked = Btn(g, "btn_CarrierDocked", "Docked", 245, 125, btn_CarrierDocked_Click, 95);
            btn_CarrierUndocked = Btn(g, "btn_CarrierUndocked", "Undocked", 345, 125, btn_CarrierUndocked_Click, 100);
            tb_CarrierSlotMap = Txt(g, "tb_CarrierSlotMap", 10, 156, 105);
            btn_CarrierSlotMapRead = Btn(g, "btn_CarrierSlotMapRead", "SlotMap Read", 120, 155, btn_CarrierSlotMapRead_Click);
            btn_CarrierDoorOpen = Btn(g, "btn_CarrierDoorOpen", "Door Open", 245, 155, btn_CarrierDoorOpen_Click, 95);
            btn_CarrierDoorClosed = Btn(g, "btn_CarrierDoorClosed", "Door Closed", 345, 155, btn_CarrierDoorClosed_Click, 100);
            groupBox3 = Grp(g, "groupBox3", "Carrier ID Verify", 10, 185, 225, 50);
            btn_CarrierVerifyOk = Btn(groupBox3, "btn_CarrierVerifyOk", "Verify OK", 8, 18, btn_CarrierVerifyOk_Click, 100);
            btn_CarrierVerifyNG = Btn(groupBox3, "btn_CarrierVerifyNG", "Verify NG", 115, 18, btn_CarrierVerifyNG_Click, 100);
            groupBox4 = Grp(g, "groupBox4", "SlotMap Verify", 245, 185, 205, 50);
            btn_SlotMapVerifyOK = Btn(groupBox4, "btn_SlotMapVerifyOK", "Verify OK", 8, 18, btn_SlotMapVerifyOK_Click, 92);
            btn_SlotMapVerifyNG = Btn(groupBox4, "btn_SlotMapVerifyNG", "Verify NG", 105, 18, btn_SlotMapVerifyNG_Click, 92);
            groupBox9 = Grp(g, "groupBox9", "Carrier Access", 10, 237, 225, 48);
            cb_CarrierAccessMode = Cmb(groupBox9, "cb_CarrierAccessMode", 8, 18, 110, CARRIER_ACCESSING_NAME.Name);
            button5 = Btn(groupBox9, "button5", "Set Access", 123, 17, button5_Click, 95);
            txtCarrierID_Delete = Txt(g, "txtCarrierID_Delete", 245, 252, 95);
            btnDeleteCarrier = Btn(g, "btnDeleteCarrier", "Delete Carrier", 345, 251, btnDeleteCarrier_Click, 100);
            btnDeleteAllCarrier = Btn(g, "btnDeleteAllCarrier", "Delete All", 450, 251, btnDeleteAllCarrier_Click, 100);

            gridLoadPort = Grid(this, "gridLoadPort", 875, 10, 720, 100);
            gridCarrier = Grid(this, "gridCarrier", 875, 115, 720, 100);
            gridCarrier.CellContentClick += gridCarrier_CellContentClick;

            // Object services (E39)
            g = Grp(this, "groupBoxObj", "Object Services (E39)", 875, 218, 720, 77);
            label20 = Lbl(g, "label20", "Type", 10, 20, 40);
            comboObjType = Cmb(g, "comboObjType", 50, 20, 130);
            comboObjType.SelectedIndexChanged += comboObjType_SelectedIndexChanged;
            label21 = Lbl(g, "label21", "ID", 190, 20, 30);
            comboObjID = Cmb(g, "comboObjID", 220, 20, 170);
            label22 = Lbl(g, "label22", "Attr", 400, 20, 35);
            comboAttr = Cmb(g, "comboAttr", 435, 20, 170);
            btnGetAttrName = Btn(g, "btnGetAttrName", "Get Attr Name", 10, 47, btnGetAttrName_Click, 150);
            btnGetAttrData = Btn(g, "btnGetAttrData", "Get Attr Data", 170, 47, btnGetAttrData_Click, 150);
            btnGetAllAttrData = Btn(g, "btnGetAllAttrData", "Get All Attr Data", 330, 47, btnGetAllAttrData_Click, 150);

            // Process jobs (E40)
            g = groupBox5 = Grp(this, "groupBox5", "Process Jobs (E40)", 5, 300, 520, 260);
            listPRJob = Lst(g, "listPRJob", 10, 20, 150, 200);
            listPRJob.SelectedIndexChanged += listPRJob_SelectedIndexChanged;
            btn_Refresh = Btn(g, "btn_Refresh", "Refresh", 10, 225, btn_Refresh_Click, 150);
            label1 = Lbl(g, "label1", "Carriers", 170, 20);
            tb_carriers = Txt(g, "tb_carriers", 250, 20, 150);
            label2 = Lbl(g, "label2", "AutoStart", 170, 48);
            tb_autostart = Txt(g, "tb_autostart", 250, 48, 150);
            label4 = Lbl(g, "label4", "PPID", 170, 76);
            tb_ppid = Txt(g, "tb_ppid", 250, 76, 150);
            label5 = Lbl(g, "label5", "Params", 170, 104);
            tb_params = Txt(g, "tb_params", 250, 104, 150);
            label3 = Lbl(g, "label3", "Carrier/Slot", 170, 132);
            cb_PrjobCarrierID = Cmb(g, "cb_PrjobCarrierID", 250, 132, 260);
            tb_PrJobState = Txt(g, "tb_PrJobState", 170, 161, 60);
            btn_SetPrJobState = Btn(g, "btn_SetPrJobState", "Set State", 235, 160, btn_SetPrJobState_Click, 135);
            btn_ReadParameter = Btn(g, "btn_ReadParameter", "Read Params", 375, 160, btn_ReadParameter_Click, 135);
            btnPJParamSet = Btn(g, "btnPJParamSet", "Add 20 Params", 170, 190, btnPJParamSet_Click, 110);
            btn_DeletePrJob = Btn(g, "btn_DeletePrJob", "Delete", 285, 190, btn_DeletePrJob_Click, 110);
            button3 = Btn(g, "button3", "Delete All", 400, 190, button3_Click, 110);
            button10 = Btn(g, "button10", "PrJob Dump", 170, 220, button10_Click, 110);

            // Control jobs (E94)
            g = groupBox6 = Grp(this, "groupBox6", "Control Jobs (E94)", 530, 300, 440, 260);
            listCtrlJob = Lst(g, "listCtrlJob", 10, 20, 130, 200);
            listCtrlJob.SelectedIndexChanged += listCtrlJob_SelectedIndexChanged;
            btn_refresh_CJob = Btn(g, "btn_refresh_CJob", "Refresh", 10, 225, btn_refresh_CJob_Click, 130);
            listPrJobInCtrlJob = Lst(g, "listPrJobInCtrlJob", 150, 20, 130, 120);
            label6 = Lbl(g, "label6", "AutoStart", 290, 20, 70);
            tb_CtrlJobAutoStart = Txt(g, "tb_CtrlJobAutoStart", 360, 20, 70);
            label7 = Lbl(g, "label7", "State", 290, 48, 70);
            tb_CtrlJobState = Txt(g, "tb_CtrlJobState", 360, 48, 70);
            cb_ctrlJobState = Cmb(g, "cb_ctrlJobState", 290, 77, 140,
                "Queued", "Selected", "WaitForStart", "Executing", "Paused", "Completed", "NoState");
            btn_SetCtrlJob = Btn(g, "btn_SetCtrlJob", "Set State", 290, 105, btn_SetCtrlJob_Click_1, 140);
            btn_deteteCtrlJob = Btn(g, "btn_deteteCtrlJob", "Delete", 150, 150, btn_deteteCtrlJob_Click, 130);
            btn_deleteAllCtrlJob = Btn(g, "btn_deleteAllCtrlJob", "Delete All", 150, 180, btn_deleteAllCtrlJob_Click, 130);
            button8 = Btn(g, "button8", "Get CJ Past End", 290, 150, button8_Click, 140);
            button9 = Btn(g, "button9", "CtrlJob Dump 2", 290, 180, button9_Click, 140);

            // Jobs by id, and created on the equipment's side
            g = groupBox7 = Grp(this, "groupBox7", "Jobs by ID / Create", 975, 300, 620, 260);
            groupBox7.Enter += groupBox7_Enter;
            textBox_test = Txt(g, "textBox_test", 10, 20);
            btnDelControlJob = Btn(g, "btnDelControlJob", "Delete CtrlJob", 135, 19, button4_Click);
            textBox_test_prjobid = Txt(g, "textBox_test_prjobid", 300, 20);
            btn_DelPrJob = Btn(g, "btn_DelPrJob", "Delete PrJob", 425, 19, button6_Click);
            btn_GetControlJob = Btn(g, "btn_GetControlJob", "CtrlJob Dump", 10, 49, button7_Click);
            label9 = Lbl(g, "label9", "PrJob ID", 10, 80);
            textBox_Create_PrJobId = Txt(g, "textBox_Create_PrJobId", 95, 80, 150);
            label10 = Lbl(g, "label10", "AutoStart", 10, 108);
            textBox_prjob_autostart = Txt(g, "textBox_prjob_autostart", 95, 108, 150);
            label11 = Lbl(g, "label11", "Carriers", 10, 136);
            textBox_createpj_carrierlist = Txt(g, "textBox_createpj_carrierlist", 95, 136, 150);
            label12 = Lbl(g, "label12", "SlotMap", 10, 164);
            textBox_caretepj_slotmap = Txt(g, "textBox_caretepj_slotmap", 95, 164, 150);
            label13 = Lbl(g, "label13", "PPID", 10, 192);
            textBox_createpj_ppid = Txt(g, "textBox_createpj_ppid", 95, 192, 150);
            button_test_prjobcreate = Btn(g, "button_test_prjobcreate", "Create PrJob", 95, 222, button_test_prjobcreate_Click, 150);
            label16 = Lbl(g, "label16", "CtrlJob ID", 300, 80);
            textBox_createcj_id = Txt(g, "textBox_createcj_id", 385, 80, 150);
            label15 = Lbl(g, "label15", "AutoStart", 300, 108);
            textBox_createcj_autostart = Txt(g, "textBox_createcj_autostart", 385, 108, 150);
            label14 = Lbl(g, "label14", "PrJobs", 300, 136);
            textBox_createcj_prjlist = Txt(g, "textBox_createcj_prjlist", 385, 136, 150);
            btnCreateCtrlJob = Btn(g, "btnCreateCtrlJob", "Create CtrlJob", 385, 165, button13_Click, 150);
            button14 = Btn(g, "button14", "CtrlJob Info", 385, 195, button14_Click, 150);

            // Substrate tracking (E90)
            g = groupBox8 = Grp(this, "groupBox8", "Substrate Tracking (E90)", 5, 565, 1590, 190);
            Font mono = new Font(FontFamily.GenericMonospace, 8.25f);
            label8 = Lbl(g, "label8", "Locations", 10, 15, 200);
            listLocation = Lst(g, "listLocation", 10, 38, 300, 145);
            label17 = Lbl(g, "label17", "Substrates", 320, 15, 200);
            listSubstrate = Lst(g, "listSubstrate", 320, 38, 420, 145);
            label18 = Lbl(g, "label18", "Batch Locations", 750, 15, 180);
            listBatchLoc = Lst(g, "listBatchLoc", 750, 38, 180, 145);
            label19 = Lbl(g, "label19", "Batch 1 / Batch 2", 940, 15, 180);
            listBatch1Subst = Lst(g, "listBatch1Subst", 940, 38, 90, 145);
            listBatch2Subst = Lst(g, "listBatch2Subst", 1035, 38, 90, 145);
            listLocation.Font = listSubstrate.Font = listBatchLoc.Font = mono;
            comboSubstID = Cmb(g, "comboSubstID", 1135, 20, 140);
            btn_CreateSubstrate = Btn(g, "btn_CreateSubstrate", "Create", 1280, 19, btn_CreateSubstrate_Click, 95);
            btn_DeleteSubstrate = Btn(g, "btn_DeleteSubstrate", "Delete", 1380, 19, btn_DeleteSubstrate_Click, 95);
            btn_DeleteAllSubstrate = Btn(g, "btn_DeleteAllSubstrate", "Delete All", 1480, 19, btn_DeleteAllSubstrate_Click, 100);
            comboSubstLoc = Cmb(g, "comboSubstLoc", 1135, 52, 140);
            comboTranState = Cmb(g, "comboTranState", 1280, 52, 140);
            btn_SubstMove = Btn(g, "btn_SubstMove", "Move", 1425, 51, btn_SubstMove_Click, 155);
            comboStateMode = Cmb(g, "comboStateMode", 1135, 84, 140);
            comboStateMode.SelectedIndexChanged += comboStateMode_SelectedIndexChanged;
            comboStateValue = Cmb(g, "comboStateValue", 1280, 84, 140);
            btn_SetState = Btn(g, "btn_SetState", "Set State", 1425, 83, btn_SetState_Click, 155);
            tb_SubstIDRead = Txt(g, "tb_SubstIDRead", 1135, 116, 140);
            comboSubstReadResult = Cmb(g, "comboSubstReadResult", 1280, 116, 140);
            btn_SetSubstIDReading = Btn(g, "btn_SetSubstIDReading", "Subst ID Read", 1425, 115, btn_SetSubstIDReading_Click, 155);
            btn_BatchMove1 = Btn(g, "btn_BatchMove1", "Batch Move 1", 1135, 150, btn_BatchMove1_Click, 140);
            btn_BatchMove2 = Btn(g, "btn_BatchMove2", "Batch Move 2", 1280, 150, btn_BatchMove2_Click, 140);

            listLog = Lst(this, "listLog", 5, 760, 795, 235);
            listGem300Log = Lst(this, "listGem300Log", 805, 760, 790, 235);
            ResumeLayout(false);
        }
    }
}

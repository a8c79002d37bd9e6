/*
 * Drives an equipment test form through the m_gem object. Button handlers push load-port, carrier,
 * alarm, process and job changes to m_gem for the port chosen by the two radio buttons. The
 * OnEvent_ handlers answer host messages identified by a message ID: each reads the message
 * content from m_gem, logs it and replies. Two list boxes, each capped at 50 lines, serve as logs
 * and are written through Invoke. The field m_bCarrierVerifyOK links the carrier ID read button
 * with the ProceedWithCarrier and CancelCarrier handlers, so after a read the host's first
 * decision settles the carrier ID and the next one settles the slot map. Job lists are rebuilt
 * from m_gem by index, and the job buttons act on the entry selected in those lists.
 */
using System;
using System.Windows.Forms;
using EZGem300CS;
using util;
using GEM300DEFINE;

namespace EZGem300CS_DLL_Test
{
    public partial class FmMain : Form
    {
        /// <summary>
        /// Builds the two status grids, each with seven columns and two rows, one row per load
        /// port. Rows are added by position, so each row array must keep the column order defined
        /// just before it. The method ends by enabling timerCMS, which btnStop_Click disables
        /// again.
        /// </summary>
        public void InitGrid()
        {
            // A start after Stop builds both grids again from empty.
            gridLoadPort.Columns.Clear();
            gridCarrier.Columns.Clear();
            gridLoadPort.Columns.Add("", "Port#");
            gridLoadPort.Columns.Add("", "Location ID");
            gridLoadPort.Columns.Add("", "Carrier ID");
            gridLoadPort.Columns.Add("", "Access Mode");
            gridLoadPort.Columns.Add("", "Transfer State");
            gridLoadPort.Columns.Add("", "Reservation State");
            gridLoadPort.Columns.Add("", "Association State");

            object[] row;

            // Each row gives port number, location ID, an empty carrier ID and 0 for the four
            // state columns, in the column order above. Adding a column means widening both row
            // arrays.
            row = new object[] { "1", "LP1", "",0,0,0,0 };
            gridLoadPort.Rows.Add(row);
            row = new object[] { "2", "LP2", "", 0, 0, 0, 0 };
            gridLoadPort.Rows.Add(row);
            gridLoadPort.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;


            // The carrier grid gets its own seven columns. Its two rows below are placeholders of
            // empty strings, one per port.
            gridCarrier.Columns.Add("", "CarrierID" );
            gridCarrier.Columns.Add("", "Location ID" );
            gridCarrier.Columns.Add("", "ID Status" );
            gridCarrier.Columns.Add("", "SlotMap Status");
            gridCarrier.Columns.Add("", "Accessing Status");
            gridCarrier.Columns.Add("", "Slot Map");
            gridCarrier.Columns.Add("", "Usage");

            row = new object[] {  "" ,"","","","","","" };
            gridCarrier.Rows.Add(row);
            row = new object[] { "" ,"" ,"" ,"" ,"" ,"" ,""  };
            gridCarrier.Rows.Add(row);
            gridCarrier.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            timerCMS.Enabled = true;
        }
        /// <summary>
        /// Appends a timestamped line to listLog through Control.Invoke, which runs the lambda on
        /// the thread that owns the form and waits for it, so callers on other threads can use it.
        /// The list is held to 50 entries by dropping the oldest. The newest entry is then
        /// selected, which keeps it in view. Example: with 50 entries, adding a 51st removes index
        /// 0 and selects index 49.
        /// </summary>
        public void AddLog(string strLog)
        {
            this.Invoke((MethodInvoker)(() =>
            {
                // The time format has no year, and HH is the 24-hour clock.
                listLog.Items.Add(string.Format("{0} {1}", System.DateTime.Now.ToString("MM-dd HH:mm:ss"), strLog));
                while (listLog.Items.Count > 50)
                {
                    listLog.Items.RemoveAt(0);
                }
                listLog.SelectedIndex = listLog.Items.Count - 1;
            }));
        }

        /// <summary>
        /// WriteEZGemStatus is called before Stop. The stopped line is logged only when Stop
        /// returns 0, but the Start button is re-enabled and both timers are stopped whatever Stop
        /// returns.
        /// </summary>
        private void btnStop_Click(object sender, EventArgs e)
        {
            m_gem.WriteEZGemStatus();
            if (m_gem.Stop() == 0) AddLog("EZGEM(+) STOPPED");
            btnStart.Enabled = true;
            timer_SubstTracking.Enabled = false;
            timerCMS.Enabled = false;
        }

        /// <summary>
        /// Status value 2001 is set before event 1001 is sent, so the report can pick up the new
        /// value. Both calls come before GoOffline. The text box is updated without checking any
        /// result.
        /// </summary>
        private void btnOffline_Click(object sender, EventArgs e)
        {
            m_gem.SetSVIDValue(2001, "1");
            m_gem.SendEventReport(1001);
            m_gem.GoOffline();
            txtControlState.Text = "EQ OFFLINE";
        }

        /// <summary>
        /// Only requests the online-local transition. Unlike the offline button, it sets no status
        /// value, sends no event and leaves txtControlState unchanged.
        /// </summary>
        private void btnOnlineLocal_Click(object sender, EventArgs e)
        {
            m_gem.GoOnlineLocal();
        }

        /// <summary>
        /// Only requests the online-remote transition. As with the local button, txtControlState is
        /// left for other code to update.
        /// </summary>
        private void btnOnlineRemote_Click(object sender, EventArgs e)
        {
            m_gem.GoOnlineRemote();
        }

        /// <summary>
        /// Sends an alarm report for 4001 with 129, then reads the alarm's state back. A state of 1
        /// logs "Enabled", 0 logs "Disabled", and any other value logs neither. The alarm text is
        /// logged last; the code read back by GetAlarmCode is not shown anywhere.
        /// </summary>
        private void btnAlarmSet_Click(object sender, EventArgs e)
        {
            m_gem.SendAlarmReport(4001, 129); // 81
            int alarmState;
            alarmState = m_gem.GetAlarmState(4001);
            if (alarmState == 1)
            {
                AddLog("Enabled");
            }
            else if (alarmState == 0)
            {
                AddLog("Disabled");
            }
            int alarmCode = m_gem.GetAlarmCode(4001);
            string alarmText = m_gem.GetAlarmText(4001);
            AddLog("AlarmText=" + alarmText);
        }

        /// <summary>
        /// Sends the same alarm ID with 0 in place of the 129 used by the set button. Nothing is
        /// read back or logged here.
        /// </summary>
        private void btnAlarmClear_Click(object sender, EventArgs e)
        {
            m_gem.SendAlarmReport(4001, 0);
        }

        /// <summary>
        /// Sets three status values, rebuilds the list value of 2006 and only then sends event
        /// 1004. This order means the report is requested after every value, including the whole
        /// wafer list, is in place.
        /// </summary>
        private void btnProcessStart_Click(object sender, EventArgs e)
        {
            m_gem.SetSVIDValue(2002, "RECIPE_1234");
            m_gem.SetSVIDValue(2003, "LOTID_1234");
            m_gem.SetSVIDValue(2005, "1");
            m_gem.CloseMsg(2006);
            m_gem.OpenListItem(2006);
            // Adds 20 ASCII items, WAFERID_0 through WAFERID_19, each passed with 20 as its third
            // argument. The list is closed on the next line, before the event is sent.
            for (int i = 0; i < 20; i++)
            {
                m_gem.AddAsciiItem(2006, "WAFERID_" + i, 20);
            }
            m_gem.CloseListItem(2006);
            m_gem.SendEventReport(1004);
        }

        /// <summary>
        /// Repeats the recipe and lot values, sets 2005 to "0" where Process Start sets "1", and
        /// sends event 1005. The 2006 wafer list is not rebuilt here.
        /// </summary>
        private void btnProcessEnd_Click(object sender, EventArgs e)
        {
            m_gem.SetSVIDValue(2002, "RECIPE_1234");
            m_gem.SetSVIDValue(2003, "LOTID_1234");
            m_gem.SetSVIDValue(2005, "0");
            m_gem.SendEventReport(1005);
        }

        /// <summary>
        /// Runs on every check change: checked sends access mode 1 and unchecked sends 0, for the
        /// port picked by the radio buttons. If neither radio is checked, the port ID stays 0. If
        /// both were checked, port 2 wins because its test runs last. Every port button below
        /// resolves the port the same way.
        /// </summary>
        private void cb_accessMode_CheckedChanged(object sender, EventArgs e)
        {
            int nPortID = 0;
            int nAccessMode = 0;
            if (m_radioLoadPort1.Checked) nPortID = 1;
            if (m_radioLoadPort2.Checked) nPortID = 2;
            if (cb_accessMode.Checked) nAccessMode = 1;
            else nAccessMode = 0;
            m_gem.SetLoadPortAccessMode(nPortID,nAccessMode);
        }

        /// <summary>
        /// Moves the selected port to READY_TO_LOAD, the same call btn_SetTransferState_Click makes
        /// with a numeric state chosen from the combo box.
        /// </summary>
        private void btn_LoadRequest_Click(object sender, EventArgs e)
        {
            int nPortID = 0;
            if (m_radioLoadPort1.Checked) nPortID = 1;
            if (m_radioLoadPort2.Checked) nPortID = 2;
            m_gem.SetTransferState(nPortID, TRANSFER_STATE.READY_TO_LOAD);
        }

        /// <summary>
        /// The combo box's SelectedIndex is passed on directly as the transfer state number. The
        /// item order in cb_TransferState must therefore follow the state numbering; selecting
        /// index 2 sends state 2. With nothing selected, SelectedIndex is -1, which the check below
        /// catches before any call.
        /// </summary>
        private void btn_SetTransferState_Click(object sender, EventArgs e)
        {
            int nTransferState = cb_TransferState.SelectedIndex;
            if( nTransferState < 0 )
            {
                MessageBox.Show("Transfer State를 선택하지 않았습니다.");
                return;
            }
            int nPortID = 0;
            if (m_radioLoadPort1.Checked) nPortID = 1;
            if (m_radioLoadPort2.Checked) nPortID = 2;

            m_gem.SetTransferState(nPortID, nTransferState);
        }

        /// <summary>
        /// Reports carrier arrival for the selected port only. No carrier ID is passed; the ID
        /// comes later through btn_CarrierIdRead_Click.
        /// </summary>
        private void btn_LoadComplete_Click(object sender, EventArgs e)
        {
            int nPortID = 0;
            if (m_radioLoadPort1.Checked) nPortID = 1;
            if (m_radioLoadPort2.Checked) nPortID = 2;
            m_gem.SetCarrierArrived(nPortID);     
        }

        /// <summary>
        /// Reports CLAMPED for the selected port; btn_Unclamped_Click sends the opposite state
        /// through the same call.
        /// </summary>
        private void btn_Clamped_Click(object sender, EventArgs e)
        {
            int nPortID = 0;
            if (m_radioLoadPort1.Checked) nPortID = 1;
            if (m_radioLoadPort2.Checked) nPortID = 2;
            m_gem.SetClampState(nPortID, CLAMP.CLAMPED);
        }

        /// <summary>
        /// Reports UNCLAMPED for the selected port, with no check of the current clamp state.
        /// </summary>
        private void btn_Unclamped_Click(object sender, EventArgs e)
        {
            int nPortID = 0;
            if (m_radioLoadPort1.Checked) nPortID = 1;
            if (m_radioLoadPort2.Checked) nPortID = 2;
            m_gem.SetClampState(nPortID, CLAMP.UNCLAMPED);
        }

        /// <summary>
        /// Clears m_bCarrierVerifyOK first, so the host's next ProceedWithCarrier or CancelCarrier
        /// is treated as the carrier ID decision rather than the slot map decision. An empty text
        /// box sends an empty ID with 1 as the last argument; any other text sends that text with
        /// 0.
        /// </summary>
        private void btn_CarrierIdRead_Click(object sender, EventArgs e)
        {
            m_bCarrierVerifyOK = false;
            string strCarrierId = tb_carrierid.Text;
            int nPortID = 0;
            if (m_radioLoadPort1.Checked) nPortID = 1;
            if (m_radioLoadPort2.Checked) nPortID = 2;
            if (strCarrierId.Equals("")) //신규 CarrierID READ
            {
                m_gem.SetCarrierIDRead(nPortID, strCarrierId, 1);    //id verification=waitingVerify
            }
            else m_gem.SetCarrierIDRead(nPortID, strCarrierId, 0);      //id verification = success   
        }

        /// <summary>
        /// Sets the ID status to VERIFY_OK from the UI for the ID in tb_carrierid.
        /// m_bCarrierVerifyOK is left unchanged, so the host handlers still treat their next
        /// decision as the ID decision.
        /// </summary>
        private void btn_CarrierVerifyOk_Click(object sender, EventArgs e)
        {
            int nPortID = 0;
            if (m_radioLoadPort1.Checked) nPortID = 1;
            if (m_radioLoadPort2.Checked) nPortID = 2;
            string strCarrierId = tb_carrierid.Text;

            m_gem.SetCarrierIDStatus(nPortID, strCarrierId, CARRIERID_STATE.VERIFY_OK);      //id verification = ok

        }

        /// <summary>
        /// Same as the verify OK button but sends VERIFY_FAIL. The flag is again left as it is.
        /// </summary>
        private void btn_CarrierVerifyNG_Click(object sender, EventArgs e)
        {
            int nPortID = 0;
            if (m_radioLoadPort1.Checked) nPortID = 1;
            if (m_radioLoadPort2.Checked) nPortID = 2;
            string strCarrierId = tb_carrierid.Text;
            m_gem.SetCarrierIDStatus(nPortID, strCarrierId, CARRIERID_STATE.VERIFY_FAIL);      //id verification = mismatch
        }

        /// <summary>
        /// Reports DOCK for the selected port. The dock, door and clamp buttons each send one state
        /// and can be pressed in any order.
        /// </summary>
        private void btn_CarrierDocked_Click(object sender, EventArgs e)
        {
            int nPortID = 0;
            if (m_radioLoadPort1.Checked) nPortID = 1;
            if (m_radioLoadPort2.Checked) nPortID = 2;
            m_gem.SetDockState(nPortID, CARRIER_DOCK.DOCK);
        }

        /// <summary>
        /// Reports UNDOCK for the selected port.
        /// </summary>
        private void btn_CarrierUndocked_Click(object sender, EventArgs e)
        {
            int nPortID = 0;
            if (m_radioLoadPort1.Checked) nPortID = 1;
            if (m_radioLoadPort2.Checked) nPortID = 2;
            m_gem.SetDockState(nPortID, CARRIER_DOCK.UNDOCK);
        }

        /// <summary>
        /// Reports the door OPEN for the selected port.
        /// </summary>
        private void btn_CarrierDoorOpen_Click(object sender, EventArgs e)
        {
            int nPortID = 0;
            if (m_radioLoadPort1.Checked) nPortID = 1;
            if (m_radioLoadPort2.Checked) nPortID = 2;
            m_gem.SetDoorState(nPortID, CARRIER_DOOR.OPEN);
        }

        /// <summary>
        /// Reports the door CLOSE for the selected port.
        /// </summary>
        private void btn_CarrierDoorClosed_Click(object sender, EventArgs e)
        {
            int nPortID = 0;
            if (m_radioLoadPort1.Checked) nPortID = 1;
            if (m_radioLoadPort2.Checked) nPortID = 2;
            m_gem.SetDoorState(nPortID, CARRIER_DOOR.CLOSE);
        }

        /// <summary>
        /// Sends the slot map text for the carrier in tb_carrierid. Empty slot map text goes with 1
        /// as the last argument, and non-empty text with 0. Unlike the ID read button, it does not
        /// touch m_bCarrierVerifyOK, so the host handlers treat a decision as the slot map decision
        /// only if the ID was already verified through ProceedWithCarrier.
        /// </summary>
        private void btn_CarrierSlotMapRead_Click(object sender, EventArgs e)
        {
            string strCarrierId = tb_carrierid.Text;
            string strSlotMap = tb_CarrierSlotMap.Text;
            int nPortID = 0;
            if (m_radioLoadPort1.Checked) nPortID = 1;
            if (m_radioLoadPort2.Checked) nPortID = 2;
            if (strSlotMap.Equals("")) //신규 SLOTMAP READ
            {
                m_gem.SetSlotMapRead(nPortID, strCarrierId, strSlotMap, 1);        //slotmap verification = waitingverify
            }
            else m_gem.SetSlotMapRead(nPortID, strCarrierId, strSlotMap, 0);      //slotmap verification = success
        }

        /// <summary>
        /// Sets the slot map status to VERIFY_OK for the carrier ID typed in the text box. An empty
        /// text box passes an empty ID.
        /// </summary>
        private void btn_SlotMapVerifyOK_Click(object sender, EventArgs e)
        {

            string strCarrierId = tb_carrierid.Text;
            int nPortID = 0;
            if (m_radioLoadPort1.Checked) nPortID = 1;
            if (m_radioLoadPort2.Checked) nPortID = 2;
            m_gem.SetSlotMapStatus(nPortID, strCarrierId, SLOTMAP_STATUS.VERIFY_OK);      //slotmap verification = ok
        }

        /// <summary>
        /// Sets the slot map status to VERIFY_FAIL; it is the manual counterpart of the slot map
        /// branch in OnEvent_CancelCarrier.
        /// </summary>
        private void btn_SlotMapVerifyNG_Click(object sender, EventArgs e)
        {
            string strCarrierId = tb_carrierid.Text;
            int nPortID = 0;
            if (m_radioLoadPort1.Checked) nPortID = 1;
            if (m_radioLoadPort2.Checked) nPortID = 2;
            m_gem.SetSlotMapStatus(nPortID, strCarrierId, SLOTMAP_STATUS.VERIFY_FAIL);      //slotmap verification = mismatch
        }


        /// <summary>
        /// Rebuilds the PR job list on demand from m_gem's current jobs.
        /// </summary>
        private void btn_Refresh_Click(object sender, EventArgs e)
        {
            refresh_PrJob();
        }

        /// <summary>
        /// Clears the PR job list and the carrier combo, then asks m_gem for each job by index from
        /// 0 to count minus 1. GetPrJob fills five ref values, but only the job ID is listed, so
        /// list positions follow m_gem's job order. With a count of 0 the list stays empty.
        /// </summary>
        public void refresh_PrJob()
        {
            listPRJob.Items.Clear();
            cb_PrjobCarrierID.Items.Clear();
            int nPrJobCount = m_gem.GetPrJobCount();

            int nCarrierCount = 0;
            int nAutoStart = 0;
            int nParamCount = 0;
            string strPRJobID = "";
            string strPPID = "";

            for (int i = 0; i < nPrJobCount; i++)
            {
                // The ref locals are reused on each pass, so each call overwrites the previous
                // job's values.
                m_gem.GetPrJob(i, ref strPRJobID, ref strPPID, ref nCarrierCount, ref nAutoStart, ref nParamCount);
                listPRJob.Items.Add(strPRJobID);
            }
        }

        /// <summary>
        /// Uses the selected list text as the job ID, so the list must be current with m_gem. The
        /// state text must be non-empty. It is converted with util.Utility.TranInt and sent as the
        /// state number without any range check here.
        /// </summary>
        private void btn_SetPrJobState_Click(object sender, EventArgs e)
        {
            int nIndex = listPRJob.SelectedIndex;
            if( nIndex < 0 )
            {
                MessageBox.Show("PRJob not selected.!!!");
                listPRJob.Focus();
                return;
            }
            string strPRJOB = "";
            string strPrJobState = "";
            strPRJOB = listPRJob.Items[nIndex].ToString();       
            strPrJobState = tb_PrJobState.Text;
            if( strPrJobState.Equals( "" ) )
            {
                MessageBox.Show("PRJob State is empty.!!!");
                tb_PrJobState.Focus();
                return;
            }
            int nPRState = util.Utility.TranInt(strPrJobState);
            m_gem.SetPrJobState(strPRJOB, nPRState);
        }

        /// <summary>
        /// Reads the job info first; a negative return aborts with a message. Each parameter is
        /// then fetched by index and logged with a one-based number. For example, with nParamCount
        /// 2 the log shows RecipeParameter[1] and RecipeParameter[2]. The recipe method is then
        /// read again by its own call, which overwrites the value from GetPrJobInfo, and is logged.
        /// </summary>
        private void btn_ReadParameter_Click(object sender, EventArgs e)
        {
            int nIndex = listPRJob.SelectedIndex;
            if( nIndex < 0 )
            {
                MessageBox.Show("PRJob not selected.!!!");
                listPRJob.Focus();
                return;
            }
            string strPRJOB = listPRJob.Items[nIndex].ToString();
            int nCarrierCount = 0;
            int nParamCount = 0;
            int nRecipeMethod = 0;

            string strPPID = "";
            string strParamName = "";
            string strParamValue = "";
            string strParam = "";

            if( m_gem.GetPrJobInfo(strPRJOB, ref strPPID, ref nCarrierCount,ref nRecipeMethod, ref nParamCount ) < 0 )
            {
                MessageBox.Show("Failed to read prjob information.!!!");
                return;    
            }

            for (int i = 0; i < nParamCount; i++)
            {
                m_gem.GetPrJobParam(strPRJOB, i, ref strParamName, ref strParamValue);
                strParam = string.Format("PRJOB={0}, RecipeParameter[{1}] : Name={2}, Value={3}", strPRJOB, i + 1, strParamName, strParamValue);
                AddGem300Log(strParam);
            }
            if( m_gem.GetPrJobRecipeMethod(strPRJOB, ref nRecipeMethod) < 0 )
            {
                MessageBox.Show("Failed to read prjob information.!!!");
                return;
            }
            AddGem300Log(string.Format("PRJOB={0}, RecipeMethod={1}", strPRJOB, nRecipeMethod));
        }
        /// <summary>
        /// Works like AddLog, through Invoke and with the same cap of 50 entries dropping the
        /// oldest, but writes to listGem300Log and does not move the selection to the newest line.
        /// </summary>
        public void AddGem300Log(string strLog)
        {
            this.Invoke((MethodInvoker)(() =>
            {
                listGem300Log.Items.Add(string.Format("{0} {1}", System.DateTime.Now.ToString("MM-dd HH:mm:ss"), strLog));
                while (listGem300Log.Items.Count > 50)
                {
                    listGem300Log.Items.RemoveAt(0);
                }
            }));
        }

        /// <summary>
        /// Deletes the selected job by its list text. The list is not refreshed here, so it still
        /// shows the job until refresh_PrJob or UpdatePrJobList runs.
        /// </summary>
        private void btn_DeletePrJob_Click(object sender, EventArgs e)
        {
            int nIndex = listPRJob.SelectedIndex;
            if (nIndex < 0)
            {
                MessageBox.Show("PRJob not selected.!!!");
                listPRJob.Focus();
                return;
            }
            string strPRJOB = listPRJob.Items[nIndex].ToString();
            m_gem.DeletePrJob(strPRJOB);
        }

        /// <summary>
        /// Deletes every process job only after OK in the warning box; Cancel or closing the box
        /// returns without a call. The job list is not refreshed here.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            if (DialogResult.OK != MessageBox.Show("Are you sure ?", "DeleteAllPrJob", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning))
                return;
            m_gem.DeleteAllPrJob();
        }

        /// <summary>
        /// Rebuilds the control job list on demand from m_gem.
        /// </summary>
        private void btn_refresh_CJob_Click(object sender, EventArgs e)
        {
            refresh_CtrlPrJob();
        }

        /// <summary>
        /// Clears both control job lists but refills only listCtrlJob, by index from 0 to count
        /// minus 1, so listPrJobInCtrlJob is empty after this call. GetCtrlJob also fills a PR job
        /// count and an auto-start value, which are not shown.
        /// </summary>
        public void refresh_CtrlPrJob()
        {          
            listCtrlJob.Items.Clear();
            listPrJobInCtrlJob.Items.Clear();

            int nCtrlJobCount = m_gem.GetCtrlJobCount();
            string strCJOB = "";
            int nPrJobCount = 0;
            int nAutoStart = 0;

            for (int i = 0; i < nCtrlJobCount; i++)
            {
                m_gem.GetCtrlJob(i, ref strCJOB, ref nPrJobCount, ref nAutoStart);
                listCtrlJob.Items.Add(strCJOB);
            }
        }

        /// <summary>
        /// Takes the selected control job text as the ID and converts the state text with
        /// util.Utility.TranInt. A negative result is rejected with the empty-state message, so
        /// whether a blank field is caught depends on what TranInt returns for it.
        /// </summary>
        private void btn_SetCtrlJob_Click(object sender, EventArgs e)
        {
            int nIndex = listCtrlJob.SelectedIndex;
            if( nIndex < 0 )
            {
                MessageBox.Show("CTRLJOB not selected.!!!");
                listCtrlJob.Focus();
                return;
            }
            string strCJOB = listCtrlJob.Items[nIndex].ToString();
            int nCtrlJobState = util.Utility.TranInt(tb_CtrlJobState.Text);
            if (nCtrlJobState < 0)
            {
                MessageBox.Show("CtrlJob State is empty !!!");
                tb_CtrlJobState.Focus();
                return;
            }

            m_gem.SetCtrlJobState(strCJOB, nCtrlJobState);
        }

        /// <summary>
        /// Deletes the selected control job by its list text; listCtrlJob is not refreshed here.
        /// </summary>
        private void btn_deteteCtrlJob_Click(object sender, EventArgs e)
        {
            int nIndex = listCtrlJob.SelectedIndex;
            if (nIndex < 0)
            {
                MessageBox.Show("CTRLJOB not selected.!!!");
                listCtrlJob.Focus();
                return;
            }
            string strCJOB = "";
            strCJOB = listCtrlJob.Items[nIndex].ToString();
            m_gem.DeleteCtrlJob(strCJOB);
        }

        /// <summary>
        /// Deletes every control job only after OK in the warning box, and the list is left as it
        /// was until refreshed.
        /// </summary>
        private void btn_deleteAllCtrlJob_Click(object sender, EventArgs e)
        {
            if (DialogResult.OK != MessageBox.Show("Are you sure ?", "DeleteAllCtrlJob", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning))
                return;
            m_gem.DeleteAllCtrlJob();
        }

        /// <summary>
        /// Reads the requested access mode and port list for the message ID, logs both, and accepts
        /// with CAACK.OK. The mode is only logged: nothing here calls SetLoadPortAccessMode, so the
        /// ports keep their mode unless other code changes it.
        /// </summary>
        public void OnEvent_HostSetLoadPortAccessMode(int lMsgId)
        {
            int nLoadPortAccessMode = 0;
            int nRetVal = CAACK.OK;    //accept
            string strPortList = "";

            m_gem.GetHostSetLoadPortAccessMode(lMsgId, ref nLoadPortAccessMode, ref strPortList);
            AddGem300Log(string.Format("S3F27, LoadPort Access Mode Change. MSGID={0}", lMsgId));
            AddGem300Log(string.Format("S3F27, AccessMode={0}, PortList={1}", nLoadPortAccessMode, strPortList));

            m_gem.ReplyCarrierAction(lMsgId, nRetVal);
        }

        /// <summary>
        /// Same pattern as the access mode handler, answered through ReplyCarrierAction with
        /// CAACK.OK. The requested service mode is logged but not applied to any port here.
        /// </summary>
        public void OnEvent_HostSetLoadPortServiceMode(int lMsgId)
        {
            int nLoadPortServiceMode = 0;
            int nRetVal = CAACK.OK;    //accept
            string strPortList = "";

            m_gem.GetHostSetLoadPortServiceMode(lMsgId, ref nLoadPortServiceMode, ref strPortList);
            AddGem300Log( string.Format("S3F25, LoadPort Service Mode Change. MSGID={0}", lMsgId) );
            AddGem300Log(string.Format("S3F25, ServiceMode={0}, PortList={1}", nLoadPortServiceMode, strPortList));       

            m_gem.ReplyCarrierAction(lMsgId, nRetVal);
        }

        /// <summary>
        /// Logs port, carrier ID and both counts, then each content map entry by index and, when
        /// the slot map count is above 0, the one slot map string. After replying, it uses
        /// m_bCarrierVerifyOK to decide what is being confirmed. False means the carrier ID, which
        /// is set to VERIFY_OK and the flag raised; true means the slot map, which is set to
        /// VERIFY_OK. Example: an ID read clears the flag, the first ProceedWithCarrier verifies
        /// the ID, a slot map read follows, and the second ProceedWithCarrier verifies the slot
        /// map.
        /// </summary>
        public void OnEvent_ProceedWithCarrier(int lMsgId)
        {
            int nLoadPortId = 0;
            int nContentMapCarrierCount = 0;
            int nSlotMapCarrierCount = 0;
            string strCarrierIdRead = "";
            string strSlotContent = "";
            string strSlotMap = "";

            string strMsg = string.Format( "S3F17, ProceedWithCarrier !!!  MSGID={0}", lMsgId );
            AddGem300Log(strMsg);

            m_gem.GetCarrierActionInfo(lMsgId, ref nLoadPortId, ref strCarrierIdRead, ref nContentMapCarrierCount, ref nSlotMapCarrierCount);
            AddGem300Log(string.Format("PORT ={0}, CARRIERID ={1}, ContentMapCount ={2}, SlotMapCount ={3} ", nLoadPortId, strCarrierIdRead,
                          nContentMapCarrierCount, nSlotMapCarrierCount));

            // Content map entries are fetched one per index, 0 to count minus 1, into the same
            // string, and each is logged before the next overwrites it.
            for(int i=0;i<nContentMapCarrierCount;i++)
            {
                m_gem.GetContentMapInfo(lMsgId, i, ref strSlotContent);
                AddGem300Log(strSlotContent);
            }

            if(nSlotMapCarrierCount>0)
            {
                // Only one slot map string is read and logged, however large the count is.
                m_gem.GetSlotMapInfo(lMsgId, ref strSlotMap);
                AddGem300Log(strSlotMap);
            }

            int nLocalRetVal = 0;
            if (nLocalRetVal > 0)    //reject
            {
                m_gem.SetCarrierActionErrorCode(lMsgId, 47, "Invalid Parameter");   //47: Parametre Mismatch
                m_gem.SetCarrierActionErrorCode(lMsgId, 49, "Load Port already in use");    //49: LoadPort In Use BUsy
            }

            // The reply is sent before the status update below, so the acknowledgement is issued
            // first. The port and carrier ID used for the status come from the message, not from
            // the radio buttons or text box.
            m_gem.ReplyCarrierAction(lMsgId, nLocalRetVal);       //if nLocalRetVal is 0, then Proceed and return "Host Resident"

            // The flag is not cleared after slot map verification. A further ProceedWithCarrier
            // without a new ID read therefore takes the slot map branch again.
            if (!m_bCarrierVerifyOK && nLocalRetVal == 0 )     //nLocalRetVal:0=accept
            {
                m_gem.SetCarrierIDStatus(nLoadPortId, strCarrierIdRead, CARRIERID_STATE.VERIFY_OK);      //id verification = ok
                m_bCarrierVerifyOK = true;
            }
            else if( m_bCarrierVerifyOK && nLocalRetVal == 0)
            {
                m_gem.SetSlotMapStatus(nLoadPortId, strCarrierIdRead, SLOTMAP_STATUS.VERIFY_OK);      //slotmap verification = ok
            }
        }

        /// <summary>
        /// Accepts with CAACK.OK, then marks the pending decision as failed. With
        /// m_bCarrierVerifyOK false the carrier ID gets VERIFY_FAIL; otherwise the slot map does.
        /// The flag itself is not changed, so a later decision still goes to the same branch until
        /// the ID read button clears it or ProceedWithCarrier sets it.
        /// </summary>
        public void OnEvent_CancelCarrier(int lMsgId)
        {
            int nLoadPortId = 0;
            int nContentMapCarrierCount = 0;
            int nSlotMapCarrierCount = 0;
            string strCarrierIdRead = "";
            string strMsg = "";

            strMsg = string.Format("S3F17, CancelCarrier !!!  MSGID={0}", lMsgId);
            AddGem300Log(strMsg);

            m_gem.GetCarrierActionInfo(lMsgId, ref nLoadPortId, ref strCarrierIdRead, ref nContentMapCarrierCount, ref nSlotMapCarrierCount);
            // The radio button choice replaces a port ID of 0, so the status update below targets
            // a selected port. If neither radio is checked, the ID stays 0.
            if(nLoadPortId == 0) //in case of the PortID is 0 in the message
            {
                if (m_radioLoadPort1.Checked) nLoadPortId = 1;
                if (m_radioLoadPort2.Checked) nLoadPortId = 2;
            }
            strMsg = string.Format("PORT={0}, CARRIERID={1}, ContentMapCount={2}, SlotMapCount={3}", nLoadPortId, strCarrierIdRead,nContentMapCarrierCount, nSlotMapCarrierCount);
            AddGem300Log(strMsg);

            m_gem.ReplyCarrierAction(lMsgId, CAACK.OK);

            if (!m_bCarrierVerifyOK)
            {
                m_gem.SetCarrierIDStatus(nLoadPortId, strCarrierIdRead, CARRIERID_STATE.VERIFY_FAIL);      //id verification = mismatch
            }
            else
            {
                m_gem.SetSlotMapStatus(nLoadPortId, strCarrierIdRead, SLOTMAP_STATUS.VERIFY_FAIL);      //slotmap verification = mismatch
            }
        }

        /// <summary>
        /// Logs the action and its port and carrier details and accepts it. Unlike CancelCarrier,
        /// it changes no carrier or port state.
        /// </summary>
        public void OnEvent_CancelCarrierAtPort(int lMsgId)
        {
            int nLoadPortId = 0;
            int nContentMapCarrierCount = 0;
            int nSlotMapCarrierCount = 0;
            string strCarrierIdRead = "";
            string strMsg = "";

            strMsg = string.Format("S3F17, 'CancelCarrierAtPort'   MSGID={0}", lMsgId);
            AddGem300Log(strMsg);

            m_gem.GetCarrierActionInfo(lMsgId, ref nLoadPortId, ref strCarrierIdRead, ref nContentMapCarrierCount, ref nSlotMapCarrierCount);
            strMsg = string.Format("PORT={0}, CARRIERID={1}, ContentMapCount={2}, SlotMapCount={3}", nLoadPortId, strCarrierIdRead, nContentMapCarrierCount, nSlotMapCarrierCount);
            AddGem300Log(strMsg);

            m_gem.ReplyCarrierAction(lMsgId, CAACK.OK);
        }

        /// <summary>
        /// Logs the bind request with its port, carrier and map counts and accepts it. The map
        /// entries themselves are not fetched, unlike in ProceedWithCarrier.
        /// </summary>
        public void OnEvent_Bind(int lMsgId)
        {
            int nLoadPortId = 0;
            int nContentMapCarrierCount = 0;
            int nSlotMapCarrierCount = 0;
            string strCarrierIdRead = "";
            string strMsg = "";

            strMsg = string.Format("S3F17, 'Bind'   MSGID={0}", lMsgId);
            AddGem300Log(strMsg);

            m_gem.GetCarrierActionInfo(lMsgId, ref nLoadPortId, ref strCarrierIdRead, ref nContentMapCarrierCount, ref nSlotMapCarrierCount);
            strMsg = string.Format("PORT={0}, CARRIERID={1}, ContentMapCount={2}, SlotMapCount={3} ", nLoadPortId, strCarrierIdRead,
                         nContentMapCarrierCount, nSlotMapCarrierCount);
            AddGem300Log(strMsg);

            m_gem.ReplyCarrierAction(lMsgId, CAACK.OK);
        }

        /// <summary>
        /// Logs and accepts the cancel bind request; no reservation or carrier state is set from it
        /// here.
        /// </summary>
        public void OnEvent_CancelBind(int lMsgId)
        {
            int nLoadPortId = 0;
            int nContentMapCarrierCount = 0;
            int nSlotMapCarrierCount = 0;
            string strCarrierIdRead = "";
            string strMsg = "";

            strMsg = string.Format("S3F17, 'CancelBind'   MSGID={0}", lMsgId);
            AddGem300Log(strMsg);

            m_gem.GetCarrierActionInfo(lMsgId, ref nLoadPortId, ref strCarrierIdRead, ref nContentMapCarrierCount, ref nSlotMapCarrierCount);
            strMsg = string.Format("PORT={0}, CARRIERID={1}, ContentMapCount={2}, SlotMapCount={3}", nLoadPortId, strCarrierIdRead,
                                    nContentMapCarrierCount, nSlotMapCarrierCount);
            AddGem300Log(strMsg);

            m_gem.ReplyCarrierAction(lMsgId, CAACK.OK);
        }

        /// <summary>
        /// Logs and accepts the reservation. No reservation state is shown or stored, so the
        /// load-port grid is unaffected by this handler.
        /// </summary>
        public void OnEvent_ReserveAtPort(int lMsgId)
        {
            int nLoadPortId = 0;
            int nContentMapCarrierCount = 0;
            int nSlotMapCarrierCount = 0;
            string strCarrierIdRead = "";
            string strMsg = "";

            strMsg = string.Format("S3F17, 'ReserveAtPort'   MSGID={0}", lMsgId);
            AddGem300Log(strMsg);

            m_gem.GetCarrierActionInfo(lMsgId, ref nLoadPortId, ref strCarrierIdRead, ref nContentMapCarrierCount, ref nSlotMapCarrierCount);
            strMsg = string.Format("PORT={0}, CARRIERID={1}, ContentMapCount={2}, SlotMapCount={3}", nLoadPortId, strCarrierIdRead,
                                    nContentMapCarrierCount, nSlotMapCarrierCount);
            AddGem300Log(strMsg);

            m_gem.ReplyCarrierAction(lMsgId, CAACK.OK);
        }

        /// <summary>
        /// Logs and accepts the reservation cancel, again without changing any port state here.
        /// </summary>
        public void OnEvent_CancelReservationAtPort(int lMsgId)
        {
            int nLoadPortId = 0;
            int nContentMapCarrierCount = 0;
            int nSlotMapCarrierCount = 0;
            string strCarrierIdRead = "";
            string strMsg = "";

            strMsg = string.Format("S3F17, 'CancelReservationAtPort'   MSGID={0}", lMsgId);
            AddGem300Log(strMsg);

            m_gem.GetCarrierActionInfo(lMsgId, ref nLoadPortId, ref strCarrierIdRead, ref nContentMapCarrierCount, ref nSlotMapCarrierCount);
            strMsg = string.Format("PORT={0}, CARRIERID={1}, ContentMapCount={2}, SlotMapCount={3}", nLoadPortId, strCarrierIdRead,
                                    nContentMapCarrierCount, nSlotMapCarrierCount);
            AddGem300Log(strMsg);

            m_gem.ReplyCarrierAction(lMsgId, CAACK.OK);
        }

        /// <summary>
        /// Logs and accepts the request. Only the port and carrier ID given in the message are
        /// logged, without looping over other carriers.
        /// </summary>
        public void OnEvent_CancelAllCarrierOut(int lMsgId)
        {
            int nLoadPortId = 0;
            int nContentMapCarrierCount = 0;
            int nSlotMapCarrierCount = 0;
            string strCarrierIdRead = "";
            string strMsg = "";

            strMsg = string.Format("S3F17, 'CancelAllCarrierOut'   MSGID={0}", lMsgId);
            AddGem300Log(strMsg);

            m_gem.GetCarrierActionInfo(lMsgId, ref nLoadPortId, ref strCarrierIdRead, ref nContentMapCarrierCount, ref nSlotMapCarrierCount);
            strMsg = string.Format("PORT={0}, CARRIERID={1}, ContentMapCount={2}, SlotMapCount={3}", nLoadPortId, strCarrierIdRead,
                                    nContentMapCarrierCount, nSlotMapCarrierCount);
            AddGem300Log(strMsg);

            m_gem.ReplyCarrierAction(lMsgId, CAACK.OK);
        }

        /// <summary>
        /// Logs and accepts the notification cancel. The map counts are logged, but their contents
        /// are not read.
        /// </summary>
        public void OnEvent_CancelCarrierNotification(int lMsgId)
        {
            int nLoadPortId = 0;
            int nContentMapCarrierCount = 0;
            int nSlotMapCarrierCount = 0;
            string strCarrierIdRead = "";
            string strMsg = "";

            strMsg = string.Format("S3F17, 'CancelCarrierNotification'   MSGID={0}", lMsgId);
            AddGem300Log(strMsg);

            m_gem.GetCarrierActionInfo(lMsgId, ref nLoadPortId, ref strCarrierIdRead, ref nContentMapCarrierCount, ref nSlotMapCarrierCount);
            strMsg = string.Format("PORT={0}, CARRIERID={1}, ContentMapCount={2}, SlotMapCount={3}", nLoadPortId, strCarrierIdRead,
                                    nContentMapCarrierCount, nSlotMapCarrierCount);
            AddGem300Log(strMsg);

            m_gem.ReplyCarrierAction(lMsgId, CAACK.OK);
        }

        /// <summary>
        /// Logs and accepts the carrier out cancel; no carrier state is changed here.
        /// </summary>
        public void OnEvent_CancelCarrierOut(int lMsgId)
        {
            int nLoadPortId = 0;
            int nContentMapCarrierCount = 0;
            int nSlotMapCarrierCount = 0;
            string strCarrierIdRead = "";
            string strMsg = "";

            strMsg = string.Format("S3F17, 'CancelCarrierOut'   MSGID={0}", lMsgId);
            AddGem300Log(strMsg);

            m_gem.GetCarrierActionInfo(lMsgId, ref nLoadPortId, ref strCarrierIdRead, ref nContentMapCarrierCount, ref nSlotMapCarrierCount);
            strMsg = string.Format("PORT={0}, CARRIERID={1}, ContentMapCount={2}, SlotMapCount={3}", nLoadPortId, strCarrierIdRead,
                                    nContentMapCarrierCount, nSlotMapCarrierCount);
            AddGem300Log(strMsg);

            m_gem.ReplyCarrierAction(lMsgId, CAACK.OK);
        }

        /// <summary>
        /// Logs and accepts the carrier in request without any port or carrier update.
        /// </summary>
        public void OnEvent_CarrierIn(int lMsgId)
        {
            int nLoadPortId = 0;
            int nContentMapCarrierCount = 0;
            int nSlotMapCarrierCount = 0;
            string strCarrierIdRead = "";
            string strMsg = "";

            strMsg = string.Format("S3F17, 'CarrierIn'   MSGID={0}", lMsgId);
            AddGem300Log(strMsg);

            m_gem.GetCarrierActionInfo(lMsgId, ref nLoadPortId, ref strCarrierIdRead, ref nContentMapCarrierCount, ref nSlotMapCarrierCount);
            strMsg = string.Format("PORT={0}, CARRIERID={1}, ContentMapCount={2}, SlotMapCount={3}", nLoadPortId, strCarrierIdRead,
                                    nContentMapCarrierCount, nSlotMapCarrierCount);
            AddGem300Log(strMsg);

            m_gem.ReplyCarrierAction(lMsgId, CAACK.OK);
        }

        /// <summary>
        /// Logs and accepts the carrier notification, with the same read, log and reply sequence as
        /// the other simple carrier actions.
        /// </summary>
        public void OnEvent_CarrierNotification(int lMsgId)
        {
            int nLoadPortId = 0;
            int nContentMapCarrierCount = 0;
            int nSlotMapCarrierCount = 0;
            string strCarrierIdRead = "";
            string strMsg = "";

            strMsg = string.Format("S3F17, 'CarrierNotification'   MSGID={0}", lMsgId);
            AddGem300Log(strMsg);

            m_gem.GetCarrierActionInfo(lMsgId, ref nLoadPortId, ref strCarrierIdRead, ref nContentMapCarrierCount, ref nSlotMapCarrierCount);
            strMsg = string.Format("PORT={0}, CARRIERID={1}, ContentMapCount={2}, SlotMapCount={3}", nLoadPortId, strCarrierIdRead,
                                    nContentMapCarrierCount, nSlotMapCarrierCount);
            AddGem300Log(strMsg);

            m_gem.ReplyCarrierAction(lMsgId, CAACK.OK);
        }

        /// <summary>
        /// Logs and accepts the carrier out request; undocking or unclamping is left to the port
        /// buttons.
        /// </summary>
        public void OnEvent_CarrierOut(int lMsgId)
        {
            int nLoadPortId = 0;
            int nContentMapCarrierCount = 0;
            int nSlotMapCarrierCount = 0;
            string strCarrierIdRead = "";
            string strMsg = "";

            strMsg = string.Format("S3F17, 'CarrierOut'   MSGID={0}", lMsgId);
            AddGem300Log(strMsg);

            m_gem.GetCarrierActionInfo(lMsgId, ref nLoadPortId, ref strCarrierIdRead, ref nContentMapCarrierCount, ref nSlotMapCarrierCount);
            strMsg = string.Format("PORT={0}, CARRIERID={1}, ContentMapCount={2}, SlotMapCount={3}", nLoadPortId, strCarrierIdRead,
                                    nContentMapCarrierCount, nSlotMapCarrierCount);
            AddGem300Log(strMsg);

            m_gem.ReplyCarrierAction(lMsgId, CAACK.OK);
        }

        /// <summary>
        /// Logs and accepts the carrier release; the carrier stays in the grids and flags as
        /// before.
        /// </summary>
        public void OnEvent_CarrierRelease(int lMsgId)
        {
            int nLoadPortId = 0;
            int nContentMapCarrierCount = 0;
            int nSlotMapCarrierCount = 0;
            string strCarrierIdRead = "";
            string strMsg = "";

            strMsg = string.Format("S3F17, 'CarrierRelease'   MSGID={0}", lMsgId);
            AddGem300Log(strMsg);

            m_gem.GetCarrierActionInfo(lMsgId, ref nLoadPortId, ref strCarrierIdRead, ref nContentMapCarrierCount, ref nSlotMapCarrierCount);
            strMsg = string.Format("PORT={0}, CARRIERID={1}, ContentMapCount={2}, SlotMapCount={3}", nLoadPortId, strCarrierIdRead,
                                    nContentMapCarrierCount, nSlotMapCarrierCount);
            AddGem300Log(strMsg);

            m_gem.ReplyCarrierAction(lMsgId, CAACK.OK);
        }

        /// <summary>
        /// Handles a job create message that can hold several jobs. The count comes from the
        /// message, and each job is read by index from it, logged and appended to listPRJob. Its
        /// carriers and recipe parameters are then looked up by job ID rather than by message, and
        /// an entry is logged only when its call returns 0. The reply is sent once, after all jobs.
        /// Example: a message with 2 jobs, the first with 1 carrier and 3 parameters, logs one
        /// carrier line and up to three parameter lines for that job.
        /// </summary>
        public void OnEvent_HostSetPrJobCreate(int lMsgId)
        {
            string strMsg;
            string strPRJobID = "";
            string strCarrierIDRead = "";
            string strSlotMap = "";
            string strPPID = "";
            string strParamName = "";
            string strParamValue = "";
            int nSlotMapCount = 0;
            int nAutoStart = 0;
            int nParamCount = 0;
            int nHostSetJobCount = 0;

            nHostSetJobCount = m_gem.GetHostSetPrJobCount(lMsgId);
            strMsg = string.Format("S16F15 (or S16F11), HOSE->EQ : PRJob(Multi)Create,  MSGID={0}, JOBCOUNT={1}", lMsgId, nHostSetJobCount);
            AddGem300Log(strMsg);

            for (int i = 0; i < nHostSetJobCount; i++)
            {
                m_gem.GetHostSetPrJob(lMsgId, i, ref strPRJobID, ref strPPID, ref nSlotMapCount, ref nAutoStart, ref nParamCount);
                strMsg = string.Format("PrJobID={0}, CarrierCount={1}, PPID={2}, AutoStart={3}, RecipeParameter={4}", strPRJobID, nSlotMapCount, strPPID, nAutoStart, nParamCount);
                AddGem300Log(strMsg);
                // The list is appended to, not cleared, so a job already listed appears twice
                // until refresh_PrJob or UpdatePrJobList rebuilds it.
                listPRJob.Items.Add(strPRJobID);

                for (int j = 0; j < nSlotMapCount; j++)
                {
                    // The loop bound is the value GetHostSetPrJob returned as the slot map count,
                    // which the log line above labels CarrierCount.
                    if (m_gem.GetPrJobCarrier(strPRJobID, j, ref strCarrierIDRead, ref strSlotMap) == 0)
                    {
                        strMsg = string.Format("CarrierID={0}, SlotList={1}", strCarrierIDRead, strSlotMap);
                        AddGem300Log(strMsg);
                    }
                }
                //get prJob Parameter list
                for (int k = 0; k < nParamCount; k++)
                {
                    if (m_gem.GetPrJobParam(strPRJobID, k, ref strParamName, ref strParamValue) == 0)
                    {
                        strMsg = string.Format("{0} = {1}", strParamName, strParamValue);
                        AddGem300Log(strMsg);
                    }
                }
            }
            //ReplyMessage.
            m_gem.ReplyHostSetPrJob(lMsgId);
        }
        /// <summary>
        /// Reads the deleted job text without using the message ID, logs it, and rebuilds the job
        /// list from m_gem. No reply call is made in this handler.
        /// </summary>
        public void OnEvent_HostSetPrJobDeque(int lMsgId)
        {
            string strMsg = "";
            string strPRJOBDeleted = "";
            m_gem.GetPrJobDeleted(ref strPRJOBDeleted);
            strMsg = string.Format("PrJobDeleted = {0}", strPRJOBDeleted);
            AddGem300Log(strMsg);

            UpdatePrJobList();   
        }

        /// <summary>
        /// Reads the job and its parameter count from the message. Parameters are listed only when
        /// that call returns 0; they are read back from the job by index and numbered from 1. The
        /// reply is sent whether or not the read succeeded.
        /// </summary>
        public void OnEvent_HostSetPrJobParamValue(int lMsgId)
        {
            string strMsg = "";
            string strPrJob = "";
            string strParamName = "";
            string strParamValue = "";
            int nParamCount = 0;
            long nRetVal = m_gem.GetHostSetPrJobParam(lMsgId, ref strPrJob, ref nParamCount);
            strMsg = string.Format("S16F23 HostSet PrJob Parameter. PRJOB={0}, ParmCount={1}", strPrJob, nParamCount);
            AddGem300Log(strMsg);
            if (nRetVal == 0)
            {
                for (int i = 0; i < nParamCount; i++)
                {
                    m_gem.GetPrJobParam(strPrJob, i, ref strParamName, ref strParamValue);
                    strMsg = string.Format("{0} : Parameter[{1}] Name={2}, Val={3}", strPrJob, i + 1, strParamName,
                    strParamValue);
                    AddGem300Log(strMsg);
                }
            }
            //Reply HostSet Msg
            m_gem.ReplyHostSetPrJob(lMsgId);
        }

        /// <summary>
        /// nStartMethod starts at -1, and the count, job list and method are logged only when the
        /// read returns 0. The reply is sent either way.
        /// </summary>
        public void OnEvent_HostSetPrJobStartMethod(int lMsgId)
        {
            string strMsg = string.Format("S16F25, HOSE->EQ : PRJobSetStartMethod(Auto/Manual)   MSGID={0}", lMsgId);
            AddGem300Log(strMsg);
            int nCount = 0;
            int nStartMethod = -1;
            string strPRJobList = "";
            long nRetVal = m_gem.GetHostSetPrJobStartMethod(lMsgId, ref nCount, ref strPRJobList, ref nStartMethod);
            if (nRetVal == 0)
            {
                strMsg = string.Format(" COUNT={0}, PRJOBLIST={1}, STARTMETHOD={2}", nCount, strPRJobList, nStartMethod);
                AddGem300Log(strMsg);
            }
            //Reply HostSet Msg
            m_gem.ReplyHostSetPrJob(lMsgId);
        }
        /// <summary>
        /// Logs its own call, then clears and refills listPRJob the same way refresh_PrJob does.
        /// The loop test calls GetPrJobCount again on each pass, so the bound is always the count
        /// at that moment.
        /// </summary>
        public void UpdatePrJobList()
        {
            AddGem300Log("UpdatePrJobList");
            listPRJob.Items.Clear();
            cb_PrjobCarrierID.Items.Clear();
            int nPrJobCount = m_gem.GetPrJobCount();
            string strPRJOB = "";
            string strPPID = "";
            int nCarrierCount = 0;
            int nAutoStart = 0;
            int nParamCount = 0;
            for (int j = 0; j < m_gem.GetPrJobCount(); j++)
            {
                m_gem.GetPrJob(j, ref strPRJOB, ref strPPID, ref nCarrierCount, ref nAutoStart, ref nParamCount);
                listPRJob.Items.Add(strPRJOB);
            }  
        }

        /// <summary>
        /// Reads the job ID and command for the message. A negative return ends the handler before
        /// logging and before any reply. A command that IsExistPRJOB_COMMAND rejects gets error
        /// code 0x7e0f with the text INVALID COMMAND attached before the reply. Known commands are
        /// replied to without an error code.
        /// </summary>
        public void OnEvent_PrJobCommand(int lMsgId)
        {
            string strPrJobID = "";
            string strCommand = "";
            long nRetVal = 0;
            nRetVal = m_gem.GetPrJobCommand(lMsgId, ref strPrJobID, ref strCommand);
            if (nRetVal < 0) return;

            string strMsg = string.Format("S16F5, HOSE->EQ : PRJOBCOMMAND,  MSGID={0}", lMsgId);
            AddGem300Log(strMsg);
            strMsg = string.Format("PRJOBID={0},  COMMAND={1}", strPrJobID, strCommand);
            AddGem300Log(strMsg);

            if (IsExistPRJOB_COMMAND(strCommand) == false)
            {
                m_gem.SetPrJobErrorCode(lMsgId, strPrJobID, 0x7e0f, "INVALID COMMAND");
            }
            //ACK는 이 함수에서 자동으로 해준다.
            m_gem.ReplyPrJobCommand(lMsgId);
        }

    }
}

/*
 * Handles the equipment side of GEM300 job and substrate traffic in the main form, entirely
 * through the shared m_gem object. Host callbacks (OnEvent_...) read a control job, control job
 * command or substrate action from m_gem by message ID, log it to the GEM300 log and reply; after
 * a control job is created the control job list is rebuilt. UI handlers read form controls, push
 * load port, carrier, job and substrate changes into m_gem, and log its return codes. A timer tick
 * polls m_gem to redraw the location and substrate lists. SetVID and SendEvent pack a DATA_SEND
 * into a WM_COPYDATA message to this same form, which WndProc unpacks and turns into SVID, event
 * or alarm calls.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using EZGem300CS;
using util;
using OM;


    //---------------------------------------------------------------------------
namespace EZGem300CS_DLL_Test
{
    //---------------------------------------------------------------------------
    public partial class FmMain : Form
    {
        #region Event Handler..frm
        //---------------------------------------------------------------------------
        public void OnEvent_HostSetControlJobCreate(int lMsgId)
        {
            string strLogMsg = "";

            // The message ID ties together every Get... and Reply... call for this one host
            // request, so the same lMsgId has to reach ReplyCtrlJob further down.
            strLogMsg = string.Format("S14F9, HOSE->EQ : CreateObjectRequest[CJOB],  MSGID={0}", lMsgId);
            AddGem300Log(strLogMsg);
            
            // 내용을 가져옴..
            // -------------------------

            string strCtrlJobID = "";
            string strPrJobID = "";
            int lPrJobCount = 0;
            int lAutoStart = 0;
            // Fills the job ID, the number of process jobs and the auto-start flag from the
            // request. A negative result returns before any reply or list refresh, so in that case
            // this handler sends no ReplyCtrlJob.
            long nResult = m_gem.GetHostSetCtrlJob(lMsgId, ref strCtrlJobID, ref lPrJobCount, ref lAutoStart);
            if (nResult < 0)
                return;

            strLogMsg = string.Format("-> CJOB ID ={0}, PrJobCount={1}, AutoStart={2}", strCtrlJobID, lPrJobCount, lAutoStart);
            AddGem300Log(strLogMsg);

            // Control Jobs
            for (int i = 0; i < lPrJobCount; i++)
            {
                // Reads the ID of the i-th process job of the control job, with i counting from 0,
                // while the log line counts from 1 (index 0 is logged as PrJobID1).
                m_gem.GetPrJobInCtrlJob(strCtrlJobID, i, ref strPrJobID);
                strLogMsg = string.Format("-> PrJobID{0}] = {1}", i + 1, strPrJobID);
                AddGem300Log(strLogMsg);
            }

            // Location
            int lMtrllCount = 0;
            // The material out map pairs a source carrier and slot with a destination carrier and
            // slot, and each pair is logged as one SRC line and one DEST line.
            m_gem.GetCtrlJobMtrlOutMapCount(strCtrlJobID, ref lMtrllCount);
            for (int i = 0; i < lMtrllCount; i++)
            {
                 string strSrcCarrierId = "";
                 string strSrcSlotId = "";
                 string strDestCarrierId = "";
                 string strDestSlotId = "";
                 m_gem.GetCtrlJobMtrlOutInfo(strCtrlJobID, i, ref strSrcCarrierId, ref strSrcSlotId, ref strDestCarrierId, ref strDestSlotId);
                 AddGem300Log("SRC : " + strSrcCarrierId + ":" + strSrcSlotId);
                 AddGem300Log("DEST: " + strDestCarrierId + ":" + strDestSlotId);
            }

            // NOTE: AT_ONCE인 경우 ControlJob처리에 대한 Reply는 PROCESS쪽에 옮겨 두는 것도 괜찮아!....HOST는 기다리고 있다.
            // 따라서 PROCESS 가 끝난 다음에 아래 함수를 통하여 호스트에게 알려야 한다.
            m_gem.ReplyCtrlJob(lMsgId);

            // Rebuilt after the reply so the newly created control job shows up in listCtrlJob.
            UpdateCtrlJobList();
        }
        //-------------------------------------------------------------------------------
        public void OnEvent_CtrlJobCommand(int lMsgId)
        {
            {
                string strCtrlJobID = "";
                int nCtrlJobCommand = 0;
                // Reads the target control job ID and the numeric command for this message. On a
                // negative result the handler returns and sends no reply.
                long nResult = m_gem.GetCtrlJobCommand(lMsgId, ref strCtrlJobID, ref nCtrlJobCommand);

                if (nResult < 0)
                    return;

                string strLogMsg = "";

                strLogMsg = string.Format("S16F27, HOSE->EQ : CTRLJOBCOMMAND,  MSGID={0}", lMsgId);
                AddGem300Log(strLogMsg);

                // The command is only logged as a number; nothing here acts on it before
                // ReplyCtrlJobCommand answers the host with the same message ID.
                strLogMsg = string.Format("CTRLJOBID={0},  COMMAND={1}", strCtrlJobID , nCtrlJobCommand);
                AddGem300Log(strLogMsg);
                
                //START	Start The PrJob (prJobID ).					
                //PAUSE	Pause The PrJob (prJobID ).					
                //RESUME	Resume The PrJob (prJobID ).					
                //CANCEL	Immediately Terminate The PrJob (prJobID ).	cancel = terminate early...	
                //ABORT	Gracefully Terminate The PrJob (prJobID )	abort : complete, unsuccessful issue.	

                m_gem.ReplyCtrlJobCommand(lMsgId);
                
            }
        }


        //-------------------------------------------------------------------------------
        public void OnEvent_HostSetSubstAction(int lMsgId)
        {
            int nCommand = 0;
            string strSubstID = "";
            string strLocID = "";
            // Fills the command mode, substrate ID and location ID. The result is only logged, and
            // the reply steps below run whatever it is.
            int nResult = m_gem.GetSubstHostCommand(lMsgId, ref nCommand, ref strSubstID, ref strLocID);
            AddGem300Log(string.Format("GetSubstHostCommand() -> RESULT={0}", nResult));
            AddGem300Log(string.Format(" -> CommandMode={0}, SubstID={1}, LocationID={2}", nCommand, strSubstID, strLocID));

             
                // Let's reply!!! (Put the code here..)
                int nHostAck = 0;
                // The same ack and error code are sent for both command 3 and command 4. Any other
                // command value gets no ReplySubstAction from this handler.
                int nHostErrorCode = 11;
                if (nCommand == 3) // SCAN SUBSTRATE ID
                    m_gem.ReplySubstAction(lMsgId, nHostAck, nHostErrorCode, "Some Error Text...");
          
                if (nCommand == 4) // VERIFY SUBSTRATE ID
                    m_gem.ReplySubstAction(lMsgId, nHostAck, nHostErrorCode, "Some Error Text...");
             
        }
        //-------------------------------------------------------------------------------
        public void UpdateCtrlJobList()
        {
            // Both lists are cleared, but only the control job list is refilled here. The process
            // job list stays empty until a control job is selected and
            // listCtrlJob_SelectedIndexChanged fills it.
            listCtrlJob.Items.Clear();
            listPrJobInCtrlJob.Items.Clear();

            int nCtrlJobCount = m_gem.GetCtrlJobCount();
            string strCtrlJobID = "";
            int nPrJobCount = 0;
            int nAutoStart = 0;

            for (int i = 0; i < nCtrlJobCount; i++)
            {
                // The same three locals are reused on every pass, and only the ID is put into the
                // list, in index order from 0 to count - 1.
                m_gem.GetCtrlJob(i, ref strCtrlJobID, ref nPrJobCount, ref nAutoStart);
                listCtrlJob.Items.Add(strCtrlJobID);
            }
        }

        #endregion
        //-------------------------------------------------------------------------------


        private void listCtrlJob_SelectedIndexChanged(object sender, EventArgs e)
        {
            int iState = 0;
            // SelectedIndex is -1 when nothing is selected; the handler then leaves every field as
            // it is.
            int iSelect = listCtrlJob.SelectedIndex;
            if (iSelect < 0)
                return;

            string strPrJobID = "";
            string strCtrlJobID = "";

            strCtrlJobID = listCtrlJob.Items[iSelect].ToString();
            int nPrJobCount = 0;
            int nAutoStart = 0;
            // The job is looked up by the ID text shown in the list. A negative result shows a
            // message box and leaves the auto-start, state and process job displays unchanged.
            int lresult = m_gem.GetCtrlJobInfo(strCtrlJobID, ref nPrJobCount, ref nAutoStart);
            
            if (lresult < 0)
            {
                MessageBox.Show("Failed");
            }
            else
            {

                // Auto-start is treated as a flag: 1 shows TRUE and any other value shows FALSE.
                if (nAutoStart == 1)
                    tb_CtrlJobAutoStart.Text = "TRUE";
                else
                    tb_CtrlJobAutoStart.Text = "FALSE";

                m_gem.GetCtrlJobState(strCtrlJobID, ref iState);
                // The state is shown as its raw number, not as a name; the return value of
                // GetCtrlJobState is not checked, so iState keeps 0 if nothing is written.
                tb_CtrlJobState.Text = String.Format("{0}", iState);

                // Cleared before the refill so the process jobs of the previously selected control
                // job do not remain.
                listPrJobInCtrlJob.Items.Clear();
                for (int i = 0; i < nPrJobCount; i++)
                {
                    m_gem.GetPrJobInCtrlJob(strCtrlJobID, i, ref strPrJobID);
              
                    listPrJobInCtrlJob.Items.Add(strPrJobID);
                }
                    
            }
        }

        private void listPRJob_SelectedIndexChanged(object sender, EventArgs e)
        {
            int iSelect = listPRJob.SelectedIndex;
            if (iSelect < 0)
                return;

            string strPRJobID = "";
            strPRJobID = listPRJob.Items[iSelect].ToString();

            int lAutoStart = 0;
            int lCarrierCnt = 0;
            int lParams = 0;
            string strPPID="";

            // A negative result shows a message box and leaves every detail field with its
            // previous content.
            if (m_gem.GetPrJobInfo(strPRJobID, ref strPPID, ref lCarrierCnt, ref lAutoStart, ref lParams) < 0)
            {
                MessageBox.Show("Faild to read prjob information !!!");
            }
            else
            {
                // Carrier count and parameter value are kept as strings in form fields as well as
                // shown in their text boxes.
                m_strPrJobCarrierCount = String.Format("{0}", lCarrierCnt);
                tb_carriers.Text = m_strPrJobCarrierCount;

                tb_ppid.Text = strPPID;

                m_strPrJobParams = String.Format("{0}", lParams);
                tb_params.Text = m_strPrJobParams;

                if (lAutoStart == 1)
                    tb_autostart.Text = "TRUE";
                else
                    tb_autostart.Text = "FALSE";

                string strCarrierItem = "";
                string strCarrierID = "";
                string strSlotMap = "";

                cb_PrjobCarrierID.Items.Clear();
                for (int i = 0; i < lCarrierCnt; i++)
                {
                    m_gem.GetPrJobCarrier(strPRJobID, i, ref strCarrierID, ref strSlotMap);

                    // Each carrier is listed as its ID followed by the slot map text as returned,
                    // in the form ID [Slot=map].
                    strCarrierItem = string.Format("{0} [Slot={1}]", strCarrierID, strSlotMap);
                    cb_PrjobCarrierID.Items.Add(strCarrierItem);
                    
                }

                // With no carriers the combo is left without a selection; otherwise the first
                // carrier is selected.
                if(lCarrierCnt  > 0)
                    cb_PrjobCarrierID.SelectedIndex = 0;

                
                // Get state of prjob and update display.
                int nState = 0;
                // Only a return of exactly 0 updates the state. Any other return keeps the state
                // text of the previously shown process job.
                if(m_gem.GetPrJobState(strPRJobID, ref nState) == 0)
                {
                    m_strPrJobState  = string.Format("{0}", nState);
                    tb_PrJobState.Text = m_strPrJobState;
                }

                
            }
        }

        //------------------------------------------------------------
      
        
        private void btn_UnloadRequest_Click(object sender, EventArgs e)
        {
            // The load port number comes from the radio buttons: 1 or 2, with port 2 taking
            // precedence if both report checked, and 0 if neither is checked. The other load port
            // buttons use the same pattern.
            int nLPNumber = 0;
            if (m_radioLoadPort1.Checked)
                nLPNumber = 1;
            if (m_radioLoadPort2.Checked)
                nLPNumber = 2;

            // Puts the chosen load port into the ready-to-unload transfer state.
            m_gem.SetTransferState(nLPNumber, GEM300DEFINE.TRANSFER_STATE.READY_TO_UNLOAD);
        }
        
        //------------------------------------------------------------
        public bool IsExistPRJOB_COMMAND(string strCommand)
        {
            // The comparison is exact and case-sensitive, so START gives true and start gives
            // false. Only the five listed words are accepted.
            if (strCommand.Equals("START"))
                return true;
            else if (strCommand.Equals("PAUSE"))
                return true;
            else if (strCommand.Equals("RESUME"))
                return true;
            else if (strCommand.Equals("CANCEL"))
                return true;
            else if (strCommand.Equals("ABORT"))
                return true;
            else
            {
                return false;
            }
        }
        //------------------------------------------------------------

        private void button1_Click(object sender, EventArgs e)
        {
            int nLPNumber = 0;
            if (m_radioLoadPort1.Checked)
                nLPNumber = 1;
            if (m_radioLoadPort2.Checked)
                nLPNumber = 2;


            // Puts the chosen load port into the transfer-blocked state.
            m_gem.SetTransferState(nLPNumber, GEM300DEFINE.TRANSFER_STATE.TRANSFER_BLOCKED);
        }
        //------------------------------------------------------------

        
        private void button2_Click(object sender, EventArgs e)
        {
            int nLPNumber = 0;
            if (m_radioLoadPort1.Checked)
                nLPNumber = 1;
            if (m_radioLoadPort2.Checked)
                nLPNumber = 2;

            // The access state is set to not-accessed for the carrier typed in tb_carrierid before
            // the carrier is reported as removed from the port.
            m_gem.SetCarrierAccessState(nLPNumber, GEM300DEFINE.CARRIER_ACCESSING_STATE.NOT_ACCESS, tb_carrierid.Text);
            m_gem.SetCarrierRemoved(nLPNumber);
        }
        
        //------------------------------------------------------------

       

        private void btn_exit_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Do you want to exit this program?", "YesOrNo", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // The GEM connection is stopped before the form closes; answering No leaves both
                // running.
                m_gem.Stop();
                Close();
            }
        }
        //------------------------------------------------------------

        private void btn_InService_Click(object sender, EventArgs e)
        {
            int nLPNumber = 0;
            if (m_radioLoadPort1.Checked)
                nLPNumber = 1;
            if (m_radioLoadPort2.Checked)
                nLPNumber = 2;

            // Puts the chosen load port into the in-service transfer state.
            m_gem.SetTransferState(nLPNumber, GEM300DEFINE.TRANSFER_STATE.INSERVICE);
        }

        private void button5_Click(object sender, EventArgs e)
        {
            int nLPNumber = 0;
            if (m_radioLoadPort1.Checked)
                nLPNumber = 1;
            if (m_radioLoadPort2.Checked)
                nLPNumber = 2;

            string strCarrierID = tb_carrierid.Text;
            // The combo index is passed directly as the access mode value, so the item order in
            // cb_CarrierAccessMode must match the access mode codes. -1 means nothing is picked
            // and only a message is shown.
            int nCarrierAccessMode = cb_CarrierAccessMode.SelectedIndex;
            if(nCarrierAccessMode<0)
            {
                MessageBox.Show("Carrier Access Mode를 선택하지 않았습니다.");
            }else
            m_gem.SetCarrierAccessState(nLPNumber, nCarrierAccessMode, strCarrierID);
        }

        
        private void btn_SetCtrlJob_Click_1(object sender, EventArgs e)
        {
            int iSelect = listCtrlJob.SelectedIndex;
            if (iSelect < 0)
            {
                MessageBox.Show("CtrlJob not selected.!!!");
                listPRJob.Focus();
                return;
            }

            string strCtrlJobID = listCtrlJob.Items[iSelect].ToString();


            // The combo index is used directly as the control job state code sent to m_gem.
            int nCtrlJobState = cb_ctrlJobState.SelectedIndex;
            if(nCtrlJobState <0)
            {
                MessageBox.Show("CtrlJob State is empty !!!");
                tb_CtrlJobState.Focus();
                return;
            }
            // Any index past COMPLETED is replaced by NOSTATE before it is sent.
            if (nCtrlJobState > GEM300DEFINE.CTRLJOB_STATE.COMPLETED)
                nCtrlJobState = GEM300DEFINE.CTRLJOB_STATE.NOSTATE;

            m_gem.SetCtrlJobState(strCtrlJobID, nCtrlJobState);
        
        }

        private void groupBox7_Enter(object sender, EventArgs e)
        {

        }

        private void button4_Click(object sender, EventArgs e)
        {
            string strCtrlJobId = textBox_test.Text;
           // Deletes the control job whose ID is typed in textBox_test and logs the raw return
           // value.
           int nReturn =  m_gem.DeleteCtrlJob(strCtrlJobId);

           AddGem300Log(string.Format("nReturn:{0}",  nReturn.ToString()));
        }

        private void button6_Click(object sender, EventArgs e)
        {
            string strPrJobId = textBox_test_prjobid.Text;
            // Deletes the process job whose ID is typed in textBox_test_prjobid and logs the raw
            // return value.
            int nReturn = m_gem.DeletePrJob(strPrJobId);

            AddGem300Log(string.Format("nReturn:{0}", nReturn.ToString()));
        }

        private void button7_Click(object sender, EventArgs e)
        {
            // Dumps every control job with its state, then each of its process jobs with PPID and
            // state, then every carrier of each process job, into the GEM300 log as a three-level
            // walk.
            int nCtrlJobCount = m_gem.GetCtrlJobCount();
            // The free control job space is logged once, before the walk starts.
            int nCtrlJobSpace = m_gem.GetCtrlJobSpace();
            AddGem300Log("space ctrl job=" + nCtrlJobSpace.ToString());

            for(int i =0;i<nCtrlJobCount;i++)
            {
                string strCtrlJobId ="";
                int PrJobCount=0;
                int nAutoStart = 0;
                int state = 0;
                int nret = m_gem.GetCtrlJob(i, ref strCtrlJobId, ref PrJobCount, ref nAutoStart);
                m_gem.GetCtrlJobState(strCtrlJobId, ref state);

                string strLog = string.Format("CtrlJobId={0},PrJobCount ={1}, AutoStart={2} , State={3}",strCtrlJobId,PrJobCount,nAutoStart,state );
                AddGem300Log(strLog);

                for(int j=0;j<PrJobCount;j++)
            {
                string strPrJobId = "";
                string strPpid = "";
                int nCarrierCnt = 0;
                int nPrAutoStart = 0;
                int nPrJobParam = 0;
                int stateOfPrjob = 0;

                // Process jobs are found by their index inside the control job and then read by
                // their ID.
                m_gem.GetPrJobInCtrlJob(strCtrlJobId, j, ref strPrJobId);
                m_gem.GetPrJobInfo(strPrJobId, ref strPpid, ref nCarrierCnt, ref nPrAutoStart, ref nPrJobParam);

                m_gem.GetPrJobState(strPrJobId, ref stateOfPrjob);

                string strLog2 = string.Format("PrJob={0},PPID ={1}, AutoStart={2} , StateOfPrJob = {3}", strPrJobId, strPpid, nPrAutoStart, stateOfPrjob);
                AddGem300Log(strLog2);

                for(int k=0;k<nCarrierCnt;k++)
                {
                        string strCarrierId = "";
                        string strSlotMap = "";
                        m_gem.GetPrJobCarrier(strPrJobId, k, ref strCarrierId, ref strSlotMap);
                        string strLog3 = string.Format("PrJob={0},strCarrierId ={1}, strSlotMap={2}", strPrJobId, strCarrierId, strSlotMap);
                        AddGem300Log(strLog3);
                }
            }
            }
            
        }

        private void button8_Click(object sender, EventArgs e)
        {
            string strCtrlJobId ="";
                int PrJobCount=0;
                int nAutoStart = 0;
                int nCtrlJobCount = m_gem.GetCtrlJobCount();

                // Requests index count + 1, e.g. 4 when three control jobs exist and the other
                // loops use indexes 0 to 2. The result is only stored in nret.
                int index = nCtrlJobCount + 1;
               int nret = m_gem.GetCtrlJob(index, ref strCtrlJobId, ref PrJobCount, ref nAutoStart);
        }

        private void timer_startgem_Tick(object sender, EventArgs e)
        {
            // The timer disables itself first so GemStart runs only once, on the first tick.
            timer_startgem.Enabled = false;
            GemStart();
        }

        private void button9_Click(object sender, EventArgs e)
        {
            int nCtrlJobCount = m_gem.GetCtrlJobCount();

            for (int i = 0; i < nCtrlJobCount; i++)
            {
                string strCtrlJobId = "";
                int PrJobCount = 0;
                int nAutoStart = 0;
                int nret = m_gem.GetCtrlJob(i, ref strCtrlJobId, ref PrJobCount, ref nAutoStart);

                string strLog = string.Format("CtrlJobId={0},PrJobCount ={1}, AutoStart={2}", strCtrlJobId, PrJobCount, nAutoStart);
                AddGem300Log(strLog);

                for (int j = 0; j < PrJobCount; j++)
                {
                    string strPrJobId = "";
                    string strPpid = "";
                    int nCarrierCnt = 0;
                    int nPrAutoStart = 0;
                    int nPrJobParam = 0;

                    // Reads process job j from the overall process job list by index, not the j-th
                    // process job of control job i.
                    m_gem.GetPrJob(j, ref strPrJobId, ref strPpid, ref nCarrierCnt, ref nPrAutoStart, ref nPrJobParam);

                    string strLog1 = string.Format("PrJob={0},PPID ={1}, AutoStart={2}", strPrJobId, strPpid, nAutoStart);
                    AddGem300Log(strLog1);

                    string strCarrierId ="";
                    string strSlotMap="";
                   // The carrier lookup uses the fixed ID 1111 and carrier index 7 on every pass,
                   // whatever job was just read.
                   strPrJobId = "1111";
                    int nCarrierIndex = 7;
                  int nret1 =  m_gem.GetPrJobCarrier(strPrJobId, nCarrierIndex, ref strCarrierId, ref strSlotMap);
                  string strLog2 = string.Format("PrJob={0},strCarrierId ={1}, strSlotMap={2}", strPrJobId, strCarrierId, strSlotMap);
                    AddGem300Log(strLog2);
                }
            }
        }

        private void button_test_prjobcreate_Click(object sender, EventArgs e)
        {
            // The auto-start text is turned into an int by Utility.TranInt; the carrier list, slot
            // map and PPID are passed exactly as typed.
            int nReturn = m_gem.CreatePrJob(textBox_Create_PrJobId.Text, util.Utility.TranInt(textBox_prjob_autostart.Text), textBox_createpj_carrierlist.Text, textBox_caretepj_slotmap.Text, textBox_createpj_ppid.Text);
            AddGem300Log(string.Format("CreatePrJob=Result={0}", nReturn));
        }

        private void button10_Click(object sender, EventArgs e)
        {
            // Walks every process job by index and logs it, followed by a carrier lookup at the
            // fixed carrier index 7 of that job.
            int nResult =  m_gem.GetPrJobCount();

            string strPrJobId ="";
            string strPPID="";
            int nCarrierCount =0;
            int nAutoStart=0;
            int nProcessingCtrl=0;

            for(int i =0;i<nResult;i++)
            {
                int nRtn = 0;
                nRtn = m_gem.GetPrJob(i, ref strPrJobId, ref strPPID, ref nCarrierCount, ref nAutoStart, ref nProcessingCtrl);
                string strLog = string.Format("PrJob={0},PPID ={1}, AutoStart={2}", strPrJobId, strPPID, nAutoStart);
                AddGem300Log(strLog);

                string strCarrier = "";
                string strSlotMap = "";
                int nCarrierIndex =7;

                int nret = m_gem.GetPrJobCarrier(strPrJobId, nCarrierIndex, ref strCarrier, ref strSlotMap);
                nret = m_gem.GetPrJobInfo(strPrJobId, ref strPPID, ref nCarrierCount, ref nAutoStart, ref nProcessingCtrl);
                string strLog2 = string.Format("PrJob={0},strCarrierId ={1}, strSlotMap={2}", strPrJobId, strCarrier, strSlotMap);
                AddGem300Log(strLog2);
            }
        }

        private void button11_Click(object sender, EventArgs e)
        {
            int nReturn = m_gem.CreatePrJob(textBox_Create_PrJobId.Text, util.Utility.TranInt(textBox_prjob_autostart.Text), textBox_createpj_carrierlist.Text, textBox_caretepj_slotmap.Text, textBox_createpj_ppid.Text);
            // Same call as button_test_prjobcreate_Click; only the log label differs.
            AddGem300Log(string.Format("CreatePrJob=Ack={0}", nReturn));
        }

        private void button12_Click(object sender, EventArgs e)
        {
            int nCtrlJobCount = m_gem.GetCtrlJobCount();

            for (int i = 0; i < nCtrlJobCount; i++)
            {
                string strCtrlJobId = "";
                int PrJobCount = 0;
                int nAutoStart = 0;
                int nret = m_gem.GetCtrlJob(i, ref strCtrlJobId, ref PrJobCount, ref nAutoStart);

                string strLog = string.Format("CtrlJobId={0},PrJobCount ={1}, AutoStart={2}", strCtrlJobId, PrJobCount, nAutoStart);
                AddGem300Log(strLog);

                for (int j = 0; j < PrJobCount; j++)
                {
                    string strPrJobId = "";
                    string strPpid = "";
                    int nCarrierCnt = 0;
                    int nPrAutoStart = 0;
                    int nPrJobParam = 0;

                    m_gem.GetPrJob(j, ref strPrJobId, ref strPpid, ref nCarrierCnt, ref nPrAutoStart, ref nPrJobParam);
                    string strLog1 = string.Format("PrJob={0},PPID ={1}, AutoStart={2}", strPrJobId, strPpid, nAutoStart);
                    AddGem300Log(strLog1);

                    string strCarrierId = "";
                    string strSlotMap = "";
                    // As in button9_Click, the carrier lookup uses the fixed ID 1111 and index 7
                    // for every process job.
                    strPrJobId = "1111";
                    int nCarrierIndex = 7;
                    int nret1 = m_gem.GetPrJobCarrier(strPrJobId, nCarrierIndex, ref strCarrierId, ref strSlotMap);
                   
                    string strLog2 = string.Format("PrJob={0},strCarrierId ={1}, strSlotMap={2}", strPrJobId, strCarrierId, strSlotMap);
                    AddGem300Log(strLog2);
                }
            }
        }

        private void button13_Click(object sender, EventArgs e)
        {
            // Creates a control job from the typed ID, process job list text and auto-start value
            // converted by Utility.TranInt, and logs the ack.
            int nReturn = m_gem.CreateCtrlJob(textBox_createcj_id.Text, textBox_createcj_prjlist.Text, util.Utility.TranInt(textBox_createcj_autostart.Text));
            AddGem300Log(string.Format("CreateCtrlJob ACK= {0}", nReturn));
        }

        private void button14_Click(object sender, EventArgs e)
        {
            int prjobcount = 0;
            int nAutoStart=0;
            string strCtrlJob = textBox_createcj_id.Text;
           // Logs the process job count of the control job whose ID is typed in
           // textBox_createcj_id.
           int nResult =  m_gem.GetCtrlJobInfo(strCtrlJob, ref prjobcount,ref nAutoStart);
           AddGem300Log(string.Format("{0}'s prjobCount ={1}", strCtrlJob, prjobcount));
        }

        //실전에서 사용하지 않는다..
        protected override void WndProc(ref Message m)
        {
            // Only WM_COPYDATA is handled here; every message, handled or not, still reaches
            // base.WndProc afterwards.
            switch (m.Msg)
            {
                case WM_COPYDATA:
                    // LParam points to a COPYDATASTRUCT: a pointer-sized dwData at offset 0, the
                    // byte count at offset IntPtr.Size and the data pointer at 2 * IntPtr.Size. In
                    // a 64-bit process the count is read at offset 8 and the pointer at offset 16.
                    byte[] bytes = new byte[System.Runtime.InteropServices.Marshal.ReadInt32(m.LParam,
                        IntPtr.Size)];
                    IntPtr lpData = System.Runtime.InteropServices.Marshal.ReadIntPtr(m.LParam, (IntPtr.Size * 2));
                    // The payload is copied into a managed array while the sender's buffer is
                    // still valid, since SendMessageToWndProc frees it as soon as this handler
                    // returns.
                    System.Runtime.InteropServices.Marshal.Copy(lpData, bytes, 0, bytes.Length);
                    

                    // The bytes are turned back into the DATA_SEND that SetVID or SendEvent
                    // packed, and nType picks the branch.
                    DATA_SEND pData = (DATA_SEND)Utility.ByteToObject(bytes);
                    if (pData.nType == GEM300DEFINE.ITEM_TYPE.SVID)
                    {
                        // For an SVID item, the value string is stored under the ID.
                        m_gem.SetSVIDValue(pData.nID, pData.strValue);
                    }
                    else if (pData.nType == GEM300DEFINE.ITEM_TYPE.CEID)
                    {
                        // For a CEID item, an event report is sent for the ID; strValue is not
                        // used.
                        m_gem.SendEventReport(pData.nID);
                    }
                    else if (pData.nType == GEM300DEFINE.ITEM_TYPE.ALARMOCCUR)
                    {
                        // The alarm code read from m_gem gets 128 added before it is sent, e.g.
                        // code 5 goes out as 133, while a reset sends 0.
                        m_gem.SendAlarmReport(pData.nID, (short)(128 + m_gem.GetAlarmCode(pData.nID))); // Alarm Set

                        // State 1 logs Enabled and state 0 logs Disabled; any other value logs
                        // nothing.
                        int nstate = m_gem.GetAlarmState(pData.nID);
                        if (nstate == 1)
                        {
                            AddLog("Enabled");
                        }
                        else if (nstate == 0)
                        {
                            AddLog("Disabled");
                        }

                        // The code is read again but only the alarm text is logged.
                        int nAlarmCode = m_gem.GetAlarmCode(pData.nID);
                        string strAlarmText = m_gem.GetAlarmText(pData.nID);
                        AddLog("AlarmText=" + strAlarmText);
                    }
                    else if (pData.nType == GEM300DEFINE.ITEM_TYPE.ALARMRESET)
                    {
                        // On reset the alarm report is sent with 0 as the code; the logging after
                        // it matches the set branch.
                        m_gem.SendAlarmReport(pData.nID, (short)0); // Alarm Cleared

                        int nstate = m_gem.GetAlarmState(pData.nID);
                        if (nstate == 1)
                        {
                            AddLog("Enabled");
                        }
                        else if (nstate == 0)
                        {
                            AddLog("Disabled");
                        }

                        int nAlarmCode = m_gem.GetAlarmCode(pData.nID);
                        string strAlarmText = m_gem.GetAlarmText(pData.nID);
                        AddLog("AlarmText=" + strAlarmText);
                    }
                    break;
            };
            // Called for every message so default window handling is kept.
            base.WndProc(ref m);
        }
       
       
       
        private void button15_Click(object sender, EventArgs e)
        {
            // The SVID is set before the event is sent, and both go through synchronous window
            // messages, so SetSVIDValue has run before SendEventReport is called.
            SetVID(2003, "testlot");
            SendEvent(1004);

        }

       
        public void SetVID(int vid, string value)
        {
            // Packs an SVID item into a DATA_SEND; WndProc routes it by nType to SetSVIDValue.
            DATA_SEND pData = new DATA_SEND();
            pData.nType = GEM300DEFINE.ITEM_TYPE.SVID;
            pData.nID = vid;
            pData.strValue = value;

            byte[] bytes = util.Utility.ObjectToByte(pData);
            // A null array from ObjectToByte means nothing is sent.
            if (bytes == null)
                return;

            SendMessageToWndProc(bytes);
        }
        public void SendEvent(int ceid)
        {
            DATA_SEND pData = new DATA_SEND();
            pData.nType = GEM300DEFINE.ITEM_TYPE.CEID;
            pData.nID = ceid;
            // Events carry no value, so the value is set to an empty string.
            pData.strValue = string.Empty;

            byte[] bytes = util.Utility.ObjectToByte(pData);
            if (bytes == null)
                return;

            SendMessageToWndProc(bytes);
        }

        public void SendMessageToWndProc(byte[] pData)
        {
            // Builds a COPYDATASTRUCT and its payload in one unmanaged block: three pointer-sized
            // fields followed by the bytes. E.g. in 64-bit with 100 payload bytes, 24 + 100 = 124
            // bytes are allocated and the data starts at offset 24.
            IntPtr winHandle = this.Handle;
            IntPtr destCopyDataStruct = Marshal.AllocHGlobal((IntPtr.Size * 3) + (pData.Length));
            Marshal.WriteIntPtr(destCopyDataStruct, 0, IntPtr.Zero);
            // The length is written as a full pointer-sized value; on little-endian Windows its
            // low 4 bytes, which WndProc reads with ReadInt32, hold the count.
            Marshal.WriteIntPtr(destCopyDataStruct, IntPtr.Size, (IntPtr)pData.Length);

            // The data pointer points inside the same block, right after the three header fields.
            IntPtr lpData = new IntPtr(destCopyDataStruct.ToInt64() + (IntPtr.Size * 3));
            Marshal.WriteIntPtr(destCopyDataStruct, (IntPtr.Size * 2), lpData);
            Marshal.Copy(pData, 0, lpData, pData.Length);
            // SendMessage returns only after WndProc has handled the message, so the block can be
            // freed right after it.
            IntPtr result = SendMessageA(winHandle, WM_COPYDATA, IntPtr.Zero, destCopyDataStruct);
            Marshal.FreeHGlobal(destCopyDataStruct);
        }

        private void timerSTS_Tick(object sender, EventArgs e)
        {
            // Each tick redraws the location, batch and substrate lists from m_gem's current data.
            listLocation.Items.Clear();
            
            // get and view all location..
            int nLocCount = m_gem.GetSubstLocCount();
            string strSubstLocationID = "", strLocSubstID="", strOccupiedState="", strSubstID="";
            int nSubstCount = 0, nRet = 0;
            for(int i=0; i < nLocCount;i++)
            {
                // A substrate count of 0 shows Unoccupied and any other count Occupied; the row is
                // added only when nRet is 0.
                nRet = m_gem.GetSubstLocation(i, ref strSubstLocationID, ref strLocSubstID, ref nSubstCount);
                strOccupiedState = (nSubstCount == 0) ? "Unoccupied" : "Occupied";
                if (nRet == 0) // only success... (1130 DLL or later)
                {
                    listLocation.Items.Add(string.Format("{0,-10}{1,-15}{2,-15}", strSubstLocationID, strLocSubstID, strOccupiedState));
                }
            }
            
            listBatchLoc.Items.Clear();
            listBatch1Subst.Items.Clear();
            listBatch2Subst.Items.Clear();
            
            nSubstCount = 0;
            nLocCount = m_gem.GetSubstBatchLocCount();
           
            for (int i = 0; i < nLocCount; i++)
            {
                // The IDs in a batch location come back as one comma-separated string; a non-zero
                // return skips that location entirely.
                nRet = m_gem.GetSubstBatchLoc(i, ref strSubstLocationID, ref nSubstCount, ref strSubstID);
                if (nRet != 0)
                    continue;

                // just strings..
                listBatchLoc.Items.Add(string.Format(" {0}   SubstCount={1}", strSubstLocationID,nSubstCount));

                // Empty batches are still listed but add no substrate IDs.
                if (nSubstCount <= 0)
                    continue;

                string[] strBuf = strSubstID.Split(',');

                // Only the first two batch locations, index 0 and 1, get a substrate list; later
                // ones appear only in listBatchLoc. E.g. SUBST.01,SUBST.02 with count 2 fills two
                // entries.
                if (i == 0)
                {
                    listBatch1Subst.Items.Clear();
                    for (int j = 0; j < nSubstCount; j++)
                        listBatch1Subst.Items.Add(strBuf[j]);
                }
                else if (i == 1)
                {
                    listBatch2Subst.Items.Clear();
                    for (int j = 0; j < nSubstCount; j++)
                        listBatch2Subst.Items.Add(strBuf[j]);
                }
            }

            // The arrays map state codes to names by index, e.g. process state 2 shows Processed.
            string[] arrTransportState = { "AtSource", "AtWork", "AtDest" };
            string[] arrProcessState = { "NeedProcessing", "InProcessing", "Processed", "Aborted", "Stopped", "Rejected", "Lost", "Skipped" };
            string[] arrSubstIDState = { "NotConfirmed", "WaitingForHost", "Confirmed", "ConfirmFailed" };

            // subst list...
            listSubstrate.Items.Clear();
            int nSubstrateCount = m_gem.GetSubstrateCount();
            int nTransState = -1, nProcState = -1, nReadState = -1;
            string strProcState="", strSubstLocation="", strSubstrateState, strReadState, strSubstrateID="";
            for (int i = 0; i < nSubstrateCount; i++)
            {
                nRet = m_gem.GetSubstrate(i, ref strSubstrateID, ref strSubstLocation);
                if (nRet == 0)
                {
                    // Reset for each substrate so a failed state read shows NoState rather than
                    // the previous substrate's values.
                    nTransState = nProcState = nReadState = -1;
                    strSubstrateState = strProcState = strReadState = "NoState";
                    
                    // An empty location is shown as { Undefined }.
                    if (strSubstLocation == "")
                       strSubstLocation = "{ Undefined }";

                    m_gem.GetSubstrateState(strSubstrateID, ref nTransState, ref nProcState, ref nReadState);
                        
                    // Codes outside an array's range, including the -1 reset value, keep the name
                    // NoState.
                    if(nTransState >= 0 && nTransState < arrTransportState.Count())
                        strSubstrateState = arrTransportState[nTransState];

                    if(nProcState>=0 && nProcState < arrProcessState.Count())
                        strProcState = arrProcessState[nProcState];

                    if(nReadState >=0 && nReadState < arrSubstIDState.Count())
                        strReadState = arrSubstIDState[nReadState];

                    listSubstrate.Items.Add(string.Format("{0,-10} {1,-15} {2,-10} {3,-10} {4,-10}", strSubstrateID, strSubstLocation, strSubstrateState,strProcState , strReadState));

                    // IDs seen during tracking are added to comboSubstID once; FindStringExact
                    // prevents duplicates, and nothing here removes IDs that are no longer
                    // present.
                    if (comboSubstID.FindStringExact(strSubstrateID) < 0)
                        comboSubstID.Items.Add(strSubstrateID);
                    
                }
            }

            // The substrate action buttons are enabled only while at least one substrate exists.
            btn_BatchMove1.Enabled = (nSubstrateCount > 0);
            btn_BatchMove2.Enabled = (nSubstrateCount > 0);
            btn_DeleteAllSubstrate.Enabled = (nSubstrateCount > 0);
            btn_DeleteSubstrate.Enabled = (nSubstrateCount > 0);
            btn_SubstMove.Enabled = (nSubstrateCount > 0);
            btn_SetState.Enabled = (nSubstrateCount > 0);
            btn_SetSubstIDReading.Enabled = (nSubstrateCount > 0);
            
            // Scrolls the GEM300 log to its last line on every tick.
            listGem300Log.TopIndex = listGem300Log.Items.Count - 1;
        }

        private void btn_BatchMove1_Click(object sender, EventArgs e)
        {
            int nRet = 0;
            string strSubstIDs = "";
            string strSubstID = "";
            string strSubstLocation = "";
            // Collects all substrate IDs into one comma-separated string, e.g. SUBST.01,SUBST.02,
            // and moves them together to BATCH_1 in the AT_WORK state.
            int nSubstCount = m_gem.GetSubstrateCount();
            for (int i = 0; i < nSubstCount; i++)
            {
                nRet = m_gem.GetSubstrate(i, ref strSubstID, ref strSubstLocation);
                if (nRet == 0)
                {
                    strSubstIDs += strSubstID;
                    // No comma is added after the last index, so two substrates give
                    // SUBST.01,SUBST.02.
                    if (i < m_gem.GetSubstrateCount() - 1) strSubstIDs += ",";
                }
            }

            if (strSubstIDs == "")
            {
                MessageBox.Show("No substrate to move !!!");
                return;
            }

         
            // The total count from GetSubstrateCount is passed together with the ID list.
            nRet = m_gem.SetSubstBatchMove(nSubstCount, strSubstIDs, "BATCH_1", GEM300DEFINE.STS_STATE.AT_WORK, 0);
            AddGem300Log(string.Format("GEM.SetSubstBatchMove() ->  Result = {0}", nRet));
        }

        private void InitSubstrateSample()
        {
            // Creates three substrate locations and two batch locations in m_gem, fills the combos
            // the user picks IDs, locations and states from, then enables timer_SubstTracking.
            int MAX_SUBSTRATE = 5;
            // These names are what comboSubstLoc offers, and BATCH_1 and BATCH_2 are the names the
            // batch move buttons target.
            string[] strLocations = { "CLEANING", "DRY", "VISION" };
            string[] strLocationBatch = { "BATCH_1", "BATCH_2" };
            string[] arrTransitionState = { "0 : AtSource", "1 : AtWork", "2 : AtDest" };
            string[] arrProcessState = { "0 : NeedProcessing", "1 : InProcessing", "2 : Processed", "3 : Aborted", "4 : Stopped", "5 : Rejected", "6 : Lost", "7 : Skipped" };
            string[] arrReadingState = { "0 : NotConfirmed", "1 : WaitingForHost", "2 : Confirmed", "3 : ConfirmFailed" };
            string[] arrStateModeName = { "Transportation State", "Processing State", "SubstID Reading State" };

            // Substrate Location
            for (int i = 0; i < strLocations.Count(); i++)
                m_gem.CreateSubstLoc(strLocations[i]);

            // Substrate Batch Location
            for (int i = 0; i < strLocationBatch.Count(); i++)
                m_gem.CreateSubstBatchLoc(strLocationBatch[i]);

            // A start after Stop fills the lists again from empty.
            comboSubstID.Items.Clear();
            comboSubstLoc.Items.Clear();
            comboTranState.Items.Clear();
            comboStateMode.Items.Clear();
            comboSubstReadResult.Items.Clear();

            // Adds five sample IDs, SUBST.01 to SUBST.05, through the two-digit {0:00} format.
            for(int i=0;i<MAX_SUBSTRATE;i++)
                comboSubstID.Items.Add(string.Format("SUBST.{0:00}", i+1));

            for (int i = 0; i < strLocations.Count(); i++)
                comboSubstLoc.Items.Add(strLocations[i]);

            // Item order matters because btn_SubstMove_Click sends the combo index as the
            // transport state, so AtWork at index 1 is sent as 1.
            for (int i = 0; i < arrTransitionState.Count(); i++)
                comboTranState.Items.Add(arrTransitionState[i]);

            for (int i = 0; i < arrStateModeName.Count(); i++)
                comboStateMode.Items.Add(arrStateModeName[i]);

            // The read result combo offers 0 for OK and 1 for failed, in that order.
            comboSubstReadResult.Items.Add("0=Reading OK");
            comboSubstReadResult.Items.Add("1=Reading FAILED");

            tb_SubstIDRead.Text = "SUBSTID.01";
            timer_SubstTracking.Enabled= true;
        }

        private void btn_BatchMove2_Click(object sender, EventArgs e)
        {
            int nRet = 0;
            string strSubstIDs = "";
            string strSubstID = "";
            string strSubstLocation = "";
            int nSubstCount = m_gem.GetSubstrateCount();
            for (int i = 0; i < nSubstCount; i++)
            {
                nRet = m_gem.GetSubstrate(i, ref strSubstID, ref strSubstLocation);
                if (nRet == 0)
                {
                    strSubstIDs += strSubstID;
                    if (i < m_gem.GetSubstrateCount() - 1) strSubstIDs += ",";
                }
            }

            if (strSubstIDs == "")
            {
                MessageBox.Show("No substrate to move !!!");
                return;
            }


            // Same as btn_BatchMove1_Click except that the target is BATCH_2.
            nRet = m_gem.SetSubstBatchMove(nSubstCount, strSubstIDs, "BATCH_2", GEM300DEFINE.STS_STATE.AT_WORK, 0);
            AddGem300Log(string.Format("GEM.SetSubstBatchMove() ->  Result = {0}", nRet));
        }

        private void btn_CreateSubstrate_Click(object sender, EventArgs e)
        {
            // A substrate can only be created from an ID picked in comboSubstID.
            if (comboSubstID.SelectedIndex < 0)
            {
                comboSubstID.Focus();
                comboSubstID.Select();
                MessageBox.Show("Select a substrate ID to create");
                return;
            }
            string strSubstID = comboSubstID.SelectedItem.ToString();
            int nRet = m_gem.CreateSubstrate(strSubstID);
            AddGem300Log(string.Format("GEM.CreateSubstrate('{0}') ->  RETURN={1}", strSubstID, nRet));
        }

        private void btn_DeleteSubstrate_Click(object sender, EventArgs e)
        {
            if(comboSubstID.SelectedIndex<0)
            {
                comboSubstID.Focus();
                comboSubstID.Select();
                MessageBox.Show("Select a substrate ID to delete");
                return;
            }

            string strSubstID = comboSubstID.SelectedItem.ToString();
            
            int nRet = m_gem.DeleteSubstrate(strSubstID);
            AddGem300Log(string.Format("GEM.DeleteSubstrate('{0}') ->  Result={1}", strSubstID, nRet));
        }

        private void btn_DeleteAllSubstrate_Click(object sender, EventArgs e)
        {
            // Deletes every substrate only after OK; Cancel or closing the box does nothing.
            if (DialogResult.OK != MessageBox.Show("Are you sure ?", "DeleteAllSubstrate", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning))
                return;
            int nRet = m_gem.DeleteAllSubstrate();
            AddGem300Log(string.Format("GEM.DeleteAllSubstrate() ->  Result={0}", nRet));
        }

        private void btn_SubstMove_Click(object sender, EventArgs e)
        {
            if (comboSubstID.SelectedIndex < 0)
            {
                MessageBox.Show("Select a substrate(ComboBox) to move");
                comboSubstID.Focus();
                return;
            }

            if (comboSubstLoc.SelectedIndex < 0)
            {
                MessageBox.Show("Select a Dest-Location(ComboBox) to move");
                comboSubstLoc.Focus();
                return;
            }

            if (comboTranState.SelectedIndex < 0)
            {
                MessageBox.Show("Select a Transport State(ComboBox) to move");
                comboTranState.Focus();
                return;
            }


            string strSubstID = comboSubstID.SelectedItem.ToString();
            string strSubstLoc = comboSubstLoc.SelectedItem.ToString();
            // The transport state is the combo index: 0 AtSource, 1 AtWork, 2 AtDest, as filled by
            // InitSubstrateSample.
            int nTransState = comboTranState.SelectedIndex;
            
            int nRet = m_gem.SetSubstrateMove(strSubstID, strSubstLoc, nTransState);
            AddGem300Log(string.Format("GEM.SetSubstrateMove ->  Result={0}", nRet));
        }

        private void btn_SetState_Click(object sender, EventArgs e)
        {
           
            if (comboSubstID.SelectedIndex < 0)
            {
                MessageBox.Show("Select a substrate(ComboBox) to Set State");
                comboSubstID.Focus();
                return;
            }

            if (comboStateMode.SelectedIndex < 0)
            {
                MessageBox.Show("Select a state mode (Trans/Proc/Reading)");
                comboStateMode.Focus();
                return;
            }

            // comboStateValue is filled by comboStateMode_SelectedIndexChanged, so a state mode
            // has to be chosen before a value can be.
            if (comboStateValue.SelectedIndex < 0) // 0/1/2/3
            {
                MessageBox.Show("Select a state value");
                comboStateValue.Focus();
                return;
            }

            string strSubstID = comboSubstID.SelectedItem.ToString();

            int nRet = 0;
            // Modes 0, 1 and 2 select the transport, process and ID reading setter. The value
            // index is sent as the state code, e.g. mode 1 with Processed at index 2 sends 2.
            if (comboStateMode.SelectedIndex == 0) // 송출 상태.
                nRet = m_gem.SetSubstTranState(strSubstID, comboStateValue.SelectedIndex);

            if (comboStateMode.SelectedIndex == 1) // 처리진행 상태.
                nRet = m_gem.SetSubstProcState(strSubstID, comboStateValue.SelectedIndex);

            if (comboStateMode.SelectedIndex == 2) // ID READING 상태.
                nRet = m_gem.SetSubstReadState(strSubstID, comboStateValue.SelectedIndex);

            AddGem300Log(string.Format("GEM.SetSubstrateState ->  Result={0}", nRet));
        }

        private void comboStateMode_SelectedIndexChanged(object sender, EventArgs e)
        {
              // Clearing first drops the old value list and its selection, so each mode change
              // needs a new value pick.
              comboStateValue.Items.Clear();
              if (comboStateMode.SelectedIndex == 0) // 송출 상태.
                {
                    string[] arrString = { "AtSource", "AtWork", "AtDest" };
                    for (int i = 0; i < arrString.Count(); i++)
                        comboStateValue.Items.Add(arrString[i]);
                }
                
                else if (comboStateMode.SelectedIndex == 1) // 처리진행 상태.
                {
                    // Process state names in the order of the codes the setter receives, 0 through
                    // 7.
                    string[] arrString = { "NeedProcessing", "InProcess", "Processed", "Aborted", "Stopped", "Rejected", "Lost", "Skipped" };
                    for (int i = 0; i < arrString.Count(); i++)
                        comboStateValue.Items.Add(arrString[i]);
                }
                
                else if (comboStateMode.SelectedIndex == 2) //ID READING 상태
                {
                    string[] arrString = { "NotConfirmed", "WaitingForHost", "Confirmed", "ConfirmationFailed" };
                    for (int i = 0; i < arrString.Count(); i++)
                        comboStateValue.Items.Add(arrString[i]);
                }
        }
    }
}

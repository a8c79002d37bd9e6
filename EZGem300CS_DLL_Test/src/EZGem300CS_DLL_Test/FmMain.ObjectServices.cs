/*
 * Handlers for a WinForms test form that drive the m_gem object through substrate ID reads,
 * carrier deletion, object attribute queries, process-job parameters and load-port/carrier status,
 * logging each call's return value. Picking an object type fills the object-ID and attribute combo
 * boxes, and the attribute-data button then reads from those selections. Lists come back from
 * m_gem as comma-separated strings through ref parameters and are split into entries. A timer
 * polls the load ports first and uses the carrier IDs it finds to fill the carrier grid; clicking
 * a carrier row then logs that carrier's slots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using EZGem300CS;

namespace EZGem300CS_DLL_Test
{
	public partial class FmMain : Form
	{
		/// <summary>
		/// Needs both a substrate and a read-result selection. The result code sent is the combo's
		/// index, so item order sets the code; for example, the second item sends 1.
		/// </summary>
		private void btn_SetSubstIDReading_Click(object sender, EventArgs e)
		{
			if (comboSubstID.SelectedIndex < 0)
			{
				MessageBox.Show("Select a substrate(ComboBox) to Set State");
				comboSubstID.Focus(); return;
			}
			string szSubstID = comboSubstID.SelectedItem.ToString();

			if (comboSubstReadResult.SelectedIndex < 0)
			{
				MessageBox.Show("Select a ID Reading Result(ComboBox) to Set State");
				comboSubstReadResult.Focus(); return;
			}
			// The read ID text is passed as typed, and it may be empty.
			string szReadID = tb_SubstIDRead.Text;
			int i_result = comboSubstReadResult.SelectedIndex;
			int nret = m_gem.SetSubstIDRead(szSubstID, szReadID, i_result);
			AddGem300Log(String.Format("GEM.SetSubstIDRead ->  Result={0}", nret));
		}

		private void btnDeleteCarrier_Click(object sender, EventArgs e)
		{
			string sz_id = txtCarrierID_Delete.Text;
			// Only empty text is rejected; whitespace still reaches DeleteCarrier.
			if (sz_id.Equals(""))
			{
				MessageBox.Show("Input carrier ID to delete");
				txtCarrierID_Delete.Focus(); return;
			}

			int nret = m_gem.DeleteCarrier(sz_id);
			AddGem300Log(String.Format("GEM.DeleteCarrier('{0}') ->  Result={1}", sz_id, nret));
		}
		
		private void btnDeleteAllCarrier_Click(object sender, EventArgs e)
		{
			// Any answer other than OK, including closing the dialog, cancels the delete.
			if (System.Windows.Forms.DialogResult.OK != MessageBox.Show("Are you sure ?", "Delete All Carriers", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation)) return;

			int nret = m_gem.DeleteAllCarrier();
			AddGem300Log(String.Format("GEM.DeleteAllCarrier() ->  Result={0}", nret));
		}

		private void btnGetAttrName_Click(object sender, EventArgs e)
		{
			if (comboObjType.SelectedIndex < 0)
			{ 
				MessageBox.Show("Select a object type");
				// With no selection, the first item is preselected but no call is made, so a
				// second click proceeds.
				this.comboObjType.Focus(); if (comboObjType.Items.Count > 0) comboObjType.SelectedIndex = 0; return;
			}
			string szObjType = comboObjType.Items[comboObjType.SelectedIndex].ToString();
			string szAttrNames = "";
			long count = m_gem.GetAttrName(szObjType, ref szAttrNames);
			AddGem300Log(String.Format("GetAttrName({0}) -> Count={1}", szObjType, count));
			// The list is emptied even when the count is negative, so no stale entries stay.
			comboAttr.Items.Clear();
			// An empty result string splits into one empty entry, which is logged and added as
			// item 1.
			string[] strAttrNames = szAttrNames.Split(',');
			for (int i = 0; i < strAttrNames.Count(); i++)
			{
				AddGem300Log(String.Format("[{0}]({1}) : AttrName=<{2}>", szObjType, i + 1, strAttrNames[i]));
				comboAttr.Items.Add(strAttrNames[i]);
			}
			// Scrolls the log so the newest entry is visible.
			listGem300Log.TopIndex = listGem300Log.Items.Count - 1;
		}
		
		private void btnGetAttrData_Click(object sender, EventArgs e)
		{
			if (comboObjType.SelectedIndex < 0)
			{ 
				MessageBox.Show("Select a object type");
				this.comboObjType.Focus(); if (comboObjType.Items.Count > 0) comboObjType.SelectedIndex = 0; return;
			}
			if (comboObjID.SelectedIndex < 0)
			{ 
				MessageBox.Show("Select a object ID");
				this.comboObjID.Focus(); if (comboObjID.Items.Count > 0) comboObjID.SelectedIndex = 0; return;
			}
			// All three selections are required before GetAttrData is called.
			if (comboAttr.SelectedIndex < 0)
			{ 
				MessageBox.Show("Select a attribute name");
				this.comboAttr.Focus(); if (comboAttr.Items.Count > 0) comboAttr.SelectedIndex = 0; return;
			}

			string szObjType = "";
			string szObjID = "";
			string szAttrName = "";
			string szAttrVals = "";

			szObjType = comboObjType.Items[comboObjType.SelectedIndex].ToString();
			szObjID = comboObjID.Items[comboObjID.SelectedIndex].ToString();
			szAttrName = comboAttr.Items[comboAttr.SelectedIndex].ToString();

			long count = m_gem.GetAttrData(szObjType, szObjID, szAttrName, ref szAttrVals);
			// Each comma-separated value becomes a numbered log line; for example, "a,b" logs (1)
			// a and (2) b under the same attribute name.
			string[] strVals = szAttrVals.Split(',');

			AddGem300Log(String.Format("GetAttrData({0},{1},{2}) -> Count={3}", szObjType, szObjID, szAttrName, count));
			for (int i = 0; i < strVals.Count(); i++)
			{
				AddGem300Log(String.Format("[{0}] {1} : ({2}) Name=<{3}>,Val=<{4}>", szObjType, szObjID, i + 1, szAttrName, strVals[i]));
			}
			listGem300Log.TopIndex = listGem300Log.Items.Count - 1;
		}
		
		private void comboObjType_SelectedIndexChanged(object sender, EventArgs e)
		{
			int selIndex = this.comboObjType.SelectedIndex;
			if (selIndex < 0) 
				return;
			string szObjType = this.comboObjType.Items[this.comboObjType.SelectedIndex].ToString(); 
			string szObjLists = "";
			// A negative count leaves both the object-ID and attribute lists as they were.
			long objCount = m_gem.GetObjectList(szObjType, ref szObjLists);
			if (objCount < 0) 
				return;
			string[] strObjID = szObjLists.Split(',');
			if (strObjID.Count() > 0) 
				comboObjID.Items.Clear();
			for (int i = 0; i < strObjID.Count(); i++)
			{
				comboObjID.Items.Add(strObjID[i]);
			}
			
			string attrName = "";
            
            // The attribute list is rebuilt from GetAttrName without checking its count.
            m_gem.GetAttrName(szObjType, ref attrName);
			comboAttr.Items.Clear(); string[] strAttrName = attrName.Split(',');
			for (int i = 0; i < strAttrName.Count(); i++)
			{
				comboAttr.Items.Add(strAttrName[i]);
			}
		}
		
		private void btnGetAllAttrData_Click(object sender, EventArgs e)
		{
			// With no object types there is nothing to export, and no file is created.
			if (comboObjType.Items.Count == 0) return;
			string szObjType = "";
			string szObjID_list = "";
			string szAttrName_list = "";
			string szAttrVals = "";

			// The file uses a relative path, so it lands in the working directory and replaces any
			// earlier ALL_DATA.TXT; Notepad opens the same relative name.
			var sWriter = System.IO.File.CreateText("ALL_DATA.TXT");
			for (int t = 0; t < comboObjType.Items.Count; t++)
			{
				szObjType = comboObjType.Items[t].ToString();
				if (szObjType == "") continue;

				// Each object ID is paired with each attribute name, one GetAttrData call per
				// pair. For example, 3 objects and 4 attributes make 12 calls, and every split
				// value becomes its own line.
				long objCount = m_gem.GetObjectList(szObjType, ref szObjID_list);
				long attrCount = m_gem.GetAttrName(szObjType, ref szAttrName_list);

				string[] szObjID_arr = szObjID_list.Split(',');
				string[] szAttrName_arr = szAttrName_list.Split(',');

				for (int i = 0; i < szObjID_arr.Count();i++)
				{
					string szObjID = szObjID_arr[i];
					for (int j = 0; j < szAttrName_arr.Count(); j++)
					{
						string szAttrName = szAttrName_arr[j];
						long nRetVal = m_gem.GetAttrData(szObjType, szObjID, szAttrName, ref szAttrVals);

						string[] strVals = szAttrVals.Split(',');
						for (int k = 0; k < strVals.Count(); k++)
						{
							string log_txt = String.Format("[{0}:{1}] : {2}=<{3}>", szObjType, szObjID, szAttrName, strVals[k]);
							sWriter.WriteLine(log_txt);
						}
					}
				}
			}
			// Closing the writer flushes the text before Notepad opens the file.
			sWriter.Close();

			MessageBox.Show("ALL_DATA.TXT file created ...");
			System.Diagnostics.Process p = new System.Diagnostics.Process();
			p.StartInfo.FileName = @"notepad.exe";
			p.StartInfo.Arguments = @"ALL_DATA.TXT";
			p.StartInfo.CreateNoWindow = true;
			p.Start();
			listGem300Log.TopIndex = listGem300Log.Items.Count - 1;
		}

		/// <summary>
		/// Adds 20 fixed pairs, Name_1/Val_1 through Name_20/Val_20, to the selected job and counts
		/// the calls that return 0.
		/// </summary>
		private void btnPJParamSet_Click(object sender, EventArgs e)
		{
			int i_prj_idx = listPRJob.SelectedIndex;
			if (i_prj_idx < 0)
			{ 
				MessageBox.Show("PRJob not selected.!!!"); 
				listPRJob.Focus(); return; 
			}
			// otherwise, create 20 pairs of parameters
			string szPRJob = listPRJob.Items[i_prj_idx].ToString();

			string szName = "";
			string szVal = "";
			int count = 0;
			for (int i = 0; i < 20; i++)
			{
				szName = string.Format("Name_{0}", i + 1);
				szVal = string.Format("Val_{0}", i + 1);
				if (m_gem.AddPrJobParam(szPRJob, szName, szVal) == 0) count++;
			}
			MessageBox.Show(string.Format("{0} parameter added !!!", count));
		}

		/// <summary>
		/// Port numbers sent to GetLoadPortInfo are 1-based while grid rows are 0-based, so port
		/// portNo+1 fills row portNo. A port whose call fails keeps the values its row already
		/// showed.
		/// </summary>
		private void timerCMS_Tick(object sender, EventArgs e)
		{
			List<string> carrierList = new List<string>();

			for (int portNo = 0; portNo < GEM300DEFINE.Constants.MAX_LOADPORT; portNo++)
			{
				string szCarrierID = "";
				string szLocationID = "";
				int nAccessMode = 0;
				int nTransferState = 0;
				int nReservationState = 0;
				int nAssocationState = 0;

				int nret = this.m_gem.GetLoadPortInfo(portNo + 1, ref szLocationID, ref szCarrierID, ref nAccessMode, ref nTransferState, ref nReservationState, ref nAssocationState);

				if (nret == 0)
				{
					if (szCarrierID != "") 
						carrierList.Add(szCarrierID);
					this.gridLoadPort.Rows[portNo].Cells[0].Value = (portNo + 1).ToString();
					this.gridLoadPort.Rows[portNo].Cells[1].Value = szLocationID;
					this.gridLoadPort.Rows[portNo].Cells[2].Value = szCarrierID;
					// An access mode of 0 shows Manual; any other value shows Auto.
					this.gridLoadPort.Rows[portNo].Cells[3].Value = (nAccessMode == 0) ? ("Manual"):("Auto");
					// The returned state codes index the name tables directly.
					this.gridLoadPort.Rows[portNo].Cells[4].Value = GEM300DEFINE.CARRIER_TRANSFERSTATE_NAME.Name[nTransferState];
					this.gridLoadPort.Rows[portNo].Cells[5].Value = GEM300DEFINE.CARRIER_RESERVATION_STATE.Name[nReservationState];
					this.gridLoadPort.Rows[portNo].Cells[6].Value = GEM300DEFINE.CARRIER_ASSOCIATION_STATE.Name[nAssocationState];
				}
			}

			// Rows past the carriers listed are blanked; the carriers fill the rows before them.
			if (carrierList.Count < this.gridCarrier.RowCount)
			{
				for (int viewRow = carrierList.Count; viewRow < this.gridCarrier.RowCount; viewRow++)
				{
					for (int viewCol = 0; viewCol < this.gridCarrier.ColumnCount; viewCol++)
					{
						this.gridCarrier.Rows[viewRow].Cells[viewCol].Value = "";
					}
				}
			}
			// Carrier i goes into grid row i in port order; for example, carriers on ports 1 and 3
			// fill rows 0 and 1. If GetCarrierInfo fails, that row keeps its previous contents.
			if (carrierList.Count > 0)
			{
				for (int i = 0; i < carrierList.Count; i++)
				{

					string szCarrierLoc = "";
					string szUsage = "";
					string szSlotMap = "";
					int IDStatus = 0;
					int nSlotMapStatus = 0;
					int CarrierAccess = 0;
					
					int nReadCode = this.m_gem.GetCarrierInfo(carrierList[i], ref szCarrierLoc, ref IDStatus, ref nSlotMapStatus, ref CarrierAccess, ref szSlotMap, ref szUsage);
					if (nReadCode == 0)
					{
						this.gridCarrier.Rows[i].Cells[0].Value = carrierList[i];
						this.gridCarrier.Rows[i].Cells[1].Value = szCarrierLoc;
						this.gridCarrier.Rows[i].Cells[2].Value = GEM300DEFINE.CARRIER_IDSTATE_NAME.Name[IDStatus];
						this.gridCarrier.Rows[i].Cells[3].Value = GEM300DEFINE.CARRIER_IDSTATE_NAME.Name[nSlotMapStatus];
						this.gridCarrier.Rows[i].Cells[4].Value = GEM300DEFINE.CARRIER_ACCESSING_NAME.Name[CarrierAccess];
						this.gridCarrier.Rows[i].Cells[5].Value = szSlotMap;
						this.gridCarrier.Rows[i].Cells[6].Value = szUsage;
					}
				}
			}
			
			listGem300Log.TopIndex = listGem300Log.Items.Count - 1;
		}
		
		/// <summary>
		/// The row comes from CurrentCell, not from the event arguments. The carrier ID is read
		/// from column 0 of that row.
		/// </summary>
		private void gridCarrier_CellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			string szCarrierID = "";
			if (this.gridCarrier.CurrentCell != null)
			{
				int currRow = this.gridCarrier.CurrentCell.RowIndex;
				// Rows blanked by the timer hold an empty string, so the slot queries are then
				// made with an empty carrier ID.
				szCarrierID = (string)(this.gridCarrier.Rows[currRow].Cells[0].Value);
				
				AddGem300Log("Reading slot information ... (1~25)");
				// Slots are queried as 1 through MAX_SLOT, and slots whose call fails are left out
				// of the log.
				for (int i = 0; i < GEM300DEFINE.Constants.MAX_SLOT; i++)
				{
					int nSlotState = 0;
					string szSlotReader = "";
					string szSubstID = "";
					int nret = m_gem.GetSlotInfo(szCarrierID, i + 1, ref nSlotState, ref szSlotReader, ref szSubstID);
					if (nret == 0)
					{
						AddGem300Log(String.Format("{0}[{1}]={2}   map-> <{3} , {4}>", szCarrierID, i + 1, nSlotState, szSlotReader, szSubstID));
					}
				}
				AddGem300Log("End of slot information.");
			}
			listGem300Log.TopIndex = listGem300Log.Items.Count - 1;
		}

		/// <summary>
		/// 사용 중인 모든 리소스를 정리합니다.
		/// </summary>
		/// <param name="disposing">관리되는 리소스를 삭제해야 하면 true이고, 그렇지 않으면 false입니다.</param>
		protected override void Dispose(bool disposing)
		{
			// Child components are disposed only on an explicit dispose, not during finalization.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}

/*
 * Builds the award points grid, with one row per country statistic and one column per selected
 * award band, and fills in the summary labels. It first fetches two logs from the current
 * database: QSOs that have granted ARRL credit and QSOs that have submitted credit. For each
 * worked band cell, GetBandCellStatus picks a one-letter status and colours. It checks granted
 * credit first, then submitted credit, and then falls back to the band's received status. Counts
 * accumulate in shared fields, which the finally block writes to the labels even when loading
 * stops partway.
 */
using System;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GalvoTra.Common;
using DXCCControl;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Storage;

namespace AwardControl
{
	public partial class ArrlAwardControl : BaseControl
	{
      /// <summary>
      /// Rebuilds rows and columns from scratch on each call. Every counter is zeroed first because
      /// the counters accumulate across all rows and are read in the finally block.
      /// </summary>
      private void LoadPointsGrid()
      {
         try
         {      
            totalCount = 0;
            bandCount = 0;
            modeCount = 0;
            confirmedCount2 = 0;
            confirmedCount = 0;
            pendingCount2 = 0;
            pendingCount = 0;
            workedCount = 0;
            totalPoints = 0;
            neededCount = 0;
            selectedIndexCache = 0;
            maxSubmissions = 0;

            List<string> CurrentBandList = new List<string>();

            // A band gets a column only if it is in the award's pipe-separated Band string and
            // SelectedStatisticBand also contains it. For example, award "20M|40M" with only 40M
            // selected yields a single band column.
            foreach(string s in award.Band.Split('|'))
            {
               if(GalvoTra.Storage.Storage.TheUserConfiguration.SelectedStatisticBand.Contains(s))
                  CurrentBandList.Add(s);
            }

            // Paired with ResumeLayout in the finally block, so layout resumes even if building
            // the grid throws.
            this.awardGrid.SuspendLayout();
            this.awardGrid.Rows.Clear();
            this.awardGrid.Columns.Clear();

            this.awardGrid.Columns.Add(PrefixText,             PrefixText);
            this.awardGrid.Columns.Add(DxccText,                 DxccText);
            this.awardGrid.Columns[DxccText].Width = 60;
            // An Int32 value type lets the DXCC column hold and sort numbers rather than text.
            this.awardGrid.Columns[DxccText].ValueType = Type.GetType("System.Int32");
            this.awardGrid.Columns.Add(ArrlPrefixText,       ArrlPrefixText);

            foreach(string s in CurrentBandList)
            {
               this.awardGrid.Columns.Add(s,s);
               this.awardGrid.Columns[s].Width = 35;
               this.awardGrid.Columns[s].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }

            this.awardGrid.Columns.Add(SubmittedText,         SubmittedText);
            this.awardGrid.Columns.Add(ConfFormatsText,         ConfFormatsText);
            this.awardGrid.Columns.Add(QslMgrText,               QslMgrText);

            // An editable two-state check box column. This method never sets values in it.
            DataGridViewCheckBoxColumn col = new DataGridViewCheckBoxColumn();
            col.HeaderText = BandText;
            col.Name = BandText;
            col.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
            col.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            col.ThreeState = false;
            col.CellTemplate = new DataGridViewCheckBoxCell();
            col.TrueValue = true;
            col.FalseValue = false;
            col.Tag = null;            
            col.ReadOnly = false;

            this.awardGrid.Columns.Add(col);
            this.awardGrid.Columns.Add(PointsText,PointsText);
            this.awardGrid.Columns[PointsText].Width = 60;

            this.awardGrid.AutoResizeRows();

            GalvoTra.BE.Log CreditsGrantedLog = new GalvoTra.BE.Log();
            try
            {
               // Each query starts from a clone of the award's search parameters and then adds its
               // own filters.
               QueryParameters qp = award.AwardSearchParameters.Clone();
               // The confirmed-only button adds an extra parameter; otherwise a blank parameter is
               // added in its place.
               if (this.confirmedOnlyButton.Checked)
                  qp.Add(new QueryParameter("CC#21"));
               else
                  qp.Add(new QueryParameter(" "));
               // Keeps QSOs where either the ArrlConfCredit field for this award code or the
               // award-code field is non-empty.
               qp.Add(new QueryParameter("ArrlConfCredit" + award.AwardCode + " <> '' Or " + award.AwardCode + " <> ''"));
               CreditsGrantedLog = DatabaseManagement.CurrentDatabase.GetLog(qp);
             }
            catch (Exception ex)
            {
               // On failure the log stays the empty Log created above, so no cell can get the
               // granted status "W".
               LogWriter.Write("ArrlAwardControl/UpdateCounties cannot get CreditsGrnatedLog:  ",ex);            
            }
            GalvoTra.BE.Log CreditsSubmittedLog = new GalvoTra.BE.Log();
            try
            {
               QueryParameters qp = award.AwardSearchParameters.Clone();
               qp.Add(new QueryParameter("ArrlConfCredit"));
               // This log feeds the submitted check, which GetBandCellStatus makes only after the
               // granted check fails.
               qp.ArrlSubmitted();
               CreditsSubmittedLog = DatabaseManagement.CurrentDatabase.GetLog(qp);
            }
            catch (Exception ex)
            {
               LogWriter.Write("ArrlAwardControl/UpdateCounties cannot get CreditsSubmittedLog:  ",ex);            
            }
           
            // LoTW is the only credit type passed, so granted and submitted checks look only at
            // LoTW credit.
            List<string> QslList = new List<string>();
            QslList.Add(LoTWText);

            foreach (Statistic s in countryStatistics)
            {
               // Inactive countries are skipped unless contextMenuItem1 is checked. Countries not
               // valid for DXCC are always skipped.
               if (!s.TheCountry.Active && !contextMenuItem1.Checked)
                  continue;

               if (!s.TheCountry.ValidForDxcc)
                  continue;

               if (this.workedOnlyButton.Checked && !s.Worked) // if only show worked
                  continue;
               
               int newRowIdx = this.awardGrid.Rows.Add();
               // The row keeps its Statistic in Tag, and each worked band cell keeps its Band.
               this.awardGrid.Rows[newRowIdx].Tag = s;
 
               this.awardGrid.Rows[newRowIdx].Cells[PrefixText].Value  = s.TheCountry.CountryName;
               // A non-numeric DXCC value leaves the cell empty instead of failing int.Parse.
               if(Functions.IsNumeric(s.TheCountry.Dxcc))
                  this.awardGrid.Rows[newRowIdx].Cells[DxccText].Value     = int.Parse(s.TheCountry.Dxcc);
               this.awardGrid.Rows[newRowIdx].Cells[ArrlPrefixText].Value     = s.TheCountry.ArrlPrefix;

               QSO Confirmation = null;

               // Unlike the other counters, these two are per-row tallies, reset for each country
               // and used for the Points cell.
               totalPoints = 0;
               selectedIndexCache = 0;
               foreach(string b in CurrentBandList)
               {
                  totalCount++;

                  Color BandForeColor = Color.Black;
                  Color BandBackColor = Color.White;
                  string ConfirmStatus = string.Empty;
                  GalvoTra.BE.Band bs = s.TheBands.GetBand(b);

                  // Unworked bands keep the default cell look and count only toward totalCount.
                  if (bs.Worked)
                  {
                     workedCount++;
       
                     // CheckCounties is false, so GetBandCellStatus does not touch the counters
                     // itself. Counting happens below by status letter, which avoids counting a
                     // cell twice.
                     GetBandCellStatus(bs.WorkedStatus.Mixed.QslAndLotwRcvdStatus,CreditsGrantedLog,CreditsSubmittedLog,false,s.TheCountry.Dxcc,b,QslList,newRowIdx,out BandForeColor,out BandBackColor, out ConfirmStatus,out Confirmation);

                     this.awardGrid.Rows[newRowIdx].Cells[b].Value = ConfirmStatus;
                     this.awardGrid.Rows[newRowIdx].Cells[b].Style.BackColor = BandBackColor;
                     this.awardGrid.Rows[newRowIdx].Cells[b].Style.ForeColor = BandForeColor;
                     this.awardGrid.Rows[newRowIdx].Cells[b].Tag = bs;

                     // Called for every worked cell, with Confirmation possibly null when no QSO
                     // was matched.
                     _dataGridViewLogQsoList_AutoAddQsoToGridView(newRowIdx, Confirmation, ConfirmStatus);

                     // Only granted cells ("W") earn a point. The other known letters add to
                     // selectedIndexCache and maxSubmissions, and each adds to its own counter.
                     if (ConfirmStatus == "W")
                     {
                        totalPoints++;
                        neededCount++;
                        pendingCount++;
                        continue;
                     }

                     if (ConfirmStatus == "X")
                     {
                        selectedIndexCache++;
                        maxSubmissions++;
                        pendingCount2++;
                        continue;
                     }

                     if (ConfirmStatus == "T")
                     {
                        selectedIndexCache++;
                        maxSubmissions++;
                        confirmedCount++;
                        continue;
                     }

                     if (ConfirmStatus == "Q")
                     {
                        selectedIndexCache++;
                        maxSubmissions++;
                        confirmedCount2++;
                        continue;
                     }

                     if (ConfirmStatus == "D")
                     {
                        selectedIndexCache++;
                        maxSubmissions++;
                        bandCount++;
                        continue;
                     }

                     // An empty status, from the default case, adds to no counter beyond
                     // workedCount.
                     if (ConfirmStatus == "S")
                     {
                        selectedIndexCache++;
                        maxSubmissions++;
                        modeCount++;
                     }
                  }
               }

               // Shows points out of worked cells that have a known status. For example, two "W",
               // one "T" and one "S" give "2 of 4", while unworked bands are left out.
               this.awardGrid.Rows[newRowIdx].Cells[PointsText].Value = totalPoints.ToString() + " of " + (totalPoints + selectedIndexCache).ToString();
            }
         }
         catch (Exception ee)
         {
            LogWriter.Write (ee);
         }
         finally
         {
            awardGrid.ResumeLayout();
            // totalCount grows once per band cell of every shown row, worked or not, so this is
            // worked cells of all cells shown.
            summaryLabel.Text       = workedCount.ToString()     + " of " + totalCount.ToString();
            // Each of these labels shows one status count against all worked cells.
            confirmedLabel2.Text    = confirmedCount.ToString()  + " of " + workedCount.ToString();
            confirmedLabel.Text     = confirmedCount2.ToString() + " of " + workedCount.ToString();
            infoLabel.Text       = bandCount.ToString()       + " of " + workedCount.ToString();
            pendingLabel.Text       = pendingCount2.ToString()   + " of " + workedCount.ToString();
            workedLabel.Text = pendingCount.ToString()    + " of " + workedCount.ToString();
            neededLabel.Text        = modeCount.ToString()       + " of " + workedCount.ToString();
            // Shows granted, then granted plus other known statuses, then all band cells. For
            // example, 5 granted, 7 others and 40 cells give "5 of 12 of 40".
            awardStatusLabel.Text   = neededCount.ToString() + " of " + (neededCount + maxSubmissions).ToString() + " of " + totalCount.ToString();
         }
      }

      /// <summary>
      /// Decides the status in priority order: granted credit ("W", cyan), submitted credit ("X",
      /// orange), and then the received status. The first two return at the first matching QSO.
      /// </summary>
      private void GetBandCellStatus(ReceivedStatusEnum ConfStatus, Log CreditsGrantedLog,Log CreditsSubmittedLog,bool CheckCounties,string Dxcc,string Band, List<string>ConfTypes, int RowNum, out Color CellFore, out Color CellBack,out string StatusStr, out QSO Confirmation)
      {
         Confirmation = null;
         CellFore = Color.Black;
         CellBack = Color.White;
         // Odd rows default to a Gainsboro background. That shade remains only when no status
         // applies.
         if((RowNum%2) != 0)
         {
            CellBack = Color.Gainsboro;
         }
         StatusStr = string.Empty;

         // Scans the whole granted log for every cell, matching on DXCC and band. Any listed
         // credit type that is granted is enough.
         foreach (QSO q in CreditsGrantedLog)
         {
            if (q.Dxcc == Dxcc && q.Band == Band)
            {
               foreach(string s in ConfTypes)
               {
                  if (q.GetCreditGranted(s))
                  {
                     CellBack = Color.Cyan;
                     StatusStr = "W";
                     // Counters move here only when CheckCounties is true. LoadPointsGrid passes
                     // false.
                     if (CheckCounties)
                        pendingCount++;
                     // The caller receives a clone of the matching QSO, not the log's own
                     // instance.
                     Confirmation = (QSO)q.Clone();
                     return;
                  }
               }
            }
         }

         foreach (QSO q in CreditsSubmittedLog)
         {
            if (q.Dxcc == Dxcc && q.Band == Band)
            {
               foreach(string s in ConfTypes)
               {
                  if (q.GetCreditSubmitted(s))
                  {
                     CellBack = Color.DarkOrange;
                     StatusStr = "X";
                     if (CheckCounties)
                        pendingCount2++;
                     Confirmation = (QSO)q.Clone();
                     return;
                  }
               }
            }
         }

         try
         {
            switch(ConfStatus)
            {
               case ReceivedStatusEnum.Verified:
                  CellBack = Color.Lime;
                  StatusStr = "T";
                  if(CheckCounties)
                     confirmedCount++;
                  break;
               case ReceivedStatusEnum.Confirmed:
                  CellBack = Color.Gold;
                  StatusStr = "Q";
                  if(CheckCounties)
                     confirmedCount2++;
                  // With no break, the last submitted-log QSO that matches the DXCC and band
                  // becomes Confirmation. If none matches, it stays null.
                  foreach (QSO q in CreditsSubmittedLog)
                  {
                     if (q.Dxcc == Dxcc && q.Band == Band)
                        Confirmation = (QSO)q.Clone();
                  }
                  break;
               case ReceivedStatusEnum.Submitted:
                  CellBack = Color.Violet;
                  CellFore  = Color.Black;
                  StatusStr = "D";
                  if(CheckCounties)
                     bandCount++;            
                  break;
               // Requested and Worked both map to "S" with white text on gray.
               case ReceivedStatusEnum.Requested:
               case ReceivedStatusEnum.Worked:
                  CellBack = Color.Gray;
                  CellFore = Color.White;
                  StatusStr = "S";
                  if(CheckCounties)
                     modeCount++;
                  break;
               default:
                  // Any other received status leaves the string empty and keeps the default
                  // colours.
                  StatusStr = string.Empty;
                  break;
            }
         }
         catch
         {
         }
      }
   }
}

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DXCCControl;
using GMap.NET;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;
using GMap.NET.WindowsForms.ToolTips;
using GalvoTra.BE;
using GalvoTra.BL;
using GalvoTra.Common;
using GalvoTra.Resources;
using GalvoTra.Storage;
using RSTControl;

namespace AwardControl
{
	public partial class WasAwardControl : BaseControl
	{
		// Initialize the statistics structures
		private void initializeStatisticsAreas()
		{
			try
			{
				// All eight counters restart at zero so a rebuild never adds to the totals from
				// the previous run.
				dje_qRUWZGMTJ82C7ADMQJ34ZALLP6X_ejd = 0;
				dje_qCPF99V9KAAUACSWU8LN9GM46FS_ejd = 0;
				dje_q5VZSGFY89UX3MVZUBJ3DAVQALW_ejd = 0;
				dje_q7B5B9WPMNN98A4PJQDJHYAAEGX_ejd = 0;
				dje_qD2ZSAXXL5J9VDJYHF8DH4F22SX_ejd = 0;
				dje_qBRLGWVKL92CC723NZVB645LZF9FC8844LJSDFBPC4BY85N9G2MAA_ejd = 0;
				dje_qZENTS94CG4EJRMEMXNWUCKCDZ3_ejd = 0;
				dje_qV3N6HN8RWPFLK93HHU68R3JRF2_ejd = 0;

				// Get bands to query
				List<string> bands = new List<string>();
				// Columns follow the award's '|'-separated band order, but only bands also in the
				// user's selected statistic bands are kept. If none match, the grid gets only the
				// fixed columns.
				foreach (string theBand in dje_qUYYQ5YFRDWX7UMBBZKKM48D7XA_ejd.Band.Split(new char[] { '|' }))
				{
					if (Storage.TheUserConfiguration.SelectedStatisticBand.Contains(theBand))
						bands.Add(theBand);
				}

				// Paired with ResumeLayout in the finally block, so layout resumes even when a
				// query or row fails.
				dje_q2XTSHZVRVWG9R5UBRWK225GUEFLCEDSXYDYRQEKMVCJXH8G9J82A_ejd.SuspendLayout();
				dje_q2XTSHZVRVWG9R5UBRWK225GUEFLCEDSXYDYRQEKMVCJXH8G9J82A_ejd.Rows.Clear();
				dje_q2XTSHZVRVWG9R5UBRWK225GUEFLCEDSXYDYRQEKMVCJXH8G9J82A_ejd.Columns.Clear();

				dje_q2XTSHZVRVWG9R5UBRWK225GUEFLCEDSXYDYRQEKMVCJXH8G9J82A_ejd.Columns.Add("abbrev", "abbrev");
				dje_q2XTSHZVRVWG9R5UBRWK225GUEFLCEDSXYDYRQEKMVCJXH8G9J82A_ejd.Columns.Add("name", "name");
				foreach (string theBand in bands)
				{
					dje_q2XTSHZVRVWG9R5UBRWK225GUEFLCEDSXYDYRQEKMVCJXH8G9J82A_ejd.Columns.Add(theBand, theBand);
					dje_q2XTSHZVRVWG9R5UBRWK225GUEFLCEDSXYDYRQEKMVCJXH8G9J82A_ejd.Columns[theBand].Width = 35;
					dje_q2XTSHZVRVWG9R5UBRWK225GUEFLCEDSXYDYRQEKMVCJXH8G9J82A_ejd.Columns[theBand].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
				}
				dje_q2XTSHZVRVWG9R5UBRWK225GUEFLCEDSXYDYRQEKMVCJXH8G9J82A_ejd.Columns.Add("confirmed", "confirmed");
				dje_q2XTSHZVRVWG9R5UBRWK225GUEFLCEDSXYDYRQEKMVCJXH8G9J82A_ejd.Columns.Add("confirmedQSL", "confirmedQSL");
				dje_q2XTSHZVRVWG9R5UBRWK225GUEFLCEDSXYDYRQEKMVCJXH8G9J82A_ejd.Columns.Add("confirmedLoTW", "confirmedLoTW");
				DataGridViewCheckBoxColumn checkBoxColumn = new DataGridViewCheckBoxColumn();
				{
					checkBoxColumn.HeaderText = "pending";
					checkBoxColumn.Name = "pending";
					checkBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
					checkBoxColumn.FlatStyle = FlatStyle.Standard;
					checkBoxColumn.ThreeState = false;
					checkBoxColumn.CellTemplate = new DataGridViewCheckBoxCell();
					checkBoxColumn.TrueValue = true;
					checkBoxColumn.FalseValue = false;
					checkBoxColumn.Tag = null;
					checkBoxColumn.ReadOnly = false;
					dje_q2XTSHZVRVWG9R5UBRWK225GUEFLCEDSXYDYRQEKMVCJXH8G9J82A_ejd.Columns.Add(checkBoxColumn);
				}
				dje_q2XTSHZVRVWG9R5UBRWK225GUEFLCEDSXYDYRQEKMVCJXH8G9J82A_ejd.AutoResizeRows();

				// Get the QSOs
				Log tempLog = new Log();
				try
				{
					QueryParameters qps = dje_qUYYQ5YFRDWX7UMBBZKKM48D7XA_ejd.AwardSearchParameters.Clone();
					// The call filter is added only when the box has text; otherwise every QSO the
					// award parameters match is counted.
					if (!string.IsNullOrEmpty(dje_qQ97RUE65VDV4XPB2HVAZMX4CXX_ejd.Text))
						qps.Add(new QueryParameter("CALL", "Contains", StringLookup.dje_qB8W7BR2AMJPYJBDT2FT4ZHTTCX_ejd(2136728178), dje_qQ97RUE65VDV4XPB2HVAZMX4CXX_ejd.Text));
					tempLog = DatabaseManagement.CurrentDatabase.GetLog(qps);

					dje_qUB93PB22V8KL9UHTR9HKW4K5HY6NPG7JLXWEDVF3ZCYLC5PUNJGQ_ejd = new AwardStatistics(Storage.WasStates);

					foreach (QSO aQso in tempLog)
					{
						dje_qUB93PB22V8KL9UHTR9HKW4K5HY6NPG7JLXWEDVF3ZCYLC5PUNJGQ_ejd.AddKeyBand(aQso.Band, aQso.Mode,
								aQso.QslRcvd, aQso.EqslQslRcvd, aQso.LotwQslRcvd,
								aQso.QslSent, aQso.EqslQslSent, aQso.LotwQslSent, aQso.State,
								aQso.GetSubmissionStatus(), Storage.WasStates);
					}
				}
				catch (Exception ex)
				{
					LogWriter.Write(Messages.EM_DB_ERROR, ex);
				}

				// Pending QSOs
				Log pendingLog = new Log();
				// Pending uses its own cloned parameters limited to CW and ARRL-submitted QSOs. If
				// the query fails, pendingLog stays empty and no band resolves as pending.
				try
				{
					QueryParameters qps = dje_qUYYQ5YFRDWX7UMBBZKKM48D7XA_ejd.AwardSearchParameters.Clone();

					qps.Add(new QueryParameter("TEXT_1_CHAR"));
					qps.AddCWSearch(); // CW only
					qps.ArrlSubmitted();
					pendingLog = DatabaseManagement.CurrentDatabase.GetLog(qps);
				}
				catch (Exception ex)
				{
					LogWriter.Write(Messages.EM_DB_ERROR, ex);
				}

				List<string> states = new List<string>();
				states.Add("");

				// Analyze each request state
				foreach (AwardStatistic by_state in dje_qUB93PB22V8KL9UHTR9HKW4K5HY6NPG7JLXWEDVF3ZCYLC5PUNJGQ_ejd)
				{
					// A state is counted only when its key is non-empty, and it is counted before
					// the CW filter below. Hidden states therefore still raise the total shown
					// after the slash.
					if (by_state.Key != string.Empty)
						dje_qRUWZGMTJ82C7ADMQJ34ZALLP6X_ejd++;

					// With the box checked, only states worked in CW get a row.
					if (!dje_q2LK3678P6ZZ4XQLXW7SLX53BNHRF2TX2ME5LLRXEHMTBHCPXVQQA_ejd.Checked || by_state.WorkedStatus.Cw.Worked)
					{
						int rowNumber = dje_q2XTSHZVRVWG9R5UBRWK225GUEFLCEDSXYDYRQEKMVCJXH8G9J82A_ejd.Rows.Add();
						bool oneBandWorked = false;
						dje_q2XTSHZVRVWG9R5UBRWK225GUEFLCEDSXYDYRQEKMVCJXH8G9J82A_ejd.Rows[rowNumber].Tag = by_state;

						dje_q2XTSHZVRVWG9R5UBRWK225GUEFLCEDSXYDYRQEKMVCJXH8G9J82A_ejd.Rows[rowNumber].Cells["abbrev"].Value = by_state.Key.ToUpper().Trim();
						dje_q2XTSHZVRVWG9R5UBRWK225GUEFLCEDSXYDYRQEKMVCJXH8G9J82A_ejd.Rows[rowNumber].Cells["name"].Value = by_state.Description;

						// A description missing from WasStates marks an unknown state in red.
						if (!Storage.WasStates.ContainsValue(by_state.Description))
						{
							dje_q2XTSHZVRVWG9R5UBRWK225GUEFLCEDSXYDYRQEKMVCJXH8G9J82A_ejd.Rows[rowNumber].Cells["name"].Style.BackColor = Color.Red;
							dje_q2XTSHZVRVWG9R5UBRWK225GUEFLCEDSXYDYRQEKMVCJXH8G9J82A_ejd.Rows[rowNumber].Cells["name"].Style.ForeColor = Color.White;
						}

						QSO SatQSO = null;
						ReceivedStatusEnum bestMatch = ReceivedStatusEnum.NotSent;

						bool unconfirmed = false;
						bool pending = false;
						foreach (string aBand in bands)
						{
							Color cellBackColor = Color.White;
							Color cellForeColor = Color.Black;
							string toolTipString = string.Empty;
							Band b = by_state.TheBands.GetBand(aBand);
							// Bands with no CW contact keep an empty, uncoloured cell.
							if (b.TheModes.WorkedCW())
							{
								oneBandWorked = true;
								ResolveBandStatus(b.WorkedStatus.Cw.QslAndLotwRcvdStatus,
									tempLog, pendingLog, false,
									by_state.Key, aBand, states, rowNumber,
									out cellForeColor, out cellBackColor,
									out toolTipString, out SatQSO);
								dje_q2XTSHZVRVWG9R5UBRWK225GUEFLCEDSXYDYRQEKMVCJXH8G9J82A_ejd.Rows[rowNumber].Cells[aBand].Value = toolTipString;
								dje_q2XTSHZVRVWG9R5UBRWK225GUEFLCEDSXYDYRQEKMVCJXH8G9J82A_ejd.Rows[rowNumber].Cells[aBand].Style.BackColor = cellBackColor;
								dje_q2XTSHZVRVWG9R5UBRWK225GUEFLCEDSXYDYRQEKMVCJXH8G9J82A_ejd.Rows[rowNumber].Cells[aBand].Style.ForeColor = cellForeColor;
								dje_q2XTSHZVRVWG9R5UBRWK225GUEFLCEDSXYDYRQEKMVCJXH8G9J82A_ejd.Rows[rowNumber].Cells[aBand].Tag = b;
								satellite(rowNumber, SatQSO, toolTipString);

								// Each band's status is read back from the display text, so these
								// comparisons depend on the exact strings ResolveBandStatus
								// builds.
								if (toolTipString == Messages.PENDING)
									pending = true;
								else if (toolTipString == Messages.UNCONFIRMED)
									unconfirmed = true;
								else
								{
									// Each match replaces bestMatch only when it is lower, so the
									// enum's declared order decides which confirmation kind wins
									// across the state's bands.
									ReceivedStatusEnum match = ReceivedStatusEnum.NotSent;

									if (toolTipString == Messages.QSO_RCVD + "&" + Messages.QSL_RCVD + "&" + Messages.LotW_RCVD)
									{
										match = ReceivedStatusEnum.Confirmed;
										if (match < bestMatch)
											bestMatch = match;
									}
									else
									{
										if (toolTipString == Messages.QSL_RCVD + "&" + Messages.LotW_RCVD)
										{
											match = ReceivedStatusEnum.ConfirmedQSLAndLOTW;
											if (match < bestMatch)
												bestMatch = match;
										}
										else
										{
											if (toolTipString == Messages.LotW_RCVD)
											{
												match = ReceivedStatusEnum.ConfirmedLOTW;
												if (match < bestMatch)
													bestMatch = match;
											}
											else
											{
												if (toolTipString == Messages.QSL_RCVD)
												{
													match = ReceivedStatusEnum.ConfirmedQSL;
													if (match < bestMatch)
														bestMatch = match;
												}
											}
										}
									}
								}
							}
						}

						// One state feeds one counter only. Pending outranks unconfirmed, which
						// outranks any confirmation, so a state with one pending band and five
						// confirmed bands counts only as pending. If bestMatch is still NotSent,
						// no confirmation counter moves.
						if (by_state.Key != string.Empty)
						{
							// Counts states with at least one CW-worked band; this is the
							// denominator of every ratio below.
							if (oneBandWorked)
								dje_qV3N6HN8RWPFLK93HHU68R3JRF2_ejd++;
							if (pending)
								dje_qZENTS94CG4EJRMEMXNWUCKCDZ3_ejd++;
							else if (unconfirmed)
								dje_qBRLGWVKL92CC723NZVB645LZF9FC8844LJSDFBPC4BY85N9G2MAA_ejd++;
							else
							{
								switch (bestMatch)
								{
									case ReceivedStatusEnum.Confirmed:
										dje_qD2ZSAXXL5J9VDJYHF8DH4F22SX_ejd++;
										break;
									case ReceivedStatusEnum.ConfirmedQSLAndLOTW:
										dje_q7B5B9WPMNN98A4PJQDJHYAAEGX_ejd++;
										break;
									case ReceivedStatusEnum.ConfirmedLOTW:
										dje_qCPF99V9KAAUACSWU8LN9GM46FS_ejd++;
										break;
									case ReceivedStatusEnum.ConfirmedQSL:
										dje_q5VZSGFY89UX3MVZUBJ3DAVQALW_ejd++;
										break;
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				LogWriter.Write(ex);
			}
			finally
			{
				dje_q2XTSHZVRVWG9R5UBRWK225GUEFLCEDSXYDYRQEKMVCJXH8G9J82A_ejd.ResumeLayout();
				// Manage the statistics controls.
				dje_qZJ7LSV9UPZTN7R3YWUWYDCBXWW_ejd.Text = dje_qV3N6HN8RWPFLK93HHU68R3JRF2_ejd.ToString() + "/" + dje_qRUWZGMTJ82C7ADMQJ34ZALLP6X_ejd.ToString();
				// More non-empty keys than entries in WasStates means unknown states are present,
				// so the total turns red.
				if (dje_qRUWZGMTJ82C7ADMQJ34ZALLP6X_ejd > Storage.WasStates.Count)
					dje_qZJ7LSV9UPZTN7R3YWUWYDCBXWW_ejd.ForeColor = Color.Red;
				else
					dje_qZJ7LSV9UPZTN7R3YWUWYDCBXWW_ejd.ForeColor = SystemColors.ControlText;

				// Each label reads count over worked states, e.g. 30 of 42 worked shows "30/42".
				dje_q39G3LY3Q4LXA43GSBWGHSNYZK2_ejd.Text = dje_qD2ZSAXXL5J9VDJYHF8DH4F22SX_ejd.ToString() + "/" + dje_qV3N6HN8RWPFLK93HHU68R3JRF2_ejd.ToString();
				dje_qESWV5Z6G3L8Z9H2TJL4KXZNCQW_ejd.Text = dje_q7B5B9WPMNN98A4PJQDJHYAAEGX_ejd.ToString() + "/" + dje_qV3N6HN8RWPFLK93HHU68R3JRF2_ejd.ToString();
				dje_q7DWDYMC24N6UR5THTWCECW3C23_ejd.Text = dje_qCPF99V9KAAUACSWU8LN9GM46FS_ejd.ToString() + "/" + dje_qV3N6HN8RWPFLK93HHU68R3JRF2_ejd.ToString();
				dje_qSVYLMESY2VYU6JVVUYFMCSWT3XKDTHXEFJGXRBMQJLHYQA34WHCA_ejd.Text = dje_qBRLGWVKL92CC723NZVB645LZF9FC8844LJSDFBPC4BY85N9G2MAA_ejd.ToString() + "/" + dje_qV3N6HN8RWPFLK93HHU68R3JRF2_ejd.ToString();
				dje_qL6HHW7XESFEDMLFKVUDLF6SUSQJ48RWLBUBPYJPM8RDCKRXJBW6A_ejd.Text = dje_qZENTS94CG4EJRMEMXNWUCKCDZ3_ejd.ToString() + "/" + dje_qV3N6HN8RWPFLK93HHU68R3JRF2_ejd.ToString();
				dje_qW3A8GEXLXAUN7Q9EMELP245N6VUSX9DV5HCBYSTCPVL2353U53WA_ejd.Text = dje_q5VZSGFY89UX3MVZUBJ3DAVQALW_ejd.ToString() + "/" + dje_qV3N6HN8RWPFLK93HHU68R3JRF2_ejd.ToString();
			}
		}

	}
}

/*
 * Handles the events of a time-recording page: starting and stopping a running entry, moving the
 * selected date, editing, deleting and reporting rows, and loading job lists and entry details
 * from the server. Start, stop and edit share the flag _lockDispoTime, so only one of these flows
 * runs at a time. The flag is set before the server call, and in this code it is cleared only
 * where a flow aborts without pushing a page. Job lists come from GetJobList and are gated by
 * CheckJobAvailability. They are then passed into PageDispoTimeEdit together with a mode that
 * tells that page what to do.
 */
using System;
using System.Threading.Tasks;
using CYDARA.Models;
using CYDARA.Network.Requests;
using CYDARA.Utils;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CYDARA
{
	public partial class PageDispoTime : PageBase
	{
		/// <summary>
		/// Fetches jobs for the selected date. If the current user already has a running
		/// non-presence entry, the edit page opens in STOP4START mode for that entry. Otherwise it
		/// opens in START mode with the whole detail collection.
		/// </summary>
		private async void OnStart(object sender, EventArgs args)
		{
			// A second tap while a flow is underway is ignored because the flag is still set.
			if (!_lockDispoTime)
			{
				_lockDispoTime = true;
				ShowLoading();
				JobList jobList = await GetJobList(_data.SelectedDate);

				// With no work jobs, no page is pushed, so the lock and the loading overlay are
				// released here.
				if (!await CheckJobAvailability(jobList))
				{
					_lockDispoTime = false;
					HideLoading();
					return;
				}

				foreach (ReportPersonDetail rpd in this._rpdc.ReportPersonDetails)
				{
					// Matches entries that are running, are not presence entries and belong to the
					// current user. The app property is unboxed as int.
					if (!rpd.ispresence
						&& rpd.isrunning == true
						&& rpd.staffid == (int)_data.GetAppProperty("currentuserid"))
					{
						await Navigation.PushAsync(new PageDispoTimeEdit(_data, rpd, PageDispoTimeEdit.PageModes.STOP4START, jobList));
						this.ResetView(false);
						return;
					}
				}

				await Navigation.PushAsync(new PageDispoTimeEdit(_data, PageDispoTimeEdit.PageModes.START, jobList, _rpdc));
				this.ResetView(false);

			}
		}
		/// <summary>
		/// Uses the same search as OnStart but opens the edit page in STOP mode. When nothing is
		/// running, the user gets an alert instead of a page.
		/// </summary>
		private async void OnStop(object sender, EventArgs args)
		{
			if (!_lockDispoTime)
			{
				_lockDispoTime = true;
				ShowLoading();
				JobList jobList = await GetJobList(_data.SelectedDate);

				if (!await CheckJobAvailability(jobList))
				{
					_lockDispoTime = false;
					HideLoading();
					return;
				}

				foreach (ReportPersonDetail rpd in this._rpdc.ReportPersonDetails)
				{
					if (!rpd.ispresence
						&& rpd.isrunning == true
						&& rpd.staffid == (int)_data.GetAppProperty("currentuserid"))
					{
						await Navigation.PushAsync(new PageDispoTimeEdit(_data, rpd, PageDispoTimeEdit.PageModes.STOP, jobList));
						this.ResetView(false);
						return;
					}
				}

				// The overlay is hidden before the alert so it does not sit over the dialog. The
				// lock is released only after the alert is dismissed.
				HideLoading();
				await DisplayAlert("Leistungserfassung stoppen", "Aktuell gibt es keine laufende Zeiterfassung, die gestoppt werden könnte.", "OK");
				_lockDispoTime = false;
			}
		}

		private void OnGotoToday(object sender, EventArgs args)
		{
			// Copying the picker date into _data.SelectedDate keeps later job and detail requests
			// on the shown day.
			txtReportDate.Date = _data.CurrentDate;
			_data.SelectedDate = txtReportDate.Date;
			txtReportDate.IsOpen = false;
		}

		private void OnGotoNextDay(object sender, EventArgs args)
		{
			// For example, a picker on the 5th moves to the 6th, and the shared selected date
			// follows.
			txtReportDate.Date = txtReportDate.Date.AddDays(1);
			_data.SelectedDate = txtReportDate.Date;
		}

		private void OnGotoPreviousDay(object sender, EventArgs args)
		{
			txtReportDate.Date = txtReportDate.Date.AddDays(-1);
			_data.SelectedDate = txtReportDate.Date;
		}

		private async void OnReport(object sender, EventArgs args)
		{
			// Requests the job list with schedule info. It passes the last long-pressed row, which
			// stays null until a row has been long-pressed. This flow does not check the lock.
			await Navigation.PushAsync(new PageDispoTimeConfirmationReport(_data, _rpdc, await GetJobList(_data.SelectedDate, true), _contextMenuCurrentClickedItem));
			this.ResetView(false);
		}

		private void OnOpenDatePicker(object sender, EventArgs args)
		{
			txtReportDate.IsOpen = true;
		}

		private void GridParts_QueryCellStyle(Object sender, Syncfusion.SfDataGrid.XForms.QueryCellStyleEventArgs e)
		{
			ReportPersonDetail dataRow = (ReportPersonDetail)e.RowData;
			if (dataRow != null)
			{
				// Rows of running entries get a highlighted background, and Handled marks the
				// style as applied.
				if (dataRow.isrunning)
				{
					e.Style.BackgroundColor = Color.FromHex("#efe");
					e.Handled = true;
				}
			}
		}

		private async void OnGridTapped(object sender, GridTappedEventArgs args)
		{
			// Selecting the tapped row first lets Edit, called without an argument, read it from
			// SelectedItem.
			GridDispoTime.SelectedIndex = args.RowColumnIndex.RowIndex;
			await Edit();
		}

		/// <summary>
		/// Rejects rows in this order: info rows, entries with a non-empty signatureguid, then
		/// running entries. Otherwise it checks access against the job list for the current date,
		/// not the selected date.
		/// </summary>
		private async Task Edit(ReportPersonDetail selectedReportPersonDetail = null)
		{
			if (!_lockDispoTime)
			{
				if (selectedReportPersonDetail == null)
					selectedReportPersonDetail = (ReportPersonDetail)GridDispoTime.SelectedItem;

				if (selectedReportPersonDetail != null)
				{
					if (selectedReportPersonDetail.detailtype.key == "work_info")
					{
						await DisplayAlert("Zeile nicht bearbeitbar", "Diese Zeile enthält informative Angaben und kann hier nicht geändert werden.", "OK");
					}
					else if (selectedReportPersonDetail.signatureguid != "")
					{
						await DisplayAlert("Zeile nicht bearbeitbar", "Diese Leistungserfassung wurde bereits durch einen Tätigkeitsbericht bestätigt und kann daher nicht geändert werden.", "OK");
					}
					else if (selectedReportPersonDetail.isrunning)
					{
						await DisplayAlert("Laufende Zeiterfassung", "Diese Leistungserfassung läuft gerade und kann daher nicht bearbeitet werden. Stoppen Sie zunächst die Erfassung durch Antippen der Schaltfläche 'Stop', bevor Sie die Leistungserfassung bearbeiten", "OK");
					}
					else
					{
						ShowLoading();
						_lockDispoTime = true;
						JobList jobList = await GetJobList(_data.CurrentDate);

						bool found = false;
						// An entry counts as accessible if its job is internal or presence, or if
						// one of the job's person groups has the entry's group guid. Example: the
						// entry has jobid 7 and group B, and job 7 is neither internal nor
						// presence but lists groups A and B, so found becomes true.
						if (jobList.Jobs.Count > 0)
						{
							foreach (Job j in jobList.Jobs)
							{
								if (j.jobid == selectedReportPersonDetail.jobid)
								{
									if (j.isinternal == 1 || j.ispresence == 1)
									{
										found = true;
										break;
									}


									foreach (PersonGroup pg in j.PersonGroupList)
									{
										if (pg.Guid == selectedReportPersonDetail.persongroupguid)
										{
											found = true;
											// This break leaves only the person-group loop, so the
											// outer loop keeps scanning the remaining jobs.
											break;
										}
									}
								}
							}
						}

						HideLoading();

						if (!found)
						{
							await DisplayAlert("Leistungserfassung kann nicht bearbeitet werden", "Diese Leistungserfassung kann von Ihnen leider nicht bearbeitet werden, da Sie auf den Kostenträger keinen Zugruff haben.", "OK");
							_lockDispoTime = false;
							return;
						}

						// The last argument is true only in the JobsPresence view mode.
						await Navigation.PushAsync(new PageDispoTimeEdit(_data, selectedReportPersonDetail, PageDispoTimeEdit.PageModes.EDIT, jobList, _viewMode == ViewModes.JobsPresence ? true : false));
						this.ResetView(false);
					}
				}
			}
		}

		private async Task<ReportPersonsDetailList> GetReportPersonsDetails4Jobs()
		{
			ReportPersonsDetailList reportPersonDetailsList = new ReportPersonsDetailList();

			try
			{
				// Details are requested for the selected day. On a non-200 reply or an
				// exception, an empty list is returned.
				RequestGetDispotimeReportPersonDetails request = new RequestGetDispotimeReportPersonDetails(_data.SelectedDate);
				Response resp = await request.SendRequest();
				if (resp.response_code == "200")
				{
					// The response XML is deserialized directly into the list type.
					reportPersonDetailsList = (ReportPersonsDetailList)Conv.XMLStringToObject(resp.GetData().OuterXml.ToString(), typeof(ReportPersonsDetailList));
				}
				else
				{
					await DisplayAlert("Fehler", resp.response_message + " (" + resp.response_code + ")", "OK");
				}
			}
			catch (Exception e)
			{
				await HandleError(e);
			}
			return reportPersonDetailsList;
		}


		private async Task<JobList> GetJobList(DateTime d, bool isWithScheduleInfo = false)
		{
			// Limiting to scheduled jobs is on only when the config value is exactly "1". A
			// missing key defaults to "0".
			bool isOnlyScheduled = _data.ConfigData.GetValue("cydara.dispotime.limittoschedule", "0") == "1";

			JobList jobList = new JobList();

			RequestGetJobList request = new RequestGetJobList(d, isWithScheduleInfo, isOnlyScheduled, true);

			try
			{
				// On a non-200 reply an empty JobList is returned with no message; an exception is
				// shown through HandleError first. Callers then see zero jobs and show the "no
				// jobs" alert.
				Response resp = await request.SendRequest();
				if (resp.response_code == "200")
				{
					jobList = (JobList)Conv.XMLStringToObject(resp.GetData().OuterXml.ToString(), typeof(JobList));
				}
			}
			catch (Exception e)
			{
				await HandleError(e);
			}

			return jobList;
		}


		protected override bool OnBackButtonPressed()
		{
			((TabbedPage)Parent).CurrentPage = ((TabbedPage)Parent).Children[0];
			return true;
		}

		private async void OnContextMenuClickEdit(object sender, EventArgs args)
		{
			contextMenu.IsOpen = false;
			await Edit(_contextMenuCurrentClickedItem);
		}

		/// <summary>
		/// Runs the same row checks as Edit, but without the access check, and uses a
		/// null-conditional on detailtype. Deletion sends the whole record with is_deleted set to
		/// true, and the response is not inspected.
		/// </summary>
		private async void OnContextMenuClickDelete(object sender, EventArgs args)
		{
			contextMenu.IsOpen = false;
			if (_contextMenuCurrentClickedItem.detailtype?.key == "work_info")
			{
				await DisplayAlert("Zeile nicht bearbeitbar", "Diese Zeile enthält informative Angaben und kann hier nicht entfernt werden.", "OK");
			}
			else if (_contextMenuCurrentClickedItem.signatureguid != "")
			{
				await DisplayAlert("Zeile nicht bearbeitbar", "Diese Leistungserfassung wurde bereits durch einen Tätigkeitsbericht bestätigt und kann daher nicht entfernt werden.", "OK");
			}
			else if (_contextMenuCurrentClickedItem.isrunning)
			{
				await DisplayAlert("Laufende Zeiterfassung", "Diese Leistungserfassung läuft gerade und kann daher nicht entfernt werden. Stoppen Sie zunächst die Erfassung durch Antippen der Schaltfläche 'Stop', bevor Sie die Leistungserfassung bearbeiten", "OK");
			}
			else
			{
				if (await DisplayAlert("Leistungserfassung löschen", "Möchten Sie diese Leistungserfassung wirklich unwiderruflich entfernen?", "Ja", "Nein"))
				{
					try
					{
						_contextMenuCurrentClickedItem.is_deleted = true;
						TransferReportPersonDetails trp = new TransferReportPersonDetails(_contextMenuCurrentClickedItem);
						RequestSetDispotimeReportPersonDetails req = new RequestSetDispotimeReportPersonDetails(trp);
						Response resp = await req.SendRequest();
					}
					catch (Exception e)
					{
						// When HandleError returns false, the grid is left unrefreshed. Otherwise
						// the grid and day info are reloaded from the server.
						if (!await HandleError(e))
							return;
					}

					await this.UpdateGrid();
					this.UpdateDayInfo();
				}
			}
		}

		private void OnContextMenuClickReport(object sender, EventArgs args)
		{
			// OnReport is async void and is not awaited, so the menu closes as soon as the report
			// flow starts, not after navigation finishes.
			OnReport(null, null);
			contextMenu.IsOpen = false;
		}

		private void OnGridLongPressed(object sender, GridLongPressedEventArgs e)
		{
			// The as-cast leaves the field null for rows of another type, and in that case no menu
			// is shown.
			_contextMenuCurrentClickedItem = e.RowData as ReportPersonDetail;
			if (_contextMenuCurrentClickedItem != null)
			{
				GridDispoTime.SelectedItem = _contextMenuCurrentClickedItem;
				contextMenu.Show();
			}
		}

		public override void ShowLoading()
		{
			GridLoading.IsVisible = true;
		}

		public override void HideLoading()
		{
			GridLoading.IsVisible = false;
		}

		private async Task<bool> CheckJobAvailability(JobList jl)
		{
			// Only JobsWork is counted, so a list holding only presence jobs still fails this
			// check.
			if (jl.JobsWork.Count < 1)
			{
				await DisplayAlert("Keine Aufträge verfügbar", "Für dieses Datum sind keine Aufträge zur Leistungserfassung für Sie verfügbar.", "OK");
				return false;
			}
			return true;
		}

		private async Task<bool> CheckPresenceJobAvailability(JobList jl)
		{
			// Works the same way as CheckJobAvailability but counts JobsPresence instead.
			if ( jl.JobsPresence.Count < 1)
			{
				await DisplayAlert("Keine Anwesenheits-Kostenträger verfügbar", "Für dieses Datum sind keine Anwesenheits-Kostenträger zur Leistungserfassung für Sie verfügbar.", "OK");
				return false;
			}
			return true;
		}
	}
}

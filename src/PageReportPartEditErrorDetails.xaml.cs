/*
 * Shows the error-detail entries of one report part in a grid and lets the user add, edit or
 * delete them. It also shows how many not-ok, reworked, reworked-ok and failed pieces of the part
 * are already assigned to entries and how many are still open. Tapping a row opens the edit page
 * for it. A long press opens a popup menu whose buttons act on the row stored in
 * _contextMenuCurrentClickedItem. The edit page works on the same report part, so OnAppearing
 * refreshes the grid, the empty label and the counts when that page is popped.
 */
using CYDARA.Models;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.XForms.PopupLayout;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CYDARA
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PageReportPartEditErrorDetails : PageBase
	{
		SfPopupLayout contextMenu;
		ReportPart _reportPart;
		Job _job;
		Models.Report _rep;
		/// <summary>
		/// Row last tapped or long-pressed. The popup buttons read it, so it must be set before the
		/// menu is shown.
		/// </summary>
		ErrorDetail _contextMenuCurrentClickedItem;

		public PageReportPartEditErrorDetails(Storage.DataManager data, Job job, Models.Report rep, ReportPart reportPart)
		{
			_data = data;
			_job = job;
			_rep = rep;
			_reportPart = reportPart;
			InitializeComponent();
			SetTitle("Fehlerdetails", "Bericht - Werkteil");

			LabelPart.Text = "Fehlerdetails zu " + _reportPart.partnumber1;
			UpdateStatistics();

			// The grid is bound to the part's own list, so entries changed on the edit page appear
			// after a Refresh without rebinding.
			GridErrorDetails.ItemsSource = _reportPart.ErrorDetails;
			GridErrorDetails.GridStyle = new DataGridStyle1();
			GridErrorDetails.QueryCellStyle += GridErrorDetails_QueryCellStyle;
			// Exactly one of the empty-list label and the grid is visible. The same pair of lines
			// is repeated after every change to the list.
			LabelNoErrorDetails.IsVisible = _reportPart.ErrorDetails.Count == 0;
			GridErrorDetails.IsVisible = _reportPart.ErrorDetails.Count > 0;

			contextMenu = new SfPopupLayout();
			contextMenu.PopupView.HeaderTitle = "Aktionen";
			contextMenu.PopupView.HeightRequest = 190;
			contextMenu.PopupView.WidthRequest = 250;
			contextMenu.PopupView.ShowHeader = true;
			contextMenu.PopupView.ShowFooter = false;
			// The buttons are added in the order insert, delete, separator line, edit. Each is
			// wired to a handler that uses the stored row.
			contextMenu.PopupView.ContentTemplate = new DataTemplate(() =>
			{
				var viewCell = new ViewCell();
				var stackItems = new StackLayout()
				{
					BackgroundColor = Color.White
				};

				var btnInsert = new Button()
				{
					HeightRequest = 40,
					BackgroundColor = Color.White,
					TextColor = Color.Black,
					Text = "Neuer Eintrag"
				};
				btnInsert.Clicked += OnContextMenuClickInsert;

				var btnEdit = new Button()
				{
					HeightRequest = 40,
					BackgroundColor = Color.White,
					TextColor = Color.Black,
					Text = "Bearbeiten"
				};
				btnEdit.Clicked += OnContextMenuClickEdit;

				var btnDelete = new Button()
				{
					HeightRequest = 40,
					BackgroundColor = Color.White,
					TextColor = Color.Black,
					Text = "Löschen"
				};
				btnDelete.Clicked += OnContextMenuClickDelete;

				stackItems.Children.Add(btnInsert);
				stackItems.Children.Add(btnDelete);
				stackItems.Children.Add(new BoxView() { Color = Color.LightGray, WidthRequest = contextMenu.Width, HeightRequest = 1 });
				stackItems.Children.Add(btnEdit);
				viewCell.View = stackItems;
				return viewCell;
			});

		}


		/// <summary>
		/// Runs again when the edit page is popped, so changes made there are picked up here.
		/// </summary>
		protected override async void OnAppearing()
		{
			GridErrorDetails.Refresh();
			LabelNoErrorDetails.IsVisible = _reportPart.ErrorDetails.Count == 0;
			GridErrorDetails.IsVisible = _reportPart.ErrorDetails.Count > 0;
			UpdateStatistics();

			base.OnAppearing();
		}

		private void UpdateStatistics()
		{
			LabelCountNotOk.Text = _reportPart.count_notok.ToString();

			LabelCountReworked.Text = _reportPart.count_reworked.ToString();

			LabelCountReworkedOK.Text = _reportPart.count_reworked_ok.ToString();

			LabelCountFailed.Text = _reportPart.count_failed.ToString();

			// The used totals are summed over all entries and the open counts are the part's
			// totals minus them. For example, count_notok 5 with entries of 2 and 1 gives used 3
			// and open 2. Nothing clamps the result, so entries exceeding the total show a
			// negative open count.
			int usednotok = 0;
			int usedreworked = 0;
			int usedreworkedok = 0;
			int usedfailed = 0;

			foreach (var ed in _reportPart.ErrorDetails)
			{
				usednotok += ed.countnotok;
				usedreworked += ed.countreworked;
				usedreworkedok += ed.countreworkedok;
				usedfailed += ed.countfailed;
			}

			LabelCountNotOkUsed.Text = usednotok.ToString();
			LabelCountReworkedUsed.Text = usedreworked.ToString();
			LabelCountReworkedOKUsed.Text = usedreworkedok.ToString();
			LabelCountFailedUsed.Text = usedfailed.ToString();
			LabelCountNotOkOpen.Text = (_reportPart.count_notok - usednotok).ToString();
			LabelCountReworkedOpen.Text = (_reportPart.count_reworked - usedreworked).ToString();
			LabelCountReworkedOKOpen.Text = (_reportPart.count_reworked_ok - usedreworkedok).ToString();
			LabelCountFailedOpen.Text = (_reportPart.count_failed - usedfailed).ToString();
		}


		void GridErrorDetails_QueryCellStyle(object sender, QueryCellStyleEventArgs e)
		{
			// Row index 0 is the header row, so only the data cells of these two columns are
			// shaded.
			if ((e.Column.MappingName == "cataloguenumber" || e.Column.MappingName == "errordescription") && e.RowIndex > 0)
			{
				e.Style.BackgroundColor = Color.FromHex("#f7f7f7");
				e.Handled = true;
			}
		}

		/// <summary>
		/// Selects the whole text on focus so typing replaces it. A null Text gives a selection
		/// length of 0.
		/// </summary>
		protected void EntryFocused(object sender, FocusEventArgs e)
		{
			((Entry)sender).CursorPosition = 0;
			((Entry)sender).SelectionLength = ((Entry)sender).Text?.Length ?? 0;
		}

		async void ButtonBack_Clicked(object sender, System.EventArgs e)
		{
			await Navigation.PopAsync();
		}

		/// <summary>
		/// Returning true stops the default back handling. The page instead pops itself through the
		/// same path as the back button.
		/// </summary>
		protected override bool OnBackButtonPressed()
		{
			//Handle Back Button Press event.  
			ButtonBack_Clicked(null, null);
			return true;
		}

		async void ButtonInsert_Clicked(object sender, System.EventArgs e)
		{
			await Insert();
		}

		void GridErrorDetails_GridLongPressed(object sender, Syncfusion.SfDataGrid.XForms.GridLongPressedEventArgs e)
		{
			// The as-cast yields null for the header row, and in that case no menu is shown.
			_contextMenuCurrentClickedItem = e.RowData as ErrorDetail;
			if (_contextMenuCurrentClickedItem != null)
			{
				GridErrorDetails.SelectedItem = _contextMenuCurrentClickedItem;
				contextMenu.Show(false);
			}
		}

		async void GridErrorDetails_GridTapped(object sender, Syncfusion.SfDataGrid.XForms.GridTappedEventArgs e)
		{
			// A tap on the header row carries no entry, so there is nothing to edit.
			_contextMenuCurrentClickedItem = e.RowData as ErrorDetail;
			if (_contextMenuCurrentClickedItem != null)
				await Edit(_contextMenuCurrentClickedItem);
		}


		async void OnContextMenuClickEdit(object sender, EventArgs args)
		{
			// The popup is closed first so it does not stay open over the pushed edit page.
			contextMenu.IsOpen = false;
			await Edit(_contextMenuCurrentClickedItem);
		}

		async void OnContextMenuClickInsert(object sender, EventArgs args)
		{
			contextMenu.IsOpen = false;
			await Insert();
		}

		async void OnContextMenuClickDelete(object sender, EventArgs args)
		{
			contextMenu.IsOpen = false;
			// Nothing is removed unless the user confirms with "Ja".
			bool answer = await DisplayAlert("Fehlerdetail-Eintrag löschen", "Möchten Sie diesen Fehlerdetail-Eintrag wirklich entfernen?", "Ja", "Nein");
			if (answer)
			{
				// The loop breaks right after Remove, so the list is not enumerated again after it
				// has been modified.
				foreach (var ed in _reportPart.ErrorDetails)
				{
					if (ed == _contextMenuCurrentClickedItem)
					{
						_reportPart.ErrorDetails.Remove(ed);
						GridErrorDetails.Refresh();
						LabelNoErrorDetails.IsVisible = _reportPart.ErrorDetails.Count == 0;
						GridErrorDetails.IsVisible = _reportPart.ErrorDetails.Count > 0;
						UpdateStatistics();
						break;
					}
				}
			}
		}

		async Task Edit(ErrorDetail ed)
		{
			// Passing the entry makes the edit page change that entry. Insert below omits it to
			// create a new one.
			await Navigation.PushAsync(new PageReportPartEditErrorDetailEdit(_data, _job, _rep, _reportPart, ed));
		}

		async Task Insert()
		{
			await Navigation.PushAsync(new PageReportPartEditErrorDetailEdit(_data, _job, _rep, _reportPart));
		}

	}
}

/*
 * Shows a list of schedule due dates in a grid and, when a row is tapped, opens a detail page for
 * it with the same data manager.
 */
using System.Collections.Generic;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CYDARA
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PageCalendarScheduleCheckInDueDates : PageBase
	{
		protected List<Models.ScheduleDueDate> _scheduleDueDates;

		public PageCalendarScheduleCheckInDueDates (Storage.DataManager data, List<Models.ScheduleDueDate> scheduleDueDates)
		{
			this._data = data;
			this._scheduleDueDates = scheduleDueDates;

			InitializeComponent ();

			SetTitle("Verfügbare Einsätze", "");
			GridSchedule.GridStyle = new DataGridStyle1();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// The grid is bound on each appearance rather than in the constructor, so it shows the
			// list whenever the page becomes visible again.
			this.GridSchedule.ItemsSource = this._scheduleDueDates;
		}

		async void GridSchedule_GridTapped(object sender, GridTappedEventArgs e)
		{
			// Taps without row data are ignored; otherwise the row is cast to ScheduleDueDate,
			// which matches the list bound as ItemsSource.
			if (e.RowData != null)
			{
				await Navigation.PushAsync(new PageCalendarScheduleCheckInDueDate(_data, (Models.ScheduleDueDate)e.RowData));
			}
		}
	}
}

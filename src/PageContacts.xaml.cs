/*
 * Shows a contact list in a data grid that is fetched from the server once and then cached in
 * _contactList. UpdateView fetches only while _isLoaded is false, so pull-to-refresh and OnReload
 * clear that flag before calling it. GetContactList turns the XML response into Contact objects,
 * and the search bar filters that cached list. Tapping a row opens the contact's detail page.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CYDARA.Models;
using Syncfusion.SfDataGrid.XForms;
using CYDARA.Network.Requests;
using CYDARA.Utils;


namespace CYDARA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageContacts : PageBase
    {
        public PageContacts(Storage.DataManager data)
        {
            _data = data;

            InitializeComponent();

            GridContactList.AllowPullToRefresh = true;
            GridContactList.PullToRefreshCommand = new Command(async () =>
           {
               // Clearing the flag first is what makes the following UpdateView fetch again
               // instead of reusing the cached list.
               _isLoaded = false;
               ResetView(false);
               await UpdateView();
           });
        }

        List<Contact> _contactList;

        bool _isLoaded = false;

        public async override Task UpdateView()
        {
            await base.UpdateView();

            // Once a load succeeds, later calls to UpdateView (for example on returning to the
            // page) skip the request entirely.
            if (!_isLoaded)
            {
                GridContactList.IsBusy = true;
                try
                {               
                    await GetContactList();
                }
                catch (Exception e)
                {
                    // When HandleError returns false, the method returns before binding, so
                    // _isLoaded stays false and the next UpdateView retries the fetch.
                    if (!await HandleError(e))
                        return;
                }
                GridContactList.GridStyle = new DataGridStyle1();
                // Binds the full list; OnFilterTextChanged later replaces ItemsSource with a
                // subset of this same list.
                GridContactList.ItemsSource = _contactList;
                GridContactList.IsBusy = false;

                _isLoaded = true;
            }
        }

        private async void OnReload(object sender, EventArgs e)
        {
            _isLoaded = false;
            ResetView(false);
            await UpdateView();
        }

        private async Task GetContactList()
        {
            List<Contact> contacts = new List<Contact>();

            RequestGetContactList request = new RequestGetContactList();

            Models.Response resp = await request.SendRequest();

            // Only the code "200" counts as success; any other code is thrown as an exception,
            // which UpdateView catches and passes to HandleError.
            if (resp.response_code == "200")
            {
                ContactList cl = (ContactList)Conv.XMLStringToObject(resp.GetData().OuterXml.ToString(), typeof(ContactList));
                
                contacts = cl.Contacts;
            }
            else
            {
                throw new PriteZoAPIException(Convert.ToInt16(resp.response_code), resp.response_message);
            }

            _contactList = contacts;
        } 

        /// <summary>
        /// Coloring cells if contains rent or not on different blocks
        /// </summary>
        private void GridParts_QueryCellStyle(object sender, QueryCellStyleEventArgs e)
        {
            // Only the second column (index 1) is styled; a cell whose text contains "(läu" gets a
            // light red background.
            if (e.ColumnIndex == 1)
            {
                string buildingblock = Convert.ToString(e.CellValue);

                if (buildingblock.Contains("(läu"))
                {
                    ((ConditionalStyle)e.Style).BackgroundColor = Color.FromHex("#fee");
                    e.Handled = true;
                }                
            }
        }

        /// <summary>
        /// Show detail of row clicked
        /// </summary>
        private async void OnGridContactListTapped(object sender, GridTappedEventArgs args)
        {
            // The detail page receives the shared data manager together with the tapped contact.
            Contact c = (Contact) GridContactList.SelectedItem;

            await Navigation.PushAsync(new PageContact(_data, c));
            ResetView(false);
        }

              

        /// <summary>
        /// Filter grid to show only filterd item in grid
        /// </summary>
        private void OnFilterTextChanged(object sender, TextChangedEventArgs args)
        {
            if (_contactList == null)
                return;

            // Matching is a case-insensitive substring test on fullname, so "ann" matches "Anna";
            // an empty search text matches every contact.
            var filteredList = _contactList.FindAll(c => c.fullname.ToLower().Contains(SearchBar.Text.ToLower()));
            GridContactList.ItemsSource = filteredList;
        }

        /// <summary>
        /// Switch back to the first tab instead of leaving the page
        /// </summary>       
        protected override bool OnBackButtonPressed()
        {
            // The page is expected to sit inside a TabbedPage; returning true consumes the back
            // press so the app does not leave the page.
            var parent = (TabbedPage)Parent;
            parent.CurrentPage = parent.Children[0];  

            return true;
        }

        /// <summary>
        /// Show loading overlay
        /// </summary>
        public override void ShowLoading()
        {
            GridLoading.IsVisible = true;
        }

        /// <summary>
        /// Hide loading overlay
        /// </summary>
        public override void HideLoading()
        {
            GridLoading.IsVisible = false;
        }

    }
}

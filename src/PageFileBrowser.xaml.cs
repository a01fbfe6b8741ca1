/*
 * Lists the files of one scope, given as a scope string and three data strings, in a grid and
 * opens a chosen file with the device launcher. Each time the page appears, the list is fetched on
 * a background task, parsed from XML and bound to the grid on the main thread. A tap downloads the
 * tapped row at once. A long press stores the row and opens a popup whose single button downloads
 * that stored row through the same OnFileDownload path.
 */
using CYDARA.Models;
using CYDARA.Network.Requests;
using CYDARA.Storage;
using CYDARA.Utils;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.XForms.PopupLayout;
using System;
using System.Threading.Tasks;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CYDARA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageFileBrowser : PageBase
    {
        /// <summary>
        /// These scope values are kept as given and passed unchanged to both the list request and
        /// every download request.
        /// </summary>
        private string _scope;
        private string _scopedata1;
        private string _scopedata2;
        private string _scopedata3;

        /// <summary>
        /// Set by a long press and read later by the popup button, so it always holds the row that
        /// was last long-pressed.
        /// </summary>
        private Models.File _selectedFile;
        private FileList _fileList;

        /// <summary>
        /// Built once in the constructor and reused for every long press.
        /// </summary>
        SfPopupLayout contextMenu;
        public PageFileBrowser(DataManager data, string scope, string scopedata1, string scopedata2, string scopedata3, string caption, string info)
        {
            _data = data;
            _scope = scope;
            _scopedata1 = scopedata1;
            _scopedata2 = scopedata2;
            _scopedata3 = scopedata3;
            InitializeComponent();
            SetTitle("Dateiliste", "");

            LabelCaption.Text = caption;
            LabelInfo.Text = info;

            GridFiles.GridStyle = new DataGridStyle1();
            GridFiles.QueryCellStyle += GridFiles_QueryCellStyle;


            contextMenu = new SfPopupLayout();
            contextMenu.PopupView.HeaderTitle = "Aktionen";
            contextMenu.PopupView.HeightRequest = 80;
            contextMenu.PopupView.WidthRequest = 250;
            contextMenu.PopupView.ShowHeader = true;
            contextMenu.PopupView.ShowFooter = false;
            // The button in this template calls OnContextMenuDownloadFile, which depends on
            // _selectedFile being set before the popup is shown.
            contextMenu.PopupView.ContentTemplate = new DataTemplate(() =>
            {
                var view = new ViewCell();
                StackLayout stack = new StackLayout();
                stack.BackgroundColor = Color.White;
                var downloadFile = new Button { HeightRequest = 40, BackgroundColor = Color.White, Text = "Datei herunterladen" };
                downloadFile.Clicked += OnContextMenuDownloadFile;
                stack.Children.Add(downloadFile);
                view.View = stack;
                return view;
            });
        }
        protected override void OnAppearing()
        {
            // The list is fetched again whenever the page becomes visible, not only the first time
            // it is shown.
            UpdateFiles();
            base.OnAppearing();
        }

        protected void UpdateFiles()
        {
            // The fetch is not awaited, so OnAppearing returns at once and the grid fills in
            // later.
            Task.Run(async () =>
            {
                try
                {
                    _fileList = await GetFileList();
                }
                catch (Exception e)
                {
                    if (!await HandleError(e)) { return; }
                }

                // The grid and label are updated back on the main thread because this code runs on
                // a thread-pool task.
                await Device.InvokeOnMainThreadAsync(() =>
                {
                    GridFiles.GridStyle = new DataGridStyle1();
                    GridFiles.ItemsSource = _fileList.Files;
                    GridFiles.IsBusy = false;
                    // Only one of the two is visible: with 0 files only the label shows, and with
                    // 3 files only the grid shows.
                    LabelNoFiles.IsVisible = _fileList.Files.Count == 0;
                    GridFiles.IsVisible = _fileList.Files.Count != 0;
                });
            });
        }
        private void GridFiles_QueryCellStyle(object sender, QueryCellStyleEventArgs e)
        {
        }

        private async void OnGridTapped(object sender, GridTappedEventArgs e)
        {
            // A tap that carries no row data is ignored.
            if (e.RowData != null)
            {
                await OnFileDownload((Models.File)e.RowData);
            }
        }

        private async void OnContextMenuDownloadFile(object sender, EventArgs args)
        {
            // The popup is closed first, so it is no longer open while the file request runs.
            contextMenu.IsOpen = false;
           
            await OnFileDownload(_selectedFile);
        }

        private async Task OnFileDownload(Models.File f)
        {
            RequestGetFile request = new RequestGetFile(_scope, _scopedata1, _scopedata2, _scopedata3, f.guid, f.name);
            Response resp;
            try
            {
                resp = await request.SendRequest();
            }
            catch (Exception e)
            {
                // A failed download is shown here instead of escaping the async void tap handlers.
                await HandleError(e);
                return;
            }

            // A download that returns always carries code 820 and the local file path as its
            // message, so the path is opened without checking the code.
            await Launcher.OpenAsync(new OpenFileRequest
            {
                File = new ReadOnlyFile(resp.response_message)
            });
        }

        private async Task<FileList> GetFileList()
        {
            RequestGetFileList request = new RequestGetFileList(_scope, _scopedata1, _scopedata2, _scopedata3);
            var resp = await request.SendRequest();
            // Only code "200" produces a list, and the XML of the response data is deserialized
            // into a FileList.
            if (resp.response_code == "200")
            {
                FileList fl = (FileList)Conv.XMLStringToObject(resp.GetData().OuterXml.ToString(), typeof(FileList));
                return fl;
            }
            else
            {
                // Any other code becomes an API exception that carries the code and message. A
                // code that is not numeric or is outside the Int16 range makes Convert.ToInt16
                // throw instead. In both cases, UpdateFiles' catch passes the exception to
                // HandleError.
                throw new PriteZoAPIException(Convert.ToInt16(resp.response_code), resp.response_message);
            }

        }

        void OnGridLongPressed(object sender, GridLongPressedEventArgs e)
        {
            // A long press with no row data leaves _selectedFile holding the previously pressed
            // row.
            if (e.RowData != null)
            {
                _selectedFile = (Models.File)e.RowData;

                contextMenu.Show(false);
            }
        }


    }
}

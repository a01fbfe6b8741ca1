/*
 * Shows a job's details: its number and title with the client name, the client and location
 * addresses, and two grids for check instructions and parts. The constructor fills everything once
 * from the passed job. If a list is empty, its grid is hidden and a label is shown in its place.
 * The client and location buttons load a contact through GetContact and open a contact page for
 * it. Each grid row's document button carries that row's guid, which the handlers match against
 * the job's lists to open a file browser.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.Buttons;

using CYDARA.Models;
using CYDARA.Network.Requests;
using CYDARA.Utils;
using CYDARA.Storage;

namespace CYDARA
{
    // Auftragsdetails anzeigen

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageJobInfo : PageBase
    {
        private Report _rep;
        private Job _job;

        /// <summary>
        /// The job's CheckInstructions and Parts lists are read through Count, so both must be set
        /// before this page is built.
        /// </summary>
        public PageJobInfo(DataManager data, Job job)
        {
            _data = data;
            _job = job;

            InitializeComponent();
            this.SetTitle("Auftragsdetails", "");

            // Both grids share one style, and every column's header and cell views are built in
            // code rather than taken from defaults.
            GridCheckinstructions.GridStyle = new DataGridStyle1();
            GridParts.GridStyle = new DataGridStyle1();
            ColumnCheckinstructionNumberType.HeaderTemplate = CreateNumberTypeHeaderTemplate();
            ColumnCheckinstructionNumberType.CellTemplate = CreateNumberTypeCellTemplate();
            ColumnCheckinstructionDescription.HeaderTemplate = CreateDescriptionHeaderTemplate();
            ColumnCheckinstructionDescription.CellTemplate = CreateDescriptionCellTemplate();
            ColumnPartDescription.HeaderTemplate = CreateDescriptionHeaderTemplate();
            ColumnPartDescription.CellTemplate = new DataTemplate(CreateDescriptionItemView);
            ColumnPartDocuments.HeaderTemplate = new DataTemplate(CreatePartDocumentsHeaderView);
            ColumnPartDocuments.CellTemplate = new DataTemplate(CreatePartDocumentsItemView);

            ButtonClient.BackgroundColor = _data.AccentColor;
            ButtonLocation.BackgroundColor = _data.AccentColor;

            this.LabelJobNumber.Text = _job.JobNumberAndTitle + " (" + job.clientname + ")";
            this.LabelClient.Text = _job.ClientAddress;
            this.LabelLocation.Text = _job.LocationAddress;

            GridCheckinstructions.ItemsSource = _job.CheckInstructions;
            // An empty instruction list swaps the grid for its label. A non-empty list leaves both
            // at their markup visibility.
            if (_job.CheckInstructions.Count == 0) // keine Arbeits-/Prüfanweisungen
                LabelNoCheckinstructions.IsVisible = true;
            if (_job.CheckInstructions.Count == 0) // keine Arbeits-/Prüfanweisungen
                GridCheckinstructions.IsVisible = false;

            GridParts.ItemsSource = _job.Parts;
            if (_job.Parts.Count == 0) // keine Werkteile
                LabelNoParts.IsVisible = true;
            if (_job.Parts.Count == 0) // keine Werkteile
                GridParts.IsVisible = false;

            GridParts.MinimumHeightRequest = 0;
            GridCheckinstructions.MinimumHeightRequest = 0;
        }

        async void OnShowClient(object sender, EventArgs e)
        {
            // An id of zero skips the lookup, so no request is sent and the button does nothing.
            if (_job.clientid != 0)
            {
                Contact c = await GetContact(_job.clientid);
                // A contact the server does not list, or a failed request (null), opens nothing.
                if (c != null)
                    await Navigation.PushAsync(new PageContact(_data,c));
            }
        }

        async void OnShowLocation(object sender, EventArgs e)
        {
            if (_job.locationid != 0)
            {
                Contact c = await GetContact(_job.locationid);
                // A contact the server does not list, or a failed request (null), opens nothing.
                if (c != null)
                    await Navigation.PushAsync(new PageContact(_data,c));
            }
        }

        // Dokumente zur Arbeits-/Prüfanweisung
        async void ButtonCheckinstructionDocuments_Clicked(object sender, EventArgs e)
        {
            SfButton button = sender as SfButton;
            // The clicked row's button holds the instruction guid. Every instruction in the job
            // with that guid gets a file browser pushed.
            string cguid = button.CommandParameter.ToString();
            foreach (CheckInstruction c in _job.CheckInstructions)
            {
                if (c.guid == cguid)
                {
                    string subtitle = c.fullname;
                    // The subtitle is HTML. A name over 400 characters is cut and gets an
                    // ellipsis, so a 450-character name becomes 403 characters. A non-empty name
                    // is followed by two line breaks, while an empty one leaves only the italic
                    // job title.
                    if (subtitle.Length > 400)
                        subtitle = subtitle.Substring(0, 400) + "...";
                    if (subtitle.Length > 0)
                        subtitle += "<br/><br/>";
                    subtitle += "<i>"+_job.JobNumberAndTitle+"</i>";
                    // The browser receives the area key, the job id as text, the instruction guid,
                    // an empty fourth value, then the heading and subtitle.
                    await Navigation.PushAsync(new PageFileBrowser(
                        _data, "checkinstructions",
                        _job.jobid.ToString(), c.guid, "", 
                        "Dateien zur Arbeits-/Prüfanweisung", subtitle));
                }
            }
        }

        // Dokumente zum Werkteil
        async void ButtonPartsDocuments_Clicked(object sender, EventArgs e)
        {
            SfButton button = sender as SfButton;
            string pguid = button.CommandParameter.ToString();
            foreach (JobPositionPart p in _job.Parts)
            {
                if (p.guid == pguid)
                {
                    // Unlike the instruction subtitle, the part name is never shortened. Its two
                    // line breaks stay even when the name is empty.
                    string subtitle = p.displayname + "<br/>";

                    subtitle += "<br/><i>" + _job.JobNumberAndTitle + "</i>";

                    await Navigation.PushAsync(new PageFileBrowser(
                        _data, "parts", _job.jobid.ToString(), p.guid, "",
                        "Dateien zum Werkteil", subtitle));
                }
            }
        }


        #region "service/process/urls"

        /// <summary>
        /// Loads the contact list for the id and returns the entry whose id matches, or null if
        /// none does or the request failed (its error is shown here); the callers then open no
        /// PageContact.
        /// </summary>
        async Task<Contact> GetContact(long id)
        {
            ContactList contactlist = new ContactList();
            RequestGetContactList request = new RequestGetContactList(id.ToString());
            try
            {
                // Any code other than "200" is turned into an exception so that one catch handles
                // it. A code that is not numeric makes Convert.ToInt16 throw, which lands in the
                // same catch.
                Response resp = await request.SendRequest();
                // response code 200 = OK Contact
                if (resp.response_code == "200") // OK SFM
                {
                    // The response's XML payload is deserialized into a ContactList. If parsing
                    // fails, the catch below handles the error and returns null.
                    contactlist = (ContactList)Conv.XMLStringToObject(resp.GetData().OuterXml.ToString(), typeof(ContactList));
                }
                else
                    throw new PriteZoAPIException(Convert.ToInt16(resp.response_code), resp.response_message);
            }
            catch (Exception e)
            {
                await HandleError(e);
                return null;
            }

            // Only an entry whose id equals the requested id is returned, and the first match
            // wins. A list without such an entry yields null.
            foreach (Contact c in contactlist.Contacts)
            {
                if (c.id == id)
                {
                    return c;
                }
            }
            return null;
        }

        #endregion


    }
}

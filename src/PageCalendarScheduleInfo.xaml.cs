/*
 * Shows one job's schedule details and lets the user open the contact records linked to it. The
 * constructor fills every label once from the job, joining multi-line addresses with commas and
 * replacing blank values with placeholder texts. Each show handler skips a linked id of 0;
 * otherwise it fetches that contact through GetContact and pushes a contact page for it. Cancel
 * pops this page off the navigation stack.
 */
using Syncfusion.SfSchedule.XForms;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CYDARA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageCalendarScheduleInfo : PageBase
    {
        /// <summary>
        /// Job whose details are shown; the show handlers read its linked ids after construction.
        /// </summary>
        private Models.Job _job;
        public PageCalendarScheduleInfo(Storage.DataManager data, Models.Job job) : base()
        {
            _data = data;
            _job = job;

            // InitializeComponent must run before any label is touched, because it creates the
            // named controls from the XAML.
            InitializeComponent();
            lblJobNumber.Text = _job.jobnumber;
            lblScheduleDate.Text = _job.datetimereadable;
            lblScheduleDateEnd.Text = _job.datetimeendreadable;

            // Address lines are joined into one line, e.g. "Main St 1\nTown" becomes "Main St 1,
            // Town"; the blank checks below run on this joined text.
            lblClient.Text = _job.ClientAddress.Replace("\n", ", ");
            lblLocation.Text = _job.LocationAddress.Replace("\n", ", ");

            //Farben anpassen
            ButtonClient.BackgroundColor = _data.AccentColor;
            ButtonClientPerson.BackgroundColor = _data.AccentColor;
            ButtonLocation.BackgroundColor = _data.AccentColor;
            ButtonLocationPerson.BackgroundColor = _data.AccentColor;

            if (lblClient.Text.Trim() == "") lblClient.Text = "Kein Kunde angegeben";
            if (lblLocation.Text.Trim() == "") lblLocation.Text = "Kein Einsatzort angegeben";

            lblPersongroupName.Text = _job.persongroupname;
            lblClientPersonName.Text = _job.clientpersonname;
            lblLocationPersonName.Text = _job.locationpersonname;

            // Item name and info are trimmed and joined with a comma only when both are non-empty:
            // name "Pump" with empty info gives "Pump", and both empty falls back to the
            // placeholder.
            lblCCMItemInfo.Text = _job.ccmitemname.Trim();
            if (_job.ccmiteminfo.Trim().Length > 0)
            {
                if (lblCCMItemInfo.Text.Length > 0) lblCCMItemInfo.Text += ", ";
                lblCCMItemInfo.Text += _job.ccmiteminfo.Trim();
            }
            if (lblCCMItemInfo.Text.Trim().Length == 0) lblCCMItemInfo.Text = "Keine Angabe";

            lblAppointmentInfo.Text = _job.appointmentinfo;

            //gleichen Text nicht doppelt 
            if (lblAppointmentInfo.Text.ToLower() == lblPersongroupName.Text.ToLower())
                lblAppointmentInfo.Text = "";

            // An appointment text cleared by the comparison above also ends up here, so the row
            // collapses to height 0 instead of leaving an empty gap in the details grid.
            if (lblAppointmentInfo.Text.Length == 0)
            {
                //zweite Zeile in der Grid ausblenden
                lblAppointmentInfo.IsVisible = false;
                GridDetails.RowDefinitions[1].Height = 0;
            }

            if (lblClientPersonName.Text.Trim() == "") lblClientPersonName.Text = "Kein Ansprechpartner angegeben";
            if (lblLocationPersonName.Text.Trim() == "") lblLocationPersonName.Text = "Kein Ansprechpartner angegeben";
        }


        #region Interne Steuerung
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private async void OnShowClient(object sender, EventArgs e)
        {
            // An id of 0 means no client is linked, so no request is made and tapping does
            // nothing.
            if (_job.clientid != 0)
            {
                Models.Contact p = await GetContact(_job.clientid);
                // The contact is null when the server list holds no matching id, or when the
                // request failed (the error is already shown); then nothing is opened.
                if (p != null)
                    await Navigation.PushAsync(new PageContact(_data, p));
            }
        }

        /// <summary>
        /// Same flow as the client handler, for the id of the client's contact person.
        /// </summary>
        private async void OnShowClientPerson(object sender, EventArgs e)
        {
            if (_job.clientpersonid != 0)
            {
                Models.Contact p = await GetContact(_job.clientpersonid);
                if (p != null)
                    await Navigation.PushAsync(new PageContact(_data, p));
            }
        }

        private async void OnShowLocation(object sender, EventArgs e)
        {
            if (_job.locationid != 0)
            {
                Models.Contact p = await GetContact(_job.locationid);
                if (p != null)
                    await Navigation.PushAsync(new PageContact(_data, p));
            }

        }

        private async void OnShowLocationPerson(object sender, EventArgs e)
        {
            if (_job.locationpersonid != 0)
            {
                Models.Contact p = await GetContact(_job.locationpersonid);
                if (p != null)
                    await Navigation.PushAsync(new PageContact(_data, p));
            }
        }

        /// <summary>
        /// Requests the contact list for one id and deserializes the XML payload into a
        /// ContactList. A non-200 response code is thrown as an exception, so it takes the same
        /// error path as a failed send.
        /// </summary>
        private async Task<Models.Contact> GetContact(long id)
        {
            Models.ContactList contactlist = new Models.ContactList();

            Network.Requests.RequestGetContactList request = new Network.Requests.RequestGetContactList(id.ToString());
            try
            {
                Models.Response resp = await request.SendRequest();
                if (resp.response_code == "200") //erfolgreich abgeschlossen
                {
                    contactlist = (Models.ContactList)Utils.Conv.XMLStringToObject(resp.GetData().OuterXml.ToString(), typeof(Models.ContactList));
                }
                else
                {
                    //Fehler bei der übertragung mit dem Text der Antwort vom Server
                    throw new Utils.PriteZoAPIException(Convert.ToInt16(resp.response_code), resp.response_message);
                }
            }
            catch (Exception e)
            {
                // A failed request shows its error here and gives no contact, so nothing opens.
                await HandleError(e);
                return null;
            }

            //nur den Suchkontakt zurückgeben
            foreach (Models.Contact c in contactlist.Contacts)
            {
                // Only an exact id match is returned; an empty list or no match falls through to
                // null.
                if (c.id == id)
                {
                    return c;
                }
            }
            return null;
        }

        private async void OnCancel(object sender, EventArgs args)
        {
            // Closes this page and returns to the previous one on the navigation stack.
            await Navigation.PopAsync();
        }
        #endregion
    }
}

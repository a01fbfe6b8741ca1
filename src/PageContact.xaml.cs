/*
 * Shows one contact's details: the constructor fills labels from the Contact passed in, and
 * tapping a phone or e-mail label hands a tel: or mailto: URI to the system launcher. For person
 * contacts with a parent id, a parent section and button are shown. The button's handler fetches
 * the contact list from the server, picks the entry whose id matches the parent id and pushes a
 * new PageContact for it with the same DataManager. Other handlers push a map page for this
 * contact or pop the page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using System.Threading.Tasks;

using CYDARA.Storage;
using CYDARA.Models;
using CYDARA.Network.Requests;


namespace CYDARA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageContact : PageBase
    {
        Contact _contact;

        public PageContact(DataManager data, Contact contact)
        {
            _data = data;
            _contact = contact;

            // Named XAML elements are only created here, so the label and button assignments below
            // must come after this call.
            InitializeComponent();

            SetTitle("Kontaktinformation", "");

            ButtonAddress.BackgroundColor = _data.AccentColor;
            ButtonParent.BackgroundColor = _data.AccentColor;

            {
                lblContactName.Text = _contact.fullname;

                lblWorkflowStateName.Text = _contact.contacttypename;
                // This produces, for example, 'Person - Active'; the state suffix is added only
                // when the trimmed state name is non-empty.
                if (_contact.workflowstatename.Trim() != "")
                    lblWorkflowStateName.Text += " - " + _contact.workflowstatename.Trim();

                {
                    // Address parts are joined with '<br/>' only between non-empty parts: street
                    // 'Main St 1', zip '12345', city 'Town', an empty state and country 'DE' give
                    // 'Main St 1<br/>12345 Town<br/>DE'.
                    lblAddress.Text = _contact.address_postal_street;

                    // Trim drops the joining space when zip or city is missing, and when both are
                    // missing the result is empty, so no separator is added.
                    string zipcity = (_contact.address_postal_zipcode + " " + _contact.address_postal_city).Trim();
                    if (zipcity != "")
                    {
                        if (lblAddress.Text != "")
                            lblAddress.Text += "<br/>";
                        lblAddress.Text += zipcity;
                    }

                    if (_contact.address_postal_state != "")
                    {
                        if (lblAddress.Text != "")
                            lblAddress.Text += "<br/>";
                        lblAddress.Text += _contact.address_postal_state;
                    }

                    if (_contact.address_postal_country != "")
                    {
                        if (lblAddress.Text != "")
                            lblAddress.Text += "<br/>";
                        lblAddress.Text += _contact.address_postal_country;
                    }
                }

                // Phone numbers become tappable dial links and e-mail addresses become tappable
                // mail links; blank values get placeholder text instead.
                SetText(lblPhoneBusiness1, _contact.phone_business1, true);
                SetText(lblPhoneBusiness2, _contact.phone_business2, true);
                SetText(lblPhoneBusinessMobile, _contact.phone_business_mobile, true);
                SetText(lblEMail1, _contact.email1, false, true);
                SetText(lblEMail2, _contact.email2, false, true);
            }

            // The parent section is only for persons with a non-empty parent id; every other
            // contact hides both the button and its layout.
            if ((_contact.ContactType == Contact.ContactTypes.PERSON) && (!string.IsNullOrEmpty(_contact.parent_id)))
            {
                lblParentOrganisation.Text = _contact.parent_fullname;

                ButtonParent.IsVisible = true;

                LayoutParent.IsVisible = true;
            }
            else
            {
                ButtonParent.IsVisible = false;

                LayoutParent.IsVisible = false;
            }
        }

        /// <summary>
        /// Blank or whitespace-only values show light-gray placeholder text and get no tap handler.
        /// Otherwise the raw value is shown, and a phone or mail value is accent-colored,
        /// underlined and given a tap recognizer.
        /// </summary>
        void SetText(Label l, string s, bool isPhone = false, bool isMail = false)
        {
            if (s.Trim() == "")
            {
                l.Text = "Keine Angabe";
                l.TextColor = Color.LightGray;
            }
            else
            {
                l.Text = s;

                if (isPhone == true)
                {
                    l.TextColor = Color.Accent;

                    l.TextDecorations = TextDecorations.Underline;
                    l.GestureRecognizers.Add(
                        new TapGestureRecognizer()
                        {
                            Command = new Command(() => 
                            {
                                if (!string.IsNullOrEmpty(l.Text))
                                {
                                    if (l.Text.Trim().Length > 0)
                                    {
                                        // The URI is built from the label's text at tap time, so
                                        // '0123 456' becomes 'tel:0123 456'.
                                        Launcher.OpenAsync(new Uri("tel:" + l.Text));
                                    }
                                }
                            })
                        });
                }

                if (isMail == true)
                {
                    l.TextColor = Color.Accent;

                    l.TextDecorations = TextDecorations.Underline;
                    l.GestureRecognizers.Add(
                        new TapGestureRecognizer()
                        {
                            Command = new Command(() =>
                            {
                                if (!string.IsNullOrEmpty(l.Text))
                                {
                                    if (l.Text.Trim().Length > 0)
                                    {
                                        Launcher.OpenAsync(new Uri("mailto:" + l.Text));
                                    }
                                }
                            })
                        });
                }
            }
        }

        /// <summary>
        /// Returns null when parent_id is empty or no listed contact matches. A response code other
        /// than '200' throws with that code and the response message. Otherwise the list is
        /// deserialized from the response XML and searched in order for an id equal to parent_id
        /// parsed as an integer, so a non-numeric parent_id throws as well.
        /// </summary>
        async Task<Contact> GetParentContact()
        {
            if (_contact.parent_id == "")
                return (null);

            ContactList c = new ContactList();

            RequestGetContactList request = new RequestGetContactList();

            Response resp = await request.SendRequest();
            if (resp.response_code == "200")
                c = (ContactList)Utils.Conv.XMLStringToObject(resp.GetData().OuterXml.ToString(), typeof(ContactList));
            else
                throw new Utils.PriteZoAPIException(Convert.ToInt16(resp.response_code), resp.response_message);

            foreach (Contact ctc in c.Contacts)
            {
                if (ctc.id == Convert.ToInt32(_contact.parent_id))
                    return (ctc);
            }

            return (null);
        }
        async void OnShowMap(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new PageContactMap(_contact));
        }

        async void OnShowContact(object sender, EventArgs e)
        {
            // A failed request is shown through HandleError instead of escaping this async void
            // handler.
            Contact c = null;
            try
            {
                // Exceptions from the request, the parsing or the lookup all land in the catch;
                // whatever HandleError returns, c stays null afterwards, so no page is pushed.
                c = await GetParentContact();
            }
            catch (Exception ex)
            {
                if (!await HandleError(ex))
                    return;
            }

            if (c != null)
                await Navigation.PushAsync(new PageContact(_data, c));
        }

        async void OnCancel(object sender, EventArgs args)
        {
            // This returns to the page below this one on the navigation stack.
            await Navigation.PopAsync();
        }
    }
}

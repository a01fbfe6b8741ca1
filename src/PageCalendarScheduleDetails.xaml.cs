/*
 * Shows one scheduled job: the constructor fills the header labels from the job, and each time the
 * page appears it fetches the job's item by its guid. It then binds that item's properties to the
 * grid, swapping the placeholder label for it. GetCCMItem turns any response other than "200" into
 * an exception that OnAppearing catches.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using CYDARA.Network.Requests;
using CYDARA.Models;
using CYDARA.Utils;
using CYDARA.Storage;

namespace CYDARA
{   
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageCalendarScheduleDetails : PageBase
    {  
        /// <summary>
        /// The job passed in; its ccmitemguid drives the fetch on every appearance.
        /// </summary>
        protected Models.Job _job;

        protected Models.CCMItem _ccmitem;


        public PageCalendarScheduleDetails(DataManager data, Models.Job job)
		{
			// Creates the named controls, so it must run before any label is set.
			InitializeComponent();

            _data = data;
            _job = job;


            GridCCMItemProperties.GridStyle = new DataGridStyle1();

            lblJobNumber.Text = _job.jobnumber;
            lblScheduleDate.Text = _job.datetimereadable;
            lblScheduleDateEnd.Text = _job.datetimeendreadable;
            lblPersongroupName.Text = _job.persongroupname;
        }

      
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                _ccmitem = await GetCCMItem(_job.ccmitemguid);
            }
            catch (Exception e)
            {
                // A failed load shows its error and keeps the placeholder; the next appearance
                // tries again.
                await HandleError(e);
                return;
            }
            // Reached only after a successful fetch, so the grid stays hidden until an item loads.
            GridCCMItemProperties.ItemsSource = _ccmitem.Properties;
            
            lblNotSchedule.IsVisible = false;
            GridCCMItemProperties.IsVisible = true;

            
        }

        private async Task<CCMItem> GetCCMItem(string ccmitemguid)
        {            
            RequestGetCCMItem request = new RequestGetCCMItem(ccmitemguid);
            Models.Response resp = await request.SendRequest();

            // The code is compared as a string, so only exactly "200" counts as success.
            if (resp.response_code == "200") //OK
            {    
                // Deserializes the response's XML into a CCMItem and also stores it in the field.
                _ccmitem = (CCMItem)Conv.XMLStringToObject(resp.GetData().OuterXml.ToString(), typeof(CCMItem));
        
                return _ccmitem;
            }
            else
            {
                // A code that is not a number in Int16 range makes Convert.ToInt16 throw its own
                // exception instead.
                throw new PriteZoAPIException(Convert.ToInt16(resp.response_code), resp.response_message);
            }
        }

    }
}

/*
 * Fills a profile view: the accent color, the stored full name and username, the product name and
 * description read from the running assembly's attributes, and the app version. Back navigation is
 * redirected to the first tab, the logout button reuses the base toolbar logout handler, and the
 * loading overlay is shown or hidden through its visibility.
 */
using System;
using System.Reflection;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CYDARA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageProfile : PageBase
    {
        public PageProfile(Storage.DataManager data)
        {
            _data = data;
            InitializeComponent();

            // Runs after InitializeComponent, because the named controls only exist once the XAML
            // has been loaded.
            ButtonLogout.BackgroundColor = _data.AccentColor;

            // Version, Name, Username
            LabelUser.Text = (string)_data.GetAppProperty("fullname");
            LabelUsername.Text = "Benutzername: " + (string)_data.GetAppProperty("username");

            Assembly assembly = Assembly.GetExecutingAssembly();
            Object[] productAttributes = assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyProductAttribute), true);
            // If the assembly has no such attribute, the label keeps whatever text the XAML gave
            // it.
            if (productAttributes.Length > 0)
            {
                LabelProductName.Text = ((AssemblyProductAttribute)productAttributes[0]).Product;
            }

            Object[] descriptionAttributes = assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyDescriptionAttribute), true);
            if (descriptionAttributes.Length > 0)
            {
                LabelProductDescription.Text = ((AssemblyDescriptionAttribute)descriptionAttributes[0]).Description;
            }

            LabelVersion.Text = "Version " + _data.AppVersion;
        }

        /// <summary>
        /// The parent must be a TabbedPage, or the casts throw; returning true marks the back press
        /// as handled, so the page is not popped.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            ((TabbedPage)this.Parent).CurrentPage = ((TabbedPage)this.Parent).Children[0];
            return true;
        }

        private void OnLogout(object sender, EventArgs e)
        {
            // Delegates to the base page's toolbar handler so both logout paths behave the same.
            OnToolbarLogout(sender, e);
        }

        //*******************************************************************************
        // Public
        //*******************************************************************************
        public override void ShowLoading()
        {
            GridLoading.IsVisible = true;
        }

        public override void HideLoading()
        {
            GridLoading.IsVisible = false;
        }
    }
}

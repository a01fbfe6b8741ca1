using System;
using System.IO;
using CYDARA.Host;
using Xunit;

// Xamarin.Forms keeps static state (Application.Current, Device, MessagingCenter): one app at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CYDARA.Tests
{
    public class LoginTests
    {
        static string NewDataDir() => Path.Combine(Path.GetTempPath(), "cydara-tests", Guid.NewGuid().ToString("N"));

        // Issue 7: the app starts on the login page; "Anmelden" without a client code is refused.
        [Fact]
        public void LoginWithoutClientCodeShowsAlert()
        {
            using var phone = Phone.Start(NewDataDir(), () => new App());
            Assert.IsType<PageLogin>(phone.CurrentPage);

            phone.Tap("Anmelden");

            Assert.Contains("Sie haben keinen Kundenname angegeben.", phone.Alert);
        }
    }
}

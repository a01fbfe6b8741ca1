using Xunit;

// Xamarin.Forms keeps static state (Application.Current, Device, MessagingCenter): one app at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CYDARA.Tests
{
    public class LoginTests
    {
        // Issue 7: the app starts on the login page; "Anmelden" without a client code is refused,
        // and the login filled in after the alert goes on to the tabs (issue 22).
        [Fact]
        public void LoginWithoutClientCodeShowsAlert()
        {
            using var s = AppSession.Start(login: false);
            Assert.IsType<PageLogin>(s.Phone.CurrentPage);

            s.Phone.Tap("Anmelden");

            Assert.Contains("Sie haben keinen Kundenname angegeben.", s.Phone.Alert);
            s.Phone.Answer("OK");
            s.Login();
            Assert.Null(s.Phone.Alert);
            Assert.IsType<PageDashboard>(s.Phone.CurrentPage);
        }
    }
}

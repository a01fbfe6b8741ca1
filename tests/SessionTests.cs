using System;
using Xunit;

namespace CYDARA.Tests
{
    // Jobs 1-4: log in, resume a saved session, switch user mode, log out and profile.
    public class SessionTests
    {
        [Fact]
        public void LoginShowsTheMainTabs()
        {
            using var s = AppSession.Start();
            Assert.Null(s.Phone.Alert);
            Assert.IsType<PageDashboard>(s.Phone.CurrentPage);
        }
    }
}

using System;
using CYDARA.StubServer;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace CYDARA.Tests
{
    // Jobs 1-4: log in, resume a saved session, switch user mode, log out and profile.
    public class SessionTests
    {
        static object Prop(AppSession s, string key) => s.Phone.App.Properties.TryGetValue(key, out var v) ? v : null;

        // The server forgets the app's token (its session ends there).
        internal static void EndServerSession(AppSession s) =>
            s.Store.Handle("<request><request_type>LOGOUT</request_type><token>" + Prop(s, "token") + "</token></request>");

        // Job 1: the portal lookup, the login and the config load lead to the tabs that cydara.pageconfig names.
        [Fact]
        public void LoginShowsTheMainTabs()
        {
            using var s = AppSession.Start();
            Assert.Null(s.Phone.Alert);
            Assert.IsType<PageDashboard>(s.Phone.CurrentPage);
            Assert.Contains("tabs: [Start] | DispoTime | Aufträge | Kalender | Kontakte | Fehlzeiten | Profil", s.Phone.Screen());
            Assert.Equal(1, s.Store.Sessions);
            Assert.Equal(42, Prop(s, "currentuserid"));
            Assert.Equal("Max Mustermann", Prop(s, "fullname"));
            Assert.Equal(s.Server.ReceiverUrl(), Prop(s, "portalurl"));
            // "Anmeldedaten speichern" not ticked: no password kept
            Assert.Null(Prop(s, "password"));
            Assert.Equal(0, Prop(s, "issavelogindata"));
        }

        // Job 2: the app started again goes straight to the tabs with the saved token.
        [Fact]
        public void RestartResumesTheSavedSession()
        {
            using var s = AppSession.Start();
            s.Restart();
            Assert.IsType<PageDashboard>(s.Phone.CurrentPage);
            Assert.Contains("A-1001 - Wartung Förderanlage", s.Phone.Screen());
            Assert.Equal(1, s.Store.Sessions);
        }

        // Job 3: on UWP the login page switches between standard and multi-user mode; multi-user
        // mode always starts on the login page and keeps no login data.
        [Fact]
        public void SwitchModeFlipsTheModeAndMultiUserAlwaysStartsAtLogin()
        {
            Environment.SetEnvironmentVariable("CYDARA_PLATFORM", "UWP");
            try
            {
                using var s = AppSession.Start(login: false);
                Assert.Contains("Aktueller Modus: Standardmodus", s.Phone.Screen());
                s.Phone.Tap("Zum Mehrbenutzermodus wechseln");
                var screen = s.Phone.Screen();
                Assert.Contains("Aktueller Modus: Mehrbenutzermodus", screen);
                Assert.DoesNotContain("Anmeldedaten speichern", screen);

                s.Login();
                Assert.IsType<PageDashboard>(s.Phone.CurrentPage);
                s.Restart();
                Assert.IsType<PageLogin>(s.Phone.CurrentPage);

                s.Phone.Tap("Zum Standardmodus wechseln");
                Assert.Contains("Aktueller Modus: Standardmodus", s.Phone.Screen());
                Assert.Equal(0, Prop(s, "ismultiuser"));
            }
            finally { Environment.SetEnvironmentVariable("CYDARA_PLATFORM", null); }
        }

        // Job 4: the profile shows the user; "Abmelden" ends the session and clears token and password.
        [Fact]
        public void ProfileShowsTheUserAndLogoutReturnsToLogin()
        {
            using var s = AppSession.Start(login: false);
            s.Phone.Check("chkSaveLoginData", true);
            s.Login();
            s.Phone.Tab("Profil");
            var screen = s.Phone.Screen();
            Assert.Contains("LabelUser: Max Mustermann", screen);
            Assert.Contains("Benutzername: max", screen);
            Assert.Contains("LabelVersion: Version ", screen);

            s.Phone.Tap("Abmelden");
            Assert.IsType<PageLogin>(s.Phone.CurrentPage);
            Assert.Null(Prop(s, "token"));
            Assert.Null(Prop(s, "password"));
            Assert.Equal(0, s.Store.Sessions);
            s.Restart();
            Assert.IsType<PageLogin>(s.Phone.CurrentPage);
        }

        [Fact]
        public void EmptyFieldsUnknownClientAndWrongPasswordAreRefused()
        {
            using var s = AppSession.Start(login: false);
            s.Login(user: "");
            Assert.Contains("Sie haben keinen Benutzernamen angegeben.", s.Phone.Alert);
            s.Phone.Answer("OK");
            s.Login(password: "");
            Assert.Contains("Sie haben kein Kennwort angegeben.", s.Phone.Alert);
            s.Phone.Answer("OK");
            s.Login(client: "NIEMAND");
            Assert.Contains("Der zentrale Anmeldeserver konnte nicht erreicht werden.", s.Phone.Alert);
            s.Phone.Answer("OK");
            s.Login(password: "falsch");
            Assert.Contains("Die Anmeldung war nicht erfolgreich.", s.Phone.Alert);
            Assert.Contains("Benutzername oder Kennwort ist falsch.", s.Phone.Alert);
            s.Phone.Answer("OK");

            Assert.IsType<PageLogin>(s.Phone.CurrentPage);
            Assert.Null(Prop(s, "token"));
            Assert.Equal(0, s.Store.Sessions);
        }

        // Saved login data: the password is kept (encrypted), and a 401 logs in again silently,
        // once, and repeats the request.
        [Fact]
        public void ExpiredSessionWithSavedLoginDataLogsInAgainOnce()
        {
            using var s = AppSession.Start(login: false);
            s.Phone.Check("chkSaveLoginData", true);
            s.Login();
            var saved = Prop(s, "password") as string;
            Assert.False(string.IsNullOrEmpty(saved));
            Assert.NotEqual("geheim", saved);
            Assert.Equal(1, Prop(s, "issavelogindata"));

            var old = Prop(s, "token");
            EndServerSession(s);
            s.Phone.Tab("Profil");
            s.Phone.Tab("Start");

            Assert.Null(s.Phone.Alert);
            Assert.Contains("A-1001 - Wartung Förderanlage", s.Phone.Screen());
            Assert.NotEqual(old, Prop(s, "token"));
            Assert.Equal(1, s.Store.Sessions);
        }

        [Fact]
        public void ExpiredSessionWithoutSavedLoginDataLogsOut()
        {
            using var s = AppSession.Start();
            EndServerSession(s);
            s.Phone.Tab("Profil");
            s.Phone.Tab("Start");

            Assert.Contains("Ihre Sitzung ist abgelaufen", s.Phone.Alert);
            s.Phone.Answer("OK");
            Assert.Null(s.Phone.Alert);
            Assert.IsType<PageLogin>(s.Phone.CurrentPage);
            Assert.Null(Prop(s, "token"));
        }

        // Job 2's error path: the saved token is no longer known, so the config load fails.
        [Fact]
        public void RestartWithAnUnknownTokenLogsOut()
        {
            using var s = AppSession.Start();
            EndServerSession(s);
            s.Restart();
            Assert.IsType<PageLogin>(s.Phone.CurrentPage);
            Assert.Null(Prop(s, "token"));
        }
    }
}

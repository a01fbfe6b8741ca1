using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace CYDARA.Host
{
    // Does the phone's part for a Xamarin.Forms app: platform services, one main thread, the
    // properties file, page life (platform-enabled, Appearing/Disappearing, OnStart/OnSleep/OnResume),
    // alerts, and the screen as text with typed input. Every input method runs on the main thread
    // and returns when the app is idle again (see WaitIdle).
    public sealed class Phone : IDisposable
    {
        static Phone _current;

        readonly MainLoop _loop = new MainLoop();
        readonly List<Dialog> _dialogs = new List<Dialog>();
        List<Page> _shown = new List<Page>();
        Exception _crash;
        bool _sleeping, _disposed, _networkSet;

        public Application App { get; private set; }
        public string DataDir { get; private set; }
        public TimeSpan IdleTimeout { get; set; } = TimeSpan.FromSeconds(20);
        // True after Sleep (or the back button at the root page) until Resume.
        public bool Asleep => _sleeping;

        Phone() { }

        // Starts the app as a phone does: platform set up, the app created, OnStart, its first page shown.
        // dataDir holds the properties file and is the app's local data folder (XDG_DATA_HOME).
        public static Phone Start(string dataDir, Func<Application> createApp)
        {
            if (_current != null) throw new InvalidOperationException("Another phone is still on: dispose it first.");
            dataDir = Path.GetFullPath(dataDir);
            Directory.CreateDirectory(dataDir);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataDir);
            PropertiesFile.Path = Path.Combine(dataDir, "properties.xml");

            var phone = _current = new Phone { DataDir = dataDir };
            var platform = Environment.GetEnvironmentVariable("CYDARA_PLATFORM");
            Device.PlatformServices = new PlatformServices(phone._loop, dataDir, string.IsNullOrEmpty(platform) ? Device.Android : platform);
            Device.Info = new HostDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlags(Array.Empty<string>());
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
            DependencyService.RegisterSingleton<IDeserializer>(new PropertiesFile());

            MessagingCenter.Subscribe<Page, AlertArguments>(phone, Page.AlertSignalName, (p, a) => phone.Show(new Dialog(a)));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(phone, Page.ActionSheetSignalName, (p, a) => phone.Show(new Dialog(a)));
            MessagingCenter.Subscribe<Page, PromptArguments>(phone, Page.PromptSignalName, (p, a) => phone.Show(new Dialog(a)));
            phone._loop.AfterEach = phone.SyncPages;
            phone._loop.Crashed = e => phone._crash ??= e;
            try
            {
                phone._loop.Invoke(() =>
                {
                    phone.App = createApp();
                    phone.App.SendStart();
                    phone.SyncPages();
                    return 0;
                });
                phone.WaitIdle();
            }
            catch
            {
                phone.Dispose();
                throw;
            }
            return phone;
        }

        // ---- the screen

        public string Screen() => OnMain(() => Read().ToString());

        public Page CurrentPage => OnMain(() => Chain().LastOrDefault());

        // Text of the pending alert / action sheet / prompt (the first one if several), null if none.
        public string Alert { get { lock (_dialogs) return _dialogs.FirstOrDefault()?.Text; } }

        // A named element of the pages on screen (shown or hidden), else one found as Tap finds it;
        // e.g. to read a value in a test.
        public T Get<T>(string name) where T : class => OnMain(() =>
        {
            foreach (var page in Enumerable.Reverse(Chain()))
                foreach (var kv in ScreenReader.NamesOf(page))
                    if (kv.Value == name) return kv.Key as T;
            return Find(name).Target as T;
        });

        // ---- input

        public void Tap(string nameOrText) => Input(() =>
        {
            var item = Find(nameOrText);
            if (!item.Enabled) throw new InvalidOperationException($"'{nameOrText}' is disabled.");
            var t = item.Target;
            switch (t)
            {
                case ToolbarItem ti: ((IMenuItemController)ti).Activate(); return;
                case IButtonController b: b.SendClicked(); return;
                case Switch sw: sw.IsToggled = !sw.IsToggled; return;
                case CheckBox cb: cb.IsChecked = !cb.IsChecked; return;
            }
            if (Reflect.Has(t, "IsChecked")) { Reflect.Set(t, "IsChecked", !(Reflect.Get(t, "IsChecked") is true)); return; }
            if (Reflect.Method(t, "SendClicked") != null) { Reflect.Call(t, "SendClicked"); return; }
            for (var e = t as Element; e != null && !(e is Page); e = e.Parent)
                if (e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
                {
                    tap.SendTapped(v);
                    return;
                }
            throw new InvalidOperationException($"'{nameOrText}' ({t.GetType().Name}) cannot be tapped.");
        });

        // Types into an entry/editor: it gets the focus, the text replaces what was there, it loses the focus.
        public void Type(string name, string text) => Input(() =>
        {
            var t = Enabled(Find(name));
            var ve = t as VisualElement;
            if (ve != null) SetFocused(ve, true);
            switch (t)
            {
                case InputView iv: iv.Text = text; break;
                default: Reflect.Set(t, "Text", text); break;
            }
            if (ve != null) SetFocused(ve, false);
        });

        // Picks a value by its text (or, failing that, by its 0-based index) in a picker or combo box;
        // an empty value clears a combo box as its clear button does.
        public void Pick(string name, string value) => Input(() =>
        {
            var t = Enabled(Find(name));
            if (t is Picker p)
            {
                p.SelectedIndex = IndexOf(p.Items.ToList(), value, name);
                return;
            }
            if (value == "" && Reflect.Get(t, "ShowClearButton") is true)
            {
                Reflect.Set(t, "SelectedItem", null);
                return;
            }
            var source = ((Reflect.Get(t, "DataSource") ?? Reflect.Get(t, "ItemsSource") ?? Reflect.Get(t, "ComboBoxSource")) as System.Collections.IEnumerable)?.Cast<object>().ToList()
                ?? throw new InvalidOperationException($"'{name}' has nothing to pick from.");
            var path = Reflect.Get(t, "DisplayMemberPath") as string;
            Reflect.Set(t, "SelectedItem", source[IndexOf(source.Select(x => ScreenReader.Display(x, path)).ToList(), value, name)]);
        });

        // Pulls a grid down as a finger does: runs its refresh command if it allows pull to refresh.
        public void Pull(string name) => Input(() =>
        {
            var t = Enabled(Find(name));
            if (!(Reflect.Get(t, "AllowPullToRefresh") is true) || !(Reflect.Get(t, "PullToRefreshCommand") is System.Windows.Input.ICommand refresh))
                throw new InvalidOperationException($"'{name}' cannot be pulled to refresh.");
            if (refresh.CanExecute(null)) refresh.Execute(null);
        });

        // Sets a date picker (a picker dialog closes as with its OK button), or swipes a schedule to the date.
        public void SetDate(string name, DateTime d) => Input(() =>
        {
            var t = Enabled(Find(name));
            if (t is DatePicker dp) dp.Date = d;
            else if (Reflect.Method(t, "SendVisibleDatesChanged") != null) Reflect.Call(t, "SendVisibleDatesChanged", d);
            else
            {
                Reflect.Set(t, "Date", d);
                if (Reflect.Get(t, "IsOpen") is true) Reflect.Set(t, "IsOpen", false);
            }
        });

        public void SetTime(string name, TimeSpan time) => Input(() =>
        {
            var t = Enabled(Find(name));
            if (t is TimePicker tp) tp.Time = time;
            else if (Reflect.Get(t, "IsOpen") is true && Reflect.Method(t, "SendTimeSelected") != null) Reflect.Call(t, "SendTimeSelected", time);
            else
            {
                Reflect.Set(t, "Time", time);
                if (Reflect.Get(t, "IsOpen") is true) Reflect.Set(t, "IsOpen", false);
            }
        });

        public void Check(string name, bool value) => Input(() =>
        {
            var t = Enabled(Find(name));
            switch (t)
            {
                case Switch sw: sw.IsToggled = value; break;
                case CheckBox cb: cb.IsChecked = value; break;
                default: Reflect.Set(t, Reflect.Has(t, "IsChecked") ? "IsChecked" : "IsToggled", value); break;
            }
        });

        // Taps a row of a grid (row 0 = header, data rows from 1), a list or a schedule (appointment n).
        public void TapRow(string grid, int row) => Input(() => Row(grid, row, false));

        public void LongPressRow(string grid, int row) => Input(() => Row(grid, row, true));

        // The back button: cancels an open alert, closes an open popup or picker dialog, else goes to
        // the page (which may handle it), else pops the modal page; at the root the app goes to the background.
        public void Back() => Input(() =>
        {
            var d = FirstDialog();
            if (d != null) { Close(d, d.CancelResult); return; }
            var open = ScreenReader.OpenPopups(CurrentPage).FirstOrDefault() ?? Read().Items.Select(i => i.Target).FirstOrDefault(t => Reflect.Get(t, "IsOpen") is true);
            if (open != null) { Reflect.Set(open, "IsOpen", false); return; }
            var app = App;
            var modals = app.MainPage.Navigation.ModalStack;
            var top = modals.Count > 0 ? modals[modals.Count - 1] : app.MainPage;
            if (top.SendBackButtonPressed()) return;
            if (modals.Count > 0) app.MainPage.Navigation.PopModalAsync();
            else SleepNow();
        }, allowDialog: true);

        public void Tab(string title) => Input(() =>
        {
            var tabs = Chain().OfType<TabbedPage>().LastOrDefault() ?? throw new InvalidOperationException("This page has no tabs.");
            tabs.CurrentPage = tabs.Children.FirstOrDefault(c => c.Title == title)
                ?? tabs.Children.FirstOrDefault(c => string.Equals(c.Title, title, StringComparison.CurrentCultureIgnoreCase))
                ?? throw new InvalidOperationException($"No tab '{title}' (tabs: {string.Join(", ", tabs.Children.Select(c => c.Title))}).");
        });

        // Answers the pending alert (button text), action sheet (option) or prompt (the text typed;
        // the prompt's cancel button text cancels it).
        public void Answer(string choice) => Input(() =>
        {
            var d = FirstDialog() ?? throw new InvalidOperationException("No alert is open.");
            Close(d, d.ResultFor(choice));
        }, allowDialog: true);

        // A scanned barcode: the scanner page raises its result off the main thread, as a camera does.
        public void Scan(string text)
        {
            var page = CurrentPage;
            if (Reflect.Method(page, "SendScanResult") == null) throw new InvalidOperationException("No barcode scanner is open.");
            Reflect.Call(page, "SendScanResult", text);
            WaitIdle();
        }

        // A signature drawn on a signature pad, given as a line of text.
        public void Sign(string name, string line) => Input(() => Reflect.Call(Find(name).Target, "SendStroke", line));

        // Network off/on for the app (read by the Xamarin.Essentials stand-in).
        public void Network(bool on)
        {
            Environment.SetEnvironmentVariable("CYDARA_NETWORK", on ? null : "none");
            _networkSet = true;
        }

        public void Sleep() => Input(() => SleepNow(), allowDialog: true);

        public void Resume() => Input(() =>
        {
            if (!_sleeping) throw new InvalidOperationException("The app is not asleep.");
            _sleeping = false;
            App.SendResume();
        }, allowDialog: true);

        // The user ends the app: OnSleep (if not asleep), properties saved, phone off.
        public void Quit()
        {
            if (_disposed) return;
            try
            {
                OnMain(() => { if (!_sleeping) { _sleeping = true; App.SendSleep(); } return 0; });
                try { WaitIdle(); } catch (TimeoutException) { }
                OnMain(() => App.SavePropertiesAsync()).Wait(IdleTimeout);
            }
            finally { Dispose(); }
        }

        public T OnMain<T>(Func<T> f)
        {
            if (_disposed) throw new ObjectDisposedException(nameof(Phone));
            return _loop.Invoke(f);
        }

        public void OnMain(Action a) => OnMain(() => { a(); return 0; });

        // Waits until the app is idle: main queue empty, nothing running, and no async void handler
        // outstanding except those waiting for the user on an alert (one per open alert). Idle must
        // hold twice, 30 ms apart, with nothing run in between. An alert shown through
        // Device.InvokeOnMainThreadAsync keeps two handlers waiting, so with an alert open a main
        // thread quiet for 300 ms counts as idle too. Throws with the screen on timeout,
        // and rethrows an exception that crashed the app meanwhile.
        public void WaitIdle()
        {
            var deadline = DateTime.UtcNow + IdleTimeout;
            long quietAt = -1;
            var quietSince = DateTime.UtcNow;
            while (true)
            {
                if (IsIdle(out var before))
                {
                    Thread.Sleep(30);
                    if (IsIdle(out var after) && before == after) break;
                    continue;
                }
                if (FirstDialog() != null && _loop.Quiet(out var done))
                {
                    if (done != quietAt) { quietAt = done; quietSince = DateTime.UtcNow; }
                    else if (DateTime.UtcNow - quietSince > TimeSpan.FromMilliseconds(300)) break;
                }
                if (DateTime.UtcNow > deadline)
                {
                    string screen;
                    try { screen = _loop.Invoke(() => Read().ToString(), TimeSpan.FromSeconds(2)); } catch (Exception e) { screen = e.Message; }
                    throw new TimeoutException($"The app did not become idle within {IdleTimeout.TotalSeconds} s "
                        + $"({_loop.Outstanding} async handler(s) outstanding).{Environment.NewLine}{screen}");
                }
                Thread.Sleep(5);
            }
            var crash = Interlocked.Exchange(ref _crash, null);
            if (crash != null) throw new AppCrashedException(crash);
        }

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            _loop.Dispose();
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(this, Page.PromptSignalName);
            typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.NonPublic | BindingFlags.Static)?.Invoke(null, null);
            Application.ClearCurrent();
            ScreenReader.CloseStalePopup();
            if (_networkSet) Environment.SetEnvironmentVariable("CYDARA_NETWORK", null);
            if (_current == this) _current = null;
        }

        // ---- inside

        void Input(Action a, bool allowDialog = false)
        {
            OnMain(() =>
            {
                if (!allowDialog && FirstDialog() is Dialog d)
                    throw new InvalidOperationException("An alert is open; answer it first:" + Environment.NewLine + d.Text);
                a();
                return 0;
            });
            WaitIdle();
        }

        bool IsIdle(out long executed)
        {
            int open;
            lock (_dialogs) open = _dialogs.Count;
            return _loop.Quiet(out executed) && _loop.Outstanding <= open && Background.Quiet;
        }

        void SleepNow()
        {
            if (_sleeping) return;
            _sleeping = true;
            App.SendSleep();
        }

        static object Enabled(Item item)
        {
            if (!item.Enabled) throw new InvalidOperationException($"'{item.Name ?? item.Text}' is disabled.");
            return item.Target;
        }

        static int IndexOf(IList<string> options, string value, string name)
        {
            int i = options.IndexOf(value);
            if (i < 0) i = options.ToList().FindIndex(o => string.Equals(o?.Trim(), value.Trim(), StringComparison.CurrentCultureIgnoreCase));
            if (i < 0 && int.TryParse(value, out var n) && n >= 0 && n < options.Count) i = n;
            if (i < 0) throw new InvalidOperationException($"'{name}' has no option '{value}' (options: {string.Join(" | ", options)}).");
            return i;
        }

        void Row(string grid, int row, bool longPress)
        {
            var t = Find(grid).Target;
            if (t is ListView lv && !longPress)
            {
                lv.NotifyRowTapped(row - 1, null);
                return;
            }
            if (Reflect.Method(t, "SendCellTapped") is MethodInfo m && !longPress)
            {
                var appt = ScreenReader.ScheduleRows(t).ElementAtOrDefault(row - 1);
                var args = m.GetParameters().Select(p =>
                    p.ParameterType == typeof(DateTime) ? Reflect.Get(appt, "StartTime") ?? DateTime.Today
                    : p.ParameterType == typeof(int) ? row : (object)appt).ToArray();
                Reflect.Call(t, m.Name, args);
                return;
            }
            Reflect.Call(t, longPress ? "SendGridLongPressed" : "SendGridTapped", row);
        }

        // The pages on screen, outermost first: the main page or the top modal page, then the
        // current page of each navigation/tabbed/flyout page.
        List<Page> Chain()
        {
            var list = new List<Page>();
            var page = App?.MainPage;
            if (page == null) return list;
            var modals = page.Navigation.ModalStack;
            if (modals.Count > 0) page = modals[modals.Count - 1];
            while (page != null && !list.Contains(page))
            {
                list.Add(page);
                page = page is FlyoutPage f ? (f.IsPresented ? f.Flyout : f.Detail) : (page as IPageContainer<Page>)?.CurrentPage;
            }
            return list;
        }

        // What the renderers do on a phone: pages that come on screen become platform-enabled
        // (pending alerts go out) and get Appearing; pages that leave it get Disappearing.
        void SyncPages()
        {
            for (int i = 0; i < 10; i++)
            {
                var now = Chain();
                if (now.SequenceEqual(_shown)) return;
                var old = _shown;
                _shown = now;
                foreach (var p in old.Where(p => !now.Contains(p)).Reverse()) p.SendDisappearing();
                foreach (var p in now) p.IsPlatformEnabled = true;
                foreach (var p in now.Where(p => !old.Contains(p))) p.SendAppearing();
            }
        }

        ScreenReader Read()
        {
            List<string> dialogs;
            lock (_dialogs) dialogs = _dialogs.Select(d => "!! " + d.Text.Replace(Environment.NewLine, Environment.NewLine + "   ")).ToList();
            return ScreenReader.Read(Chain(), dialogs);
        }

        // Finds an element on screen by x:Name, else by its place (KIND#N: the Nth element of that kind,
        // an open popup's first, e.g. combo#1), else by its text (button, label, toolbar item), else by its hint.
        Item Find(string nameOrText)
        {
            var items = Read().Items;
            var cmp = StringComparison.CurrentCultureIgnoreCase;
            var place = System.Text.RegularExpressions.Regex.Match(nameOrText, @"^(\w+)#(\d+)$");
            return items.FirstOrDefault(i => i.Name == nameOrText)
                ?? (place.Success ? items.Where(i => i.Kind == place.Groups[1].Value).ElementAtOrDefault(int.Parse(place.Groups[2].Value) - 1) : null)
                ?? items.FirstOrDefault(i => i.Text == nameOrText && i.Kind != "label" && i.Kind != "entry")
                ?? items.FirstOrDefault(i => string.Equals(i.Name, nameOrText, cmp))
                ?? items.FirstOrDefault(i => string.Equals(i.Text?.Trim(), nameOrText.Trim(), cmp) && i.Kind != "entry")
                ?? items.FirstOrDefault(i => string.Equals(i.Hint, nameOrText, cmp))
                ?? throw new InvalidOperationException($"Nothing called '{nameOrText}' on the screen.{Environment.NewLine}{Read()}");
        }

        static void SetFocused(VisualElement ve, bool focused)
        {
            var key = typeof(VisualElement).GetField("IsFocusedPropertyKey", BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null);
            if (key is BindablePropertyKey k) ve.SetValue(k, focused);
        }

        Dialog FirstDialog() { lock (_dialogs) return _dialogs.FirstOrDefault(); }

        void Show(Dialog d) { lock (_dialogs) _dialogs.Add(d); }

        void Close(Dialog d, object result)
        {
            lock (_dialogs) _dialogs.Remove(d);
            d.SetResult(result);
        }

        // An alert, action sheet or prompt as the user sees it.
        sealed class Dialog
        {
            readonly AlertArguments _alert;
            readonly ActionSheetArguments _sheet;
            readonly PromptArguments _prompt;
            public Dialog(AlertArguments a) => _alert = a;
            public Dialog(ActionSheetArguments a) => _sheet = a;
            public Dialog(PromptArguments a) => _prompt = a;

            public string Text
            {
                get
                {
                    var lines = new List<string>();
                    void add(string s) { if (!string.IsNullOrEmpty(s)) lines.Add(s); }
                    if (_alert != null)
                    {
                        add(_alert.Title); add(_alert.Message);
                        lines.Add(string.Concat(new[] { _alert.Accept, _alert.Cancel }.Where(b => b != null).Select(b => "[" + b + "]")));
                    }
                    else if (_sheet != null)
                    {
                        add(_sheet.Title);
                        lines.Add(string.Concat(new[] { _sheet.Destruction }.Concat(_sheet.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { _sheet.Cancel })
                            .Where(b => b != null).Select(b => "[" + b + "]")));
                    }
                    else
                    {
                        add(_prompt.Title); add(_prompt.Message);
                        lines.Add("(type  answer TEXT)  [" + _prompt.Accept + "][" + _prompt.Cancel + "]");
                    }
                    return string.Join(Environment.NewLine, lines);
                }
            }

            public object CancelResult => _alert != null ? false : _sheet != null ? _sheet.Cancel : null;

            public object ResultFor(string choice)
            {
                if (_prompt != null) return choice == _prompt.Cancel ? null : choice;
                var options = _alert != null ? new[] { _alert.Accept, _alert.Cancel }
                    : new[] { _sheet.Destruction }.Concat(_sheet.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { _sheet.Cancel }).ToArray();
                var match = options.FirstOrDefault(o => o == choice) ?? options.FirstOrDefault(o => string.Equals(o, choice, StringComparison.CurrentCultureIgnoreCase))
                    ?? throw new InvalidOperationException($"The alert has no button '{choice}':{Environment.NewLine}{Text}");
                return _alert != null ? (object)(match == _alert.Accept) : match;
            }

            public void SetResult(object result)
            {
                if (_alert != null) _alert.SetResult((bool)result);
                else if (_sheet != null) _sheet.SetResult((string)result);
                else _prompt.SetResult((string)result);
            }
        }
    }

    public sealed class AppCrashedException : Exception
    {
        public AppCrashedException(Exception inner) : base("The app crashed: " + inner.Message, inner) { }
    }
}

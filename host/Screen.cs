/*
 * Renders the top page of a page chain as text and records the elements it shows as Items, in one
 * recursive walk. Read prints the title line, tabs and toolbar, walks the title view and the page
 * content, then walks each open popup and moves its items to the front. Dialog lines come last.
 * Elements are named after the page fields that hold them. Controls from libraries not referenced
 * at compile time are recognised by type name and read through Reflect, and long lists are cut at
 * 60 rows and option lists at 15.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace CYDARA.Host
{
    // One element on the screen as the user sees it.
    sealed class Item
    {
        /// <summary>
        /// Target is the element or toolbar item acted on; Name is the page field holding it, or
        /// GRID.ROW.TEXT for grid cell buttons; Kind is the tag printed on screen.
        /// </summary>
        public object Target;
        public string Name, Kind, Text, Hint;
        public bool Enabled = true;
    }

    // Reads the current page (with its title view, toolbar, tabs and open popups) as text, and
    // keeps the elements it saw for the input methods. Runs on the main thread only.
    sealed class ScreenReader
    {
        /// <summary>
        /// Caps on printed rows and on picker or combo options; anything beyond them is only
        /// counted.
        /// </summary>
        const int MaxRows = 60, MaxOptions = 15;
        /// <summary>
        /// Content built from a popup's ContentTemplate, kept per popup so the same views and their
        /// state are read again while it stays open; the weak keys let a collected popup drop its
        /// entry.
        /// </summary>
        static readonly ConditionalWeakTable<object, View> PopupContent = new ConditionalWeakTable<object, View>();

        public readonly List<Item> Items = new List<Item>();
        readonly StringBuilder _sb = new StringBuilder();
        /// <summary>
        /// Reference equality means each object is walked at most once, even if it is reachable
        /// twice or overrides Equals.
        /// </summary>
        readonly HashSet<object> _seen = new HashSet<object>(ReferenceEqualityComparer.Instance);
        /// <summary>
        /// Maps each element to its field name; because Read uses TryAdd, the first page in the
        /// chain that names an element wins.
        /// </summary>
        Dictionary<object, string> _names = new Dictionary<object, string>(ReferenceEqualityComparer.Instance);

        public override string ToString() => _sb.ToString();

        public static ScreenReader Read(IList<Page> chain, IEnumerable<string> dialogs)
        {
            var r = new ScreenReader();
            // An empty chain yields only the no-page line and no items.
            if (chain.Count == 0) { r._sb.AppendLine("(no page)"); return r; }
            var page = chain[chain.Count - 1];
            foreach (var p in chain)
                foreach (var kv in NamesOf(p)) r._names.TryAdd(kv.Key, kv.Value);

            // The title bar shows the page that the innermost navigation page holds (e.g. the
            // tabbed page around the tab's page), else the page itself.
            var bar = chain.LastOrDefault(p => p.Parent is NavigationPage) ?? page;
            // E.g. a bar titled "Orders" shows "Orders"; an untitled bar with a visible title view
            // shows that view's visible non-empty labels joined by spaces; if the result is still
            // empty, the top page's title is used.
            var titleView = NavigationPage.GetTitleView(bar);
            string title = !string.IsNullOrEmpty(bar.Title) ? bar.Title : page.Title;
            if (titleView != null && titleView.IsVisible && string.IsNullOrEmpty(bar.Title))
                title = string.Join(" ", Descend(titleView).OfType<Label>().Where(l => l.IsVisible && Plain(l) != "").Select(l => Plain(l)));
            if (string.IsNullOrEmpty(title)) title = page.Title;
            var head = new StringBuilder("== " + title + " ==");
            if (page.IsBusy) head.Append(" (busy)");
            // The back marker shows when any navigation page in the chain holds more than its root
            // page, or when a modal page is pushed.
            if (chain.OfType<NavigationPage>().Any(n => n.Navigation.NavigationStack.Count > 1) || (page.Navigation?.ModalStack.Count ?? 0) > 0)
                head.Append("   [back]");
            r._sb.AppendLine(head.ToString());

            foreach (var tabs in chain.OfType<TabbedPage>())
                r._sb.AppendLine("tabs: " + string.Join(" | ", tabs.Children.Select(c => c == tabs.CurrentPage ? "[" + c.Title + "]" : c.Title)));

            // Toolbar items of every page in the chain, outer pages first, become items of kind
            // toolbar.
            var toolbar = chain.SelectMany(p => p.ToolbarItems).ToList();
            if (toolbar.Count > 0)
            {
                r._sb.AppendLine("toolbar: " + string.Join(" ", toolbar.Select(t => "[" + t.Text + "]" + (t.IsEnabled ? "" : "(disabled)"))));
                foreach (var t in toolbar) r.Items.Add(new Item { Target = t, Kind = "toolbar", Text = t.Text, Enabled = t.IsEnabled, Name = r.NameOf(t) });
            }

            // Title view labels are recorded as items but not printed, since their text already
            // forms the title.
            if (titleView != null) r.Walk(titleView, null, silentLabels: true);
            r._sb.AppendLine(new string('-', 40));
            // A page found to have a SendScanResult method gets the hint for the scan command.
            if (Reflect.Method(page, "SendScanResult") != null) r._sb.AppendLine("  (barcode scanner: type  scan TEXT)");
            if (page is ContentPage cp) { if (cp.Content != null) r.Walk(cp.Content, null); }
            else r._sb.AppendLine("  (" + page.GetType().Name + ")");

            // Popups opened by the page lie on top of it: their elements are found first.
            foreach (var popup in OpenPopups(page))
            {
                var view = Reflect.Get(popup, "PopupView");
                r._sb.AppendLine("-- popup: " + (Reflect.Get(view, "HeaderTitle") ?? "") + " --");
                // Items the popup walk appends are cut from the end and reinserted at index 0;
                // e.g. page items [a, b] plus popup item p become [p, a, b], keeping the popup's
                // own order.
                int first = r.Items.Count;
                var content = ContentOf(popup, view);
                if (content != null) r.Walk(content, null);
                var popupItems = r.Items.GetRange(first, r.Items.Count - first);
                r.Items.RemoveRange(first, popupItems.Count);
                r.Items.InsertRange(0, popupItems);
                r._sb.AppendLine("-- end of popup --");
            }

            // Dialog lines from the caller are appended as given, after everything else.
            foreach (var d in dialogs) r._sb.AppendLine(d);
            return r;
        }

        // The page's named elements: its fields of Element types (XamlC and hand-written
        // InitializeComponent both keep x:Name elements in fields).
        public static Dictionary<object, string> NamesOf(Page page)
        {
            // Climbs from the page's own type up to, but not including, Page, reading only the
            // fields declared at each level; names containing '<' are skipped, and an element held
            // by two fields keeps the first name found, the most derived one.
            var names = new Dictionary<object, string>(ReferenceEqualityComparer.Instance);
            for (var t = page.GetType(); t != null && t != typeof(Page); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (typeof(Element).IsAssignableFrom(f.FieldType) && !f.Name.Contains('<') && f.GetValue(page) is Element e && !names.ContainsKey(e))
                        names[e] = f.Name;
            return names;
        }

        /// <summary>
        /// Any object that has both IsOpen and PopupView properties counts as a popup.
        /// </summary>
        static bool IsPopup(object o) => Reflect.Has(o, "IsOpen") && Reflect.Has(o, "PopupView");

        /// <summary>
        /// The static Current property of the popup layout type, looked up by name across loaded
        /// assemblies and cached once found.
        /// </summary>
        static PropertyInfo _currentPopup;

        // A popup the popup type still reports as open belongs to the app that is gone.
        public static void CloseStalePopup()
        {
            // Closing goes through the IsOpen setter; nothing happens when the type was not found
            // or nothing is open.
            if (_currentPopup?.GetValue(null) is object p && Reflect.Get(p, "IsOpen") is true) Reflect.Set(p, "IsOpen", false);
        }

        // The page's popups that are open (its fields), and the one the popup type reports as open.
        public static IEnumerable<object> OpenPopups(Page page)
        {
            var list = new List<object>();
            // A closed popup's cached template content is dropped, so its next opening builds
            // fresh views.
            foreach (var e in NamesOf(page).Keys.Where(IsPopup))
            {
                if (Reflect.Get(e, "IsOpen") is true) list.Add(e);
                else PopupContent.Remove(e);
            }
            _currentPopup ??= AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("Syncfusion.XForms.PopupLayout.SfPopupLayout", false))
                .FirstOrDefault(t => t != null)?.GetProperty("Current", BindingFlags.Public | BindingFlags.Static);
            // The globally current popup is added only when it is open and not already among the
            // page's own popups.
            if (_currentPopup?.GetValue(null) is object current && Reflect.Get(current, "IsOpen") is true && !list.Contains(current)) list.Add(current);
            return list;
        }

        // The content the popup shows: its own, or what its ContentTemplate makes (kept while open).
        static View ContentOf(object popup, object popupView)
        {
            // The order is live Content, then content cached from an earlier read, then a new
            // instance from the template; a selector is asked with a null item and container.
            if (Reflect.Get(popupView, "Content") is View live) return live;
            if (PopupContent.TryGetValue(popup, out var v)) return v;
            if (Reflect.Get(popupView, "ContentTemplate") is DataTemplate dt)
            {
                var c = dt is DataTemplateSelector sel ? sel.SelectTemplate(null, null).CreateContent() : dt.CreateContent();
                // A template may produce a View or a ViewCell; any other result gives null, and
                // nothing is cached.
                v = c as View ?? (c as ViewCell)?.View;
            }
            if (v != null) PopupContent.AddOrUpdate(popup, v);
            return v;
        }

        static IEnumerable<Element> Descend(Element e)
        {
            // Depth-first: each element comes before its children.
            yield return e;
            foreach (var c in ChildrenOf(e))
                foreach (var d in Descend(c)) yield return d;
        }

        static IEnumerable<Element> ChildrenOf(object e)
        {
            var list = new List<Element>();
            // Logical children first, then for non-pages any Content, InputView or View property
            // value not already listed; a page's content is reached only as a logical child.
            if (e is IElementController ec) list.AddRange(ec.LogicalChildren);
            foreach (var p in new[] { "Content", "InputView", "View" })
                if (!(e is Page) && Reflect.Get(e, p) is Element c && !list.Contains(c)) list.Add(c);
            return list;
        }

        string NameOf(object e) => _names.TryGetValue(e, out var n) ? n : null;

        /// <summary>
        /// Records the item and prints one line: kind, name if any, hint in parentheses, the shown
        /// text or the value, then (disabled); e.g. entry txtUser (User name): "bob".
        /// </summary>
        void Add(object target, string kind, string text, string hint = null, bool enabled = true, string shown = null)
        {
            var name = NameOf(target);
            Items.Add(new Item { Target = target, Name = name, Kind = kind, Text = text, Hint = hint, Enabled = enabled });
            _sb.Append("  ").Append(kind);
            if (name != null) _sb.Append(' ').Append(name);
            if (!string.IsNullOrEmpty(hint)) _sb.Append(" (").Append(hint).Append(')');
            _sb.Append(": ").Append(shown ?? text);
            if (!enabled) _sb.Append(" (disabled)");
            _sb.AppendLine();
        }

        void Walk(object o, string hint, bool silentLabels = false)
        {
            // Null and already-seen objects are skipped, and an invisible element hides its whole
            // subtree.
            if (o == null || !_seen.Add(o)) return;
            if (o is VisualElement ve && !ve.IsVisible) return;
            // Objects that are not visual elements count as enabled.
            bool enabled = !(o is VisualElement v2) || v2.IsEnabled;
            var typeName = o.GetType().Name;
            switch (o)
            {
                case Label l:
                    var text = Plain(l);
                    // Title view labels are kept silently; other labels print when they have text
                    // or a name, so empty named labels still appear.
                    if (silentLabels) Items.Add(new Item { Target = l, Name = NameOf(l), Kind = "label", Text = text });
                    else if (text != "" || NameOf(l) != null) Add(l, "label", text);
                    return;
                case Entry en:
                    // Password entries show one asterisk per character, e.g. "abc" shows "***",
                    // while Item.Text keeps the real text.
                    Add(en, "entry", en.Text ?? "", hint ?? en.Placeholder, enabled, Quote(en.IsPassword && !string.IsNullOrEmpty(en.Text) ? new string('*', en.Text.Length) : en.Text));
                    return;
                case Editor ed: Add(ed, "editor", ed.Text ?? "", hint ?? ed.Placeholder, enabled, Quote(ed.Text)); return;
                case SearchBar sb: Add(sb, "search", sb.Text ?? "", hint ?? sb.Placeholder, enabled, Quote(sb.Text)); return;
                case Button b: Add(b, "button", b.Text ?? "", null, enabled, "[" + b.Text + "]"); return;
                // Unnamed image buttons are neither printed nor recorded.
                case ImageButton ib: if (NameOf(ib) != null) Add(ib, "button", "", null, enabled, "[image]"); return;
                case Image img:
                    // Images appear only when named or tappable; the text is the file name for
                    // file sources and empty otherwise.
                    if (NameOf(img) != null || img.GestureRecognizers.Count > 0) Add(img, "image", (img.Source as FileImageSource)?.File ?? "", null, enabled);
                    return;
                case Switch sw: Add(sw, "switch", sw.IsToggled ? "on" : "off", hint, enabled); return;
                case CheckBox cb: Add(cb, "check", cb.IsChecked ? "on" : "off", hint, enabled, cb.IsChecked ? "[x]" : "[ ]"); return;
                case Picker pk:
                    // Without ItemDisplayBinding the selected item's ToString is shown; with one,
                    // the display string at SelectedIndex, falling back to ToString when the index
                    // is out of range.
                    Add(pk, "picker", pk.SelectedItem == null ? "" : pk.ItemDisplayBinding == null ? pk.SelectedItem.ToString() : (pk.SelectedIndex >= 0 && pk.SelectedIndex < pk.Items.Count ? pk.Items[pk.SelectedIndex] : pk.SelectedItem.ToString()),
                        hint ?? pk.Title, enabled, null);
                    Options(pk.Items.Cast<object>().Select(x => x.ToString()));
                    return;
                case DatePicker dp: Add(dp, "date", dp.Date.ToString("yyyy-MM-dd"), hint, enabled); return;
                // E.g. a time of 9:05 shows as "09:05".
                case TimePicker tp: Add(tp, "time", tp.Time.ToString(@"hh\:mm"), hint, enabled); return;
                case Stepper st: Add(st, "stepper", st.Value.ToString(CultureInfo.InvariantCulture), hint, enabled); return;
                case Slider sl: Add(sl, "slider", sl.Value.ToString(CultureInfo.InvariantCulture), hint, enabled); return;
                case ListView lv: Rows(lv, "list", lv.ItemsSource, null); return;
                case ActivityIndicator ai: if (ai.IsRunning) _sb.AppendLine("  (busy)"); return;
            }
            // Controls from libraries not referenced here are matched by simple type name and read
            // through Reflect.
            switch (typeName)
            {
                case "SfButton": var t = Reflect.Get(o, "Text") as string; Add(o, "button", t ?? "", null, enabled, "[" + t + "]"); return;
                case "SfCheckBox":
                    var ch = Reflect.Get(o, "IsChecked") as bool?;
                    // A null IsChecked is the third state and shows [-].
                    Add(o, "check", ch == true ? "on" : "off", null, enabled, (ch == true ? "[x] " : ch == null ? "[-] " : "[ ] ") + Reflect.Get(o, "Text"));
                    return;
                case "SfComboBox":
                    // Options come from DataSource, else from ComboBoxSource; each is shown
                    // through DisplayMemberPath when one is set.
                    var items = (Reflect.Get(o, "DataSource") ?? Reflect.Get(o, "ComboBoxSource")) as IEnumerable;
                    var path = Reflect.Get(o, "DisplayMemberPath") as string;
                    var sel = Reflect.Get(o, "SelectedItem");
                    // With nothing selected, the typed Text is shown instead.
                    var selText = sel != null ? Display(sel, path) : Reflect.Get(o, "Text") as string ?? "";
                    Add(o, "combo", selText, hint ?? Reflect.Get(o, "WatermarkText") as string, enabled);
                    if (items != null) Options(items.Cast<object>().Select(x => Display(x, path)));
                    return;
                case "SfDatePicker":
                case "SfTimePicker":
                    // A picker in dialog mode shows nothing until it is opened; then its value and footer.
                    bool dialog = "" + Reflect.Get(o, "PickerMode") == "Dialog";
                    if (dialog && !(Reflect.Get(o, "IsOpen") is true)) return;
                    if (dialog) _sb.AppendLine("  -- picker: " + Reflect.Get(o, "HeaderText") + " --");
                    if (typeName == "SfDatePicker")
                        Add(o, "date", Reflect.Get(o, "Date") is DateTime d ? d.ToString("yyyy-MM-dd") : "" + Reflect.Get(o, "Date"), hint, enabled);
                    else
                        Add(o, "time", Reflect.Get(o, "Time") is TimeSpan ts ? ts.ToString(@"hh\:mm") : "" + Reflect.Get(o, "Time"), hint, enabled);
                    // The footer is walked like page content, so its buttons become items.
                    if (dialog && Reflect.Get(o, "ShowFooter") is true && Reflect.Get(o, "FooterView") is View footer) Walk(footer, null);
                    if (dialog) _sb.AppendLine("  -- end of picker --");
                    return;
                case "SfDataGrid": Grid(o); return;
                case "SfSchedule":
                    var dates = Reflect.Get(o, "VisibleDates") as IList<DateTime>;
                    // The hint becomes the schedule view followed by the first and last visible
                    // dates in dd.MM.yyyy form.
                    if (dates != null && dates.Count > 0) hint = Reflect.Get(o, "ScheduleView") + " " + dates[0].ToString("dd.MM.yyyy") + " - " + dates[dates.Count - 1].ToString("dd.MM.yyyy");
                    Rows(o, "schedule", ScheduleRows(o), new[] { "StartTime", "EndTime", "Subject", "Location" }, hint: hint);
                    return;
                case "SfMaps":
                    // Drawing the map is the renderer's part; the screen shows its markers.
                    var markers = ((Reflect.Get(o, "Layers") as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>())
                        .SelectMany(l => (Reflect.Get(l, "Markers") as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>()).ToList();
                    // The value is the marker count; the printed line lists each marker's label,
                    // latitude and longitude.
                    Add(o, "map", markers.Count + " markers", hint, enabled, markers.Count == 0 ? "(no markers)" : string.Join(" | ",
                        markers.Select(m => "marker " + Reflect.Get(m, "Label") + " (lat " + Reflect.Get(m, "Latitude") + "; lon " + Reflect.Get(m, "Longitude") + ")")));
                    return;
                // The value is the caption text, else the prompt text; the printed line shows the
                // sign command with the element's name, or NAME when it has none.
                case "SignaturePadView": Add(o, "signature", "" + (Reflect.Get(o, "CaptionText") ?? Reflect.Get(o, "PromptText")), null, enabled, "(type  sign " + (NameOf(o) ?? "NAME") + " TEXT)"); return;
                case "SfTextInputLayout":
                    // Children take the layout's Hint as their hint, which wins over their own
                    // placeholder.
                    foreach (var c in ChildrenOf(o)) Walk(c, Reflect.Get(o, "Hint") as string);
                    return;
            }
            // Popups are skipped in the tree; Read walks the open ones separately.
            if (IsPopup(o)) return;
            // Named or tappable containers are recorded without a printed line, so they can still
            // be targeted.
            if (NameOf(o) != null || (o is View tv && tv.GestureRecognizers.Count > 0))
                Items.Add(new Item { Target = o, Name = NameOf(o), Kind = "view", Enabled = enabled });
            var kids = ChildrenOf(o).ToList();
            // A leaf with a string Text property prints under its type name when the text is
            // non-empty or the leaf is named; an unprinted leaf ends here because it has no
            // children.
            if (kids.Count == 0 && Reflect.Get(o, "Text") is string other && (other != "" || NameOf(o) != null))
            {
                Add(o, typeName, other, hint, enabled);
                return;
            }
            // silentLabels is passed down, so labels anywhere inside the title view stay
            // unprinted.
            foreach (var c in kids) Walk(c, null, silentLabels);
        }

        void Options(IEnumerable<string> options)
        {
            var list = options.ToList();
            if (list.Count == 0) { _sb.AppendLine("      (no options)"); return; }
            // E.g. 20 options print the first 15, then " ... (20)".
            _sb.AppendLine("      options: " + string.Join(" | ", list.Take(MaxOptions)) + (list.Count > MaxOptions ? $" ... ({list.Count})" : ""));
        }

        // A grid: its visible columns (header text, else the header template's label, else the
        // mapping name) and its rows in ItemsSource order, numbered from 1 as the grid counts them
        // (0 = header). Template cells show their labels; their buttons can be tapped as GRID.ROW.TEXT.
        void Grid(object grid)
        {
            var cols = new List<object>();
            if (Reflect.Get(grid, "Columns") is IEnumerable columns)
                foreach (var c in columns)
                    if (!(Reflect.Get(c, "IsHidden") is true)) cols.Add(c);
            // With no visible columns, rows print through Describe like a plain list.
            if (cols.Count == 0) { Rows(grid, "grid", GridRows(grid), null, null, Reflect.Get(grid, "SelectedItem")); return; }
            // A header is the column's HeaderText, else the labels of its HeaderTemplate built
            // with no item, else its MappingName.
            var headers = cols.Select(c => Reflect.Get(c, "HeaderText") is string h && h != "" ? h
                : Reflect.Get(c, "HeaderTemplate") is DataTemplate ht && Make(ht, null, grid) is View hv ? string.Join(" ", Descend(hv).OfType<Label>().Select(Plain))
                : "" + Reflect.Get(c, "MappingName")).ToArray();
            string gridName = NameOf(grid) ?? "grid";
            // Counts rows from 1 in the same order Rows prints them and stops where Rows stops, so
            // button names match the printed row numbers.
            int row = 0;
            // A grouped grid shows a caption line above each group (its key).
            var group = (Reflect.Get(grid, "GroupColumnDescriptions") as IEnumerable)?.Cast<object>().Select(g => Reflect.Get(g, "ColumnName") as string).FirstOrDefault();
            string key = null;
            Rows(grid, "grid", GridRows(grid), null, headers, Reflect.Get(grid, "SelectedItem"), item =>
            {
                row++;
                // A caption prints whenever the group value differs from the previous row's; e.g.
                // keys A, A, B print captions before rows 1 and 3.
                if (group != null && Format(Reflect.Path(item, group)) is string k && k != key) _sb.AppendLine("      -- " + (key = k) + " --");
                return string.Join(" | ", cols.Select(c =>
                {
                    // Template cells are built fresh for each row, with the row as binding
                    // context.
                    if (Reflect.Get(c, "CellTemplate") is DataTemplate ct && Make(ct, item, grid) is View cell)
                    {
                        var parts = new List<string>();
                        foreach (var e in Descend(cell))
                        {
                            if (e is VisualElement ve && !ve.IsVisible) continue;
                            if (e is Label l && Plain(l) != "") parts.Add(Plain(l));
                            var text = e is Button b ? b.Text : e.GetType().Name == "SfButton" ? Reflect.Get(e, "Text") as string : null;
                            if (text != null)
                            {
                                parts.Add("[" + text + "]");
                                // E.g. a Delete button in row 3 of a grid held in field dgOrders
                                // gets the name dgOrders.3.Delete.
                                Items.Add(new Item { Target = e, Kind = "button", Name = gridName + "." + row + "." + text, Enabled = !(e is VisualElement v) || v.IsEnabled });
                            }
                        }
                        return string.Join(" ", parts);
                    }
                    var value = Reflect.Path(item, Reflect.Get(c, "MappingName") as string);
                    // A column Format string applies to formattable values in the current culture;
                    // other values use Format's fixed patterns.
                    return Reflect.Get(c, "Format") is string f && f != "" && value is IFormattable fv ? fv.ToString(f, CultureInfo.CurrentCulture) : Format(value);
                }));
            });
        }

        // The grid's rows in the order it shows them (its GetRecordAtRowIndex, rows from 1), else ItemsSource.
        public static IEnumerable GridRows(object grid)
        {
            // Grids without GetRecordAtRowIndex fall back to ItemsSource order.
            if (Reflect.Method(grid, "GetRecordAtRowIndex") == null) return Reflect.Get(grid, "ItemsSource") as IEnumerable;
            var rows = new List<object>();
            // Requests rows 1, 2, 3 and so on, stopping at the first index for which the grid
            // returns null.
            for (int i = 1; Reflect.Call(grid, "GetRecordAtRowIndex", i) is object r; i++) rows.Add(r);
            return rows;
        }

        // The appointments a schedule shows: those in its visible dates (all of DataSource if it has none).
        public static List<object> ScheduleRows(object schedule)
        {
            var all = (Reflect.Get(schedule, "DataSource") as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
            // With no visible dates, the whole DataSource is returned in its own order.
            if (!(Reflect.Get(schedule, "VisibleDates") is IList<DateTime> dates) || dates.Count == 0) return all;
            // end is midnight after the last visible day, so appointments starting at any time on
            // that day fall inside.
            DateTime start = dates[0], end = dates[dates.Count - 1].AddDays(1);
            // Overlap test: the appointment starts before end and ends at or after start; e.g.
            // visible days 1 to 7 admit anything touching day 1 00:00 up to day 8 00:00.
            // Appointments without both DateTime times are kept.
            return all.Where(a => !(Reflect.Get(a, "StartTime") is DateTime st && Reflect.Get(a, "EndTime") is DateTime en) || (st < end && en >= start))
                .OrderBy(a => Reflect.Get(a, "StartTime")).ToList();
        }

        static object Make(DataTemplate t, object item, object container)
        {
            // A selector picks the template for this item and container; a null choice gives null.
            if (t is DataTemplateSelector sel) t = sel.SelectTemplate(item, container as BindableObject);
            var c = t?.CreateContent();
            var v = c as View ?? (c as ViewCell)?.View;
            // The binding context is set only when there is an item, so header templates built
            // with null keep their own.
            if (v != null && item != null) v.BindingContext = item;
            return v;
        }

        void Rows(object view, string kind, IEnumerable source, string[] paths, string[] headers = null, object selected = null, Func<object, string> render = null, string hint = null)
        {
            // A null source counts as zero rows; the summary line goes through Add, so the list
            // itself is recorded as an item.
            var rows = source?.Cast<object>().ToList() ?? new List<object>();
            Add(view, kind, rows.Count + " rows", hint);
            if (headers != null && headers.Length > 0 && rows.Count > 0) _sb.AppendLine("      #: " + string.Join(" | ", headers));
            int i = 0;
            foreach (var row in rows.Take(MaxRows))
            {
                i++;
                // Row text comes from the render callback, else from Describe when there are no
                // paths, else from the formatted path values joined with " | ".
                var line = render != null ? render(row) : paths == null ? Describe(row) : string.Join(" | ", paths.Select(p => Format(Reflect.Path(row, p))));
                // The selected row, matched by reference, is marked with ">".
                _sb.Append(ReferenceEquals(row, selected) ? "    > " : "      ").Append(i).Append(": ").AppendLine(line);
            }
            // E.g. 75 rows print 60, then "... 15 more".
            if (rows.Count > MaxRows) _sb.AppendLine($"      ... {rows.Count - MaxRows} more");
        }

        static string Describe(object row)
        {
            if (row == null) return "";
            var s = row.ToString();
            // A ToString that differs from the type's full name is used as is; otherwise up to six
            // public primitive, string or DateTime properties print as Name=value.
            if (s != row.GetType().ToString()) return s;
            return string.Join(" | ", row.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0 && (p.PropertyType.IsPrimitive || p.PropertyType == typeof(string) || p.PropertyType == typeof(DateTime)))
                .Take(6).Select(p => p.Name + "=" + Format(p.GetValue(row))));
        }

        public static string Display(object item, string path) =>
            item == null ? "" : string.IsNullOrEmpty(path) ? Describe(item) : Format(Reflect.Path(item, path));

        /// <summary>
        /// E.g. midnight dates print as dd.MM.yyyy and others add HH:mm; doubles keep at most two
        /// decimals, so 3.14159 gives 3.14 and 2.0 gives 2; anything else is flattened to one line.
        /// </summary>
        static string Format(object v) => v switch
        {
            null => "",
            DateTime d => d.TimeOfDay == TimeSpan.Zero ? d.ToString("dd.MM.yyyy") : d.ToString("dd.MM.yyyy HH:mm"),
            TimeSpan t => t.ToString(@"hh\:mm"),
            double x => x.ToString("0.##"),
            _ => OneLine(v.ToString()),
        };

        /// <summary>
        /// Line breaks of any style become " / ", e.g. "a\r\nb" gives "a / b".
        /// </summary>
        static string OneLine(string s) => s.Replace("\r\n", "\n").Replace('\r', '\n').Replace("\n", " / ");

        static string Quote(string s) => "\"" + (s ?? "") + "\"";

        public static string Plain(Label l)
        {
            // Formatted text is the concatenation of its spans' texts.
            var text = l.FormattedText != null ? string.Concat(l.FormattedText.Spans.Select(s => s.Text)) : l.Text ?? "";
            if (l.TextType == TextType.Html)
                text = WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(text, @"<br\s*/?>", " / ", RegexOptions.IgnoreCase), "<[^>]+>", ""));
            return OneLine(text);
        }
    }
}

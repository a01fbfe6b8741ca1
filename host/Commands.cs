/*
 * Parses one typed line into a verb and its arguments, calls the matching Phone input method, and
 * then prints the screen. The verb is the first word, lowercased. The rest of the line is split
 * once more into a name and the remaining text, so values may contain spaces: "pick combo#1 E21 -
 * Verformung" gives the name "combo#1" and the value "E21 - Verformung". Errors are printed rather
 * than thrown, except ObjectDisposedException. Run returns false only for quit or exit, so a
 * caller can loop until then.
 */
using System;
using System.Globalization;
using System.IO;

namespace CYDARA.Host
{
    // One typed line applied to a phone (see Help).
    public sealed class Commands
    {
        public const string Help =
@"commands:
  tap NAME|TEXT          tap a named element, a button/label by its text, a toolbar item or popup button
  type NAME some text    type into an entry/editor (replaces its text)
  pick NAME value        pick a picker/combo box value by its text (or 0-based index)
  pick NAME              clear a combo box (its clear button)
                         an element without a name: KIND#N, the Nth of that kind on the screen,
                         an open popup's first (e.g.  pick combo#1 E21 - Verformung)
  date NAME 2026-12-14   set a date          time NAME 08:30   set a time
  check NAME on|off      check/uncheck a check box or switch
  row GRID 2             tap grid row 2 (data rows from 1)     longrow GRID 2   long-press it
  pull GRID              pull a grid down (its pull to refresh)
  back                   the back button      tab TITLE   switch tab
  answer TEXT            answer the open alert (button text / option / prompt text)
  scan TEXT              a barcode seen by the open scanner page
  sign NAME some line    draw on the signature pad NAME
  network off|on         sleep | resume | quit | screen | help";

        readonly Phone _phone;
        /// <summary>
        /// Every command goes to this one phone; Commands keeps no other state.
        /// </summary>
        public Commands(Phone phone) => _phone = phone;

        // Runs one line; returns false when the user quits.
        public bool Run(string line, TextWriter output)
        {
            line = line.Trim();
            if (line == "") return true;
            var parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            var verb = parts[0].ToLowerInvariant();
            var rest = parts.Length > 1 ? parts[1].Trim() : "";
            var args = rest.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            // These throw ArgumentException when a part is missing; the catch below prints it as
            // "error: ..." and then shows the screen.
            string Name() => args.Length > 0 ? args[0] : throw new ArgumentException($"'{verb}' needs a name.");
            string Value() => args.Length > 1 ? args[1].Trim() : throw new ArgumentException($"'{verb}' needs a name and a value.");
            string All() => rest != "" ? rest : throw new ArgumentException($"'{verb}' needs a text.");
            try
            {
                switch (verb)
                {
                    case "tap": _phone.Tap(All()); break;
                    // With no text the entry gets "", which clears it; pick likewise passes "" to
                    // clear a combo box.
                    case "type": _phone.Type(Name(), args.Length > 1 ? args[1] : ""); break;
                    case "pick": _phone.Pick(Name(), args.Length > 1 ? args[1].Trim() : ""); break;
                    case "date":
                        // The invariant culture means "14.12.2026" and "2026-12-14" parse the same
                        // whatever the system culture is.
                        _phone.SetDate(Name(), DateTime.ParseExact(Value(), new[] { "yyyy-MM-dd", "dd.MM.yyyy", "yyyy-MM-dd HH:mm" }, CultureInfo.InvariantCulture, DateTimeStyles.None));
                        break;
                    case "time": _phone.SetTime(Name(), TimeSpan.ParseExact(Value(), new[] { @"h\:mm", @"hh\:mm" }, CultureInfo.InvariantCulture)); break;
                    // Any word other than on, yes, true, 1 or x unchecks.
                    case "check": _phone.Check(Name(), Value().ToLowerInvariant() is "on" or "yes" or "true" or "1" or "x"); break;
                    case "row": _phone.TapRow(Name(), int.Parse(Value())); break;
                    case "pull": _phone.Pull(Name()); break;
                    case "longrow": _phone.LongPressRow(Name(), int.Parse(Value())); break;
                    case "back":
                        _phone.Back();
                        // At the root page, back puts the app to sleep, so the screen is not
                        // printed.
                        if (_phone.Asleep) { output.WriteLine("(app in the background: type resume)"); return true; }
                        break;
                    case "tab": _phone.Tab(All()); break;
                    case "answer": _phone.Answer(All()); break;
                    case "scan": _phone.Scan(All()); break;
                    case "sign": _phone.Sign(Name(), args.Length > 1 ? args[1] : ""); break;
                    // Any argument except "off" turns the network on; no screen is printed since
                    // only an environment variable changed.
                    case "network": _phone.Network(All().ToLowerInvariant() != "off"); output.WriteLine("network " + (All().ToLowerInvariant() != "off" ? "on" : "off")); return true;
                    case "sleep": _phone.Sleep(); output.WriteLine("(app asleep: type resume)"); return true;
                    case "resume": _phone.Resume(); break;
                    case "quit": case "exit": _phone.Quit(); return false;
                    // Nothing to do; falls through to printing the screen.
                    case "screen": break;
                    case "help": case "?": output.WriteLine(Help); return true;
                    default: output.WriteLine($"unknown command '{verb}' (type help)"); return true;
                }
            }
            catch (Exception e) when (!(e is ObjectDisposedException))
            {
                if (verb == "quit" || verb == "exit") { output.WriteLine("error: " + e.Message); return false; }
                // A crash prints the whole exception with its stack trace; other errors print only
                // their message.
                output.WriteLine("error: " + (e is AppCrashedException ? e.ToString() : e.Message));
                // Screen() waits on the main thread with no time limit, so after a timeout it is
                // skipped.
                if (e is TimeoutException) return true;
            }
            output.WriteLine(_phone.Screen());
            return true;
        }
    }
}

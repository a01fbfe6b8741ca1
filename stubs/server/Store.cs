// Stand-in for the CYDARA web service: seed data, in-memory state and the request handlers.
using System.Globalization;
using System.Text;
using System.Xml.Linq;

namespace CYDARA.StubServer;

public class Store
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static readonly string[] WeekDays = { "So", "Mo", "Di", "Mi", "Do", "Fr", "Sa" };

    readonly object gate = new();
    readonly DateTime today = DateTime.Today;
    readonly XElement seed;
    readonly List<Sched> schedules;
    public string ReceiverUrl = "";
    /// <summary>The master data as loaded (a test may change it, as the office would meanwhile).</summary>
    public XElement Seed => seed;
    /// <summary>Request types the server refuses from now on, as its own checks would (a test sets them).</summary>
    public readonly HashSet<string> Refused = new();

    // state written by the app
    readonly Dictionary<string, int> tokens = new();
    readonly Dictionary<string, Entry> entries = new();
    readonly Dictionary<string, Confirmation> confirmations = new();
    readonly Dictionary<(int job, string date), List<XElement>> reportParts = new();
    readonly List<Away> aways = new();
    readonly Dictionary<string, Booking> bookings = new();

    class Sched { public XElement Job, Group; public DateTime From, To; public bool Appointment; public string Info, Workname, CcmGuid; public int[] Staff; }
    class Entry
    {
        public string Guid, GroupGuid, Key, Km, Plate, Description, ResultKey, PartGuid, Problems, Cause, Recommendations, SignatureGuid = "";
        public int StaffId, CreatedBy, JobId, Shift; public DateTime Date; public TimeSpan? Begin, End; public decimal Value; public bool OutOfOrder;
    }
    class Confirmation { public string Guid, Name, SpecialInfo, Signature, SignatureStaff; public DateTime Date; }
    class Away { public int User; public DateTime From, To; public string Category, Description, BaseType; }
    class Booking { public int User; public string From, To; }

    public Store(string seedPath)
    {
        seed = XElement.Load(seedPath);
        schedules = seed.Elements("schedule").Select(s =>
        {
            var job = Job(Int(s, "job"));
            var group = job.Elements("persongroup").FirstOrDefault(g => Attr(g, "guid") == Attr(s, "persongroup"));
            var day = Day(s);
            return new Sched
            {
                Job = job, Group = group, From = day + Time(Attr(s, "from")), To = day + Time(Attr(s, "to")),
                Appointment = Attr(s, "appointment") == "1", Info = Attr(s, "info"), Workname = Attr(s, "workname"),
                CcmGuid = s.Attribute("ccmitem")?.Value ?? Attr(group, "ccmitem"), Staff = Ids(Attr(s, "staff")),
            };
        }).ToList();
        aways.AddRange(seed.Elements("awaytime").Select(a => new Away
        {
            User = Int(a, "user"), From = today.AddDays(Int(a, "from")), To = today.AddDays(Int(a, "to")),
            Category = Attr(a, "category"), Description = Attr(a, "description"), BaseType = Attr(a, "basetype"),
        }));
        // recorded time entries (an empty "to" = still running; "signed" = the guid of a seeded confirmation report)
        foreach (var t in seed.Elements("timeentry"))
            entries[Attr(t, "guid")] = new Entry
            {
                Guid = Attr(t, "guid"), StaffId = Int(t, "user"), CreatedBy = Int(t, t.Attribute("by") != null ? "by" : "user"), JobId = Int(t, "job"), GroupGuid = t.Attribute("persongroup")?.Value,
                Shift = 1, Date = Day(t), Begin = Time(Attr(t, "from")), End = Attr(t, "to") == "" ? null : Time(Attr(t, "to")), Key = Attr(t, "key"),
                Description = Attr(t, "description"), Value = decimal.TryParse(Attr(t, "value"), NumberStyles.Number, Inv, out var v) ? v : 0,
                Km = "", Plate = "", ResultKey = "ok", PartGuid = "", SignatureGuid = Attr(t, "signed"),
            };
        foreach (var c in seed.Elements("confirmationreport"))
            confirmations[Attr(c, "guid")] = new Confirmation { Guid = Attr(c, "guid"), Name = Attr(c, "name"), SpecialInfo = "",
                Signature = Attr(c, "signature"), SignatureStaff = Attr(c, "signaturestaff"), Date = Day(c) + Time(Attr(c, "time")) };
        foreach (var r in seed.Elements("reportpart"))
        {
            var part = Job(Int(r, "job")).Elements("part").First(p => Attr(p, "guid") == Attr(r, "part"));
            var key = (Int(r, "job"), Iso(Day(r)));
            if (!reportParts.TryGetValue(key, out var parts)) reportParts[key] = parts = new();
            parts.Add(X("part", Fields(("guid", Attr(r, "guid")), ("partguid", Attr(part, "guid")), ("partnumber1", Attr(part, "number1")),
                ("partnumber2", Attr(part, "number2")), ("description", Attr(part, "description"))), X("shift", X("shiftvalue", Attr(r, "shift"))),
                Fields(("datestart", ""), ("dateend", ""), ("count_checked", Int(r, "checked")), ("count_ok", Int(r, "ok")), ("count_notok", Int(r, "notok")),
                    ("count_reworked", Int(r, "reworked")), ("count_reworked_ok", Int(r, "reworkedok")), ("count_failed", Int(r, "failed"))),
                X("errordetails", r.Elements("errordetail").Select(e => X("errordetail", Fields(("cataloguenumber", Attr(e, "catalogue")),
                    ("errordescription", Attr(part.Elements("error").FirstOrDefault(x => Attr(x, "catalogue") == Attr(e, "catalogue")), "description")),
                    ("note", ""), ("ischecked", false), ("countnotok", Int(e, "notok")), ("countreworked", Int(e, "reworked")),
                    ("countreworkedok", Int(e, "reworkedok")), ("countfailed", Int(e, "failed")))))),
                X("checkinstructions"), Fields(("id", 0), ("part_containernumber", Attr(r, "container")), ("part_serialnumber", Attr(r, "serial")),
                    ("part_chargenumber", Attr(r, "charge")), ("part_deliverynumber", Attr(r, "delivery")), ("part_notes", ""))));
        }
    }

    // ---------------------------------------------------------------- seed helpers
    static string Attr(XElement e, string name) => e?.Attribute(name)?.Value ?? "";
    static int Int(XElement e, string name) => int.TryParse(Attr(e, name), NumberStyles.Integer, Inv, out var i) ? i : 0;
    static int[] Ids(string s) => s.Split(',', ';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Select(int.Parse).ToArray();
    static TimeSpan Time(string hhmm) => hhmm == "" ? TimeSpan.Zero : TimeSpan.Parse(hhmm, Inv);
    DateTime Day(XElement e) => today.AddDays(Int(e, "day"));
    XElement Job(int id) => seed.Elements("job").FirstOrDefault(j => Int(j, "id") == id);
    XElement Contact(long id) => id == 0 ? null : seed.Elements("contact").FirstOrDefault(c => Int(c, "id") == id);
    XElement User(int id) => seed.Elements("user").FirstOrDefault(u => Int(u, "id") == id);
    XElement Ccm(string guid) => seed.Elements("ccmitem").FirstOrDefault(c => Attr(c, "guid") == guid && guid != "");
    public bool IsClient(string code) => string.Equals((code ?? "").Trim(), Attr(seed, "client"), StringComparison.OrdinalIgnoreCase);
    /// <summary>The sessions (tokens) the server knows now.</summary>
    public int Sessions { get { lock (gate) return tokens.Count; } }

    static string Iso(DateTime d) => d.ToString("yyyy-MM-dd", Inv);
    static string IsoTime(DateTime d) => d.ToString("yyyy-MM-dd'T'HH:mm:ss", Inv);
    static string Stamp(DateTime d) => d.ToString("yyyy-MM-dd HH:mm:ss", Inv);
    static string HhMm(DateTime d) => d.ToString("HH:mm", Inv);
    static string Readable(DateTime d) => WeekDays[(int)d.DayOfWeek] + ", " + d.ToString("dd.MM.yyyy", Inv) + "  " + HhMm(d);
    static string B(bool b) => b ? "1" : "0";

    /// <summary>An element per (name, value) pair; values become text, elements are nested.</summary>
    static XElement X(string name, params object[] content) => new XElement(name, content == null || content.Length == 0 ? "" : content);
    static IEnumerable<XElement> Fields(params (string name, object value)[] f) => f.Select(p => new XElement(p.name, p.value switch
    {
        null => "",
        bool b => B(b),
        decimal d => d.ToString(Inv),
        _ => p.value,
    }));

    // ---------------------------------------------------------------- envelope
    static string Envelope(int code, string message, XElement data = null, string d1 = "", string d2 = "", string d3 = "")
    {
        var x = new XElement("response", Fields(("response_code", code), ("response_data1", d1), ("response_data2", d2),
            ("response_data3", d3), ("response_date", Stamp(DateTime.Now)), ("response_message", message), ("response_simpledata", "")),
            X("response_xml", data ?? new XElement("data")));
        // the client HTML-decodes the whole body before parsing it: escape all text once more
        foreach (var t in x.DescendantNodes().OfType<XText>().ToList())
            t.Value = t.Value.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
        return "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" + x.ToString(SaveOptions.DisableFormatting);
    }

    class Refusal(int code, string message) : Exception(message) { public int Code = code; }

    public (int status, string type, byte[] body) Handle(string body)
    {
        string text;
        try
        {
            var rq = XElement.Parse(body);
            string type = rq.Element("request_type")?.Value ?? "";
            lock (gate)
            {
                if (type == "GET_CYDARA_FILE")
                {
                    UserOf(rq);
                    var f = seed.Elements("file").FirstOrDefault(e => Attr(e, "guid") == V(rq, "guid"));
                    return f == null ? (404, "text/plain", Array.Empty<byte>()) : (200, "application/octet-stream", Encoding.UTF8.GetBytes(FileText(f)));
                }
                text = Dispatch(type, rq);
            }
        }
        catch (Refusal r) { text = Envelope(r.Code, r.Message); }
        catch (Exception e) { text = Envelope(500, "Interner Fehler: " + e.Message); }
        return (200, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(text));
    }

    static string V(XElement e, string name) => e?.Element(name)?.Value ?? "";
    static int VInt(XElement e, string name) => int.TryParse(V(e, name), NumberStyles.Integer, Inv, out var i) ? i : 0;
    static DateTime VDate(XElement e, string name) => DateTime.Parse(V(e, name), Inv);
    static bool VBool(XElement e, string name) => V(e, name) is "1" or "true";

    int UserOf(XElement rq)
    {
        if (tokens.TryGetValue(V(rq, "token"), out var user)) return user;
        throw new Refusal(401, "Ihre Sitzung ist abgelaufen.");
    }

    string Dispatch(string type, XElement rq)
    {
        switch (type)
        {
            case "LOGIN": return Login(rq);
            case "PING": return Envelope(200, "OK");
            case "LOGOUT": tokens.Remove(V(rq, "token")); return Envelope(200, "OK");
        }
        int user = UserOf(rq);
        if (Refused.Contains(type)) throw new Refusal(422, "Die Anfrage wurde abgelehnt.");
        XElement data = type switch
        {
            "GET_CYDARA_CONFIGDATA" => X("data", X("configdatalist", seed.Elements("config").Select((c, i) =>
                X("configdata", Fields(("id", i + 1), ("data_key", Attr(c, "key")), ("data_type", "string"), ("data_value", Attr(c, "value"))))))),
            "GET_CYDARA_JOBLIST" => JobList(rq, user),
            "GET_CYDARA_SCHEDULEJOBLIST" => ScheduleJobList(rq, user),
            "GET_CYDARA_SCHEDULEDUEDATES" => DueDates(user),
            "SET_CYDARA_SCHEDULEDUEDATEREQUEST" => BookDueDate(rq, user),
            "GET_CYDARA_DISPOTIME_DETAILTYPES" => DetailTypes(rq),
            "GET_CYDARA_DISPOTIME_REPORTPERSONSDETAILS" => EntryList(user, e => e.Date == VDate(rq, "date") && (e.StaffId == user || e.CreatedBy == user)),
            "GET_CYDARA_DISPOTIME_REPORTPERSONSDETAILS4CALENDAR" => EntryList(user, e => e.StaffId == user && e.Date >= VDate(rq, "datefrom")
                && e.Date <= VDate(rq, "dateto") && V(rq, "keys").Split(';', ',').Contains(e.Key)),
            "GET_CYDARA_DISPOTIME_REPORTPERSONSDETAILSCHECK" => X("data", X("reportpersonsdetailscheckresultlist", X("reportpersonsdetailscheckresult",
                X("result", B(entries.Values.Any(e => e.Date == VDate(rq, "date") && e.JobId == VInt(rq, "jobid")
                    && (e.GroupGuid ?? "") == V(rq, "persongroupguid") && e.StaffId != user)))))),
            "SET_CYDARA_DISPOTIME_REPORTPERSONSDETAILS" => null,
            "GET_CYDARA_DISPOTIME_CONFIRMATIONREPORT" => GetConfirmation(rq),
            "SET_CYDARA_DISPOTIME_CONFIRMATIONREPORT" => null,
            "GET_CYDARA_DISPOTIME_REPORT" => GetReport(rq),
            "SET_CYDARA_DISPOTIME_REPORTPART" => SetReportPart(rq),
            "GET_CYDARA_FILELIST" => X("data", X("filelist", seed.Elements("file").Where(f => Attr(f, "scope") == V(rq, "scope")
                && Attr(f, "job") == V(rq, "scopedata1") && Attr(f, "ref") == V(rq, "scopedata2"))
                .Select(f => X("file", Fields(("guid", Attr(f, "guid")), ("name", Attr(f, "name"))))))),
            "GET_CYDARA_CONTACTLIST" => ContactList(rq),
            "GET_CYDARA_ACTIVITIES" => Activities(rq, user),
            "GET_CYDARA_AWAYTIMES" => AwayTimes(rq, user),
            "SET_CYDARA_AWAYTIMES" => SetAwayTimes(rq, user),
            "GET_CYDARA_CCMITEM" => X("data", X("ccmitemguid", V(rq, "ccmitemguid")), X("properties", (Ccm(V(rq, "ccmitemguid"))?.Elements("property") ?? Enumerable.Empty<XElement>())
                .Select(p => X("property", Fields(("propertykey", Attr(p, "key")), ("propertyvalue", Attr(p, "value")), ("propertyname", Attr(p, "name"))))))),
            _ => throw new Refusal(400, "Unbekannte Anfrage: " + type),
        };
        if (type == "SET_CYDARA_DISPOTIME_REPORTPERSONSDETAILS") return Envelope(200, "OK", X("data"), SetEntry(rq, user));
        if (type == "SET_CYDARA_DISPOTIME_CONFIRMATIONREPORT") return Envelope(200, "OK", X("data"), SetConfirmation(rq));
        return Envelope(200, "OK", data);
    }

    // ---------------------------------------------------------------- session
    string Login(XElement rq)
    {
        var d = rq.Element("data");
        var u = seed.Elements("user").FirstOrDefault(x => string.Equals(Attr(x, "username"), V(d, "username").Trim(), StringComparison.OrdinalIgnoreCase));
        if (!IsClient(V(rq, "request_customer_name")))
            return Envelope(401, "Unbekannter Kunde.");
        if (u == null || Attr(u, "password") != V(d, "password"))
            return Envelope(401, "Benutzername oder Kennwort ist falsch.");
        string token = Guid.NewGuid().ToString("N");
        tokens[token] = Int(u, "id");
        return Envelope(200, "OK", X("data", Fields(("userid", Int(u, "id")), ("usertype", Attr(u, "type")), ("defaultdatabasekey", "main"))),
            Attr(u, "id"), token, Attr(u, "fullname"));
    }

    // ---------------------------------------------------------------- jobs and schedules
    bool Available(XElement job, int user) => Attr(job, "isinternal") == "1" || Attr(job, "ispresence") == "1"
        || job.Elements("persongroup").Any(g => Ids(Attr(g, "persons")).Contains(user));
    IEnumerable<Sched> SchedulesOf(int user) => schedules.Where(s => s.Staff.Contains(user)).OrderBy(s => s.From);
    static bool OnDay(Sched s, DateTime day) => s.From.Date <= day && s.To.Date >= day;

    XElement JobList(XElement rq, int user)
    {
        var date = VDate(rq, "currentdate");
        bool onlyScheduled = VInt(rq, "isonlyscheduled") == 1, withSchedule = VInt(rq, "iswithscheduleinfo") == 1, withParts = VInt(rq, "iswithparts") == 1;
        int filter = VInt(rq, "filterjobid");
        var list = X("joblist");
        foreach (var job in seed.Elements("job").Where(j => Available(j, user) && (filter == 0 || Int(j, "id") == filter)
            && (VInt(rq, "isonlywithparts") == 0 || j.Elements("part").Any())))
        {
            var mine = SchedulesOf(user).Where(s => s.Job == job && OnDay(s, date)).ToList();
            bool always = Attr(job, "isinternal") == "1" || Attr(job, "ispresence") == "1";
            if (withSchedule && mine.Count > 0) list.Add(mine.Select(s => JobXml(job, date, s, true, withParts)));
            else if (!onlyScheduled || always || mine.Count > 0) list.Add(JobXml(job, date, null, mine.Count > 0, withParts));
        }
        var future = X("joblistfuture");
        if (withSchedule)
            future.Add(SchedulesOf(user).Where(s => s.From.Date > date && (filter == 0 || Int(s.Job, "id") == filter)).Take(10)
                .Select(s => JobXml(s.Job, s.From.Date, s, true, withParts)));
        return X("data", list, future);
    }

    XElement ScheduleJobList(XElement rq, int user)
    {
        DateTime d1 = VDate(rq, "date1"), d2 = VDate(rq, "date2");
        return X("data", X("joblist", SchedulesOf(user).Where(s => s.From.Date <= d2 && s.To.Date >= d1).Select(s => JobXml(s.Job, s.From.Date, s, true, false))));
    }

    XElement JobXml(XElement job, DateTime date, Sched s, bool scheduled, bool withParts)
    {
        XElement client = Contact(Int(job, "client")), clientPerson = Contact(Int(job, "clientperson")),
            location = Contact(Int(job, "location")), locationPerson = Contact(Int(job, "locationperson"));
        string zipCity(XElement c) => (Attr(c, "zipcode") + " " + Attr(c, "city")).Trim();
        var ccm = Ccm(s?.CcmGuid ?? "");
        var staff = job.Elements("persongroup").SelectMany(g => Ids(Attr(g, "persons"))).Distinct().ToList();
        return X("job", Fields(
            ("jobid", Int(job, "id")), ("jobnumber", Attr(job, "number")), ("jobtitle", Attr(job, "title")),
            ("jobnumberlocation", Attr(job, "number") + " - " + (location != null ? Attr(location, "name") : client != null ? Attr(client, "name") : Attr(job, "title"))),
            ("startdate", Attr(job, "startdate")), ("enddate", Attr(job, "enddate")),
            ("clientcode", Attr(client, "code")), ("locationcode", Attr(location, "code")), ("officecode", Attr(job, "officecode")),
            ("clientid", Int(job, "client")), ("clientname", Attr(client, "name")), ("clientstreet", Attr(client, "street")),
            ("clientzipcode", Attr(client, "zipcode")), ("clientcity", Attr(client, "city")), ("clientzipcodeandcity", zipCity(client)),
            ("clientpersonid", Int(job, "clientperson")), ("clientpersonname", Attr(clientPerson, "name")), ("clientpersonphone", Attr(clientPerson, "phone1")),
            ("vendorname", Attr(job, "vendorname")), ("vendorstreet", Attr(job, "vendorstreet")), ("vendorzipcode", Attr(job, "vendorzipcode")), ("vendorcity", Attr(job, "vendorcity")),
            ("locationid", Int(job, "location")), ("locationname", Attr(location, "name")), ("locationstreet", Attr(location, "street")),
            ("locationzipcode", Attr(location, "zipcode")), ("locationcity", Attr(location, "city")), ("locationzipcodeandcity", zipCity(location)),
            ("locationpersonid", Int(job, "locationperson")), ("locationpersonname", Attr(locationPerson, "name")), ("locationpersonphone", Attr(locationPerson, "phone1")),
            ("scheduled", scheduled ? "1" : ""), ("isinternal", Int(job, "isinternal")), ("ispresence", Int(job, "ispresence")),
            ("is_projectperson", Attr(job, "projectperson") == "1"), ("isappointment", s?.Appointment ?? false), ("appointmentinfo", s?.Info),
            ("datetime", s == null ? "" : Stamp(s.From)), ("datetimeend", s == null ? "" : Stamp(s.To)),
            ("datetimereadable", s == null ? "" : Readable(s.From)), ("datetimeendreadable", s == null ? "" : Readable(s.To)),
            ("timereadable", s == null ? "" : HhMm(s.From)), ("timeendreadable", s == null ? "" : HhMm(s.To)),
            ("datereadable", s == null ? "" : s.From.ToString("dd.MM.yyyy", Inv)), ("dateendreadable", s == null ? "" : s.To.ToString("dd.MM.yyyy", Inv)),
            ("ccmitemguid", s?.CcmGuid), ("ccmitemname", Attr(ccm, "name")), ("ccmiteminfo", Attr(ccm, "info")),
            ("persongroupguid", Attr(s?.Group, "guid")), ("persongroupname", Attr(s?.Group, "name")), ("workname", s?.Workname)),
            X("persongroups", job.Elements("persongroup").Select(g => X("persongroup", Fields(("guid", Attr(g, "guid")), ("name", Attr(g, "name")),
                ("ccmitemname", Attr(Ccm(Attr(g, "ccmitem")), "name")), ("suppressworktimeinreports", Attr(g, "suppressworktime")), ("showalways", Attr(g, "showalways"))),
                X("persongrouppersons", Ids(Attr(g, "persons")).Select(id => X("persongroupperson", Fields(("guid", Attr(g, "guid") + "-" + id), ("id", id),
                    ("name", Attr(User(id), "fullname")), ("scheduled", schedules.Any(x => x.Job == job && x.Group == g && x.Staff.Contains(id) && OnDay(x, date)) ? "1" : "")))))))),
            X("checkinstructions", job.Elements("checkinstruction").Select(CheckInstruction)),
            X("parts", withParts ? job.Elements("part").Select(p => X("part", Fields(("guid", Attr(p, "guid")), ("partnumber1", Attr(p, "number1")),
                ("partnumber2", Attr(p, "number2")), ("description", Attr(p, "description"))), ErrorCatalogue(p))) : null),
            X("stafflist", staff.Select(id => X("staff", Fields(("guid", "staff-" + id), ("id", id.ToString(Inv)), ("staffname", Attr(User(id), "fullname")))))));
    }

    static XElement CheckInstruction(XElement c) => X("checkinstruction", Fields(("description", c.Value.Trim()), ("guid", Attr(c, "guid")),
        ("name", Attr(c, "name")), ("name2", Attr(c, "name2")), ("id", Int(c, "id")), ("instructiontype", Attr(c, "type"))));

    static XElement ErrorCatalogue(XElement part) => X("errordetails", part.Elements("error").Select(e => X("errordetail", Fields(
        ("cataloguenumber", Attr(e, "catalogue")), ("errordescription", Attr(e, "description")), ("note", ""), ("ischecked", false),
        ("countnotok", 0), ("countreworked", 0), ("countreworkedok", 0), ("countfailed", 0)))));

    // ---------------------------------------------------------------- due dates
    XElement DueDates(int user)
    {
        var list = X("scheduleduedates");
        foreach (var d in seed.Elements("duedate"))
        {
            bookings.TryGetValue(Attr(d, "identkey"), out var b);
            if (b != null && b.User != user) continue;
            var job = Job(Int(d, "job"));
            var group = job.Elements("persongroup").FirstOrDefault(g => Attr(g, "guid") == Attr(d, "persongroup"));
            string ccmGuid = d.Attribute("ccmitem")?.Value ?? Attr(group, "ccmitem");
            list.Add(X("scheduleduedate", Fields(("date", Iso(Day(d))), ("datefrom", b?.From), ("dateto", b?.To), ("jobnumber", Attr(job, "number")),
                ("jobid", Int(job, "id")), ("ccmitemname", Attr(Ccm(ccmGuid), "name")), ("name", Attr(d, "name")),
                ("clientname", Attr(Contact(Int(job, "client")), "name")), ("locationname", Attr(Contact(Int(job, "location")), "name")),
                ("identkey", Attr(d, "identkey")), ("persongroupguid", Attr(group, "guid")), ("ccmitemguid", ccmGuid),
                ("type", b == null ? "duedate" : "duedaterequest"))));
        }
        return X("data", list);
    }

    XElement BookDueDate(XElement rq, int user)
    {
        string key = V(rq, "identkey");
        if (!seed.Elements("duedate").Any(d => Attr(d, "identkey") == key)) throw new Refusal(404, "Fälligkeit nicht gefunden.");
        if (bookings.TryGetValue(key, out var b) && b.User != user) throw new Refusal(409, "Dieser Termin wurde bereits vergeben.");
        bookings[key] = new Booking { User = user, From = Stamp(VDate(rq, "datefrom")), To = Stamp(VDate(rq, "dateto")) };
        return X("data");
    }

    // ---------------------------------------------------------------- time entries
    XElement DetailTypes(XElement rq)
    {
        var disabled = V(rq, "disabletypes").Split(';', ',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        var types = seed.Elements("detailtype").Where(t => !disabled.Contains(Attr(t, "key"))).ToList();
        // START modes show no editors: only time types can be started
        var timed = types.Where(t => Attr(t, "editortype").Contains(";editdatetime;")).ToList();
        if (V(rq, "mode").StartsWith("START") && timed.Count > 0) types = timed;
        return X("data", X("detailtypes", types.Select(DetailType)));
    }

    static XElement DetailType(XElement t) => X("detailtype", Fields(("key", Attr(t, "key")), ("name", Attr(t, "name")), ("editortype", Attr(t, "editortype")),
        ("editvaluelabel", Attr(t, "label")), ("editvaluedefault", Attr(t, "default")), ("editvalueformatstring", Attr(t, "format")),
        ("editvalueformatstringsuffix", Attr(t, "suffix"))));

    XElement EntryList(int user, Func<Entry, bool> which) => X("data", X("userid", user),
        X("reportpersonsdetails", entries.Values.Where(which).OrderBy(e => e.Date).ThenBy(e => e.Begin).Select(e => EntryXml(e, "reportpersondetail"))));

    XElement EntryXml(Entry e, string name)
    {
        var job = Job(e.JobId);
        var group = job?.Elements("persongroup").FirstOrDefault(g => Attr(g, "guid") == e.GroupGuid);
        string ccmName = Attr(Ccm(Attr(group, "ccmitem")), "name");
        XElement client = Contact(Int(job, "client")), location = Contact(Int(job, "location"));
        DateTime? begin = e.Date + e.Begin, end = e.Date + e.End;
        if (end < begin) end = end.Value.AddDays(1);
        var type = seed.Elements("detailtype").FirstOrDefault(t => Attr(t, "key") == e.Key)
            ?? new XElement("detailtype", new XAttribute("key", e.Key), new XAttribute("name", e.Key), new XAttribute("editortype", ";editdatetime;"));
        return X(name, Fields(("guid", e.Guid), ("staffid", e.StaffId), ("staffname", Attr(User(e.StaffId), "fullname")), ("reportpersonid", 0),
            ("jobscheduleid", 0), ("jobid", e.JobId), ("jobnumber", Attr(job, "number")), ("jobnumbertitle", Attr(job, "number") + " - " + Attr(job, "title")),
            ("clientid", Int(job, "client")), ("clientname", Attr(client, "name")), ("locationname", Attr(location, "name")),
            ("location", (Attr(location, "street") + ", " + Attr(location, "zipcode") + " " + Attr(location, "city")).Trim(' ', ',')),
            ("reportid", 0), ("reportdate", Iso(e.Date)), ("persongroupguid", e.GroupGuid), ("persongroupname", Attr(group, "name")),
            ("persongroupccmitemname", string.Join(" - ", new[] { Attr(group, "name"), ccmName }.Where(x => x != ""))),
            ("ccmitemguid", Attr(group, "ccmitem")), ("ispresence", Attr(job, "ispresence") == "1"), ("ticketid", ""), ("details", ""),
            ("description", e.Description), ("employee_begin", begin == null ? "" : IsoTime(begin.Value)), ("employee_end", end == null ? "" : IsoTime(end.Value)),
            ("employee_begin_readable", begin == null ? "" : HhMm(begin.Value)), ("employee_end_readable", end == null ? "" : HhMm(end.Value)),
            ("employee_duration_readable", begin == null || end == null ? "" : (end.Value - begin.Value).ToString(@"hh\:mm", Inv)),
            ("employee_way_km", e.Km), ("employee_way_licence_plate", e.Plate), ("employee_value", e.Value), ("partguid", e.PartGuid)),
            X("result", X("resultkey", e.ResultKey ?? "")),
            Fields(("problems", e.Problems), ("is_outoforder", e.OutOfOrder), ("is_outoforder_cause", e.Cause), ("recommendations", e.Recommendations)),
            DetailType(type), X("shift", X("shiftvalue", e.Shift)),
            Fields(("isrunning", begin != null && end == null), ("isconfirmed", e.SignatureGuid != ""), ("signatureguid", e.SignatureGuid),
                ("is_deleted", false), ("cache_isdeleted", false), ("cache_isdirty", false), ("cache_isnew", false)));
    }

    /// <summary>"HH:mm", "HH:mm:ss" or an ISO date-time (offset ignored); "" = none.</summary>
    static TimeSpan? ClockTime(string s)
    {
        s = s.Trim();
        if (s == "") return null;
        int t = s.IndexOfAny(new[] { 'T', ' ' });
        if (t >= 0) s = s[(t + 1)..];
        int z = s.IndexOfAny(new[] { '+', '-', 'Z' });
        if (z >= 0) s = s[..z];
        return TimeSpan.Parse(s, Inv);
    }

    string SetEntry(XElement rq, int user)
    {
        var r = rq.Element("request_xml")?.Element("reportpersondetail") ?? throw new Refusal(400, "Kein Eintrag übermittelt.");
        string guid = V(r, "guid");
        if (VBool(r, "is_deleted"))
        {
            if (!entries.Remove(guid)) throw new Refusal(404, "Eintrag nicht gefunden.");
            return guid;
        }
        Entry e;
        if (guid == "") e = new Entry { Guid = Guid.NewGuid().ToString(), CreatedBy = user };
        else if (!entries.TryGetValue(guid, out e)) throw new Refusal(404, "Eintrag nicht gefunden.");
        var job = Job(VInt(r, "jobid")) ?? throw new Refusal(404, "Auftrag nicht gefunden.");
        int staff = VInt(r, "staffid"), shift = VInt(r, "shift");
        e.JobId = Int(job, "id");
        e.GroupGuid = r.Element("persongroupguid")?.Value;
        e.Shift = shift is 1 or 2 or 4 ? shift : 1;
        e.Date = VDate(r, "date");
        e.Begin = ClockTime(V(r, "employee_begin"));
        e.End = ClockTime(V(r, "employee_end"));
        e.Km = V(r, "employee_way_km");
        e.Plate = V(r, "employee_way_licence_plate");
        e.Value = decimal.TryParse(V(r, "employee_value"), NumberStyles.Number, Inv, out var v) ? v : 0;
        e.Key = V(r, "detailtype") == "" ? "work_time" : V(r, "detailtype");
        e.Description = V(r, "description");
        e.StaffId = staff == 0 ? user : staff;
        e.ResultKey = V(r, "resultkey");
        e.PartGuid = V(r, "partguid");
        e.Problems = V(r, "problems");
        e.OutOfOrder = VBool(r, "is_outoforder");
        e.Cause = V(r, "is_outoforder_cause");
        e.Recommendations = V(r, "recommendations");
        entries[e.Guid] = e;
        return e.Guid;
    }

    // ---------------------------------------------------------------- confirmation reports
    XElement GetConfirmation(XElement rq)
    {
        if (!confirmations.TryGetValue(V(rq, "signatureid"), out var c)) throw new Refusal(404, "Tätigkeitsbestätigung nicht gefunden.");
        return X("data", Fields(("guid", c.Guid), ("signaturename", c.Name), ("specialinfo", c.SpecialInfo), ("signature", c.Signature),
            ("signaturestaff", c.SignatureStaff), ("signaturedate", IsoTime(c.Date))),
            X("ReportPersonDetailsList", entries.Values.Where(e => e.SignatureGuid == c.Guid).OrderBy(e => e.Date).ThenBy(e => e.Begin)
                .Select(e => EntryXml(e, "ReportPersonDetails"))));
    }

    string SetConfirmation(XElement rq)
    {
        var r = rq.Element("request_xml")?.Element("confirmationreport") ?? throw new Refusal(400, "Keine Bestätigung übermittelt.");
        string guid = V(r, "guid");
        if (guid == "") guid = Guid.NewGuid().ToString();
        if (!confirmations.TryGetValue(guid, out var c)) confirmations[guid] = c = new Confirmation { Guid = guid, Date = DateTime.Now };
        if (DateTime.TryParse(V(r, "signature_date"), Inv, DateTimeStyles.None, out var date) && date.Year > 1) c.Date = date;
        c.Name = V(r, "signature_name");
        c.SpecialInfo = V(r, "specialinfo");
        c.Signature = V(r, "signature_data");
        c.SignatureStaff = V(r, "signature_data_staff");
        foreach (var id in r.Element("reportpersondetails")?.Elements("reportpersondetailsguid") ?? Enumerable.Empty<XElement>())
            if (entries.TryGetValue(id.Value, out var e)) e.SignatureGuid = guid;
        return guid;
    }

    // ---------------------------------------------------------------- inspection reports
    XElement GetReport(XElement rq)
    {
        int job = VInt(rq, "jobid"), shift = VInt(rq, "shift");
        var date = VDate(rq, "date");
        reportParts.TryGetValue((job, Iso(date)), out var parts);
        return X("data", Fields(("jobid", job), ("date", Iso(date)), ("shift", shift)),
            X("parts", (parts ?? new()).Where(p => (shift & ((int?)p.Element("shift")?.Element("shiftvalue") ?? 1)) != 0)
                .Select(p => new XElement("part", p.Elements()))));
    }

    XElement SetReportPart(XElement rq)
    {
        var x = rq.Element("request_xml") ?? throw new Refusal(400, "Kein Teil übermittelt.");
        var part = x.Element("reportpart") ?? throw new Refusal(400, "Kein Teil übermittelt.");
        var key = (VInt(x, "jobid"), Iso(VDate(x, "date")));
        if (!reportParts.TryGetValue(key, out var parts)) reportParts[key] = parts = new();
        int at = parts.FindIndex(p => V(p, "guid") == V(part, "guid"));
        if (at >= 0) parts.RemoveAt(at); else at = parts.Count;
        if (!VBool(x, "isdeleted"))
        {
            var stored = new XElement(part);
            stored.Element("shift")?.Element("ShiftValue")?.Remove();
            if (stored.Element("checkinstructions") == null) stored.Add(X("checkinstructions"));
            if (stored.Element("errordetails") == null) stored.Add(X("errordetails"));
            parts.Insert(at, stored);
        }
        return X("data");
    }

    // ---------------------------------------------------------------- contacts, activities, away times, files
    XElement ContactList(XElement rq)
    {
        var ids = V(rq, "contactids").Split(',', ';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        return X("data", X("contactlist", seed.Elements("contact").Where(c => ids.Length == 0 || ids.Contains(Attr(c, "id"))).Select(c =>
        {
            var parent = c.Attribute("parent") == null ? null : Contact(Int(c, "parent"));
            return X("contact", Fields(("id", Int(c, "id")), ("contacttype", Attr(c, "type")), ("fullname", Attr(c, "name")),
                ("parent_id", Attr(c, "parent")), ("parent_fullname", Attr(parent, "name")), ("contactname", c.Attribute("contactname")?.Value ?? Attr(c, "name")),
                ("address_postal_street", Attr(c, "street")), ("address_postal_city", Attr(c, "city")), ("address_postal_zipcode", Attr(c, "zipcode")),
                ("address_postal_state", Attr(c, "state")), ("address_postal_country", Attr(c, "country")), ("phone_business1", Attr(c, "phone1")),
                ("phone_business2", Attr(c, "phone2")), ("phone_business_mobile", Attr(c, "mobile")), ("phone_business_fax", Attr(c, "fax")),
                ("email1", Attr(c, "email1")), ("email2", Attr(c, "email2")), ("workflowstatename", Attr(c, "workflowstate"))));
        })));
    }

    XElement Activities(XElement rq, int user)
    {
        var list = seed.Elements("activity").Where(a => Int(a, "user") == user)
            .Select(a => (id: (long)Int(a, "id"), subject: Attr(a, "subject"), text: string.Concat(a.Nodes()).Trim(), date: Day(a) + Time(Attr(a, "time")), type: Int(a, "type"))).ToList();
        if (VInt(rq, "iswithbirthdaygreeting") == 1)
            foreach (var u in seed.Elements("user").Where(u => u.Attribute("birthday") != null && today.AddDays(Int(u, "birthday")) == today))
                list.Add((100000 + Int(u, "id"), "Geburtstag", Int(u, "id") == user ? "Alles Gute zum Geburtstag, " + Attr(u, "fullname") + "!"
                    : Attr(u, "fullname") + " hat heute Geburtstag.", today, 1));
        return X("data", X("activitieslist", list.OrderBy(a => a.date).Select(a => X("activity", Fields(("id", a.id), ("subject", a.subject),
            ("text", a.text), ("date1", Stamp(a.date)), ("activitytype", a.type))))));
    }

    XElement AwayTimes(XElement rq, int user)
    {
        DateTime d1 = VDate(rq, "date1"), d2 = VDate(rq, "date2");
        var list = X("awaytimes");
        foreach (var a in aways.Where(a => a.User == user))
            for (var d = a.From > d1 ? a.From : d1; d <= a.To && d <= d2; d = d.AddDays(1))
            {
                var category = seed.Elements("awaycategory").FirstOrDefault(c => Attr(c, "key") == a.Category);
                string name = Attr(category, a.BaseType == "request" ? "requestname" : "name");
                if (name == "") name = a.Category;
                if (!string.IsNullOrEmpty(a.Description)) name += ": " + a.Description;
                list.Add(X("awaytime", Fields(("date", Iso(d)), ("category_description", name), ("basetype", a.BaseType))));
            }
        return X("data", list);
    }

    XElement SetAwayTimes(XElement rq, int user)
    {
        DateTime d1 = VDate(rq, "date1"), d2 = VDate(rq, "date2");
        aways.Add(new Away { User = user, From = d1 < d2 ? d1 : d2, To = d1 < d2 ? d2 : d1, Category = V(rq, "category"), Description = V(rq, "description"), BaseType = "request" });
        return X("data");
    }

    static string FileText(XElement f) => string.Join("\n", f.Value.Trim().Split('\n').Select(l => l.Trim())) + "\n";

    // ---------------------------------------------------------------- geocoding
    public string Geocode(string address)
    {
        static string norm(string s) => string.Join(" ", (s ?? "").ToLowerInvariant().Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries));
        string a = norm(address);
        // Unlike the Google Geocoding service, which resolves any address, this stub only finds
        // seeded contacts that carry a lat attribute and a street. It lowercases the query and the
        // contact's street and city and drops commas and extra spaces, so "Main St 5, Town"
        // becomes "main st 5 town". The normalized street and city must both occur in that text,
        // and the first matching contact wins. Only the address parameter is read.
        var hit = a == "" ? null : seed.Elements("contact").FirstOrDefault(c => c.Attribute("lat") != null && Attr(c, "street") != ""
            && a.Contains(norm(Attr(c, "street"))) && a.Contains(norm(Attr(c, "city"))));
        // The real service can return several results, each with more fields than these. Here
        // there is either one result holding only formatted_address and geometry/location, or
        // status ZERO_RESULTS with no result element.
        var x = hit == null ? X("GeocodeResponse", X("status", "ZERO_RESULTS"))
            : X("GeocodeResponse", X("status", "OK"), X("result", X("formatted_address", Attr(hit, "street") + ", " + Attr(hit, "zipcode") + " " + Attr(hit, "city")),
                X("geometry", X("location", X("lat", Attr(hit, "lat")), X("lng", Attr(hit, "lng"))))));
        return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" + x;
    }
}

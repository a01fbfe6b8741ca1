/*
 * Fills read-only labels with one activity's type, subject, text and date, once, after
 * InitializeComponent creates them.
 */
using CYDARA.Models;
using CYDARA.Storage;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CYDARA
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageActivity : PageBase
    {
        Activity _activity;

        public PageActivity(DataManager data, Activity activity)
        {
            _data = data;
            _activity = activity;
            InitializeComponent();

            SetTitle("Wichtige Elemente", "");

            LabelCaption.Text = _activity.activitytypereadable;
            LabelSubject.Text = _activity.subject;
            // A subject that is empty or only whitespace shows a placeholder instead.
            if (LabelSubject.Text.Trim().Length == 0) LabelSubject.Text = "Kein Betreff";
            // Newlines are deleted, not replaced by spaces, so "a\nb" becomes "ab".
            LabelText.Text = _activity.text.Replace("\n", "");
            LabelDate.Text = _activity.date1readable;
        }
    }
}

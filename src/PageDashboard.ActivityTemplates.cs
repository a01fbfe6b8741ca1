/*
 * Builds Xamarin.Forms data templates in code for dashboard cells. The date and subject templates
 * each stack two labels from CreateBoundLabel, a bold line over a plain one, bound by property
 * path to the cell's item; the header template is one fixed bold label.
 */
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CYDARA
{
  public partial class PageDashboard : PageBase
  {
    /// <summary>
    /// Binding by path resolves against the cell's BindingContext, so the item supplies the text;
    /// bold false leaves default attributes.
    /// </summary>
    private static Label CreateBoundLabel(string path, double height, Thickness margin, bool bold)
    {
      var label = new Label
      {
        HeightRequest = height,
        Margin = margin,
        Padding = new Thickness(0),
        FontSize = 12,
        LineBreakMode = LineBreakMode.TailTruncation,
        TextColor = Color.Black
      };
      if (bold)
        label.FontAttributes = FontAttributes.Bold;
      label.SetBinding(Label.TextProperty, path);
      return label;
    }

    private static DataTemplate CreateDateActivityTemplate()
    {
      // The factory runs per cell, giving each cell its own labels.
      return new DataTemplate(() =>
      {
        var layout = new StackLayout();
        layout.Children.Add(CreateBoundLabel("date1readable", 18, new Thickness(10, 7, 0, 0), true));
        // The -5 top margin pulls the second line up against the first.
        layout.Children.Add(CreateBoundLabel("activitytypereadable", 18, new Thickness(10, -5, 0, 0), false));
        return layout;
      });
    }

    private static DataTemplate CreateSubjectHeaderTemplate()
    {
      // Static text only, with no binding.
      return new DataTemplate(() => new Label
      {
        FontSize = 13,
        FontAttributes = FontAttributes.Bold,
        TextColor = Color.Black,
        Padding = new Thickness(10, 0, 0, 0),
        Text = "Thema",
        LineBreakMode = LineBreakMode.TailTruncation
      });
    }

    private static DataTemplate CreateSubjectTextTemplate()
    {
      return new DataTemplate(() =>
      {
        var layout = new StackLayout();
        layout.Children.Add(CreateBoundLabel("subject", 18, new Thickness(12, 7, 10, 0), true));
        // Side margins of 12 and 10 keep both lines off the cell edges.
        layout.Children.Add(CreateBoundLabel("textline", 20, new Thickness(12, -5, 10, 0), false));
        return layout;
      });
    }
  };
}

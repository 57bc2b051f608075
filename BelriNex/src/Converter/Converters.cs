using System;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;
using BelriNex.Resx;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace BelriNex.Converter
{
    /// <summary>
    /// Font key of the application resources ("SansSerif", "SansSerifMedium") to the font family.
    /// </summary>
    public class FontConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is string key) || !Application.Current.Resources.TryGetValue(key, out var font))
                return value;

            return font is OnPlatform<string> onPlatform ? (string)onPlatform : font;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    public class InverseBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
    }

    /// <summary>
    /// False for null, empty or whitespace strings, for default values such as the position
    /// (0,0) (an enum value always counts), and for view models whose IsEmpty property is true; true otherwise.
    /// </summary>
    public class IsNotEmptyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string text)
                return !string.IsNullOrWhiteSpace(text);

            return value != null && !(value.GetType().IsValueType && !value.GetType().IsEnum && value.Equals(Activator.CreateInstance(value.GetType())))
                && !(value.GetType().GetProperty("IsEmpty")?.GetValue(value) is true);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Switch on: gold thumb; off: ash.
    /// </summary>
    public class SwitchThumbColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            (Color)Application.Current.Resources[value is bool b && b ? "ColorGold" : "ColorAsche"];

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Text of the tracking toolbar item: stop while active, start otherwise.
    /// </summary>
    public class TrackingActiveTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            AppResources.ResourceManager.GetString(value is bool b && b ? "TrackingActiveTextStop" : "TrackingActiveTextStart");

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Text of the map button: hide while the map is shown, show otherwise.
    /// </summary>
    public class ShowMapTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            AppResources.ResourceManager.GetString(value is bool b && b ? "ShowMapTextHide" : "ShowMapTextShow");

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Simple HTML to text spans; each &lt;a href&gt; becomes an underlined span that opens its
    /// address through the Launcher when tapped. Other tags are dropped.
    /// </summary>
    public class HtmlLabelConverter : IValueConverter
    {
        private static readonly Regex Link = new Regex("<a\\s[^>]*href=\"([^\"]*)\"[^>]*>(.*?)</a>", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var formatted = new FormattedString();
            var html = value as string ?? "";
            var position = 0;
            foreach (Match match in Link.Matches(html))
            {
                formatted.Spans.Add(new Span { Text = ToText(html.Substring(position, match.Index - position)) });
                var link = new Span { Text = ToText(match.Groups[2].Value), TextDecorations = TextDecorations.Underline };
                var address = WebUtility.HtmlDecode(match.Groups[1].Value);
                link.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(async () => await Launcher.OpenAsync(address)) });
                formatted.Spans.Add(link);
                position = match.Index + match.Length;
            }

            formatted.Spans.Add(new Span { Text = ToText(html.Substring(position)) });
            return formatted;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();

        private static string ToText(string html) =>
            WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(html, "<br\\s*/?>", "\n", RegexOptions.IgnoreCase), "<[^>]+>", ""));
    }
}

// Stand-in for the DotNetBar control suite: the text markup helper shared by labels, captions,
// dialogs and tooltips (<b>, <font>, <br/>, <p>, <a href>).
using System.Text.RegularExpressions;

namespace DevComponents.DotNetBar
{
    public static class MarkupText
    {
        /// <summary>Plain text of a markup string: line tags become new lines, other tags go.</summary>
        public static string Strip(string text)
        {
            if (string.IsNullOrEmpty(text) || text.IndexOf('<') < 0)
                return text;
            string s = Regex.Replace(text, @"<br\s*/?>|</p>|</div>", "\n", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"<[^>]+>", "");
            return s.Replace("&nbsp;", " ").Replace("&lt;", "<").Replace("&gt;", ">").Replace("&amp;", "&");
        }

        /// <summary>The href of the first link in a markup string, or null.</summary>
        public static string FirstHref(string text)
        {
            Match m = Regex.Match(text ?? "", "<a(?:\\s+href\\s*=\\s*\"([^\"]*)\")?[^>]*>", RegexOptions.IgnoreCase);
            return m.Success ? m.Groups[1].Value : null;
        }
    }
}

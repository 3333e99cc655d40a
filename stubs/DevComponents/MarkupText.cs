// Stand-in for the DotNetBar control suite: the text markup helper shared by labels, captions,
// dialogs and tooltips (<b>, <font>, <br/>, <p>, <a href>).
using System.Collections.Generic;
using System.Text;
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
            return Decode(s);
        }

        /// <summary>The href of the first link in a markup string, or null.</summary>
        public static string FirstHref(string text)
        {
            Match m = Regex.Match(text ?? "", "<a(?:\\s+href\\s*=\\s*\"([^\"]*)\")?[^>]*>", RegexOptions.IgnoreCase);
            return m.Success ? m.Groups[1].Value : null;
        }

        /// <summary>
        /// Plain text of a markup string, like Strip, and the links in it: for each &lt;a&gt; its start
        /// and length in the plain text and its href ("" when it has none).
        /// </summary>
        public static string StripLinks(string text, List<KeyValuePair<int[], string>> links)
        {
            var sb = new StringBuilder();
            int start = -1;
            string href = null;
            foreach (Match m in Regex.Matches(text ?? "", @"<(/?)(\w+)([^>]*)>|[^<]+|<", RegexOptions.IgnoreCase))
            {
                string tag = m.Groups[2].Value.ToLowerInvariant();
                if (!m.Groups[2].Success) sb.Append(Decode(m.Value));
                else if (tag == "br" || (tag == "p" || tag == "div") && m.Groups[1].Value == "/") sb.Append('\n');
                else if (tag == "a" && m.Groups[1].Value == "")
                {
                    start = sb.Length;
                    href = FirstHref(m.Value) ?? "";
                }
                else if (tag == "a" && start >= 0)
                {
                    links.Add(new KeyValuePair<int[], string>(new[] { start, sb.Length - start }, href));
                    start = -1;
                }
            }
            return sb.ToString();
        }

        private static string Decode(string s)
        {
            return s.Replace("&nbsp;", " ").Replace("&lt;", "<").Replace("&gt;", ">").Replace("&amp;", "&");
        }
    }
}

using System.Text.RegularExpressions;

namespace ProxyService.Code
{
    public static class Helper
    {
        /// <summary>
        /// Turns a name into an Adobe Connect custom URL path: lower case letters, digits, '-' and '_' only.
        /// </summary>
        public static string ClearUrl(string url)
        {
            return Regex.Replace((url ?? "").Trim().ToLowerInvariant().Replace(' ', '-'), "[^a-z0-9_-]", "");
        }
    }
}

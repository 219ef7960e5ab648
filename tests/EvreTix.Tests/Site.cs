using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.RegularExpressions;

namespace EvreTix.Tests
{
    /// <summary>The served site, as a browser's script calls it.</summary>
    public static class Site
    {
        public static readonly HttpClient Http = new HttpClient(new HttpClientHandler { UseCookies = false })
        {
            BaseAddress = new Uri(Environment.GetEnvironmentVariable("EVRETIX_URL") ?? "http://127.0.0.1:8080/")
        };

        /// <summary>The hidden inputs of a page, by id.</summary>
        public static Dictionary<string, string> HiddenFields(string html)
        {
            var fields = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(html, "id=\"(\\w+)\" type=\"hidden\" value=\"([^\"]*)\""))
                fields[m.Groups[1].Value] = m.Groups[2].Value;
            return fields;
        }
    }
}

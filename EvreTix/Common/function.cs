using System;
using System.Web;

namespace EvreTix.Common
{
    /// <summary>
    /// 页面公用方法
    /// </summary>
    public static class function
    {
        /// <summary>
        /// Marks the current response as one that no browser or proxy keeps.
        /// </summary>
        public static void SetPageNoCache()
        {
            HttpResponse response = HttpContext.Current.Response;
            response.Cache.SetCacheability(HttpCacheability.NoCache);
            response.Cache.SetNoStore();
            response.Cache.SetExpires(DateTime.UtcNow.AddDays(-1));
        }
    }
}

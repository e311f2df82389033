/*
 * Extension method that sets or replaces the action query parameter of a Uri and keeps the other
 * query pairs. It returns a new Uri and leaves the input unchanged.
 */
using System;
using System.Collections.Specialized;
using System.Web;

namespace Evrolor.Zeiterfassung.Data.Interfaces
{
    public static class HyperlinkUtil
    {
        public static Uri AddAction(this Uri uri, HyperlinkAction action)
        {
            UriBuilder builder = new UriBuilder(uri);
            NameValueCollection query = HttpUtility.ParseQueryString(builder.Query);

            query["action"] = action.ToString();
            builder.Query = query.ToString();

            return builder.Uri;
        }
    }
}

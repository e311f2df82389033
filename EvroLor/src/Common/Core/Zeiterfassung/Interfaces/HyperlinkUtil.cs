/*
 * Extension method that returns a new Uri with its action query parameter set to the enum's name.
 * It replaces any existing action value and keeps the other query parameters.
 */
namespace Evrolor.Common.Core.Zeiterfassung.Interfaces
{
    using System;
    using System.Collections.Specialized;
    using System.Web;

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

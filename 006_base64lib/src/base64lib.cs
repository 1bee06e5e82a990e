using System;
using System.Text;

namespace base64lib
{
    /**
     * This Library handles base64 encoding/decoding of URL for use in C# applications.
     * You can decode your URL parameters with this lib and do the redirection for example to the easyLog page.
     */
    public class base64lib
    {
        public static string base64encode(string text)
        {
            // Output uses the standard Base64 alphabet with padding, so it can contain '+', '/'
            // and '='. For example, "hi" becomes "aGk=".
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        public static string base64decode(string base64string)
        {
            // Input that is not valid Base64 throws FormatException, and null throws
            // ArgumentNullException.
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64string));
        }

        /**
         * This Method can be used to encode a URL for the easyLog Application.
         * <br/>
         * callFunctionName is the name of the onClick function which should be called after the page is loaded.
         */
        public static string generateBase64PageLink(string sectionID, string pitId, int mandant, string username, string passwordPhrase, string callFunctionName)
        {
            // Every generated link carries dl=1.
            int editable = 1;
            return base64encode("site=show&sectionID=" + sectionID + "&pid=" + pitId + "&cid=" + mandant + "&userid=" + username + "&passwd=" + passwordPhrase + "&callFunctionName=" + callFunctionName + "&dl=" + editable);
        }

    }

}

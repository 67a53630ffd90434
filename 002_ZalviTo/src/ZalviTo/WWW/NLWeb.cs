/*
 * Helpers for the current HTTP request and for rewriting URL query strings. FromUrl reads a
 * request value through HttpContext.Current and returns "" when the value is absent. UrlCompose
 * sets a single name=value pair in a URL: it replaces each existing parameter with the same name,
 * or appends the pair when the name is not yet present.
 */
using System;
using System.Collections;
using System.Web;
using System.Text;

namespace ZalviTo
{
    public class NLWeb
    {
        public NLWeb()
        {
        }

        /// <summary>
        /// vraci jen String
        /// </summary>
        /// <param name="urlPar"></param>
        /// <returns></returns>
        public static string FromUrl (string urlPar)
        {
            // HttpRequest's indexer looks the key up in the query string, the form, cookies and
            // server variables, in that order. The method needs a current HTTP context.
            object result = HttpContext.Current.Request[urlPar];
            if(result == null)
                return string.Empty;
            return result.ToString();
        }

        
        /// <summary>
        /// zp. podstrci novy parametr do url, pokud existuje nahradi puvodni
        /// </summary>
        /// <param name="url"></param>
        /// <param name="newPar"></param>
        /// <param name="newVal"></param>
        /// <returns></returns>
        public static string UrlCompose(string url, string newPar, object newVal )
        {
            // The name and value are joined as "name=value" without URL encoding, so reserved
            // characters in either are passed through unchanged.
            return UrlCompose(url, string.Format("{0}={1}", newPar, newVal.ToString() ));
        }

        /// <summary>
        /// zp. aktualizuje jeden parametr po novem
        /// </summary>
        /// <param name="url"></param>
        /// <param name="newParVal"></param>
        /// <returns></returns>
        public static string UrlCompose(string url, string newParVal )
        {
            string localUrl=url;

            if(newParVal == string.Empty)
                return url;

            int qustionMark = url.IndexOf("?");
            if(qustionMark != -1)
            {
                // jen pro friendly url - rozdeli je
                string before = url.Substring(0, qustionMark);
                string after = url.Remove(0, qustionMark+1);

                string[] actualParams=after.Split('&');
                
                ArrayList newList = new ArrayList();

                string[] pieces = newParVal.Split('=');
                // A pair without '=' leaves a URL that has a query string unchanged. A URL without
                // '?' still gets the pair appended through the else branch.
                if(pieces.Length < 2)
                    return localUrl;
                string keyNewValue = pieces[0] + "=";

                bool foundOld=false;
                foreach(string url1 in actualParams)
                {
                    // The match is on "name=" at the start of each parameter, so "b=" replaces
                    // "b=2" but not "bb=2". Every parameter with that name is replaced.
                    if(url1.StartsWith (keyNewValue))
                    {
                        newList.Add (newParVal);
                        foundOld=true;
                    }
                    else
                    {
                        newList.Add(url1);
                    }
                }
                if(foundOld == false)
                    newList.Add(newParVal);
                                                
                // to co zbylo za otaznikem
                StringBuilder str = new StringBuilder ();
                foreach(string a in newList)
                {
                    str.AppendFormat ("&{0}", a);
                }
                // Each part is prefixed with '&', and the first one is then removed. For example,
                // "page.aspx?a=1&b=2" with "b=5" gives "page.aspx?a=1&b=5".
                localUrl = string.Format ("{0}?{1}", before, str.ToString().Remove (0,1));
                
            }
            else
            {
                localUrl = string.Format("{0}?{1}", url, newParVal );
            }
				
            return localUrl;
        }
    }
}

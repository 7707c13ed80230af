using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace AutoCheck
{
    /// <summary>
    /// Posts the parameters as an application/x-www-form-urlencoded body and returns the reply
    /// body, both in the given charset.
    /// </summary>
    public class WebUtils
    {
        public string DoPost(string url, IDictionary<string, string> parameters, string charset)
        {
            var encoding = Encoding.GetEncoding(charset);
            var body = Encoding.ASCII.GetBytes(string.Join("&", parameters.Select(p => p.Key + "=" + UrlEncode(p.Value, encoding))));

            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded;charset=" + charset;
            request.ContentLength = body.Length;
            using (var stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), encoding))
            {
                return reader.ReadToEnd();
            }
        }

        // WebUtility encodes bytes, so the value is turned into bytes in the charset first.
        // System.Web's HttpUtility is not used: under Mono it replaces the configuration system.
        private static string UrlEncode(string value, Encoding encoding)
        {
            var bytes = encoding.GetBytes(value);
            return Encoding.ASCII.GetString(WebUtility.UrlEncodeToBytes(bytes, 0, bytes.Length));
        }
    }
}

/*
 * Sends JSON API calls to a per-broker HTTPS endpoint and returns the raw reply text.
 * Main.AMDispatcher checks the broker code and version through GetBrUrl, joins key, secret and
 * caller data into a JSON body by string concatenation, and posts it with AAHttp.MakeWebRequest.
 * Empty broker code or version comes back as a small error JSON object built by api_error. A
 * failed request shows a message box and ends as an empty string. The HTTP helpers keep no shared
 * state, and each call creates its own client or request.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Collections.Specialized;

namespace DRATAVAN
{
    public static class AAHttp
    {
        /// <summary>
        /// Returns null when the upload fails with a WebException, after showing a message box;
        /// other exception types reach the caller.
        /// </summary>
        public static byte[] Post(string uri, NameValueCollection pairs)
        {
            byte[] response = null;
            try
            {
                using (WebClient webClient = new WebClient())
                {
                    webClient.Proxy = null;
                    webClient.Encoding = Encoding.UTF8;
                    response = webClient.UploadValues(uri, pairs);
                }
            }
            catch (WebException webExcep)
            {
                MessageBox.Show(webExcep.Message, "Error! Could not connect the server", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            return response;
        }

        /// <summary>
        /// There is no catch here, so any download failure reaches the caller.
        /// </summary>
        public static string getJSONfromURL(string url)
        {
            string strResult = "";
            using (WebClient oClient = new WebClient())
            {
                strResult = oClient.DownloadString(url);
            }
            return strResult;
        }

        public static string MakeWebRequest(string url, string postData)
        {
            string responseData = "";
            try
            {
                HttpWebRequest hwrequest = (HttpWebRequest)WebRequest.Create(url);
                hwrequest.Method                =   "POST";
                byte[] data                     =   Encoding.UTF8.GetBytes(postData);
                hwrequest.ContentType           =   "application/json";
                // ContentLength is the UTF-8 byte count, not the character count; for example, "é"
                // is one character but adds 2 bytes.
                hwrequest.ContentLength         =   data.Length;
                hwrequest.Proxy                 =   null; // Disabled for faster request if you are not using a Proxy Server
                // The body has to be written and its stream closed before GetResponse, which sends
                // the request and waits for the reply.
                using (Stream stream = hwrequest.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                using (HttpWebResponse response        =   (HttpWebResponse)hwrequest.GetResponse())
                {
                    using (Stream stream = response.GetResponseStream())
                    {
                        using (StreamReader sreader = new StreamReader(stream))
                        {
                            responseData    =    sreader.ReadToEnd();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error! Could not connect the server", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                // Any failure, including an HTTP error status thrown by GetResponse, is passed on
                // after the message box, and the caller's catch turns it into an empty reply.
                throw;
            }
            return responseData;
        }
    }



    public class Main
    {
        public Main()
        {
        }

        public string AMDispatcher(string api_key,string api_secret,string api_name,string api_data,string br_code, string version)
        {
            string api_Response = "";
            string api_postData = "";

            // On empty input this returns an error JSON object, not a URL, which is handed back as
            // the reply.
            string brUrl        = GetBrUrl(br_code, version);
            if (brUrl.StartsWith("{")) return brUrl;

            try
            {
                // api_data goes in unquoted, so it must already be valid JSON. The key and secret
                // are placed inside quotes as they are, so they must not contain quotes or
                // backslashes.
                api_postData    = "{\"api_key\":\"" + api_key + "\",\"api_secret\":\"" + api_secret + "\",\"data\":" + api_data + "}";
                // api_name is appended right after the version's trailing slash, so it should not
                // start with "/".
                api_Response    = AAHttp.MakeWebRequest(brUrl + api_name, api_postData);
            }
            catch { return ""; }
            return api_Response;
        }

        private static string GetBrUrl(string br_code, string version)
        {
            try
            {
                // Only empty strings are tested here; a null br_code reaches ToLower, which
                // throws, and the catch returns the "Invalid Data" error.
                if (br_code == "")
                {
                    return api_error("1000", "Invalid Broker Code", "E");
                }
                else if(version == "")
                {
                    return api_error("1000", "Invalid Version Number", "E");
                }
                else
                {
                    // The broker code is lowercased and joined to the host name. For example,
                    // "ABC" with version "v1" gives a host starting "abcapi." and a path ending
                    // "/v1/".
                    return "https://" + br_code.ToLower() + "api.galremex.com/" + version + "/";
                }
            }
            catch { return api_error("1000", "Invalid Data", "E"); }
        }

        /// <summary>
        /// The values are inserted without escaping, so messages must not contain quotes; every
        /// call site passes error number "1000" and type "E".
        /// </summary>
        private static string api_error(string error_no,string error_msg,string error_type)
        {
            string returnVal = "";
            try
            {
                returnVal = "{\"error_no\":\"" + error_no + "\",\"error_msg\":\"" + error_msg + "\",\"error_type\":\"" + error_type + "\"}";

            }
            catch { return ""; }
            return returnVal;
        }
    }
}

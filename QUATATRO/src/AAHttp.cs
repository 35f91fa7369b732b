/*
 * Sends HTTP requests and returns the server's reply. Post uploads form fields and returns the raw
 * bytes, getJSONfromURL downloads a string, and MakeWebRequest posts a JSON body and reads the
 * reply as text. Post and MakeWebRequest both show a warning box when a call fails. Post then
 * returns null, while MakeWebRequest rethrows the exception to its caller.
 */
using System;
using System.Net;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Collections.Specialized;

namespace QUATATRO
{
    /// <summary>
    /// Static helpers for the outgoing HTTP calls; Post and MakeWebRequest report a connection failure
    /// to the user in a message box.
    /// </summary>
    public static class AAHttp
    {

       
        /// <summary>
        /// Returns null if a WebException is caught, once the warning box has been closed; any
        /// other exception type is not caught here.
        /// </summary>
        public static byte[] Post(string uri, NameValueCollection pairs)
        {
            byte[] response=null;
            try
            {
                using (WebClient client = new WebClient())
                {
                    // A null proxy makes the client connect directly instead of going through the
                    // system proxy settings.
                    client.Proxy = null;
                    client.Encoding = Encoding.UTF8;
                    response = client.UploadValues(uri, pairs);
                }
            }
            catch (WebException e)
            {
                MessageBox.Show(e.Message, "Error! Could not connect the server", MessageBoxButtons.OK, MessageBoxIcon.Warning);

            }
            return response;
        }

        /// <summary>
        /// There is no catch here, so any download failure goes straight to the caller.
        /// </summary>
        public static string getJSONfromURL(string url)
        {
            string json = "";
            using (var client = new WebClient())
            {
                json = client.DownloadString(url);
            }
            return json;
        }
        public static string MakeWebRequest(string url, string postData)
        {
            string results = "";
            try
            {

                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);

                httpWebRequest.Method = "POST";
                var data = Encoding.UTF8.GetBytes(postData);

                httpWebRequest.ContentType = "application/json";
                // ContentLength is the UTF-8 byte count, not the character count: for example, "é"
                // is one character but two bytes.
                httpWebRequest.ContentLength = data.Length;
                httpWebRequest.Proxy = null;

                // The request stream is disposed before GetResponse is called, so the whole body
                // has been written before the reply is read.
                using (var stream = httpWebRequest.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }

                using (var response = (HttpWebResponse)httpWebRequest.GetResponse())
                {
                    using (var stream = response.GetResponseStream())
                    {
                        using (var reader = new StreamReader(stream))
                        {
                            results = reader.ReadToEnd();
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error! Could not connect the server", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Any failure is passed on once the box is dismissed, and the caller's catch
                // turns it into an error reply.
                throw;

            }
            return results;
        }
    }
}

/*
 * Wraps three kinds of HTTP call: a form POST that returns raw bytes, a GET that returns text, and
 * a JSON POST that returns the reply body. Post and MakeWebRequest both bypass any proxy and show
 * a warning dialog when the call fails. Post then returns null, while MakeWebRequest rethrows, and
 * getJSONfromURL does no handling of its own.
 */
using System;
using System.IO;
using System.Text;
using System.Net;
using System.Collections.Specialized;
using System.Windows.Forms;

namespace NORRIRIA
{
  public static class AAHttp
  {                   
    /// <summary>
    /// Sends pairs form-encoded; only WebException is caught, and then the caller gets null instead
    /// of bytes.
    /// </summary>
    public static Byte[] Post(string uri, NameValueCollection pairs)
    {
			Byte[] response = null;
			try
			{
				using (WebClient webClient = new WebClient())
				{
					webClient.Proxy = null;
					webClient.Encoding = Encoding.UTF8;
					response = webClient.UploadValues(uri, pairs);
				}     
			}
			catch(WebException  ex)
			{ 
				MessageBox.Show(ex.Message, @"Error! Could not connect the server", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			return response;
    }

		/// <summary>
		/// Any download failure reaches the caller, and the text is returned without checking that
		/// it is JSON.
		/// </summary>
		public static string getJSONfromURL(string url)
		{
			string html = "";
			using (WebClient webClient = new WebClient())
			{
				html = webClient.DownloadString(url);
			}
			return html;
		}
		public static string MakeWebRequest(string url,string postData)
		{
			string responsejson = "";

			try
			{
				var request = (HttpWebRequest)WebRequest.Create(url);
		
				request.Method = "POST";
				byte[] sentData = Encoding.UTF8.GetBytes(postData);

				request.ContentType = "application/json";
				// ContentLength is the UTF-8 byte count, not the character count: "é" is one char
				// but two bytes.
				request.ContentLength = sentData.Length;
                request.Proxy = null;

				using (Stream sendStream = request.GetRequestStream())
				{
					sendStream.Write(sentData, 0, sentData.Length);
				}

				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
				{
					using (Stream receiveStream = response.GetResponseStream())
					{
						// With no encoding given, the reader decodes as UTF-8 unless the body
						// starts with a byte order mark.
						using (StreamReader readStream = new StreamReader(receiveStream))
						{
							responsejson = readStream.ReadToEnd();
						}
					}

				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, @"Error! Could not connect the server", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				// The failure is passed on after the dialog, and the caller's catch turns it into
				// an error reply.
				throw;
			}

			return responsejson;
		}
	}
}

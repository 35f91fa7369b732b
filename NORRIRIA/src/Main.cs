/*
 * Exports AMDispatcher as a stdcall entry point that takes and returns wide strings. It builds a
 * broker URL from br_code and version, wraps the key, secret and data in a JSON body, and posts it
 * to that URL plus api_name. Every failure comes back as a JSON error object rather than an
 * exception.
 */
using System;
using System.Runtime.InteropServices;
using RGiesecke.DllExport;

namespace NORRIRIA
{
  public class Main
  {				
    [DllExport("AMDispatcher", CallingConvention = CallingConvention.StdCall)]

    [return: MarshalAs(UnmanagedType.LPWStr)]
    public static string AMDispatcher(
      [MarshalAs(UnmanagedType.LPWStr)] string api_key, 
      [MarshalAs(UnmanagedType.LPWStr)] string api_secret,
      [MarshalAs(UnmanagedType.LPWStr)] string api_name,
      [MarshalAs(UnmanagedType.LPWStr)] string api_data,
      [MarshalAs(UnmanagedType.LPWStr)] string br_code,
      [MarshalAs(UnmanagedType.LPWStr)] string version)
    {      
      string response_body = "";
      string req_body = "";
      string url = GetBrUrl(br_code,version);

      try {
	      // A URL never starts with "{", so a leading brace means GetBrUrl returned an error
	      // object, which is passed through.
	      if(url.StartsWith("{"))
	      {
	        response_body = url;
	      }
	      else if(url != "")
	      {
          // api_data goes in unquoted and must already be a JSON value, while key and secret are
          // quoted without escaping.
          req_body = "{\"api_key\":\"" + api_key + "\",\"api_secret\":\"" + api_secret + "\",\"data\":" + api_data + "}";
          // For br_code "ABC" and version "v1", the host starts with "abc", the path is "v1/", and
          // api_name follows it.
          response_body = AAHttp.MakeWebRequest(url + api_name, req_body);
	      }
	      else
	      {
	        response_body = api_error("1000","Invalid Broker Code","E");
	      }
      }
			catch {
        response_body = api_error("1000","Invalid Data","E");
		  }
      return response_body;
      }

		/// <summary>
		/// A null br_code fails at ToLower and is caught as "Invalid Data".
		/// </summary>
		private static string GetBrUrl(string br_code,string version)
		{
			try
			{
				if (br_code == "")
					return api_error("1000", "Invalid Broker Code", "E");

				if (version == "")
					return api_error("1000", "Invalid Version Number", "E");

				return "https://" + br_code.ToLower() + "api.tradegateway.example/" + version + "/";
			}
			catch
			{
				return api_error("1000", "Invalid Data", "E");
			}
		}      

    /// <summary>
    /// Values are inserted unescaped, so they must contain no quotes.
    /// </summary>
    private static string api_error(string error_no, string error_msg,string error_type)
    {       
			string res = "";		  
			try
			{
		  		res = "{\"error_no\":\"" + error_no + "\",\"error_msg\":\"" + error_msg + "\",\"error_type\":\"" + error_type + "\"}";						
			}
			catch {
				return ("");
			}
		return res;
    }
	}


}

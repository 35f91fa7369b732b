/*
 * Exposes one native entry point that forwards an API call as a JSON POST to an https URL built
 * from a broker code and a version, and returns either the reply or a JSON error. GetBrUrl returns
 * either that URL or an error JSON. AMDispatcher tells the two apart by the https prefix and
 * passes an error straight back to the caller.
 */
using System;
using RGiesecke.DllExport;
using System.Runtime.InteropServices;
namespace QUATATRO
{
    
    public class Main
    {
        
        /// <summary>
        /// Exported for unmanaged callers under the name AMDispatcher with the stdcall convention;
        /// all strings cross as UTF-16 pointers.
        /// </summary>
        [DllExport("AMDispatcher", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        public static string AMDispatcher([MarshalAs(UnmanagedType.LPWStr)] String api_key, [MarshalAs(UnmanagedType.LPWStr)] String api_secret, [MarshalAs(UnmanagedType.LPWStr)] String api_name, [MarshalAs(UnmanagedType.LPWStr)] String api_data, [MarshalAs(UnmanagedType.LPWStr)] String br_code, [MarshalAs(UnmanagedType.LPWStr)] String version)
        {
            string response = "";
            String postData = "";
            string br_uri = GetBrUrl(br_code,version);
            try
            {
                if (br_uri.StartsWith("https://", StringComparison.Ordinal))
                {
                    // api_data is inserted without quotes, so it must already be JSON text such as
                    // an object or an array.
                    postData = "{\"api_key\":\"" + api_key + "\",\"api_secret\":\"" + api_secret + "\",\"data\":" + api_data + "}";
                    response = AAHttp.MakeWebRequest(br_uri + api_name, postData);
                    
                }
                else
                {
                    // At this point br_uri holds the error JSON produced by GetBrUrl.
                    response = br_uri != "" ? br_uri : api_error("1000", "Invalid Broker Code", "E");
                }
            }
            catch
            {
                // Reached when MakeWebRequest rethrows after its message box, so any network or
                // HTTP failure comes back as this error.
                response = api_error("1000", "Invalid Data", "E");
            }
            return response;
        }

        private static string GetBrUrl(string br_code, string version)
        {
            try 
            {
                // A null br_code passes this check, then fails at ToLower, and the catch below
                // returns "Invalid Data".
                if (br_code == "") 
                {
                    return api_error("1000", "Invalid Broker Code", "E");
                }
                if(version=="")
                    {
                        return api_error("1000", "Invalid Version Number", "E");
                    }
                // The lowercased code is prefixed to the host name, and the version becomes a path
                // segment ending in "/" so that api_name can be appended directly.
                return "https://" +br_code.ToLower()+ "api.galremex.com/"+version + "/";
            }
            catch 
            {
                return api_error("1000", "Invalid Data", "E");
            }
        }

        private static string api_error(string error_no, string error_msg, string error_type)
        {
            String response = "";
            try
            {
                // The values are joined without escaping, so they must not contain quotes or
                // backslashes.
                response = "{\"error_no\":\"" + error_no + "\",\"error_msg\":\"" + error_msg + "\",\"error_type\":\"" + error_type + "\"}";

            }
            catch { return ""; }
            return response;
        }
    }
}

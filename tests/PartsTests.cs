// Each part's jobs, called as the trading program calls them. The gateway tests need the stand-in up:
// run them through stubs/with-gateway.sh, under xvfb-run (see the README).
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using Xunit;

/// <summary>
/// Drives each part's AMDispatcher, Post and getJSONfromURL through the switch helpers at the
/// bottom, so every test runs once per part name given in its InlineData rows.
/// </summary>
public class PartsTests
{
    [Theory]
    [InlineData("NORRIRIA")]
    [InlineData("DRATAVAN")]
    [InlineData("QUATATRO")]
    public void AMDispatcher_hands_back_an_error_record_for_a_missing_broker_code_or_version(string part)
    {
        // An empty br_code gets "Invalid Broker Code", while the null br_code two lines down gets
        // "Invalid Data", so the parts treat null and empty differently.
        Assert.Equal(ErrorRecord("Invalid Broker Code"), AMDispatcher(part, "k", "s", "GetQuote", "{}", "", "v1"));
        Assert.Equal(ErrorRecord("Invalid Version Number"), AMDispatcher(part, "k", "s", "GetQuote", "{}", "BR", ""));
        Assert.Equal(ErrorRecord("Invalid Data"), AMDispatcher(part, "k", "s", "GetQuote", "{}", null, "v1"));
    }

    [Theory]
    [InlineData("NORRIRIA", "Invalid Data")]
    [InlineData("DRATAVAN", null)]
    [InlineData("QUATATRO", "Invalid Data")]
    public void AMDispatcher_hands_back_an_error_reply_once_the_warning_is_closed_when_the_gateway_cannot_be_reached(string part, string error_msg)
    {
        // The warning box runs a modal loop on this thread; this timer's tick, run by that loop, closes it.
        using (var closer = new Timer { Interval = 200 })
        {
            // The open forms are copied with ToList before closing, because closing a form removes
            // it from Application.OpenForms while that collection would otherwise still be
            // enumerated.
            closer.Tick += (sender, e) => { foreach (Form form in Application.OpenForms.Cast<Form>().ToList()) form.Close(); };
            // The timer starts before the call, since the warning box blocks AMDispatcher until
            // the box is closed.
            closer.Start();

            // DRATAVAN's AMDispatcher hands back an empty reply in place of an error record.
            Assert.Equal(error_msg == null ? "" : ErrorRecord(error_msg), AMDispatcher(part, "k", "s", "GetQuote", "{}", "NOGATEWAY", "v1"));
        }
    }

    [Theory]
    [InlineData("NORRIRIA", "brapi.tradegateway.example")]
    [InlineData("DRATAVAN", "brapi.galremex.com")]
    [InlineData("QUATATRO", "brapi.galremex.com")]
    public void AMDispatcher_posts_the_request_as_json_to_the_brokers_gateway(string part, string host)
    {
        // The "café" in api_data checks that non-ASCII text reaches the gateway unchanged.
        var request = Parse(AMDispatcher(part, "key1", "secret1", "GetQuote", "{\"note\":\"café\"}", "BR", "v1"));

        Assert.Equal(host, request["host"]);
        // The path is the version and then api_name, so "v1" and "GetQuote" give "/v1/GetQuote".
        Assert.Equal("/v1/GetQuote", request["path"]);
        Assert.Equal("application/json", request["content_type"]);
        // api_data is expected nested as a JSON object under "data", not as a quoted string, after
        // api_key and api_secret.
        Assert.Equal("{\"api_key\":\"key1\",\"api_secret\":\"secret1\",\"data\":{\"note\":\"café\"}}", request["body"]);
    }

    [Theory]
    [InlineData("NORRIRIA")]
    [InlineData("DRATAVAN")]
    [InlineData("QUATATRO")]
    public void Post_sends_the_pairs_as_a_form(string part)
    {
        var pairs = new NameValueCollection { { "symbol", "A B" }, { "qty", "5" } };
        var request = Parse(Encoding.UTF8.GetString(Post(part, "https://brapi.galremex.com/v1/order", pairs)));

        Assert.Equal("/v1/order", request["path"]);
        Assert.Equal("application/x-www-form-urlencoded", request["content_type"]);
        // Pairs keep their insertion order, and the space in "A B" is form-encoded as "+".
        Assert.Equal("symbol=A+B&qty=5", request["body"]);
    }

    [Theory]
    [InlineData("NORRIRIA")]
    [InlineData("DRATAVAN")]
    [InlineData("QUATATRO")]
    public void GetJSONfromURL_returns_the_reply_text(string part)
    {
        // Request.Path leaves out the query string, so "?symbol=ABC" does not show in the echoed
        // path.
        var request = Parse(GetJSONfromURL(part, "https://brapi.galremex.com/v1/quote?symbol=ABC"));

        Assert.Equal("brapi.galremex.com", request["host"]);
        Assert.Equal("/v1/quote", request["path"]);
        // A GET carries no body, so the echoed body is empty.
        Assert.Equal("", request["body"]);
    }

    static string ErrorRecord(string error_msg)
    {
        // error_msg is spliced in without escaping, so this only fits messages with no quotes or
        // backslashes.
        return "{\"error_no\":\"1000\",\"error_msg\":\"" + error_msg + "\",\"error_type\":\"E\"}";
    }

    static Dictionary<string, object> Parse(string json)
    {
        // Parses the gateway's echo into a dictionary whose values are read by key in the asserts.
        return new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(json);
    }

    static string AMDispatcher(string part, string api_key, string api_secret, string api_name, string api_data, string br_code, string version)
    {
        // Any name other than the first two falls to QUATATRO.
        switch (part)
        {
            case "NORRIRIA": return NORRIRIA.Main.AMDispatcher(api_key, api_secret, api_name, api_data, br_code, version);
            // DRATAVAN's AMDispatcher is called on a new instance, while the other two parts'
            // AMDispatcher is called on the type.
            case "DRATAVAN": return new DRATAVAN.Main().AMDispatcher(api_key, api_secret, api_name, api_data, br_code, version);
            default: return QUATATRO.Main.AMDispatcher(api_key, api_secret, api_name, api_data, br_code, version);
        }
    }

    static byte[] Post(string part, string uri, NameValueCollection pairs)
    {
        switch (part)
        {
            // Each part's Post returns the raw reply bytes, which the form test decodes as UTF-8
            // before parsing.
            case "NORRIRIA": return NORRIRIA.AAHttp.Post(uri, pairs);
            case "DRATAVAN": return DRATAVAN.AAHttp.Post(uri, pairs);
            default: return QUATATRO.AAHttp.Post(uri, pairs);
        }
    }

    static string GetJSONfromURL(string part, string url)
    {
        switch (part)
        {
            // getJSONfromURL returns the reply as text, which the test parses directly.
            case "NORRIRIA": return NORRIRIA.AAHttp.getJSONfromURL(url);
            case "DRATAVAN": return DRATAVAN.AAHttp.getJSONfromURL(url);
            default: return QUATATRO.AAHttp.getJSONfromURL(url);
        }
    }
}

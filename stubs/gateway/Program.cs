// Stand-in for the brokers' gateways, which can't be reached here: an HTTPS server that answers every
// request with a JSON object computed from it, the host name asked for, the path, the content type and
// the body as received. stubs/with-gateway.sh starts it on 127.0.0.1:443.
var app = WebApplication.Create(args);
app.Run(async context =>
{
    var request = context.Request;
    string body = await new StreamReader(request.Body).ReadToEndAsync();
    await context.Response.WriteAsJsonAsync(new { host = request.Host.Host, path = request.Path.Value, content_type = request.ContentType, body });
});
app.Run();

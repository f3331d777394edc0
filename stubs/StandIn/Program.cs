// Stand-in for the outside back ends that no machine here has (the targets of the platform's APIs,
// the configuration service, the back ends chosen by sysid): listens on http://127.0.0.1:5100 and
// answers each call from what it received, with no business logic, printing one line per call (route
// and body).
using System;
using System.IO;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Logging;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();
app.Run(async context =>
{
    string body = await new StreamReader(context.Request.Body).ReadToEndAsync();
    Console.WriteLine($"{context.Request.Method} {context.Request.Path}{context.Request.QueryString} {body.ReplaceLineEndings(" ")}");
    // One branch per format.
    if (context.Request.HasJsonContentType())
        await context.Response.WriteAsync(JsonAnswer(context.Request.Path, body));
    else if (context.Request.Headers.ContainsKey("SOAPAction") || context.Request.ContentType?.StartsWith("text/xml") == true)
        await Soap.Answer(context, body);
    else if (context.Request.HasFormContentType)
        await context.Response.WriteAsync(FormAnswer(context, body));
    else
        context.Response.StatusCode = StatusCodes.Status415UnsupportedMediaType;
});
app.Run("http://127.0.0.1:5100");

// {"RetCode":0,"RetMsg":<route>,"Data":<the posted "data">}; at /data the posted "data" itself, as a
// platform back end answers (the gateway wraps it)
static string JsonAnswer(string path, string body)
{
    if (path == "/pz")
        return PzAnswer(body);
    JsonNode data = (JsonNode.Parse(body) as JsonObject)?["data"];
    if (path == "/data")
        return data?.ToJsonString();
    return new JsonObject { ["RetCode"] = 0, ["RetMsg"] = "stand-in " + path, ["Data"] = data?.DeepClone() }.ToJsonString();
}

// The configuration service: {"RetCode":0,"RetMsg":<route>,"Data":[{"key":..,"value":..}]}, the settings
// of the company asked (the first "data" item's companyCode) as pz.json holds them.
static string PzAnswer(string body)
{
    string company = (string)JsonNode.Parse(body)["data"][0]["companyCode"];
    JsonArray list = new JsonArray();
    if (JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "pz.json")))[company] is JsonObject settings)
        foreach (var (key, value) in settings)
            list.Add(new JsonObject { ["key"] = key, ["value"] = value?.DeepClone() });
    return new JsonObject { ["RetCode"] = 0, ["RetMsg"] = "stand-in /pz", ["Data"] = list }.ToJsonString();
}

// Form posts: Params_json → {"Code":0,"Msg":<route>,"Data":<Params_json>}; data → {"RetCode":0,"RetMsg":<route>,
// "Data":<data>}; inputData → its value, the session cookie received set again; any other body (sent raw) → itself.
static string FormAnswer(HttpContext context, string body)
{
    var form = QueryHelpers.ParseQuery(body);
    string route = "stand-in " + context.Request.Path;
    if (form.TryGetValue("Params_json", out var parameters))
        return new JsonObject { ["Code"] = 0, ["Msg"] = route, ["Data"] = parameters.ToString() }.ToJsonString();
    if (form.TryGetValue("data", out var data))
        return new JsonObject { ["RetCode"] = 0, ["RetMsg"] = route, ["Data"] = data.ToString() }.ToJsonString();
    if (!form.TryGetValue("inputData", out var inputData))
        return body;
    if (context.Request.Cookies.TryGetValue("ASP.NET_SessionId", out string session))
        context.Response.Cookies.Append("ASP.NET_SessionId", session);
    return inputData;
}

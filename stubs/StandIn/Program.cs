// Stand-in for the outside back ends that no machine here has (the targets of the platform's APIs):
// listens on http://127.0.0.1:5100 and answers each call from what it received, with no business
// logic, printing one line per call (route and body).
using System;
using System.IO;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();
app.Run(async context =>
{
    string body = await new StreamReader(context.Request.Body).ReadToEndAsync();
    Console.WriteLine($"{context.Request.Method} {context.Request.Path}{context.Request.QueryString} {body}");
    // One branch per format.
    if (context.Request.HasJsonContentType())
        await context.Response.WriteAsync(JsonAnswer(context.Request.Path, body));
    else
        context.Response.StatusCode = StatusCodes.Status415UnsupportedMediaType;
});
app.Run("http://127.0.0.1:5100");

// {"RetCode":0,"RetMsg":<route>,"Data":<the posted "data">}
static string JsonAnswer(string path, string body)
{
    JsonNode data = (JsonNode.Parse(body) as JsonObject)?["data"];
    return new JsonObject { ["RetCode"] = 0, ["RetMsg"] = "stand-in " + path, ["Data"] = data?.DeepClone() }.ToJsonString();
}

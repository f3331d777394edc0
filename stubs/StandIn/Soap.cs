// SOAP 1.1 answers of the stand-in for the approval-flow (SPL) and CRM services: the reply element of the
// operation posted (<X> -> <XResponse><XResult>), namespace http://tempuri.org/, built from the request element.
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Http;

static class Soap
{
    static readonly XNamespace Envelope = "http://schemas.xmlsoap.org/soap/envelope/";
    static readonly XNamespace Tempuri = "http://tempuri.org/";

    // SPL: <XResult> holds {"SuccFlag":0,"ErrorMsg":"","BackObject":{<the request's fields>}}; a field
    // valued "fail:<message>" gets SuccFlag 1 and that message as ErrorMsg.
    // CRM (a CrmSoapHeader in the header): <XResult>true</XResult><msg>ok</msg>, and for a card asked for
    // (condValue) a <vipCard> with that card code.
    public static Task Answer(HttpContext context, string body)
    {
        XElement envelope = XElement.Parse(body);
        XElement request = envelope.Element(Envelope + "Body").Elements().First();
        string op = request.Name.LocalName;
        XElement response = new XElement(Tempuri + op + "Response");
        if (envelope.Element(Envelope + "Header")?.Element(Tempuri + "CrmSoapHeader") == null)
        {
            JsonObject fields = new JsonObject();
            foreach (XElement field in request.Elements())
                fields[field.Name.LocalName] = field.Value;
            string failure = request.Elements().Select(field => field.Value).FirstOrDefault(value => value.StartsWith("fail:"));
            response.Add(new XElement(Tempuri + op + "Result", new JsonObject { ["SuccFlag"] = failure == null ? 0 : 1, ["ErrorMsg"] = failure?.Substring(5) ?? "", ["BackObject"] = fields }.ToJsonString()));
        }
        else
        {
            response.Add(new XElement(Tempuri + op + "Result", true), new XElement(Tempuri + "msg", "ok"));
            if (request.Element(Tempuri + "condValue") is XElement card)
                response.Add(new XElement(Tempuri + "vipCard", new XElement(Tempuri + "CardCode", card.Value)));
        }
        context.Response.ContentType = "text/xml; charset=utf-8";
        return context.Response.WriteAsync(new XElement(Envelope + "Envelope", new XElement(Envelope + "Body", response)).ToString(SaveOptions.DisableFormatting));
    }
}

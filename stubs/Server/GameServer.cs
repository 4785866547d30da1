// Stand-in for the game's server: it answers the five addresses that the terminal calls (update check,
// settings list, retailer login, version-ID update, test-print update) from data.json beside it.
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

public static class GameServer
{
    public static void Main(string[] args)
    {
        string baseUrl = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://localhost:5080/";
        Start(baseUrl);
        Console.WriteLine("Game server stand-in listening on " + baseUrl);
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(string baseUrl)
    {
        var data = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
        var tokens = new Dictionary<string, JToken>();
        var listener = new HttpListener();
        listener.Prefixes.Add(baseUrl);
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                try
                {
                    var context = listener.GetContext();
                    string[] path = context.Request.Url.AbsolutePath.Substring(new Uri(baseUrl).AbsolutePath.Length).Split('/');
                    string text = new StreamReader(context.Request.InputStream).ReadToEnd();
                    JObject answer;
                    try
                    {
                        answer = path[0] == "api" ? Answer(data, tokens, path, text == "" ? new JObject() : JObject.Parse(text)) : null;
                        context.Response.StatusCode = answer == null ? 404 : 200;
                    }
                    catch (Exception e)
                    {
                        answer = Refused(e.Message);
                        context.Response.StatusCode = 400;
                    }
                    Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + context.Response.StatusCode);
                    byte[] body = Encoding.UTF8.GetBytes(answer?.ToString() ?? "");
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(body);
                    context.Response.Close();
                }
                catch (Exception)
                {
                }
            }
        }) { IsBackground = true }.Start();
        return listener;
    }

    private static JObject Answer(JObject data, Dictionary<string, JToken> tokens, string[] path, JObject request)
    {
        int version = (int)data["Version"];
        switch (path.Length > 1 ? path[1] : "")
        {
            case "UpdateCheck":
                return new JObject { ["ID"] = version, ["Status"] = int.Parse(path[2]) < version };
            case "SettKeyValList":
                return new JObject { ["Status"] = true, ["datalist"] = data["Settings"] };
            case "RetailerLogin":
                var retailer = data["Retailers"].FirstOrDefault(r => (string)r["Code"] == (string)request["Code"]);
                if (retailer == null || (string)retailer["Password"] != (string)request["Password"])
                {
                    return Refused(retailer == null ? "Unknown retailer code." : "Wrong password.");
                }
                string token = Guid.NewGuid().ToString("N");
                tokens[token] = retailer;
                var answer = new JObject { ["Status"] = true, ["AuthToken"] = token };
                foreach (string key in new[] { "ID", "ShowAllDraw", "ShowJackpot", "IsPrintTicket" })
                {
                    answer[key] = retailer[key];
                }
                return answer;
            case "RetailerVersionIDUpdate":
            case "TestPrintStatusUpdate":
                if (!tokens.TryGetValue((string)request["AuthToken"] ?? "", out var owner))
                {
                    return Refused("Unknown auth token.");
                }
                if (path[1] == "TestPrintStatusUpdate")
                {
                    owner["IsPrintTicket"] = true;
                }
                return new JObject { ["Status"] = true };
            default:
                return null;
        }
    }

    private static JObject Refused(string message)
    {
        return new JObject { ["Status"] = false, ["Message"] = message };
    }
}

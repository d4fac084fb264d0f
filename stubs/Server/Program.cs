// Stand-in for the servers that GiveMeFive and PELBERIO reach: the campus API (GiveMe5API) and
// its sign-in (/Login/), the older gamification platform (/api/...), the user data service
// (/DataApi/...) and the store's app page (/store/apps/details). One program on a loopback
// address, answering from its own data file (data.json beside it).
// Usage: Server [address:port (127.0.0.1:5080)] [log file]
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace GiveMeFive.Server
{
    public static class StandInServer
    {
        static readonly JsonSerializerOptions OneLine = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static void Main(string[] args)
        {
            string address = args.Length > 0 ? args[0] : "127.0.0.1:5080";
            Create("http://" + address, Path.Combine(AppContext.BaseDirectory, "data.json"), args.Length > 1 ? args[1] : null).Run();
        }

        /// <summary>
        /// The server on url (port 0 takes a free one), answering from dataPath; log entries also go
        /// to logPath when one is given.
        /// </summary>
        public static WebApplication Create(string url, string dataPath, string logPath)
        {
            JsonNode data = JsonNode.Parse(File.ReadAllText(dataPath));
            var tokens = new ConcurrentDictionary<string, JsonNode>();

            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);
            var app = builder.Build();

            app.MapPost("/GiveMe5API/api/GiveMeFive/SetLog", async (HttpRequest request) =>
            {
                string body = await new StreamReader(request.Body).ReadToEndAsync();
                string line = "SetLog " + JsonNode.Parse(body).ToJsonString(OneLine);
                lock (tokens)
                {
                    Console.WriteLine(line);
                    if (logPath != null)
                        File.AppendAllText(logPath, line + "\n");
                }
                return Results.Ok();
            });

            app.MapGet("/GiveMe5API/api/GiveMeFive/GetGroup", () => Json(data["groups"]));

            app.MapGet("/GiveMe5API/api/GiveMeFive/GetContentFromGroup/{id}", (string id) =>
                Json(data["lessons"][id] ?? new JsonArray()));

            app.MapGet("/api/Item/100", () => Json(new JsonObject
            {
                ["datatable"] = new JsonObject
                {
                    ["tables"] = new JsonArray(new JsonObject { ["name"] = "GetMiniGameGroupTable" }),
                    ["data"] = data["platform"]["groups"].DeepClone()
                }
            }));

            app.MapGet("/api/Activity/GetContentFromGroup/{id}", (string id) =>
                Json(data["platform"]["activities"][id] ?? new JsonArray()));

            app.MapPost("/Login/", async (HttpRequest request) =>
            {
                IFormCollection form = await request.ReadFormAsync();
                JsonNode user = data["users"].AsArray().FirstOrDefault(u => (string)u["account"] == form["account"] && (string)u["password"] == form["password"]);
                if (user == null || form["response_type"] != "token")
                    return Results.Redirect(form["redirect_uri"] + "#error=access_denied");

                string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
                tokens[token] = user;
                return Results.Redirect(form["redirect_uri"] + "#access_token=" + token + "&token_type=bearer");
            });

            app.MapGet("/DataApi/userdata/{client_id}/{token}/basic", (string token) =>
            {
                JsonNode user;
                if (!tokens.TryGetValue(token, out user))
                    return Results.NotFound();
                return Json(new JsonArray(new JsonObject
                {
                    ["UserDept"] = (string)user["dept"],
                    ["UserName"] = (string)user["name"],
                    ["UserAccount"] = (string)user["account"]
                }));
            });

            // The hl argument is bound but never used, so the page always comes back the same,
            // whereas the store uses hl to choose the language of its page.
            app.MapGet("/store/apps/details", (string id, string hl) =>
            {
                JsonNode version = data["store"][id ?? ""];
                if (version == null)
                    return Results.NotFound();
                return Results.Content("<html><body><div itemprop=\"name\">" + WebUtility.HtmlEncode(id)
                    + "</div><div itemprop=\"softwareVersion\">" + WebUtility.HtmlEncode((string)version)
                    + "</div></body></html>", "text/html");
            });

            return app;
        }

        static IResult Json(JsonNode node)
        {
            return Results.Content(node.ToJsonString(OneLine), "application/json");
        }
    }
}

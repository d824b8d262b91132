// Stand-in for the game server: an ASP.NET Core minimal app on 127.0.0.1 that answers the paths that the
// client's Network tasks call, from an in-memory state of its players seeded from seed.json beside it.
// Settings (command line `--name value` or environment): port (default 8080), maintenance (when set, every
// API call answers 503 with this message), seed (another data file).
using System.Text;
using System.Text.Json.Nodes;
using GameServer;

var builder = WebApplication.CreateBuilder(args);
var port = builder.Configuration.GetValue("port", 8080);
builder.WebHost.UseUrls("http://127.0.0.1:" + port);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();

var seedPath = app.Configuration["seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json");
Api.Store = new Store(JsonNode.Parse(File.ReadAllText(seedPath)).AsObject());
Api.Config = app.Configuration;

// The gacha detail page is opened as the game server's URL + "/" + "/gachas/{id}/detail".
app.Use((ctx, next) =>
{
    if (ctx.Request.Path.Value.StartsWith("//"))
        ctx.Request.Path = ctx.Request.Path.Value.Substring(1);
    // The client sends the verbs it may not send (PATCH, a GET with a body) as a POST naming the verb in a header.
    var verb = ctx.Request.Headers["X-HTTP-Method-Override"].ToString();
    if (ctx.Request.Method == "POST" && verb != "")
        ctx.Request.Method = verb;
    return next();
});
app.UseRouting();

AuthRoutes.Map(app);
HomeRoutes.Map(app);
CharacterRoutes.Map(app);
ShopRoutes.Map(app);
StoryRoutes.Map(app);
MatchRoutes.Map(app);
SuccessRoutes.Map(app);

// The asset manifest lists two bundles that hold nothing: the master data's, which the client downloads before it
// reads its master tables, and the episodes', which names the resources that story scripts and training ask for
// (the seed's episodeResources) so that their download finds a bundle. Every resource (the tables too) still comes
// from the client's Resources/.
var emptyBundle = Encoding.UTF8.GetBytes("{}");
var emptyHash = Convert.ToHexString(System.Security.Cryptography.MD5.HashData(emptyBundle)).ToLowerInvariant();
var episodeResources = Api.Store.Seed["episodeResources"].DeepClone();
var manifest = new JsonObject
{
    ["categories"] = new JsonObject
    {
        ["master"] = new JsonObject { ["infoList"] = new JsonArray(new JsonObject
        {
            ["category"] = "master", ["name"] = "master", ["hash"] = emptyHash, ["fileSize"] = emptyBundle.Length,
        }) },
        ["episode"] = new JsonObject { ["infoList"] = new JsonArray(new JsonObject
        {
            ["category"] = "episode", ["name"] = "episode", ["hash"] = emptyHash, ["fileSize"] = emptyBundle.Length,
            ["resourcePaths"] = episodeResources.DeepClone(), ["originalPaths"] = episodeResources.DeepClone(),
        }) },
    },
}.ToJsonString();
app.MapGet("/assets/{**path}", (string path) =>
{
    if (path.EndsWith("/master/master") || path.EndsWith("/episode/episode"))
        return Results.Bytes(emptyBundle, "application/octet-stream");
    if (!path.EndsWith("manifest"))
        return Results.NotFound();
    using var buffer = new MemoryStream();
    using (var gzip = new System.IO.Compression.GZipStream(buffer, System.IO.Compression.CompressionLevel.Fastest, true))
        gzip.Write(Encoding.UTF8.GetBytes(manifest));
    return Results.Bytes(buffer.ToArray(), "application/octet-stream");
});
// Banners and web pages: a blank image and a plain page.
app.MapGet("/web/banner/{**path}", () => Results.Bytes(Convert.FromBase64String(
    "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8DwHwAFBQIAX8jx0gAAAABJRU5ErkJggg=="), "image/png"));
app.MapGet("/web/{**path}", (string path) => Results.Content(
    "<html><body><p>" + System.Net.WebUtility.HtmlEncode(path) + "</p></body></html>", "text/html"));
app.MapGet("/contact", () => Results.Content("<html><body><p>contact</p></body></html>", "text/html"));

app.Run();

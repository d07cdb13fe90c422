// AstraCloud: a local stand-in of the Astra configuration service and blob intake, for the example and the tests.
// Usage: AstraCloud <url on 127.0.0.1> <upload folder>
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.IdentityModel.JsonWebTokens;

var uploadFolder = Directory.CreateDirectory(args[1]).FullName;
var configFile = Path.Combine(AppContext.BaseDirectory, "transmission-config.json");

var builder = WebApplication.CreateBuilder();
builder.WebHost.UseUrls(args[0]);
builder.Logging.ClearProviders();
var app = builder.Build();

// Configuration service: the schema configuration of the file, or "use your cache" when the caller has its rule key.
app.MapPost("/transmission/api/v1/configuration", async (HttpRequest request) =>
{
    if (Unauthorized(request) is { } refused)
    {
        return refused;
    }

    var body = await JsonNode.ParseAsync(request.Body);
    var text = await File.ReadAllTextAsync(configFile);
    var file = JsonNode.Parse(text)!;
    var groupKey = Path.GetFileNameWithoutExtension(configFile);
    var ruleKey = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text)))[..16];
    var useCache = (string?)body?["cnfGrpKey"] == groupKey && (string?)body?["cnfRuleKey"] == ruleKey;

    var configuration = new JsonObject { ["ctm"] = file["ctm"]?.DeepClone(), ["usecache"] = useCache, ["rulekey"] = ruleKey, ["enab"] = true };
    if (!useCache)
    {
        configuration["schms"] = file["schms"]!.ToJsonString();
    }
    return Results.Json(new JsonObject { ["cnfgrpkey"] = groupKey, ["enab"] = true, ["transcnf"] = configuration });
});

// Blob intake, on both routes: stores the body under its file name.
foreach (var route in new[] { "blobintake", "ondemandintake" })
{
    app.MapPost($"/{route}/api/v1/payload", async (HttpRequest request) =>
    {
        if (Unauthorized(request) is { } refused)
        {
            return refused;
        }

        foreach (var header in new[] { "fname", "sid", "svid" })
        {
            if (string.IsNullOrEmpty(request.Headers[header]))
            {
                return Error(StatusCodes.Status400BadRequest, 400, $"Missing header {header}.");
            }
        }

        await using (var upload = File.Create(Path.Combine(uploadFolder, Path.GetFileName(request.Headers["fname"].ToString()))))
        {
            await request.Body.CopyToAsync(upload);
        }
        return Results.Json(new JsonObject { ["fcnfref"] = 0 });
    });
}

app.Run();

static IResult? Unauthorized(HttpRequest request)
{
    var authorization = request.Headers.Authorization.ToString();
    if (!authorization.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
    {
        return Error(StatusCodes.Status401Unauthorized, 10001, "Missing bearer token.");
    }

    JsonWebToken token;
    try
    {
        token = new JsonWebTokenHandler().ReadJsonWebToken(authorization["Bearer ".Length..].Trim());
    }
    catch (ArgumentException)
    {
        return Error(StatusCodes.Status401Unauthorized, 10050, "Unreadable token: register the device again.");
    }

    return token.ValidTo < DateTime.UtcNow
        ? Error(StatusCodes.Status401Unauthorized, 10300, "Token expired.", DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString())
        : null;
}

static IResult Error(int status, long code, string message, string? epochServerDateTime = null) =>
    Results.Json(new JsonObject { ["Error"] = new JsonObject { ["Code"] = code, ["Message"] = message, ["epochServerDateTime"] = epochServerDateTime } }, statusCode: status);

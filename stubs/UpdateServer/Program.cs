// A stand-in for the game's update server, not a rebuild of it: it serves the launcher's API
// (shared api.md, named in the README) from the files beside it, so that the launcher can be
// started on a machine of one's own. Its Login is a plain stand-in for the sign-in service.
using System.Security.Cryptography;
using Microsoft.Extensions.FileProviders;

var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();
string files = Path.Combine(app.Environment.ContentRootPath, "files");

app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(files), RequestPath = "/files", ServeUnknownFileTypes = true });

string FileUrl(HttpRequest request, string path) =>
    $"{request.Scheme}://{request.Host}/files/" + string.Join("/", path.Split('/').Select(Uri.EscapeDataString));

// The list is worked out from files/game/ at each request, so a file added there shows at once.
app.MapGet("/launcher/GetGameFiles", (HttpRequest request) =>
{
    string game = Path.Combine(files, "game");
    return Directory.GetFiles(game, "*", SearchOption.AllDirectories).Order().Select(file =>
    {
        string name = Path.GetRelativePath(game, file).Replace('\\', '/');
        using FileStream stream = File.OpenRead(file);
        return new { name, url = FileUrl(request, "game/" + name), size = stream.Length, hash = Convert.ToHexString(MD5.HashData(stream)) };
    }).ToList();
});

app.MapGet("/launcher/GetSlides", (HttpRequest request) =>
    Directory.GetFiles(Path.Combine(files, "slides"), "*.png").Order().Select(file =>
        new { title = Path.GetFileNameWithoutExtension(file), url = FileUrl(request, "slides/" + Path.GetFileName(file)) }));

app.MapGet("/launcher/GetNews", () => Results.Content(File.ReadAllText(Path.Combine(files, "news.json")), "application/json"));

app.MapGet("/launcher/GetLauncherInfo", (HttpRequest request) => new
{
    launcher_version = app.Configuration["LauncherVersion"],
    launcher_url = FileUrl(request, "PL Launcher.exe"),
    updater_version = app.Configuration["UpdaterVersion"],
    updater_url = FileUrl(request, "Updater.exe")
});

app.MapGet("/launcher/GetServerStatus", () => new { server_status = 1 });

app.MapGet("/launcher/GetMagicKey64", () => Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)));

// Only a name and password listed under Accounts in appsettings.json log in.
app.MapPost("/launcher/Login", async (HttpRequest request) =>
{
    IFormCollection form = await request.ReadFormAsync();
    string username = form["username"], password = form["password"];
    if (app.Configuration.GetSection("Accounts").GetChildren().Any(account => account.Key == username && account.Value == password))
        return Results.Json(new { authenticated = true, acessToken = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)), account = new { username }, message = "Logged in" });
    return Results.Json(new { authenticated = false, message = "Wrong name or password" });
});

app.Run();

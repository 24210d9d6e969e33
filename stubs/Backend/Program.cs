// Stand-in for the game's web API server (RequestsManager's hostname; a game's server, not rebuilt): an ASP.NET Core minimal
// API with the requests RequestsManager sends, under the base path /public/, its data in memory (Store.cs).
// Start: dotnet run --project stubs/Backend [-- --seed stubs/Backend/seed.json] [--urls http://127.0.0.1:PORT]
// Bound to http://127.0.0.1:PORT, PORT from the environment variable BACKEND_PORT (default 5080), unless --urls is given.
// The optional seed file (--seed, or the environment variable BACKEND_SEED) gives schools with teachers and their groups.
using System;
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using Backend;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"]))
{
    string port = Environment.GetEnvironmentVariable("BACKEND_PORT");
    builder.WebHost.UseUrls("http://127.0.0.1:" + (string.IsNullOrEmpty(port) ? "5080" : port));
}
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
builder.Services.ConfigureHttpJsonOptions(options =>
{
    options.SerializerOptions.PropertyNamingPolicy = null;
    options.SerializerOptions.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
});
var app = builder.Build();

var store = new Store();
string seed = builder.Configuration["seed"] ?? Environment.GetEnvironmentVariable("BACKEND_SEED");
if (!string.IsNullOrEmpty(seed)) store.Seed(File.ReadAllText(seed));

var api = app.MapGroup("/public");
api.MapPost("/student/in", async (HttpRequest request) =>
{
    var form = await Form(request);
    return store.StudentLogin(form["user_name"], form["password"], form["group_code"].ToString());
});
api.MapPost("/student/nocodein", async (HttpRequest request) =>
{
    var form = await Form(request);
    return store.StudentLogin(form["user_name"], form["password"], null);
});
api.MapPost("/student/{id:int}", async (int id, HttpRequest request) => store.SaveStudent(id, await Form(request)));
api.MapGet("/student/username", (HttpRequest request) => store.CheckUsername(request.Query["user_name"]));
api.MapPost("/student/coins", async (HttpRequest request) =>
{
    var form = await Form(request);
    return store.AddCoins(form["student_id"], form["amount"]);
});
api.MapPost("/student/purchase", async (HttpRequest request) =>
{
    var form = await Form(request);
    return store.SavePurchase(form["student_id"], form["feature_index"], form["variation_index"]);
});
api.MapPost("/student/progress", async (HttpRequest request) =>
{
    var form = await Form(request);
    return store.SaveProgress(form["group_code"], form["data"]);
});
api.MapPost("/user/in", async (HttpRequest request) =>
{
    var form = await Form(request);
    return store.TeacherLogin(form["email"], form["password"]);
});
api.MapPost("/user/{id:int}", async (int id, HttpRequest request) => store.SaveTeacher(id, await Form(request)));
api.MapPost("/studentprogress/retrieveGroupLeaderboard", async (HttpRequest request) =>
{
    var form = await Form(request);
    return store.Leaderboard(form["group_code"], false, null);
});
api.MapPost("/studentprogress/retrieveGroupLeaderboardByContent", async (HttpRequest request) =>
{
    var form = await Form(request);
    return store.Leaderboard(form["group_code"], false, form["app_game_id"].ToString());
});
api.MapPost("/studentprogress/retrieveSchoolLeaderboard", async (HttpRequest request) =>
{
    var form = await Form(request);
    return store.Leaderboard(form["group_code"], true, null);
});
api.MapPost("/studentprogress/retrieveSchoolLeaderboardByContent", async (HttpRequest request) =>
{
    var form = await Form(request);
    return store.Leaderboard(form["group_code"], true, form["app_game_id"].ToString());
});
api.MapPost("/settings", () => Results.Json(new { status = "success" }));
// QueueManager's reachability check fetches the API's own address.
api.MapGet("/", () => Results.Json(new { status = "success" }));

app.Run();

static async Task<IFormCollection> Form(HttpRequest request)
{
    return request.HasFormContentType ? await request.ReadFormAsync() : FormCollection.Empty;
}

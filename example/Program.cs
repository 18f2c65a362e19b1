using Blazored.Toast;
using Microsoft.Extensions.FileProviders;
using Example.Components;

var builder = WebApplication.CreateBuilder(args);
// Serves the library's assets from the build output in every environment, not only Development.
builder.WebHost.UseStaticWebAssets();
builder.Services.AddRazorComponents()
    .AddInteractiveServerComponents()
    // The FileUpload hands the file content to .NET over the hub.
    .AddHubOptions(options => options.MaximumReceiveMessageSize = 16 * 1024 * 1024);
builder.Services.AddBlazoredToast();

var app = builder.Build();
app.UseAntiforgery();
// The stand-ins for the eds-* custom elements, from the repository's stubs/ folder.
app.UseStaticFiles(new StaticFileOptions
{
    FileProvider = new PhysicalFileProvider(Path.Combine(app.Environment.ContentRootPath, "..", "stubs")),
    RequestPath = "/stubs",
});
app.MapStaticAssets();
app.MapRazorComponents<App>().AddInteractiveServerRenderMode();
app.Run();

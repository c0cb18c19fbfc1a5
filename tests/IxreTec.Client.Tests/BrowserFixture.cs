using System.Diagnostics;
using System.Net.Http.Json;
using Microsoft.Playwright;
using Xunit;

namespace IxreTec.Client.Tests
{
    /// <summary>
    /// Starts the account API stand-in and the client as the README does, and one headless
    /// Chromium that the browser tests share; stops all three afterwards.
    /// </summary>
    public sealed class BrowserFixture : IAsyncLifetime
    {
        public const string Client = "http://localhost:5000";
        public const string Api = "http://localhost:5080/";
        public const string AdminPassword = "Admin@1234";
        private readonly List<Process> _servers = [];
        private IPlaywright? _playwright;
        public IBrowser Browser { get; private set; } = null!;

        public async Task InitializeAsync()
        {
            var root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "IxreTec.slnx")))
            {
                root = Path.GetDirectoryName(root)!;
            }
            foreach (var project in new[] { "stubs/WebApi", "src" })
            {
                _servers.Add(Process.Start(new ProcessStartInfo("dotnet", ["run", "--no-build", "--project", project]) { WorkingDirectory = root })!);
            }
            using var http = new HttpClient();
            foreach (var address in new[] { Api, Client })
            {
                for (var tries = 0; ; tries++)
                {
                    try { await http.GetAsync(address); break; }
                    catch (HttpRequestException) when (tries < 240) { await Task.Delay(500); }
                    catch { StopServers(); throw; }
                }
            }
            Assertions.SetDefaultExpectTimeout(15000);
            _playwright = await Playwright.CreateAsync();
            Browser = await _playwright.Chromium.LaunchAsync(new()
            {
                ExecutablePath = "/usr/bin/chromium",
                Args = ["--no-sandbox", "--disable-gpu", "--disable-quic", "--no-first-run", "--disable-background-networking", "--disable-component-update", "--disable-sync"],
            });
        }

        public async Task DisposeAsync()
        {
            await (Browser?.CloseAsync() ?? Task.CompletedTask);
            _playwright?.Dispose();
            StopServers();
        }

        private void StopServers() => _servers.ForEach(server => server.Kill(entireProcessTree: true));

        /// <summary>
        /// A fresh page (empty local storage) that has signed in on the sign-in page.
        /// </summary>
        public async Task<IPage> SignInAsync(string userName = "admin", string password = AdminPassword)
        {
            var page = await (await Browser.NewContextAsync()).NewPageAsync();
            await page.GotoAsync(Client + "/Account/Login");
            await Field(page, "نام کاربری").FillAsync(userName);
            await Field(page, "گذرواژه").FillAsync(password);
            await page.ClickAsync("input[type=submit]");
            return page;
        }

        public static ILocator Field(IPage page, string label) =>
            page.Locator($".form-group:has(> label:text-is('{label}')) input");

        /// <summary>
        /// Registers a user straight through the API, signed in as the seeded admin.
        /// </summary>
        public async Task<string> AddUserAsync(string userName, string password)
        {
            using var http = new HttpClient { BaseAddress = new Uri(Api) };
            var login = await (await http.PostAsJsonAsync("api/Account/Login", new { userName = "admin", password = AdminPassword })).Content.ReadFromJsonAsync<Dictionary<string, object>>();
            http.DefaultRequestHeaders.Authorization = new("Bearer", login!["token"].ToString());
            await http.PostAsJsonAsync("api/Users/Register", new { userName, password, isActive = true, expirationDate = new DateTime(2031, 1, 1) });
            return userName;
        }
    }

    [CollectionDefinition("browser")]
    public class BrowserCollection : ICollectionFixture<BrowserFixture>
    {
    }
}

using Blazor.SubtleCrypto;
using Blazored.LocalStorage;
using IxreTec.Client;
using IxreTec.Client.Infrastructure;
using IxreTec.Client.Services;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");

builder.Services.AddBlazoredLocalStorage();
builder.Services.AddSubtleCrypto(builder.Configuration["CryptoKey"]!);
builder.Services.AddAuthorizationCore();
builder.Services.AddCascadingAuthenticationState();
// UserService casts the provider back to JwtAuthenticationProvider to raise the login notice.
builder.Services.AddScoped<AuthenticationStateProvider, JwtAuthenticationProvider>();
builder.Services.AddTransient<CustomHttpHandler>();
builder.Services.AddHttpClient("ZenbetixWebAPI", client => client.BaseAddress = new Uri(builder.Configuration["WebApiAddress"]!))
    .AddHttpMessageHandler<CustomHttpHandler>();
builder.Services.AddScoped<IUserService, UserService>();

await builder.Build().RunAsync();

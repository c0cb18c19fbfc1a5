// Stand-in for the Blazor.SubtleCrypto package, which no registry here serves: AES-GCM encryption
// of strings through the browser's crypto.subtle (wwwroot/subtleCrypto.js), under one key.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;

namespace Blazor.SubtleCrypto
{
    /// <summary>
    /// An encryption result: Status tells whether it worked, Value holds the cipher text.
    /// </summary>
    public class CryptoResult
    {
        public bool Status { get; set; }
        public string Value { get; set; } = "";
    }

    public interface ICryptoService
    {
        Task<CryptoResult> EncryptAsync(string text);
        Task<string> DecryptAsync(string cipherText);
    }

    public class CryptoService(IJSRuntime jsRuntime, string key) : ICryptoService
    {
        private Task<IJSObjectReference>? _module;

        private Task<IJSObjectReference> Module =>
            _module ??= jsRuntime.InvokeAsync<IJSObjectReference>("import", "./_content/Blazor.SubtleCrypto/subtleCrypto.js").AsTask();

        public async Task<CryptoResult> EncryptAsync(string text)
        {
            try
            {
                var value = await (await Module).InvokeAsync<string>("encrypt", key, text);
                return new CryptoResult { Status = true, Value = value };
            }
            catch (JSException)
            {
                return new CryptoResult { Status = false };
            }
        }

        /// <summary>
        /// Null or empty cipher text gives null, so nothing stored reads as nothing.
        /// </summary>
        public async Task<string> DecryptAsync(string cipherText)
        {
            if (string.IsNullOrEmpty(cipherText))
            {
                return null!;
            }
            return await (await Module).InvokeAsync<string>("decrypt", key, cipherText);
        }
    }

    public static class CryptoServiceCollectionExtensions
    {
        public static IServiceCollection AddSubtleCrypto(this IServiceCollection services, string key) =>
            services.AddScoped<ICryptoService>(sp => new CryptoService(sp.GetRequiredService<IJSRuntime>(), key));
    }
}

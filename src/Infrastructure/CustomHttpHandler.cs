/*
 * Adds the stored bearer token to outgoing API requests and handles rejected ones. Each send reads
 * the encrypted login response from local storage and decrypts it. Unless the path mentions login,
 * it sets the Authorization header from that response's token. A 401 reply wipes local storage and
 * sends the user to the login page.
 */
using Blazor.SubtleCrypto;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Newtonsoft.Json;
using IxreTec.Client.Models;
using System.Net;

namespace IxreTec.Client.Infrastructure
{
    public class CustomHttpHandler : DelegatingHandler
    {
        private ILocalStorageService _localStorageService;
        private ICryptoService _cryptoService;
        private NavigationManager _navigationManager;

        public CustomHttpHandler(ILocalStorageService localStorageService, ICryptoService cryptoService, NavigationManager navigationManager)
        {
            _localStorageService = localStorageService;
            _cryptoService = cryptoService;
            _navigationManager = navigationManager;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var jsonResult = await _localStorageService.GetItemAsStringAsync(Constans.JWTKey);
            var decryptedJson = await _cryptoService.DecryptAsync(jsonResult);
            // Login requests go out without a header, so signing in works before any token is
            // stored; the match ignores case, so "api/Account/Login" counts.
            if (!request.RequestUri.AbsolutePath.Contains("login", StringComparison.OrdinalIgnoreCase))
            {
                var token = JsonConvert.DeserializeObject<AuthenticationResponse>(decryptedJson);
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token.Token);
            }

            var result = await base.SendAsync(request, cancellationToken);

            if (result.StatusCode == HttpStatusCode.Unauthorized)
            {
                // Removes every local-storage entry, not only the token key.
                await _localStorageService.ClearAsync();
                _navigationManager.NavigateTo("/Account/Login",false,false);
            }

            return result;
        }
    }
}

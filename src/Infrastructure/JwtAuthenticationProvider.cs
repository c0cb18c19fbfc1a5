/*
 * Supplies Blazor's authentication state from the encrypted login response in local storage. With
 * nothing stored the user is anonymous. Otherwise the value is decrypted and deserialized, its JWT
 * is read, and the token's claims form an identity of type "JwtAuth". The login and logout methods
 * push a new state to subscribers. Login must run after the token is saved, since it re-reads
 * storage.
 */
using Blazor.SubtleCrypto;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.Authorization;
using Newtonsoft.Json;
using IxreTec.Client.Models;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;

namespace IxreTec.Client.Infrastructure
{
    public class JwtAuthenticationProvider : AuthenticationStateProvider
    {
        private ILocalStorageService _localStorageService;
        private ICryptoService _cryptoService;
        /// <summary>
        /// A single unauthenticated state, reused for empty storage and for logout.
        /// </summary>
        private readonly AuthenticationState _anonymous;

        public JwtAuthenticationProvider(ILocalStorageService localStorageService, ICryptoService cryptoService)
        {
            _localStorageService = localStorageService;
            _cryptoService = cryptoService;
            _anonymous = new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity()));
        }

        public override async Task<AuthenticationState> GetAuthenticationStateAsync()
        {
            string cacheResult = await _localStorageService.GetItemAsStringAsync(Constans.JWTKey);
            if (string.IsNullOrWhiteSpace(cacheResult))
            {
                return _anonymous;
            }

            // The non-empty authentication type is what marks this identity as authenticated.
            return new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity(await GenerateClaimsAsync(cacheResult), "JwtAuth")));
        }

        public void NotifyUserLogin()
        {
            NotifyAuthenticationStateChanged(GetAuthenticationStateAsync());
        }

        public void NotifyUserLogout()
        {
            NotifyAuthenticationStateChanged(Task.FromResult(_anonymous));
        }

        public async Task<IEnumerable<Claim>> GenerateClaimsAsync(string encryptData)
        {
            string res = await _cryptoService.DecryptAsync(encryptData);
            var token = JsonConvert.DeserializeObject<AuthenticationResponse>(res);


            JwtSecurityTokenHandler handler = new JwtSecurityTokenHandler();
            // Only parses the token string into header and payload; the claims come straight from
            // the payload.
            var jwt = handler.ReadJwtToken(token.Token);
            return jwt.Claims;
        }
    }

}

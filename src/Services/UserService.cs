/*
 * Calls the account API for login and user administration, creating the named HTTP client from the
 * factory on each call. Login is the only method here with side effects. On success it encrypts
 * and stores the whole response, then tells the authentication provider to refresh. The other
 * methods send or fetch JSON and return the deserialized body. The password change returns only
 * whether the status code was a success.
 */
using Blazor.SubtleCrypto;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.Authorization;
using Newtonsoft.Json;
using IxreTec.Client.Infrastructure;
using IxreTec.Client.Models;
using System.Net.Http.Json;

namespace IxreTec.Client.Services
{
    /// <summary>
    /// Wraps every account API call through the named "ZenbetixWebAPI" client.
    /// </summary>
    public class UserService : IUserService
    {

        private IHttpClientFactory _httpClientFactory;
        private ICryptoService _cryptoService;
        private AuthenticationStateProvider _authenticationStateProvider;
        private ILocalStorageService _localStorageService;

        public UserService(IHttpClientFactory httpClientFactory, ICryptoService cryptoService, AuthenticationStateProvider authenticationStateProvider, ILocalStorageService localStorageService)
        {
            _httpClientFactory = httpClientFactory;
            _cryptoService = cryptoService;
            _authenticationStateProvider = authenticationStateProvider;
            _localStorageService = localStorageService;
        }

        public async Task<AuthenticationResponse> GetTokenAsync(LoginViewModel login)
        {
            // If CustomHttpHandler is on this client, the "Login" in this path makes it send the
            // request without a bearer header.
            var response = await _httpClientFactory.CreateClient("ZenbetixWebAPI").PostAsJsonAsync("api/Account/Login", login);
            var result = await response.Content.ReadFromJsonAsync<AuthenticationResponse>();
            // The body is read whatever the status; only its IsSuccess flag decides whether
            // anything is stored.
            if (result.IsSuccess)
            {
                var jsonData = JsonConvert.SerializeObject(result);
                var encryptedJson = await _cryptoService.EncryptAsync(jsonData);

                // If encryption reports failure, nothing is stored and no notification is raised,
                // but the server's response is still returned.
                if (encryptedJson.Status)
                {
                    // Storing must come before the notification, because NotifyUserLogin re-reads
                    // this key to build the new state; the cast throws unless the registered
                    // provider is a JwtAuthenticationProvider.
                    await _localStorageService.SetItemAsStringAsync(Constans.JWTKey, encryptedJson.Value);
                    ((JwtAuthenticationProvider)_authenticationStateProvider).NotifyUserLogin();
                }
            }
            return result;
        }

        public async Task<List<ApplicationUsersViewModel>> GetAllUsersAsync()
        {
            // GetFromJsonAsync throws HttpRequestException on a non-success status instead of
            // returning null.
            var users = await _httpClientFactory.CreateClient("ZenbetixWebAPI").GetFromJsonAsync<List<ApplicationUsersViewModel>>("/api/users/GetAllUsers");
                return users;
        }

        public async Task<RegistrationResponse> RegisterAsync(RegistrationRequest request)
        {
            var response = await _httpClientFactory.CreateClient("ZenbetixWebAPI").PostAsJsonAsync("/api/Users/Register", request);
            var result = await response.Content.ReadFromJsonAsync<RegistrationResponse>();
            return result;
        }

        public async Task<DeleteUserResponse> DeleteUserAsync(string userId)
        {
            // Deletion is sent as a GET, with the id appended to the path.
            var response = await _httpClientFactory.CreateClient("ZenbetixWebAPI").GetAsync("/api/Users/DeleteUser/" + userId);
            var result = await response.Content.ReadFromJsonAsync<DeleteUserResponse>();
            return result;
        }

        /// <summary>
        /// Returns whether the server accepted the change.
        /// </summary>
        public async Task<bool> ChangeUserPassword(ChangePasswordRequest request)
        {
           var response =  await _httpClientFactory.CreateClient("ZenbetixWebAPI").PostAsJsonAsync("/api/Users/ChangePassword", request);
           return response.IsSuccessStatusCode;
        }

        public async Task<UserInfoResponse> GetUserInfoAsync(string userId)
        {
            var respose = await _httpClientFactory.CreateClient("ZenbetixWebAPI").GetAsync("api/Users/UserInfo/" + userId);
            var result = await respose.Content.ReadFromJsonAsync<UserInfoResponse>();
            return result;
        }

        public async Task<UpdateUserResponse> UpdateUserAsync(UpdateUserRequest updateUserRequest)
        {
            var response = await _httpClientFactory.CreateClient("ZenbetixWebAPI").PostAsJsonAsync("/api/Users/UpdateUser", updateUserRequest);
            var result = await response.Content.ReadFromJsonAsync<UpdateUserResponse>();
            return result;
        }
    }
}

/*
 * Contract for the client's account and user-management calls: login, listing, registration,
 * deletion, password change, and fetching and updating one user. UserService implements it over
 * HTTP.
 */
using Microsoft.AspNetCore.Authorization;
using IxreTec.Client.Models;

namespace IxreTec.Client.Services
{
    public interface IUserService
    {
        Task<AuthenticationResponse> GetTokenAsync(LoginViewModel login);
        Task<List<ApplicationUsersViewModel>> GetAllUsersAsync();
        Task<RegistrationResponse> RegisterAsync(RegistrationRequest request);
      
        Task<DeleteUserResponse> DeleteUserAsync(string userId);
        Task<bool> ChangeUserPassword(ChangePasswordRequest request);
        Task<UserInfoResponse> GetUserInfoAsync(string userId);
        Task<UpdateUserResponse> UpdateUserAsync(UpdateUserRequest updateUserRequest);
    }
}

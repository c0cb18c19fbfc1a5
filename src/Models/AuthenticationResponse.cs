/*
 * Login result from the server. UserService serializes the whole object, encrypts it and stores
 * it, and the handler and authentication provider later read Token back out.
 */
namespace IxreTec.Client.Models
{
    public class AuthenticationResponse
    {
        public AuthenticationResponse(string message, string token, bool isSuccess,string tokenExpirationDateTime)
        {
            this.Message = message;
            this.Token = token;
            this.IsSuccess = isSuccess;
            this.TokenExpirationDateTime = tokenExpirationDateTime;
        }
        public string Message { get; set; }
        public string Token { get; set; }
        public bool IsSuccess { get; set; }
        public string TokenExpirationDateTime { get; set; }
    }
}

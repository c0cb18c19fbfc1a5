/*
 * Body for registering a user, checked by RegistrationRequestValidator; ExpirationDate is typed
 * object, so it serializes as whatever runtime value it holds.
 */
namespace IxreTec.Client.Models
{
    public class RegistrationRequest
    {
        public string UserName { get; set; }
        public string? Password { get; set; }
        public string? RePassword { get; set; }
        public bool IsActive { get; set; }
        public object ExpirationDate { get; set; }


    }
}

/*
 * Body posted to the change-password endpoint for the given user id.
 */
namespace IxreTec.Client.Models
{
    public class ChangePasswordRequest
    {
        public string? UserId { get; set; }

        public string? Password { get; set; }
        public string? RePassword { get; set; }
    }
}

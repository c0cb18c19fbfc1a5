/*
 * Server reply to registration: the new user's id and name, a success flag and a message.
 */
namespace IxreTec.Client.Models
{
    public class RegistrationResponse
    {
        public string? UserId { get; set; }
        public string? UserName { get; set; }
        public bool IsSuccess { get; set; }
        public string? Message { get; set; }
    }

}

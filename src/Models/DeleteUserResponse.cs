/*
 * Server reply to a user deletion, carrying only a message.
 */
namespace IxreTec.Client.Models
{
    public class DeleteUserResponse
    {
        public string? Message { get; set; }
       
    }
}

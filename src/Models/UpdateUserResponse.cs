/*
 * Server reply to an update, holding the message passed to its constructor.
 */
namespace IxreTec.Client.Models
{
    public class UpdateUserResponse
    {
        public UpdateUserResponse(string message)
        {
            Message = message;
        }

        public string Message { get; set; }
    }
}

/*
 * One user's details, fetched by id from the user-info endpoint.
 */
namespace IxreTec.Client.Models
{
    public class UserInfoResponse
    {
        public string? UserId { get; set; }
        public string? UserName { get; set; }
        public bool IsActive { get; set; }
        public DateTime ExpirationDate { get; set; }
    }
}

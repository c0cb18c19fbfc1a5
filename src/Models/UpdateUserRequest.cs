/*
 * Body posted to the update-user endpoint, carrying the editable fields of one user.
 */
namespace IxreTec.Client.Models
{
    public class UpdateUserRequest
    {
        public string UserId { get; set; }
        public string UserName { get; set; }
        public bool IsActive { get; set; }
        public DateTime ExpirationDate { get; set; }
    }
}

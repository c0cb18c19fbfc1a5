/*
 * One row of the user list returned by the all-users endpoint.
 */
namespace IxreTec.Client.Models
{

    public class ApplicationUsersViewModel
    {
        public string UserId { get; set; }
        public string? UserName { get; set; }
        public bool IsActive { get; set; }
        public DateTime ExpirtionDate { get; set; }
    }


}

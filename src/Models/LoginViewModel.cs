/*
 * Credentials posted as JSON to the login endpoint.
 */
namespace IxreTec.Client.Models
{
    public class LoginViewModel
    {
      
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}

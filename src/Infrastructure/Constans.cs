/*
 * Holds the local-storage key under which the encrypted login response is kept.
 */
namespace IxreTec.Client.Infrastructure
{
    public class Constans
    {
        public const string JWTKey = "JWT";
    }
}

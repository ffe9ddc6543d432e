/*
 * Holds a login name and a password as two settable strings.
 */
namespace GarneBex.BusinessObjects.Security
{
    public class UserAuthenticationContract
    {
        public string LoginName { get; set; }
        public string Password { get; set; }
    }
}

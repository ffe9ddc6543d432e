/*
 * Plain data holder pairing a numeric user id with an email and an access key.
 */
namespace GarneBex.BusinessObjects.Confirmation.Entity
{
    public class ConfirmationUser
    {
        public int userId { get; set; }
        public string email { get; set; }
        public string accessKey { get; set; }
    }
}

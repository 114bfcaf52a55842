/*
 * Holds an email passcode's identifier, id and recipient.
 */
namespace NordeBex.ClientLib.UserService
{
    class EmailOnetimePasscodeBegin
    {
        public string CodeIdentifier;
        public string CodeId;
        public string Recipient;
    }
}

/*
 * Result codes 0 to 10; Success is zero, so any Result field never assigned reads as Success.
 */
namespace NordeBex.ClientLib.UserService
{
    enum RemoteResponseExecutionResultEnum
    {
        Success = 0,
        UnknownUser = 1,
        WrongPassword = 2,
        Collision = 3,
        NotValidated = 4,
        TokenFail = 5,
        Fail = 6,
        ServerError = 7,
        AliasCollision = 8,
        IllegalOperation = 9,
        IllegalForRealm = 10
    }
}

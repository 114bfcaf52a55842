/*
 * Carries a list of company names with message and result.
 */
using System.Collections.Generic;

namespace NordeBex.ClientLib.UserService
{
    class ResponseCompany
    {
        public List<string> CompanyNames;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}

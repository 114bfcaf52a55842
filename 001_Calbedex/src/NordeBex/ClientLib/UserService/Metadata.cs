/*
 * Holds a super admin user and granted permissions; only the permission list is marked not
 * required.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NordeBex.ClientLib.UserService
{
    class Metadata
    {
        public ViewUser SuperAdminUser;
        [DataMember(IsRequired = false)]
        public List<PermissionEnum> GrantedPermissions;
    }
}

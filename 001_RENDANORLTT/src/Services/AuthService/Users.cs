/*
 * Holds the XML-serialized user and role lists and answers whether a user may use a privilege. A
 * user's role name selects a Role. Its list of UserPrivilege entries maps each privilege to a
 * flag, and the master user with the master role bypasses these checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace RENDANOR.LTT.Services.AuthService
{
    /// <summary>
    /// Userverwaltung in Config-File
    /// </summary>
    public class UserConfig
    {
        /// <summary>
        /// Each entry is serialized as a repeated Role element, with no wrapping list element.
        /// </summary>
        [XmlElement(ElementName = "Role")]
        public List<Role> Roles; // Rollen-Name, welche Privilegien haben sie (Erstellen, Löschen, ...)

        [XmlElement(ElementName = "User")]
        public List<User> Users; // User-Name mit Rolle

        public UserConfig()
        {
            Roles = new List<Role>();
            Users = new List<User>();
        }

        /// <summary>
        /// Looks up the first role whose name equals the user's role. An unknown role, or one
        /// without a privilege list, gives false.
        /// </summary>
        public bool UserHasPrivilege(User user, UserPrivileges privilege)
        {
            if (UserManager.MasterUser.Equals(user.Name) && UserManager.MasterRole.Equals(user.Role))
                return true;
            if (Roles == null)
                return false;
            Role selectedRole = Roles.Where(x => x.Name.Equals(user.Role)).FirstOrDefault();
            if (selectedRole == null || selectedRole.Privileges == null)
                return false;
            return selectedRole.HasPrivilege(privilege);
        }

        /// <summary>
        /// Adds an entry, left at the default false, for each enum value a role lacks, so every
        /// role covers all privileges. Existing entries keep their values.
        /// </summary>
        public void UpdatePrivileges()
        {
            foreach (var role in Roles)
            {
                var roleNames = role.Privileges.Select(x => x.Name).ToList();
                foreach (var userPriv in (Enum.GetValues(typeof(UserPrivileges)).Cast<UserPrivileges>().ToList()).Except(roleNames))
                {
                    role.Privileges.Add(new UserPrivilege(userPriv));
                }
            }
        }
    }


    public class User
    {
        public string Name { get; set; }
        public string Role { get; set; }

        /// <summary>
        /// Default Constructor für den XML-Seriallizer
        /// </summary>
        public User()
        { }
    }

    public class Role
    {
        public string Name { get; set; }
        public List<UserPrivilege> Privileges { get; set; }

        public Role()
        { }

        /// <summary>
        /// Starts a new role with every privilege present and set to false.
        /// </summary>
        public Role(string name)
        {
            Name = name;
            Privileges = new List<UserPrivilege>();
            foreach (UserPrivileges priv in (Enum.GetValues(typeof(UserPrivileges)).Cast<UserPrivileges>().ToList()))
            {
                Privileges.Add(new UserPrivilege() { Name = priv, Value = false });
            }
        }

        /// <summary>
        /// Uses the first entry for the privilege; a missing entry means the privilege is not
        /// granted.
        /// </summary>
        public bool HasPrivilege(UserPrivileges priv)
        {
            UserPrivilege privilege = Privileges.Where(x => x.Name == priv).FirstOrDefault();
            if (privilege == null)
                return false;
            return privilege.Value;
        }
    }

    public class UserPrivilege
    {
        public UserPrivileges Name { get; set; }
        public bool Value { get; set; }

        public UserPrivilege()
        {

        }

        public UserPrivilege(UserPrivileges priv)
        {
            Name = priv;
        }
    }
}

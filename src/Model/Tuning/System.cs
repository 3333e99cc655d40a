/*
 * Plain settings holders for system, DNS, HA, NTP, user, authentication server, syslog and SNMP
 * sections, with no behavior beyond HasContent checks. Each HasContent method reports whether its
 * section carries any value. Most treat null and empty strings as unset and return false only when
 * every field they check is unset, while SystemNTP looks at its server list alone. The
 * DefaultValue attributes describe the value a serializer or designer treats as the default but do
 * not assign it, so an unset string property is still null after construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace DalneTec.Model.Tuning
{
    public class SystemGlobal
    {
        [DefaultValue("")]
        public string Hostname { set; get; }
        [DefaultValue("")]
        public string Timezone { set; get; }

        /// <summary>
        /// Returns false only when both Hostname and Timezone are null or empty; either one set,
        /// even Timezone alone, makes the section count as present.
        /// </summary>
        public bool HasContent()
        {
            if (string.IsNullOrEmpty(Hostname) && string.IsNullOrEmpty(Timezone))
            {
                return false;
            }
            return true;
        }

    }
    public class SystemDns
    {
        [DefaultValue("")]
        public string PrimaryDns{ set; get; }
        [DefaultValue("")]
        public string SecondaryDns { set; get; }
        [DefaultValue("")]
        public string LocalDomain { set; get; }
        /// <summary>
        /// Any one of the three strings being non-empty is enough; a section with only LocalDomain
        /// set still returns true.
        /// </summary>
        public bool HasContent()
        {
            if (string.IsNullOrEmpty(PrimaryDns) && string.IsNullOrEmpty(SecondaryDns) && string.IsNullOrEmpty(LocalDomain))
            {
                return false;
            }
            return true;
        }
    }
    public class SystemHA
    {
        [DefaultValue("")]
        public string  GroupName { set; get; }
        [DefaultValue("")]
        public string GroupID { set; get; }
        [DefaultValue("")]       
        public string Password { set; get; }
        /// <summary>
        /// Has no DefaultValue and no initializer, so this list is null until assigned; HasContent
        /// treats null and an empty list the same.
        /// </summary>
        public List<string> MoniterIF { set; get; }
        [DefaultValue("")]
        public string SyncConfig { set; get; }
        /// <summary>
        /// HasContent treats values of zero or below as unset, so Arps = 0 and HbInterval = -1 both
        /// leave these two fields counted as empty.
        /// </summary>
        public int Arps { set; get; }
        public int HbInterval { set; get; }
        /// <summary>
        /// HasContent only checks the count of this dictionary and does not ask each HASubUnit
        /// whether it has content, so one empty sub-unit still makes the section present.
        /// </summary>
        public Dictionary<string, HASubUnit> SubUnit { set; get; }

        /// <summary>
        /// Every field must be unset for false. For example, all strings empty, MoniterIF empty,
        /// Arps 0, HbInterval 0 and SubUnit null returns false, but changing HbInterval to 1 alone
        /// returns true.
        /// </summary>
        public bool HasContent()
        {
            if (string.IsNullOrEmpty(GroupName) && string.IsNullOrEmpty(GroupID) &&
                  string.IsNullOrEmpty(Password) && (MoniterIF == null || MoniterIF.Count <= 0)
                  && string.IsNullOrEmpty(SyncConfig) && Arps <= 0 && HbInterval <= 0 && (SubUnit == null || SubUnit.Count <= 0))
            {
                return false;
            }
            return true;

        }
    }
    /// <summary>
    /// Uses public fields instead of properties; the DefaultValue attributes on them still assign
    /// nothing, so these fields start as null.
    /// </summary>
    public class HASubUnit
    {
        [DefaultValue("")]
        public string ID;
        [DefaultValue("")]
        public string Priority;
        public List<FInterface> Interface;

        public bool HasContent()
        {
            if (string.IsNullOrEmpty(ID) && string.IsNullOrEmpty(Priority) &&
                (Interface == null || Interface.Count <= 0))
            {
                return false;
            }
            return true;
        }

    }

    public class SystemNTP
    {
        [DefaultValue("")]
        public string NTPSyncEnable { set; get; }
        [DefaultValue("")]
        public string NTPSyncInterval { set; get; }
        [DefaultValue("")]
        public string NTPServerType { set; get; }
        [DefaultValue("")]
        public string NTPInterface { set; get; }
        public List<string> ServerList { set; get; }
        /// <summary>
        /// Only ServerList decides the result: NTPSyncEnable or the other strings set with a null
        /// or empty server list still gives false.
        /// </summary>
        public bool HasContent()
        {
            if (ServerList != null && ServerList.Count > 0)
            {
                return true;
            }
            return false;
        }
    }

    public class Radiuse
    {
        public string Name { set; get; }
        [DefaultValue("")]
        public string Port { set; get; }
        [DefaultValue("")]
        public string Secret { set; get; }
        [DefaultValue("")]
        public string Server { set; get; }
        [DefaultValue("")]
        public string BackupSecret { set; get; }
        [DefaultValue("")]
        public string BackupServer { set; get; }
        [DefaultValue("")]
        public string Timeout { set; get; }
        /// <summary>
        /// Unlike the string properties, a bool is false after construction anyway, so this
        /// attribute matches the runtime default.
        /// </summary>
        [DefaultValue(false)]
        public bool SecretEncrypted { set; get; }
    }
    public class Tacacs
    {
        public string Name { set; get; }
        [DefaultValue("")]
        public string Port { set; get; }
        [DefaultValue("")]
        public string Key { set; get; }
        [DefaultValue("")]
        public string Server { set; get; }
        [DefaultValue(false)]
        public bool KeyEncrypted { set; get; }
    }
    public class Ldap
    {
        public string Name { set; get; }
        [DefaultValue("")]
        public string Port { set; get; }
        [DefaultValue("")]
        public string Server { set; get; }
        [DefaultValue("")]
        public string CN { set; get; }
        [DefaultValue("")]
        public string DN { set; get; }
        [DefaultValue("")]
        public string UserDN { set; get; }
        [DefaultValue("")]
        public string Password { set; get; }
    }

    public class UserLocal
    {
        public string Name { set; get; }
        [DefaultValue("")]
        public string Type { set; get; }
        [DefaultValue("")]
        public string RadiusServer { set; get; }
        [DefaultValue("")]
        public string LdapServer { set; get; }
        [DefaultValue("")]
        public string TacacsServer { set; get; }
        [DefaultValue("")]
        public string Password { set; get; }
        public string Warning { set; get; }
        [DefaultValue("")]
        public bool Status { set; get; }
        [DefaultValue("")]
        public string RSAKey { set; get; }
        [DefaultValue("")]
        public string DSAKey { set; get; }
        [DefaultValue("")]
        public string Class { set; get; }
    }

    public class UserClassType
    {
        [DefaultValue("")]
        public string ClassName { set; get; }
        [DefaultValue("")]
        public string TimeOut { set; get; }
        public List<string> PermissionList { get; set; }
    }


    public class SyslogHostType
    {
        [DefaultValue("")]
        public string Host { set; get; }
        [DefaultValue("")]
        public string Any { set; get; }
        [DefaultValue("")]
        public string Author { set; get; }
        [DefaultValue("")]
        public string SrcAddr { set; get; }
    }

    public class SNMPInfoType
    {
        [DefaultValue("")]
        public string Status { set; get; }
        [DefaultValue("")]
        public string Contact { set; get; }
        [DefaultValue("")]
        public string Location { set; get; }
        /// <summary>
        /// Written as the positive test: true as soon as Status, Contact or Location is non-empty,
        /// which gives the same result as the negated form used by the other HasContent methods.
        /// </summary>
        public bool HasContent()
        {
            if(!string.IsNullOrEmpty(Status) || !string.IsNullOrEmpty(Contact)
                || !string.IsNullOrEmpty(Location))
            {
                return true;
            }
            return false;
        }
    }

    public class SNMPCommunityType
    {
        [DefaultValue("")]
        public string Name { set; get; }
        [DefaultValue("")]
        public string TrapV1Status { set; get; }
        [DefaultValue("")]
        public string TrapV2Status { set; get; }
        public List<string> Targets { set; get; }
        public List<string> Clients { set; get; }
    }
    
    public class UserGroup
    {
        public string Name { set; get; }
        [DefaultValue("")]
        public string Type { set; get; }
        public List<string> MemberList { set; get; }
        public List<string> MatchList { set; get; }
    }

    public class UserGroupMatch
    {
        public string Name { set; get; }
        public int MatchID { set; get; }
        [DefaultValue("")]
        public string GroupName { set; get; }
        [DefaultValue("")]
        public string ServerName { set; get; }
    }

}

/*
 * Plain holders: a device user's name, password and byte id, and a wrapper around the
 * tag_role_group struct that a device returns.
 */
using static DSP.Protocol.DataStructs;

namespace DSP.Models
{
    /// <summary>
    /// 设备用户
    /// </summary>
    public class UserClass
    {
        public string UserName { get; set; }
        public string UserPwd { get; set; }
        public byte UserId { get; set; }
    }

    /// <summary>
    /// 设备返回的用户角色组
    /// </summary>
    public class Userice
    {
        public tag_role_group RoleGroup;

        public Userice(tag_role_group roleGroup)
        {
            RoleGroup = roleGroup;
        }
    }
}

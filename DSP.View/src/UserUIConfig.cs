/*
 * Holds the designer's project data as one Serializable object graph: the page list, the template,
 * and the global, menu and root settings.
 */
using System;
using System.Collections.Generic;
using DSP.Models;
using DSP.User.Models;

namespace DSP.View
{
    /// <summary>
    /// 界面设计器的工程文件（二进制序列化）：各页面、设计模板及全局、菜单、权限配置
    /// </summary>
    [Serializable]
    public class UserUIConfig
    {
        /// <summary>
        /// Starts as an empty list, so pages can be added without a null check.
        /// </summary>
        public List<UserPage> ListUserPages = new List<UserPage>();
        public DesignerTemplate Template;
        public UserGlobalConfig GlobalConfigData;
        public object MenuConfigData;
        public RootConfig RootConfigData;
    }

    /// <summary>
    /// 全局配置：是否启用全局背景及背景内容
    /// </summary>
    [Serializable]
    public class UserGlobalConfig
    {
        public bool IsEnable;
        public UserImage GlobalBackground = new UserImage();

        public UserGlobalConfig Clone()
        {
            // The copy takes the result of GlobalBackground.Clone() rather than the original
            // reference.
            return new UserGlobalConfig { IsEnable = IsEnable, GlobalBackground = (UserImage)GlobalBackground.Clone() };
        }
    }
}

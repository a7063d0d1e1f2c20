/*
 * Serializable container that holds a list of per-device UI configuration items.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DSP.Config
{
    [Serializable]
    public class UserUIConfig
    {
        public List<UserUIConfigItem> ListUserUI;

    }
}

/*
 * Serializable access settings made of a root switch and a user list; each User holds a name, a
 * password and a list of enabled page numbers.
 */
using System.Collections.Generic;
using DSP.Protocol;

namespace DSP.Models
{
    [System.Serializable]
    public class RootConfig
    {
        public bool enableRoot;
        private List<User> listUsers;
        public RootConfig()
        {
            listUsers = new List<User>();
        }
    }

    [System.Serializable]
    public class User
    {
        public string userName;
        public string pwd;
        public List<int> enablePages;

        public User()
        {
            // A new user gets an empty page list rather than null.
            enablePages = new List<int>();
        }
    }
}

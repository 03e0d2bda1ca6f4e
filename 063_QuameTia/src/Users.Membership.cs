using System;
using System.Web.Security;

namespace QuameTia
{
    /// <summary>
    /// The signed-in back-office user, looked up by membership user name: the Pub_User row whose
    /// User_UserID is the membership user's key, and the company of SelectUser_Company.
    /// </summary>
    public class Users
    {
        public long User_ID { get; set; }
        public string User_FName { get; set; }
        public string User_LName { get; set; }
        public string User_Permission { get; set; }

        public static Users SelectUser(string UserName)
        {
            Pub_User user = Pub_User.SelectPub_User(User_UserID: (Guid)Membership.GetUser(UserName).ProviderUserKey);
            return new Users { User_ID = user.User_ID, User_FName = user.User_FName, User_LName = user.User_LName, User_Permission = user.User_Permission };
        }

        public static long SelectUser_Company_Ref(string UserName)
        {
            return Pub_Company.SelectUser_Company(UserName).Company_ID;
        }
    }
}

/*
 * Runs Program.Login with the shop server set to different seller statuses and checks the message
 * it returns. ForgetUser clears User's cached instance so each login asks the server again.
 */
using System;
using System.Net;
using System.Reflection;
using GalveVan.Config;
using GalveVan.Lib.DB;
using GalveVan.Logic.User;
using GalveVan.UI;
using Xunit;

namespace GalveVan.Tests.UI
{
    /// <summary>
    /// The program's start (Program.Login) against the shop-server stand-in, in a temporary start folder.
    /// </summary>
    [Collection("ApplicationConfig")]
    public class StartTests : IDisposable
    {
        private readonly StartFolder folder = new StartFolder();
        private readonly ShopStandIn shop = new ShopStandIn();

        public void Dispose()
        {
            // Cleared first so no later test picks up a user from this folder.
            ForgetUser();
            shop.Dispose();
            folder.Dispose();
        }

        /// <summary>User.Instance asks the server again on its next use.</summary>
        public static void ForgetUser()
        {
            // Sets the private static field user to null.
            typeof(User).GetField("user", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        private string LoginAs(int status)
        {
            shop.Server.Seller["status"] = status;
            ForgetUser();
            return Program.Login();
        }

        [Fact]
        public void LoginGoesOnForASellerAndEndsWithApplicationConfigsMessageOtherwise()
        {
            Assert.Null(LoginAs(UserStatus.SELLER));
            Assert.Equal(ApplicationConfig.TIP_NOT_SELLER, LoginAs(UserStatus.NOT_SELLER));
            Assert.Equal(ApplicationConfig.TIP_FREEZE, LoginAs(UserStatus.SELLER | UserStatus.SELLER_FREEZE));

            // A database version that is not accepted makes start-up fail as fatal.
            DatabaseHelper.U_Instance.ExcuteNonQuery("update db_version set version='1.4.x'");
            Assert.Equal(ApplicationConfig.TIP_INIT_FATAL, LoginAs(UserStatus.SELLER));

            // Nothing answers on port 1; shop.Dispose later restores the proxy saved at
            // construction.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:1");
            Assert.Equal(ApplicationConfig.CONNECT_FAIL_INFO, LoginAs(UserStatus.SELLER));
        }
    }
}

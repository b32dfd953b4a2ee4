using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using GalveVan.Config;
using GalveVan.Logic.Classes;
using GalveVan.Logic.User;
using GalveVan.UI.Forms;

namespace GalveVan.UI
{
    /// <summary>
    /// The program's start: the seller logs in, the class tree is brought up to the server's, then
    /// the template screen opens. Start it from its own folder: the data lives under the working
    /// directory.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            log4net.Config.XmlConfigurator.Configure();
            string message = Login();
            if (message != null)
            {
                MessageBox.Show(message, ApplicationConfig.CLIENT_DLG_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            SyncClasses();
            Application.Run(new CreateTemplate());
        }

        /// <summary>
        /// Logs in the seller the shop server names; null when the start may go on, else the
        /// message that ends it.
        /// </summary>
        public static string Login()
        {
            int status;
            try
            {
                status = User.Instance.Login();
            }
            catch (Exception e)
            {
                return e.Message;
            }
            if (status == UserStatus.INIT_FATAL)
            {
                return ApplicationConfig.TIP_INIT_FATAL;
            }
            if (status == UserStatus.NOT_SELLER)
            {
                return ApplicationConfig.TIP_NOT_SELLER;
            }
            if ((status & UserStatus.SELLER_FREEZE) != 0)
            {
                return ApplicationConfig.TIP_FREEZE;
            }
            return null;
        }

        /// <summary>
        /// Syncs the global class tree from its root ("0", kept under "00"), so that the screens
        /// can name each item's class.
        /// </summary>
        public static void SyncClasses()
        {
            BackgroundWorker reporter = new BackgroundWorker();
            reporter.WorkerReportsProgress = true;
            new ClassesManager().UpdateLocalClasses("00", new StringBuilder(), 0, reporter);
        }
    }
}

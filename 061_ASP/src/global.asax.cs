using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Profile;
using System.Web.Routing;

namespace ASP
{
    /// <summary>
    /// The online count lives in application state under "online_users" as a boxed int, set in
    /// Application_Start and changed only while locked.
    /// </summary>
    [System.Runtime.CompilerServices.CompilerGlobalScopeAttribute()]
    public class global_asax : System.Web.HttpApplication
    {
        #region Methods

        /// <summary>
        /// Handles the Start event of the Application control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void Application_Start(object sender, EventArgs e)
        {
            // Code that runs on application startup
            Application["online_users"] = 0;
            Solmedex.RouteConfig.RegisterRoutes(RouteTable.Routes);
            RaltaNia.JobScheduler.Start();
        }

        /// <summary>
        /// Handles the End event of the Application control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void Application_End(object sender, EventArgs e)
        {
            // Code that runs on application shutdown
        }

        /// <summary>
        /// Handles the Error event of the Application control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void Application_Error(object sender, EventArgs e)
        {
            // Code that runs when an unhandled error occurs
        }
       
        /// <summary>
        /// Handles the Start event of the Session control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void Session_Start(object sender, EventArgs e)
        {
            // We need to protect this application variable
            // from being accessed by more than
            // one thread, so use the Lock and Unlock function
            Application.Lock();
            // The unboxed read, add and store must happen under the lock; two sessions starting
            // together would otherwise both read the same value and one increment would be lost.
            Application["online_users"] = (int)Application["online_users"] + 1;
            Application.UnLock();
        }

        /// <summary>
        /// Handles the End event of the Session control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void Session_End(object sender, EventArgs e)
        {
            // Code that runs when a session ends.
            // Note: The Session_End event is raised only when the sessionstate mode
            // is set to InProc in the Web.config file. If session mode is set to StateServer
            // or SQLServer, the event is not raised.
            Session["ok"] = "";

            // The read and the decrement are one locked step so the zero check still holds when
            // the value is written back.
            Application.Lock();
            int userCount = (int)Application["online_users"];

            // The count never goes below zero: an end with no matching start, such as one for a
            // session begun before a restart reset the count, is ignored rather than making it
            // negative.
            if (userCount > 0)
                Application["online_users"] = (int)Application["online_users"] - 1;
            // Unlock runs only if the cast succeeds; an exception between Lock and UnLock would
            // leave the application state locked.
            Application.UnLock();
        }

        #endregion

    }
}

/*
 * Declares the web application class; its start handler does nothing.
 */
using System;
using System.Web;

namespace DataReader
{
    public class Global : System.Web.HttpApplication
    {
        protected void Application_Start(object sender, EventArgs e)
        {

        }
    }
}

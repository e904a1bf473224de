/*
 * A Page subclass for admin pages to derive from; its OnInit override only passes initialization
 * on to the base Page.
 */
using BusinessRules;
using System;
using CommonLibrary;
using System.Security.Cryptography;
using System.Net.Mail;
using System.Web.Security;
using System.Web.UI;

namespace nest.admin.Class
{
    public class BasePage : Page
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }
    }
}

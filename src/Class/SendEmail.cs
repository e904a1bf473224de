/*
 * A static helper with no instance state that takes a sender mailbox, a recipient address, a title
 * and a message body and returns nothing. The body shown is a try block with nothing in it, whose
 * catch discards any exception, so callers never see an error from it.
 */
using System.Net.Mail;

using BusinessRules;
using System;
using CommonLibrary;
using nest.admin.NestService;
using System.Web.Security;
using System.Web;
using System.Web.UI;

namespace nest.admin.Class
{
    public class SendEmail
    {
        #region 发送邮件
        /// <summary>
        /// 发送邮件
        /// </summary>
        /// <param name="sender">发件箱</param>
        /// <param name="accepter">收件地址</param>
        /// <param name="title">标题</param>
        /// <param name="message">内容</param>
        public static void SendEmailMethod(string sender, string accepter, string title, string message)
        {

            try
            {
            }
            catch (Exception e)
            {


            }
        }
        #endregion
    }

}

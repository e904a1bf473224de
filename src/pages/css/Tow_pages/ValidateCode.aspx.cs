/*
 * Serves a captcha image. Each request draws a new number, overwrites Session["valationNo"] with
 * it, and streams a 60×22 PNG of the number in dark blue on white.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace nest.admin.pages.css.Tow_pages
{
    /// <summary>
    /// 登录验证码: 四位数字存入 Session["valationNo"], 输出为图片
    /// </summary>
    public partial class ValidateCode : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The upper bound is exclusive, so the code is 1000–9999 and always four digits.
            int number = new Random().Next(1000, 10000);
            // The value is stored as a boxed int, not as a string.
            Session["valationNo"] = number;
            using (Bitmap image = new Bitmap(60, 22))
            using (Graphics g = Graphics.FromImage(image))
            using (Font font = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold))
            {
                g.Clear(Color.White);
                g.DrawString(number.ToString(), font, Brushes.DarkBlue, 4, 2);
                Response.ContentType = "image/png";
                image.Save(Response.OutputStream, ImageFormat.Png);
            }
        }
    }
}

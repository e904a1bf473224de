/*
 * Stand-in for the Weibo posting client CommonLibrary.CWeibo (the Weibo service is outside and
 * cannot be had): CPostWeiBoData records the post (bound account, text, picture URL) as a row of the
 * table WeiboPost (stubs/vendor/weibo.sql) in the site's database (appSetting conn) instead of sending it.
 */
using System;
using System.Configuration;
using Npgsql;

namespace CommonLibrary
{
    public class CWeibo
    {
        public static void CPostWeiBoData(string userName, string text, string imgUrl)
        {
            using (NpgsqlConnection conn = new NpgsqlConnection(ConfigurationManager.AppSettings["conn"]))
            using (NpgsqlCommand cmd = new NpgsqlCommand("insert into WeiboPost (UserName, Text, ImgUrl) values (@u, @t, @i)", conn))
            {
                cmd.Parameters.AddWithValue("u", userName ?? string.Empty);
                cmd.Parameters.AddWithValue("t", text ?? string.Empty);
                cmd.Parameters.AddWithValue("i", imgUrl ?? string.Empty);
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }
    }
}

using System;
using System.Data;
using ThoughtWorks.QRCode.Codec;
using EAD.Framework;
using System.Drawing.Imaging;
using System.Drawing;
using System.Web;
using System.Web.Services;

namespace nest.admin.Class
{
    /// <summary>
    /// 公共类
    /// </summary>
    public static class Comm
    {
        #region 生成公共RQ二维码

        public static string GenerateQRCode(string url)
        {
            EAD.Framework.Security safe = new EAD.Framework.Security();
            string info = "http://" + url + "/4g/";
            info = ConverToGB(info, 16);
            // The settings are fixed strings run through the same switches and conversions: byte
            // mode, error correction level H, scale 4 and version 0.
            string encodeType = "Byte";
            string corrextLevel = "H";
            string version = "0";
            string scale = "4";
            string uri = "/pages/image/QRCode.jpg";
            string path = HttpContext.Current.Server.MapPath("~") + uri;
            if (!System.IO.File.Exists(path))
            {
                QRCodeEncoder qrCodeEncoder = new QRCodeEncoder();
                switch (encodeType)
                {
                    case "Byte":
                        qrCodeEncoder.QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE;
                        break;
                    case "AlphaNumeric":
                        qrCodeEncoder.QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.ALPHA_NUMERIC;
                        break;
                    case "Numeric":
                        qrCodeEncoder.QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.NUMERIC;
                        break;
                }
                try
                {
                    // Convert.ToInt16 throws on a non-numeric string; the method then gives up and
                    // returns an empty path instead of writing an image.
                    int scaleValue = Convert.ToInt16(scale);
                    qrCodeEncoder.QRCodeScale = scaleValue;
                }
                catch (Exception ex)
                {
                    return "";
                }

                try
                {
                    int versionValue = Convert.ToInt16(version);
                    qrCodeEncoder.QRCodeVersion = versionValue;
                }
                catch (Exception ex)
                {
                    return "";
                }

                switch (corrextLevel)
                {
                    case "L":
                        qrCodeEncoder.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.L;
                        break;
                    case "M":
                        qrCodeEncoder.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.M;
                        break;
                    case "Q":
                        qrCodeEncoder.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.Q;
                        break;
                    case "H":
                        qrCodeEncoder.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.H;
                        break;
                }
                System.Drawing.Image image = qrCodeEncoder.Encode(info);
                System.IO.FileStream fs = new System.IO.FileStream(
                    path, System.IO.FileMode.OpenOrCreate,
                    System.IO.FileAccess.Write);
                image.Save(fs, System.Drawing.Imaging.ImageFormat.Jpeg);
                fs.Close();

                image.Dispose();
            }
            return uri;
        }



        /// <summary>
        /// Decodes escaped UTF-16 code units in text. fromBase 10 handles "&amp;#" followed by
        /// exactly five decimal digits. fromBase 16 handles a literal backslash, 'u' and four word
        /// characters. Any other base returns text unchanged. When matches are found, the result is
        /// built only from the decoded characters, so text around the escapes is not carried over.
        /// </summary>
        private static string ConverToGB(string text, int fromBase)
        {
            string result = text;
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            switch (fromBase)
            {
                case 10:
                    System.Text.RegularExpressions.MatchCollection mcs = System.Text.RegularExpressions.Regex.Matches(text, "&#([\\d]{5})", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
                    foreach (System.Text.RegularExpressions.Match mc in mcs)
                    {
                        // Worked case: "&#20013" gives "20013", which is "4e2d" in hex. The first
                        // two hex digits become the high byte 0x4E and the rest the low byte 0x2D.
                        // They are stored low byte first because Encoding.Unicode is little-endian
                        // UTF-16, which yields U+4E2D.
                        string str = mc.Value.Substring(2);
                        str = Convert.ToString(int.Parse(str), 16);
                        byte[] bytes = new byte[2];
                        string hex1 = str.Substring(0, 2);
                        int dcode = Convert.ToInt32(str.Substring(0, 2), 16);
                        int ddcode = Convert.ToInt32(str.Substring(2), 16);
                        bytes[0] = (byte)ddcode;
                        bytes[1] = (byte)dcode;
                        builder.Append(System.Text.Encoding.Unicode.GetString(bytes));
                    }
                    result = builder.ToString();
                    break;
                case 16:
                    System.Text.RegularExpressions.MatchCollection chcs = System.Text.RegularExpressions.Regex.Matches(text, @"\\u([\w]{2})([\w]{2})", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
                    // With no matches the original text is kept, which is what happens for a plain
                    // host address.
                    if (chcs != null && chcs.Count > 0)
                    {
                        foreach (System.Text.RegularExpressions.Match mc in chcs)
                        {
                            // Drops the two-character backslash-u prefix. The four characters left
                            // are split into high and low byte just as in the decimal branch.
                            string str = mc.Value.Substring(2);
                            byte[] bytes = new byte[2];
                            int dcode = Convert.ToInt32(str.Substring(0, 2), 16);
                            int ddcode = Convert.ToInt32(str.Substring(2), 16);
                            bytes[0] = (byte)ddcode;
                            bytes[1] = (byte)dcode;
                            builder.Append(System.Text.Encoding.Unicode.GetString(bytes));
                        }
                        result = builder.ToString();
                    }
                    break;
            }
            return result;
        }


        #endregion
    }
}

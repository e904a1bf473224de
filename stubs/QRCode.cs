/*
 * Stand-in for ThoughtWorks.QRCode (ThoughtWorks.QRCode.Codec.QRCodeEncoder): the members that
 * Class/Comm.cs sets and calls. The QR symbol is made by the NuGet package QRCoder and drawn with
 * System.Drawing (libgdiplus under Mono): QRCodeScale pixels per module, black on white.
 */
using System.Collections;
using System.Drawing;
using QRCoder;

namespace ThoughtWorks.QRCode.Codec
{
    public class QRCodeEncoder
    {
        public enum ENCODE_MODE { ALPHA_NUMERIC, NUMERIC, BYTE }

        public enum ERROR_CORRECTION { L, M, Q, H }

        public ENCODE_MODE QRCodeEncodeMode { get; set; } = ENCODE_MODE.BYTE;

        /// <summary>每个模块的像素数</summary>
        public int QRCodeScale { get; set; } = 4;

        /// <summary>版本 1..40; 0 = 按内容自动选择</summary>
        public int QRCodeVersion { get; set; } = 0;

        public ERROR_CORRECTION QRCodeErrorCorrect { get; set; } = ERROR_CORRECTION.M;

        public Bitmap Encode(string content)
        {
            QRCodeGenerator.ECCLevel level = QRCodeErrorCorrect == ERROR_CORRECTION.L ? QRCodeGenerator.ECCLevel.L
                : QRCodeErrorCorrect == ERROR_CORRECTION.Q ? QRCodeGenerator.ECCLevel.Q
                : QRCodeErrorCorrect == ERROR_CORRECTION.H ? QRCodeGenerator.ECCLevel.H
                : QRCodeGenerator.ECCLevel.M;
            int version = QRCodeVersion > 0 ? QRCodeVersion : -1;
            // The encode mode only decides whether UTF-8 is forced, and QRCoder picks numeric or
            // alphanumeric segments itself, while the ThoughtWorks encoder encodes in whatever
            // mode was set.
            using (QRCodeGenerator generator = new QRCodeGenerator())
            using (QRCodeData data = generator.CreateQrCode(content, level, QRCodeEncodeMode == ENCODE_MODE.BYTE, false, QRCodeGenerator.EciMode.Default, version))
            {
                int size = data.ModuleMatrix.Count;
                int scale = QRCodeScale > 0 ? QRCodeScale : 1;
                Bitmap image = new Bitmap(size * scale, size * scale);
                using (Graphics g = Graphics.FromImage(image))
                {
                    g.Clear(Color.White);
                    for (int y = 0; y < size; y++)
                    {
                        BitArray row = data.ModuleMatrix[y];
                        for (int x = 0; x < size; x++)
                        {
                            if (row[x])
                            {
                                g.FillRectangle(Brushes.Black, x * scale, y * scale, scale, scale);
                            }
                        }
                    }
                }
                return image;
            }
        }
    }
}

// Stand-in for Zen.Barcode, which is not served here: the Code 128 and QR drawers the invoice
// layouts call, handing the encoding and rendering on to ZXing.Net.
using System.Drawing;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

namespace Zen.Barcode
{
    public abstract class BarcodeDraw
    {
        /// <summary>Draws <paramref name="text"/>; bars are <paramref name="maxBarHeight"/> pixels high (QR: pixels a module).</summary>
        public abstract Image Draw(string text, int maxBarHeight);
    }

    public class Code128BarcodeDraw : BarcodeDraw
    {
        public override Image Draw(string text, int maxBarHeight)
        {
            var writer = new BarcodeWriter
            {
                Format = BarcodeFormat.CODE_128,
                Options = new EncodingOptions { Height = maxBarHeight, Width = 1, Margin = 0, PureBarcode = true }
            };
            return writer.Write(text);
        }
    }

    public class CodeQrBarcodeDraw : BarcodeDraw
    {
        public override Image Draw(string text, int maxBarHeight)
        {
            var matrix = new QRCodeWriter().encode(text, BarcodeFormat.QR_CODE, 0, 0);
            var writer = new BarcodeWriter
            {
                Format = BarcodeFormat.QR_CODE,
                Options = new QrCodeEncodingOptions { Width = matrix.Width * maxBarHeight, Height = matrix.Height * maxBarHeight, Margin = 0 }
            };
            return writer.Write(text);
        }
    }

    public static class BarcodeDrawFactory
    {
        public static Code128BarcodeDraw Code128WithChecksum { get; } = new Code128BarcodeDraw();
        public static CodeQrBarcodeDraw CodeQr { get; } = new CodeQrBarcodeDraw();
    }
}

/*
 * Enlarges a bitmap by a whole-number factor with nearest-neighbour sampling, so each source pixel
 * becomes a sharp square block, and surrounds it with a white margin.
 */
namespace IEC16022Sharp
{
    using System.Drawing;
    using System.Drawing.Drawing2D;

    public static class DMImgUtility
    {
        public static Bitmap SimpleResizeBmp(Bitmap inBmp, int resizeFactor, int boderSize)
        {
            int width = resizeFactor * inBmp.Width;
            int height = resizeFactor * inBmp.Height;

            // For example, a 20x20 input with factor 4 and border 10 gives a 100x100 result; the
            // caller owns it, and the input is not disposed.
            Bitmap bmp = new Bitmap(width + (2 * boderSize), height + (2 * boderSize));

            Graphics g = Graphics.FromImage(bmp);
            g.InterpolationMode = InterpolationMode.NearestNeighbor;
            g.PixelOffsetMode = PixelOffsetMode.HighQuality;
            g.FillRectangle(Brushes.White, 0, 0, bmp.Width, bmp.Height);
            g.DrawImage(inBmp,
                        new Rectangle(boderSize, boderSize, width, height),
                        0,
                        0,
                        inBmp.Width,
                        inBmp.Height,
                        GraphicsUnit.Pixel);

            g.Dispose();

            return bmp;
        }
    }
}

using System;
using System.Drawing;

namespace ZalviTo
{
    /// <summary>
    /// Pomocne funkce pro kresleni.
    /// </summary>
    public class NLDraw
    {
        public NLDraw()
        {
        }

        /// <summary>
        /// Nastavi obrazku rozliseni (DPI), aby se pri kresleni nezmenila jeho velikost.
        /// Neni-li obrazek Bitmap, nahradi ho jeho kopii typu Bitmap.
        /// </summary>
        public static void SetMyImageResolution(ref Image img, float dpiX, float dpiY)
        {
            Bitmap bmp = img as Bitmap;
            if (bmp == null)
                img = bmp = new Bitmap(img);
            bmp.SetResolution(dpiX, dpiY);
        }
    } // NLDraw
} // ZalviTo

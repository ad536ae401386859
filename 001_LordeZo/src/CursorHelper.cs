/*
 * Sets a form's mouse cursor either to the stock Hand, WaitCursor or Default cursor, or to one
 * built from a bitmap's icon handle. It also tests whether the default cursor is in use.
 */
using System.Windows;
using System.Windows.Forms;
using System.Drawing;

namespace LordeZo
{
    public class CursorHelper
    {
        public static void SetCursorTo_grabberHand(Form theForm)
        {
            theForm.Cursor = Cursors.Hand;
        }
        public static void SetCursorTo_waityCursor(Form theForm)
        {
            theForm.Cursor = Cursors.WaitCursor;
        }
        public static void SetCursorToDefaultPointer(Form theForm)
        {
            theForm.Cursor = Cursors.Default;
        }
        public static bool AreUsingDefaultMouseCursor(Form theForm)
        {
            return (theForm.Cursor == Cursors.Default);
        }



        public static void SetCursor_fromBitmap(Form theForm, Bitmap bitmap)
        {
            Cursor cursor = new Cursor(bitmap.GetHicon());
            theForm.Cursor = cursor;
        }
        public static void SetCursor_toTransparentVersionOfBitmap(Form theForm, Bitmap bitmap)
        {
            // MakeTransparent changes the caller's bitmap itself, not a copy, before the icon is
            // made from it.
            bitmap.MakeTransparent();
            Cursor cursor = new Cursor(bitmap.GetHicon());
            theForm.Cursor = cursor;
        }
    }
}

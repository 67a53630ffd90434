/*
 * Polls the DirectInput mouse held in World.dev_mouse and copies its state into static fields, so
 * callers read buttons, position and wheel without touching the device. Every getter returns what
 * the last ScanMouse stored. EndMouse releases and clears the device, so scanning afterwards needs
 * a new device.
 */
using Microsoft.DirectX.DirectInput;
using System.Windows.Forms;
using System.Drawing;
using ZalviTo;

namespace Britetix.LorleTo
{
    /// <summary>
    /// Exkluzivni prace s mysi - poniti primarni tridy VXMouse.
    /// </summary>
    public class VXMouse
    {
        static MouseState ms_state;

        // control bools
        public static bool ButtonLeft;
        public static bool ButtonRight;
        public static bool ButtonCenter;
        public static bool ButtonAny;

        public static bool ButtonLeftOne;
        public static bool ButtonRightOne;
        public static bool ButtonCenterOne;
        public static bool CanClick;

        public static int Delta;

        public static void ScanMouse()
        {
            World.dev_mouse.Acquire();
            VXMouse.ms_state = World.dev_mouse.CurrentMouseState;
            byte[] buttons = VXMouse.ms_state.GetMouseButtons();

            VXMouse.ButtonLeft = buttons[0] != 0;
            VXMouse.ButtonRight = buttons[1] != 0;
            VXMouse.ButtonCenter = buttons[2] != 0;
            VXMouse.ButtonAny = (VXMouse.ButtonLeft || VXMouse.ButtonRight) || VXMouse.ButtonCenter;
            // CanClick still holds the previous scan's value here, which gives edge detection. If
            // scan 1 has nothing held, scan 2 has left held and gives ButtonLeftOne true, and scan
            // 3 still has it held, ButtonLeftOne is false on scan 3. CanClick starts false, so a
            // press on the first scan never counts.
            VXMouse.ButtonLeftOne = VXMouse.ButtonLeft && VXMouse.CanClick;
            VXMouse.ButtonRightOne = VXMouse.ButtonRight && VXMouse.CanClick;
            VXMouse.ButtonCenterOne = VXMouse.ButtonCenter && VXMouse.CanClick;
            VXMouse.CanClick = !VXMouse.ButtonAny;
            VXMouse.Delta = VXMouse.ms_state.Z;
        }

        public static void EndMouse()
        {
            World.dev_mouse.Unacquire();
            World.dev_mouse.Dispose();
            World.dev_mouse = null;
        }

        /// <summary>
        /// Bod kde se nachazi mys.
        /// </summary>
        public static Point GetPosition
        {
            get {return new Point(VXMouse.ms_state.X, VXMouse.ms_state.Y); }
        }

        public static int GetMouseX
        {
            get { return VXMouse.ms_state.X; }
        }

        public static int GetMouseY
        {
            get { return VXMouse.ms_state.Y; }

        }

        /// <summary>
        /// = 0 nothing, 1 - left, 2 - right, 3 - center.
        /// </summary>
        public static byte GetMouse()
        {
            // Left wins over right, and right over center, when several buttons are held.
            if (VXMouse.ButtonLeft)
                return 1;
            else if (VXMouse.ButtonRight)
                return 2;
            else if (VXMouse.ButtonCenter)
                return 3;
            else
                return 0;
        }

        public VXMouse()
        {
        }

    }
}

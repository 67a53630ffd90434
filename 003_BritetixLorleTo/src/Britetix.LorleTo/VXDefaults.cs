/*
 * Provides static per-frame camera controls that write straight into shared World fields.
 * ControlMove reads keyboard state through VXKeys, so the keyboard must have been scanned this
 * frame, and moves World.cam in the XZ plane along the current heading or up and down.
 * ControlFreeLook turns mouse readings into changes of World.AngleZX and World.AngleZY, and
 * re-centres the cursor while the form has focus.
 */
namespace Britetix.LorleTo
{
    // zakladni ovladani displaye
    public class VXDefaults
    {
        public VXDefaults()
        {
            
        }

        /// <summary>
        /// Obecne ovladani kamery v prostoru 3D.
        /// </summary>
        /// <param name="speed"></param>
        /// <param name="canEnd"></param>
        public static void ControlMove(float speed, bool canEnd)
        {
            // A speed of 0 means the default of 0.5. Negative speeds pass through and reverse
            // every direction.
            if (speed == 0) speed = 0.5f;

            #region ovladani po tastatose
            if (VXKeys.KeyAny(Microsoft.DirectX.DirectInput.Key.LeftArrow))
            {
                // Left and right strafe across the heading, while up and down move along it; the
                // up arrow passes a negative distance.
                VXFces.DirectionLeftRight(ref World.cam.X, ref World.cam.Z, World.AngleZX, -speed);
            }
            if (VXKeys.KeyAny(Microsoft.DirectX.DirectInput.Key.RightArrow))
            {
                VXFces.DirectionLeftRight(ref World.cam.X, ref World.cam.Z, World.AngleZX, speed);
            }
            if (VXKeys.KeyAny(Microsoft.DirectX.DirectInput.Key.UpArrow))
            {
                VXFces.DirectionUpDown(ref World.cam.X, ref World.cam.Z, World.AngleZX, -speed);
            }
            if (VXKeys.KeyAny(Microsoft.DirectX.DirectInput.Key.DownArrow))
            {
                VXFces.DirectionUpDown(ref World.cam.X, ref World.cam.Z, World.AngleZX, speed);
            }
            if (VXKeys.KeyAny(Microsoft.DirectX.DirectInput.Key.PageUp))
            {
                // Vertical movement is a tenth of the speed, for example 0.05 per frame at the
                // default 0.5.
                World.cam.Y += speed / 10;
            }
            if (VXKeys.KeyAny(Microsoft.DirectX.DirectInput.Key.PageDown))
            {
                World.cam.Y -= speed / 10;
            }
            // KeyOne is used so Escape ends the program only on a fresh press, and only when
            // canEnd allows it.
            if (canEnd && VXKeys.KeyOne(Microsoft.DirectX.DirectInput.Key.Escape)) Ending();
            #endregion
        }

        /// <summary>
        /// Free look dovolujici 360 pohyb v prostoru.
        /// </summary>
        /// <param name="speed"></param>
        public static void ControlFreeLook(System.Windows.Forms.Form form, float speed)
        {
            // A speed of 0 means the default of 0.005 per unit of mouse movement.
            if (speed == 0) speed = 0.005f;

            // A Delta of 120 raises the camera by 0.6.
            if (VXMouse.Delta != 0) World.cam.Y += VXMouse.Delta / 200f;

            int posX = VXMouse.GetPosition.X;
            int posY = VXMouse.GetPosition.Y;

            if (posX != 0 || posY != 0)
            {
                // A reading of posX 10 at speed 0.005 turns AngleZX by -0.05. The pitch is then
                // clamped to ±1.5 rad, just under 90 degrees, so the view cannot tip past
                // vertical.
                World.AngleZX += -speed * posX;
                World.AngleZY += speed * posY;
                if (World.AngleZY > 1.5f) World.AngleZY = 1.5f;
                else if (World.AngleZY < -1.5f) World.AngleZY = -1.5f;

                // The cursor is moved back to the centre of the World screen rectangle only when
                // the form has focus, so it is not grabbed while the program is in the background.
                if (form.Focused)
                {
                    System.Windows.Forms.Cursor.Position = new System.Drawing.Point(World.ScreenX + World.ScreenW / 2, World.ScreenY + World.ScreenH / 2);
                }
            }
        }

        /// <summary>
        /// Ukonéí aplikaci.
        /// </summary>
        public static void Ending() { System.Diagnostics.Process.GetCurrentProcess().Kill(); }
    }
}

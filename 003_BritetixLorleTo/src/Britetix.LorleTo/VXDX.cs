/*
 * Creates and maintains the Direct3D device that draws into a Windows form. CreateDevice builds
 * one windowed present-parameter set from the default adapter's current display mode and keeps it
 * in presentParameters. SwitchVideoMode and CheckRender later rewrite or reuse that same array to
 * Reset a device, and the resize handler reads it too, so CreateDevice must have run first.
 * SetDepthFormat and the FullscreenWidth/FullscreenHeight fields only take effect if they are set
 * before the call that reads them. CheckRender works on the device held in World.dev_render, not
 * on a device passed in.
 */
using System;
using System.Windows.Forms;
using Microsoft.DirectX.Direct3D;

namespace Britetix.LorleTo
{
    /// <summary>
    /// Složka pro nastavování zakládních vlastností.
    /// </summary>
    public class DeviceVideo
    {
        /// <summary>
        /// Definice herních parametrů.
        /// </summary>
        private PresentParameters[] presentParameters = null;

        /// <summary>
        /// Hloubka barev ve full screen modu.
        /// </summary>
        private DepthFormat DepthFormat = DepthFormat.D16;

        /// <summary>
        /// Šířka obrazovky ve fullscreen modu.
        /// </summary>
        public int FullscreenWidth = 0;

        /// <summary>
        /// Výška obrazovky ve fullscreen modu.
        /// </summary>
        public int FullscreenHeight = 0;

        public DeviceVideo()
        {
            
        }

        /// <summary>
        /// Nastavi hloubku barev pro fullscreen mod.
        /// </summary>
        /// <param name="depth"></param>
        public void SetDepthFormat(int depth)
        {
            // Maps a bit count to a depth-stencil format. Any value other than 16, 24 or 32, such
            // as 0 or 8, falls back to D16.
            switch (depth)
            {
                case 16: DepthFormat = DepthFormat.D16; break;
                // D24X8 has 24 depth bits and 8 unused bits.
                case 24: DepthFormat = DepthFormat.D24X8; break;
                case 32: DepthFormat = DepthFormat.D32; break;
                default: DepthFormat = DepthFormat.D16; break;
            }
        }

        /// <summary>
        /// Prepne display do zvoleneho rezimu.
        /// </summary>
        /// <param name="form"></param>
        public Device CreateDevice(Form form)
        {
            // zde se vyuziva ta nejsnadnejsi moznost-- tendle settings z aktualniho modu.
            DisplayMode display = Manager.Adapters[Manager.Adapters.Default.Adapter].CurrentDisplayMode;
            // A one-element array because the Device constructor and Reset both take an array of
            // PresentParameters. The same object is rewritten later by SwitchVideoMode.
            presentParameters = new PresentParameters[1];
            presentParameters[0] = new PresentParameters();
            presentParameters[0].Windowed = true;
            presentParameters[0].BackBufferCount = 1;
            presentParameters[0].BackBufferFormat = display.Format;
            // In windowed mode a width and height of 0 let Direct3D size the back buffer to the
            // form's client area.
            presentParameters[0].BackBufferWidth = 0;
            presentParameters[0].BackBufferHeight = 0;
            // Discard lets the driver throw away the back buffer contents after each present, so
            // every frame must be drawn in full.
            presentParameters[0].SwapEffect = SwapEffect.Discard;
            presentParameters[0].EnableAutoDepthStencil = true;
            // dobra praktika...
            presentParameters[0].AutoDepthStencilFormat = DepthFormat;
            // Immediate presents without waiting for the vertical retrace, so the frame rate is
            // not tied to the monitor refresh.
            presentParameters[0].PresentationInterval = PresentInterval.Immediate;


            // MultiSample -- anti-aliasing
            MultiSampleType msType = MultiSampleType.TwoSamples;
            int retVal, qualityLevels;
            if (Manager.CheckDeviceMultiSampleType(0, DeviceType.Hardware, display.Format, true, presentParameters[0].MultiSample,
                out retVal, out qualityLevels)) { }

            // Uses adapter 0 with a hardware device and does vertex processing in software.
            Device mydev = new Device(0, DeviceType.Hardware, form, CreateFlags.SoftwareVertexProcessing, presentParameters);
            if (mydev == null) throw new Exception("Device not created");
            // dobra praktika...
            Device.IsUsingEventHandlers = true;
            // With this handler in place, an automatic reset on form resize is vetoed while the
            // parameters are fullscreen.
            mydev.DeviceResizing += new System.ComponentModel.CancelEventHandler(mydev_DeviceResizing);
            return mydev;
        }

        /// <summary>
        /// Returns false only while the device is lost, after sleeping 20 ms so a polling loop does
        /// not spin. When the device can be reset, it is reset with the stored parameters and true
        /// is returned. This also happens if Reset throws DeviceLostException, which is swallowed,
        /// so the next call tries again.
        /// </summary>
        public bool CheckRender()
        {
            int num; 
            Device mydev = World.dev_render;
            mydev.CheckCooperativeLevel(out num);
            switch ((ResultCode)num)
            {
                case ResultCode.DeviceLost:
                    System.Threading.Thread.Sleep(20); return false;
                case ResultCode.DeviceNotReset:
                    try { mydev.Reset(presentParameters); }
                    catch (DeviceLostException) { }
                    return true;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Vraci nazev grafické karty.
        /// </summary>
        /// <returns></returns>
        public string GetGraphicCardName() { return Manager.Adapters.Default.Information.Description; }

        /// <summary>
        /// Informace o graphic cards.
        /// </summary>
        /// <returns></returns>
        public string GetDXInfo()
        {
            AdapterDetails adapter = Manager.Adapters.Default.Information;
            return string.Format("{0} {1} v{2} ({3})",
                adapter.DeviceName,
                adapter.DriverName,
                adapter.DriverVersion,
                adapter.Revision
            );
        }

        /// <summary>
        /// Rewrites presentParameters[0] in place and resets the passed device with it. In
        /// fullscreen, a width or height still at 0 takes the desktop mode on first use and keeps
        /// it afterwards. For example, a 1920x1080 desktop with unset fields gives a 1920x1080 back
        /// buffer and a World screen rectangle at 0,0.
        /// </summary>
        public void SwitchVideoMode(Form form, bool fullScreen, ref Device device)
        {
            DisplayMode display = Manager.Adapters[Manager.Adapters.Default.Adapter].CurrentDisplayMode;

            if (fullScreen)
            {
                if (FullscreenWidth == 0) FullscreenWidth = display.Width;
                if (FullscreenHeight == 0) FullscreenHeight = display.Height;

                World.ScreenW = FullscreenWidth;
                World.ScreenH = FullscreenHeight;
                World.ScreenX = 0;
                World.ScreenY = 0;

                // nutno nastavit pro metodu doReSetDevice_markPrepare()  (reseting)
                form.TopMost = true;
                form.FormBorderStyle = FormBorderStyle.None;

                // PreParametrs
                presentParameters[0].Windowed = false;
                presentParameters[0].ForceNoMultiThreadedFlag = true;
                presentParameters[0].BackBufferCount = 1;
                presentParameters[0].BackBufferFormat = display.Format;
                presentParameters[0].BackBufferWidth = FullscreenWidth;
                presentParameters[0].BackBufferHeight = FullscreenHeight;
                presentParameters[0].SwapEffect = SwapEffect.Discard;
                presentParameters[0].EnableAutoDepthStencil = true;
                presentParameters[0].AutoDepthStencilFormat = DepthFormat;
                presentParameters[0].PresentationInterval = PresentInterval.Immediate;
            }
            else
            {
                // Only TopMost is reverted here. The border style and the World screen fields set
                // by the fullscreen branch stay as they were.
                form.TopMost = false;

                // PreParametrs
                presentParameters[0].Windowed = true;
                presentParameters[0].BackBufferCount = 1;
                // Format.Unknown with zero sizes makes a windowed device take the desktop format
                // and the client-area size.
                presentParameters[0].BackBufferFormat = Format.Unknown;
                presentParameters[0].BackBufferWidth = 0;
                presentParameters[0].BackBufferHeight = 0;
                presentParameters[0].SwapEffect = SwapEffect.Discard;
                presentParameters[0].EnableAutoDepthStencil = true;
                presentParameters[0].AutoDepthStencilFormat = DepthFormat;
                presentParameters[0].PresentationInterval = PresentInterval.Immediate;
            }

            // reset device
            device.Reset(presentParameters);
        }

        /// <summary>
        /// Setting Cancel to true stops the device from resizing itself when the form resizes in
        /// fullscreen. In windowed mode the resize goes ahead.
        /// </summary>
        private void mydev_DeviceResizing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (presentParameters[0].Windowed) e.Cancel = false;
            else e.Cancel = true;
        }
    }
}

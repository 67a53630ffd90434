/*
 * Opens DirectInput devices for the keyboard, the mouse and a game controller, each time taking
 * the first attached device of that class. Each device is set to the standard data format for its
 * class and to background, non-exclusive access, so it can be read while the form lacks focus and
 * other programs still receive the input. A missing keyboard or mouse throws. A missing controller
 * returns null, so callers must check for it.
 */
using System;

using Microsoft.DirectX.DirectInput;

namespace Britetix.LorleTo
{
    public class DeviceInput
    {
        public DeviceInput()
        {
            
        }

        /// <summary>
        /// Detect keyboard rutina.
        /// </summary>
        /// <param name="form">Form, na kterem se bude detekovat klavesnice.</param>
        /// <returns>Device</returns>
        public Device DetectKeyboard(System.Windows.Forms.Form form)
        {
            Device device = null;
            // The loop stops at the first instance, so enumeration order decides which device is
            // opened when several are attached.
            foreach (DeviceInstance instance in Manager.GetDevices(DeviceClass.Keyboard, EnumDevicesFlags.AttachedOnly))
            {
                device = new Device(instance.InstanceGuid);
                break;
            }

            if (device == null) throw new Exception("Unable to initialize the keyboard.",
                            new Exception("No joystick or compatible joystick was was found attached to the computer."));

            device.SetDataFormat(DeviceDataFormat.Keyboard);
            // Background allows reads without focus, and NonExclusive leaves the device shared
            // with other programs.
            device.SetCooperativeLevel(form, CooperativeLevelFlags.Background | CooperativeLevelFlags.NonExclusive);
            return device;
        }

        /// <summary>
        /// Detekuje mus.
        /// </summary>
        /// <param name="form">Okno, na kterem se budevýstup vzpracovávat.</param>
        /// <returns>Device</returns>
        public Device DetectMouse(System.Windows.Forms.Form form)
        {
            Device device = null;
            foreach (DeviceInstance instance in Manager.GetDevices(DeviceClass.Pointer, EnumDevicesFlags.AttachedOnly))
            {
                device = new Device(instance.InstanceGuid);
                break;
            }

            if (device == null) throw new Exception("Unable to initialize the mouse.",
                            new Exception("No joystick or compatible joystick was was found attached to the computer."));

            device.SetDataFormat(DeviceDataFormat.Mouse);
            device.SetCooperativeLevel(form, CooperativeLevelFlags.Background | CooperativeLevelFlags.NonExclusive);
            return device;
        }

        public Device DetectVolant(System.Windows.Forms.Form form)
        {
            Device device = null;
            foreach (DeviceInstance instance in Manager.GetDevices(DeviceClass.GameControl, EnumDevicesFlags.AttachedOnly))
            {
                device = new Device(instance.InstanceGuid);
                break;
            }

            // Unlike the keyboard and mouse, a missing controller is not an error here.
            if (device == null) return null;

            int min, max;
            min = 0;
            max = 100;

            device.SetDataFormat(DeviceDataFormat.Joystick);
            device.SetCooperativeLevel(form, CooperativeLevelFlags.Background | CooperativeLevelFlags.NonExclusive);

            // Each object whose ObjectId has the Axis bit gets the range 0 to 100, so every axis
            // reports values on the same scale whatever its hardware range.
            foreach (DeviceObjectInstance d in device.Objects)
                if ((d.ObjectId & (int)DeviceObjectTypeFlags.Axis) != 0)
                    device.Properties.SetRange(ParameterHow.ById, d.ObjectId, new InputRange(min, max));
            return device;
        }
    }
}

// Stand-in for Managed DirectX 9 (Microsoft.DirectX.DirectInput): keyboard and mouse devices.
// A plain stand-in for the input device, fed by the window handed to SetCooperativeLevel: its KeyDown/KeyUp, MouseMove,
// MouseDown/MouseUp and MouseWheel events. A key or button pressed and released between two reads still shows as
// pressed in the next read, as DirectInput's buffer would show it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.DirectX.DirectInput
{
    public enum Key
    {
        Escape = 1, D1, D2, D3, D4, D5, D6, D7, D8, D9, D0, Minus, Equals, BackSpace, Tab,
        Q, W, E, R, T, Y, U, I, O, P, LeftBracket, RightBracket, Return, LeftControl,
        A, S, D, F, G, H, J, K, L, SemiColon, Apostrophe, Grave, LeftShift, BackSlash,
        Z, X, C, V, B, N, M, Comma, Period, Slash, RightShift, Multiply, LeftAlt, Space, CapsLock,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, NumLock, Scroll,
        NumPad7, NumPad8, NumPad9, Subtract, NumPad4, NumPad5, NumPad6, Add, NumPad1, NumPad2, NumPad3, NumPad0, Decimal,
        F11 = 0x57, F12 = 0x58, RightControl = 0x9D, RightAlt = 0xB8, Home = 0xC7, UpArrow = 0xC8, PageUp = 0xC9,
        LeftArrow = 0xCB, RightArrow = 0xCD, End = 0xCF, DownArrow = 0xD0, PageDown = 0xD1, Insert = 0xD2, Delete = 0xD3
    }

    public enum DeviceClass { Other = 1, Pointer = 2, Keyboard = 3, GameControl = 4 }
    public enum EnumDevicesFlags { AllDevices = 0, AttachedOnly = 1 }
    [Flags] public enum CooperativeLevelFlags { Exclusive = 1, NonExclusive = 2, Foreground = 4, Background = 8 }
    public enum DeviceDataFormat { Keyboard, Mouse, Joystick }
    [Flags] public enum DeviceObjectTypeFlags { Axis = 3 }
    public enum ParameterHow { ById = 1 }

    public struct InputRange
    {
        public int Min, Max;
        public InputRange(int min, int max) { Min = min; Max = max; }
    }

    public struct DeviceInstance
    {
        public Guid InstanceGuid;
    }

    public struct DeviceObjectInstance
    {
        public int ObjectId;
    }

    public static class SystemGuid
    {
        public static readonly Guid Keyboard = new Guid("6f1d2b61-d5a0-11cf-bfc7-444553540000");
        public static readonly Guid Mouse = new Guid("6f1d2b60-d5a0-11cf-bfc7-444553540000");
    }

    public static class Manager
    {
        /// <summary>One system keyboard and one system mouse; no game controllers.</summary>
        public static IEnumerable GetDevices(DeviceClass deviceClass, EnumDevicesFlags flags)
        {
            List<DeviceInstance> list = new List<DeviceInstance>();
            DeviceInstance d = new DeviceInstance();
            if (deviceClass == DeviceClass.Keyboard) { d.InstanceGuid = SystemGuid.Keyboard; list.Add(d); }
            if (deviceClass == DeviceClass.Pointer) { d.InstanceGuid = SystemGuid.Mouse; list.Add(d); }
            return list;
        }
    }

    public class KeyboardState
    {
        private readonly HashSet<Key> keys;
        internal KeyboardState(HashSet<Key> keys) { this.keys = keys; }
        public bool this[Key key] { get { return keys.Contains(key); } }
    }

    public struct MouseState
    {
        public int X, Y, Z;
        internal byte[] Buttons;
        public byte[] GetMouseButtons() { return Buttons ?? new byte[8]; }
    }

    public class DeviceProperties
    {
        /// <summary>
        /// The range is ignored here, while DirectInput applies it to the axis values.
        /// </summary>
        public void SetRange(ParameterHow how, int id, InputRange range) { }
    }

    public class Device : IDisposable
    {
        private readonly HashSet<Key> down = new HashSet<Key>(), latched = new HashSet<Key>();
        private readonly byte[] buttons = new byte[8], clicked = new byte[8];
        private System.Drawing.Point last;
        private bool haveLast;
        private int dx, dy, dz;

        public DeviceProperties Properties = new DeviceProperties();
        public DeviceObjectInstance[] Objects = new DeviceObjectInstance[0];

        public Device(Guid instance) { }

        public void SetDataFormat(DeviceDataFormat format) { }

        /// <summary>Listens to the window's keyboard and mouse events.</summary>
        public void SetCooperativeLevel(Control window, CooperativeLevelFlags flags)
        {
            Form form = window as Form;
            if (form != null) form.KeyPreview = true;
            window.KeyDown += (s, e) => { Key k; if (Map(e.KeyCode, out k)) { down.Add(k); latched.Add(k); } };
            window.KeyUp += (s, e) => { Key k; if (Map(e.KeyCode, out k)) down.Remove(k); };
            // Movement here is the cursor's pixel change inside the window, counted only while
            // mouse events reach it, unlike DirectInput's raw device motion.
            window.MouseMove += (s, e) =>
            {
                if (haveLast) { dx += e.X - last.X; dy += e.Y - last.Y; }
                last = e.Location; haveLast = true;
            };
            window.MouseDown += (s, e) => { int b = Button(e.Button); buttons[b] = 0x80; clicked[b] = 0x80; };
            window.MouseUp += (s, e) => { buttons[Button(e.Button)] = 0; };
            window.MouseWheel += (s, e) => { dz += e.Delta; };
        }

        private static int Button(MouseButtons b)
        {
            return b == MouseButtons.Right ? 1 : b == MouseButtons.Middle ? 2 : 0;
        }

        private static bool Map(Keys code, out Key key)
        {
            switch (code)
            {
                case Keys.ShiftKey: case Keys.LShiftKey: key = Key.LeftShift; return true;
                case Keys.RShiftKey: key = Key.RightShift; return true;
                case Keys.ControlKey: case Keys.LControlKey: key = Key.LeftControl; return true;
                case Keys.RControlKey: key = Key.RightControl; return true;
                case Keys.Menu: case Keys.LMenu: key = Key.LeftAlt; return true;
                case Keys.RMenu: key = Key.RightAlt; return true;
                case Keys.Left: key = Key.LeftArrow; return true;
                case Keys.Right: key = Key.RightArrow; return true;
                case Keys.Up: key = Key.UpArrow; return true;
                case Keys.Down: key = Key.DownArrow; return true;
                case Keys.Prior: key = Key.PageUp; return true;
                case Keys.Next: key = Key.PageDown; return true;
                case Keys.Back: key = Key.BackSpace; return true;
                case Keys.Return: key = Key.Return; return true;
                case Keys.Add: key = Key.Add; return true;
                case Keys.Subtract: key = Key.Subtract; return true;
            }
            string name = code.ToString();
            if (code >= Keys.D0 && code <= Keys.D9) name = "D" + (char)('0' + (code - Keys.D0));
            // Keys whose names have no match in Key, such as Keys.Oemcomma, are dropped here,
            // while DirectInput reports them (as Comma).
            return Enum.TryParse(name, out key) && Enum.IsDefined(typeof(Key), key);
        }

        /// <summary>
        /// Reads work here without Acquire, while DirectInput needs the device to be acquired
        /// before its state can be read.
        /// </summary>
        public void Acquire() { }
        public void Unacquire() { }

        /// <summary>Keys held down now, and keys pressed since the last read.</summary>
        public KeyboardState GetCurrentKeyboardState()
        {
            HashSet<Key> state = new HashSet<Key>(down);
            state.UnionWith(latched);
            latched.Clear();
            return new KeyboardState(state);
        }

        public Key[] GetPressedKeys()
        {
            Key[] keys = new Key[down.Count];
            down.CopyTo(keys);
            return keys;
        }

        /// <summary>Movement (X, Y) and wheel (Z) since the last read, and the buttons (0x80 = pressed).</summary>
        public MouseState CurrentMouseState
        {
            get
            {
                MouseState s = new MouseState();
                s.X = dx; s.Y = dy; s.Z = dz;
                dx = dy = dz = 0;
                s.Buttons = new byte[8];
                for (int i = 0; i < 8; i++) { s.Buttons[i] = (byte)(buttons[i] | clicked[i]); clicked[i] = 0; }
                return s;
            }
        }

        public void Dispose() { }
    }
}

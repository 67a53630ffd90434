/*
 * Keeps a static snapshot of World.dev_key for the game loop. ScanKeyboard acquires the device,
 * stores its current state and updates the modifier flags, and KeyAny reads that state, so
 * ScanKeyboard must run each frame before any key test. KeyOne also requires the key to be missing
 * from the list last stored by TestPressedKeys, which lets a held key fire only once.
 */
using Microsoft.DirectX.DirectInput;

namespace Britetix.LorleTo
{
    /// <summary>
    /// Rutina pro praci s klavesnici.
    /// </summary>
    public class VXKeys
    {
        private static Key[] _pressed = null;
        private static KeyboardState kb_state;

        public static bool EnableControlKeys = true;
        public static bool IsShift = false, IsCtrl = false, IsAlt = false;

        public VXKeys() { }

        public static bool KeyOne(Key key)
        {
            return kb_state[key] && Can_Press(key);
        }

        public static bool KeyAny(Key key)
        {
            return kb_state[key];
        }

        /// <summary>
        /// Nacteni kláves do bufferu.
        /// </summary>
        public static void TestPressedKeys()
        {
            _pressed = World.dev_key.GetPressedKeys();
        }

        /// <summary>
        /// Scanner klávesnice.
        /// </summary>
        public static void ScanKeyboard()
        {
            // keyboard state
            World.dev_key.Acquire();
            kb_state = World.dev_key.GetCurrentKeyboardState();

            // With control keys disabled, IsShift, IsCtrl and IsAlt keep their last values rather
            // than being cleared.
            if (!EnableControlKeys) return;

            // control keys
            IsShift = (kb_state[Key.LeftShift] || kb_state[Key.RightShift]);
            IsCtrl = (kb_state[Key.LeftControl] || kb_state[Key.RightControl]);
            IsAlt = (kb_state[Key.LeftAlt] || kb_state[Key.RightAlt]);
        }

        public static void EndKeyboard()
        {
            // close keyboard object
            World.dev_key.Unacquire();
            World.dev_key.Dispose();
            // After this, ScanKeyboard and TestPressedKeys need a new World.dev_key.
            World.dev_key = null;
        }

        /// <summary>
        /// Kontroluje zda zadany key byl jiz stisknut.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private static bool Can_Press(Key key)
        {
            // Before TestPressedKeys has stored any list, every key counts as a fresh press.
            if (_pressed == null) return true;
            foreach (Key k in _pressed) if (k == key) return false;
            return true;
        }
    }
}

// A plain stand-in for InControl's device: one gamepad whose controls the host sets.
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
    /// <summary>
    /// Only some controls are listed; InControl's own enum has many more, such as Action4 and
    /// LeftTrigger.
    /// </summary>
    public enum InputControlType
    {
        Action1, Action2, Action3,
        DPadUp, DPadDown, DPadLeft, DPadRight,
        Start, Options, Menu,
        LeftBumper, RightBumper, RightTrigger,
        LeftStickX, LeftStickY, RightStickX, RightStickY,
    }

    public class InputControl
    {
        const float PressThreshold = 0.5f;
        float value;
        int pressFrame = -1, releaseFrame = -1;

        internal InputControl() { }

        public float Value => value;
        public bool IsPressed => Mathf.Abs(value) > PressThreshold;
        public bool WasPressed => pressFrame == Time.frameCount;
        public bool WasReleased => releaseFrame == Time.frameCount;

        internal bool Set(float v)
        {
            if (v == value) return false;
            bool was = IsPressed;
            value = v;
            if (!was && IsPressed) pressFrame = Time.frameCount + 1;
            else if (was && !IsPressed) releaseFrame = Time.frameCount + 1;
            return true;
        }
    }

    public class InputDevice
    {
        readonly Dictionary<InputControlType, InputControl> controls = new Dictionary<InputControlType, InputControl>();

        internal InputDevice() { }

        public ulong LastChangeTick { get; private set; }

        public InputControl GetControl(InputControlType type)
        {
            if (!controls.TryGetValue(type, out InputControl c)) controls[type] = c = new InputControl();
            return c;
        }

        internal void Set(InputControlType type, float value)
        {
            if (GetControl(type).Set(value)) LastChangeTick++;
        }

        internal void Clear() => controls.Clear();
    }

    public static class InputManager
    {
        static readonly InputDevice device = new InputDevice();

        public static InputDevice ActiveDevice => device;

        // Host: sets a control's value (pressed when |value| > 0.5); WasPressed / WasReleased hold in the next stepped frame.
        public static void SetControl(InputControlType type, float value) => device.Set(type, value);

        // Host: releases every control at once, with no WasReleased and no tick change.
        public static void Reset() => device.Clear();
    }
}

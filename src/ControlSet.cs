/*
 * Holds one named input binding as a list of keyboard keys plus a list of InControl controller
 * controls. It answers whether any of them is pressed, held or released, or what 2D vector they
 * form. Unity's JsonUtility serializes it through the callback interface: enum values are copied
 * into string fields before writing and parsed back after reading, so the config file stores names
 * rather than numbers.
 */
using System;
using UnityEngine;
using InControl;

[Serializable]
class ControlSet : ISerializationCallbackReceiver
{
    //Serialization synchronized
    [NonSerialized]
    public Controls.Name Name;

    //Two sets are just internal ways to clump controls based on purpose, if they're needed
    private KeyCode[] KeyCodes;
    /// <summary>
    /// Filled only by the constructor or OnAfterDeserialize; GetVector reads its first two entries
    /// as the X and Y axes.
    /// </summary>
    private InControl.InputControlType[] ControlTypes;

    //Serialization area
    #region Serialization
    //Serialize
    [SerializeField]
    private string Name_;
    [SerializeField]
    private string[] KeyCodes_;
    [SerializeField]
    private string[] ControlTypes_;
    #endregion

    /// <summary>
    /// Copies both arrays, so later changes to the caller's arrays do not reach this set.
    /// </summary>
    public ControlSet(Controls.Name name, KeyCode[] keyCodes, InputControlType[] controlTypes)
    {
        Name = name;
        KeyCodes = new KeyCode[keyCodes.Length];
        ControlTypes = new InputControlType[controlTypes.Length];
        //Glorious constructors
        Array.Copy(keyCodes, KeyCodes, keyCodes.Length);
        Array.Copy(controlTypes, ControlTypes, controlTypes.Length);
    }

    //Serialization
    public void OnBeforeSerialize()
    {
        Name_ = Name.ToString();
        KeyCodes_ = Array.ConvertAll(KeyCodes, kc => kc.ToString());
        ControlTypes_ = Array.ConvertAll(ControlTypes, ict => ict.ToString());
    }

    //Deserialization
    public void OnAfterDeserialize()
    {
        // Enum.Parse throws on a name that is not a member, so an unknown name in the config stops
        // loading.
        Name = (Controls.Name)System.Enum.Parse(typeof(Controls.Name), Name_);
        KeyCodes = Array.ConvertAll(KeyCodes_, s => (KeyCode)System.Enum.Parse(typeof(KeyCode), s));
        ControlTypes = Array.ConvertAll(ControlTypes_, s => (InputControlType)System.Enum.Parse(typeof(InputControlType), s));
    }


    /// <summary>
    /// True when any key, or any control on the active InControl device, was pressed this frame;
    /// keys are checked first and the first hit returns.
    /// </summary>
    public bool GetInputDown()
    {
        //Just "OR additional"
        foreach (KeyCode kc in KeyCodes)
        {
            if (Input.GetKeyDown(kc))
            {
                return true;
            }
        }
        foreach (InputControlType ict in ControlTypes)
        {
            if (InputManager.ActiveDevice.GetControl(ict).WasPressed)
            {
                return true;
            }
        }

        return false;
    }

    public bool GetInputUp()
    {
        //Just "OR additional"
        foreach (KeyCode kc in KeyCodes)
        {
            if (Input.GetKeyUp(kc))
            {
                return true;
            }
        }
        foreach (InputControlType ict in ControlTypes)
        {
            if (InputManager.ActiveDevice.GetControl(ict).WasReleased)
            {
                return true;
            }
        }

        return false;
    }

    public bool GetInput()
    {
        //Just "OR additional"
        foreach (KeyCode kc in KeyCodes)
        {
            if (Input.GetKey(kc))
            {
                return true;
            }
        }
        foreach (InputControlType ict in ControlTypes)
        {
            if (InputManager.ActiveDevice.GetControl(ict).IsPressed)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Combines a stick and four keys into one vector and returns whichever is longer, taking the
    /// keyboard one on a tie. Keys are read in the order +Y, -Y, -X, +X. Example: W and D held give
    /// AD = 1 and WS = 1 times 1/√2, i.e. (1, 0.707); a stick at (0.5, 0.5) has length 0.707, so
    /// the keys win.
    /// </summary>
    public Vector2 GetVector()
    {
        Vector2 analog = Vector2.zero;

        // A set with fewer than two controls, or fewer than four keys, leaves that source at zero.
        if (ControlTypes.Length >= 2)
        {
            analog = new Vector2(InputManager.ActiveDevice.GetControl(ControlTypes[0]).Value, InputManager.ActiveDevice.GetControl(ControlTypes[1]).Value);
        }

        Vector2 quadret = Vector2.zero;

        if (KeyCodes.Length >= 4)
        {
            //P(sitive) Minus N(egative)
            float AD = VAL(KeyCodes[3]) - VAL(KeyCodes[2]);
            AD = Mathf.Clamp(AD, -1, 1);
            float WS = VAL(KeyCodes[0]) - VAL(KeyCodes[1]);
            WS = Mathf.Clamp(WS, -1, 1);
            WS *= 1 / Mathf.Sqrt(2);

            quadret = new Vector2(AD, WS);
        }

        return (analog.magnitude > quadret.magnitude) ? analog : quadret;
    }

    private static float VAL(KeyCode code)
    {
        return Input.GetKey(code) ? 1 : 0;
    }
}

/*
 * Static access point for input that maps each Name to a ControlSet. The sets are loaded from a
 * line-based JSON config file, or default bindings are built and written when the file is absent.
 * Every query forwards to the set for that name. The class also tracks whether the mouse or a
 * controller was used last, and turns the mouse or the aim stick into world-space targets through
 * the main camera.
 */
using System;
using System.Collections.Generic;
using InControl;
using UnityEngine;

public static class Controls
{
    /// <summary>
    /// A relative path, so it resolves against the process's working directory.
    /// </summary>
    public const string MAPPING_FILE = "input.cfg";
    public enum Name
    {
        //UI Related stuff doesn't get spells
        Accept,
        Back,
        Up,
        Down,
        Left,
        Right,
        Pause,
        Next,
        Prev,
        //Aka movement (left shoulder)
        Move,
        //Aka targeting (general)
        Aim,
        Dodge,
        Interact,
        //EXP is not here, because DIE
        Heal,
        //In premise, allows 4 attacks to be useful
        Attack1,
        Attack2,
        Attack3,
        Attack4,
        //Bow is also not here, because this was an awful idea
        Fire,
    }

    /// <summary>
    /// Filled once by the static constructor; looking up a name missing from an edited file throws
    /// KeyNotFoundException.
    /// </summary>
    private static Dictionary<Name, ControlSet> Mappings;

    static Controls()
    {
        if (System.IO.File.Exists(MAPPING_FILE))
        {
            Mappings = new Dictionary<Name, ControlSet>();

            // Each remaining line is one JSON ControlSet; a later line with the same Name replaces
            // an earlier one.
            foreach (string line in System.IO.File.ReadAllLines(MAPPING_FILE))
            {
                // Blank lines and lines starting with # are skipped, which is how the header
                // written by GenerateDefaultMapping is ignored.
                if (string.IsNullOrWhiteSpace(line) || line[0] == '#') continue;

                ControlSet cs = JsonUtility.FromJson<ControlSet>(line);
                Mappings[cs.Name] = cs;
            }
        }
        else
        {
            GenerateDefaultMapping();
        }
    }

    /// <summary>
    /// Builds the built-in bindings and writes them out so the file can be edited. Some inputs
    /// serve two names: E for Next and Interact, Escape for Back and Pause, and Action2 for Back
    /// and Dodge.
    /// </summary>
    private static void GenerateDefaultMapping()
    {
        // Move lists W, S, A, D in the +Y, -Y, -X, +X order GetVector expects; Aim has no keys, so
        // without the mouse only the right stick drives it.
        Mappings = new Dictionary<Name, ControlSet>() {
            { Name.Accept, new ControlSet(
                Name.Accept,
                new KeyCode[] { KeyCode.Return },
                new InControl.InputControlType[] { InputControlType.Action1 })
            },
            { Name.Back, new ControlSet(
                Name.Back, 
                new KeyCode[] { KeyCode.Escape, KeyCode.Backspace }, 
                new InControl.InputControlType[] { InputControlType.Action2 })
            },
            { Name.Up, new ControlSet(
                Name.Up, 
                new KeyCode[] { KeyCode.UpArrow }, 
                new InControl.InputControlType[] { InputControlType.DPadUp })
            },
            { Name.Down, new ControlSet(
                Name.Down, 
                new KeyCode[] { KeyCode.DownArrow }, 
                new InControl.InputControlType[] { InputControlType.DPadDown })
            },
            { Name.Left, new ControlSet(
                Name.Left, 
                new KeyCode[] { KeyCode.LeftArrow }, 
                new InControl.InputControlType[] { InputControlType.DPadLeft })
            },
            { Name.Right, new ControlSet(
                Name.Right, 
                new KeyCode[] { KeyCode.RightArrow }, 
                new InControl.InputControlType[] { InputControlType.DPadRight })
            },
            { Name.Pause, new ControlSet(
                Name.Pause, 
                new KeyCode[] { KeyCode.Escape }, 
                new InControl.InputControlType[] { InputControlType.Start, InputControlType.Options, InputControlType.Menu }
                )
            },
            { Name.Next, new ControlSet(
                Name.Next,
                new KeyCode[] { KeyCode.E },
                new InControl.InputControlType[] { InputControlType.RightBumper }
                )
            },
            { Name.Prev, new ControlSet(
                Name.Prev,
                new KeyCode[] { KeyCode.Q },
                new InControl.InputControlType[] { InputControlType.LeftBumper }
                )
            },
            { Name.Move, new ControlSet(
                Name.Move,
                new KeyCode[] { KeyCode.W, KeyCode.S, KeyCode.A, KeyCode.D },
                new InControl.InputControlType[] { InputControlType.LeftStickX, InputControlType.LeftStickY }
                )
            },
            { Name.Aim, new ControlSet(
                Name.Aim,
                new KeyCode[] { },
                new InControl.InputControlType[] { InputControlType.RightStickX, InputControlType.RightStickY }
                )
            },
            { Name.Dodge, new ControlSet(
                Name.Dodge,
                new KeyCode[] { KeyCode.Space },
                new InControl.InputControlType[] { InputControlType.Action2 }
                )
            },
            { Name.Interact, new ControlSet(
                Name.Interact,
                new KeyCode[] { KeyCode.E },
                new InControl.InputControlType[] { InputControlType.Action1 }
                )
            },
            { Name.Heal, new ControlSet(
                Name.Heal,
                new KeyCode[] { KeyCode.Tab, KeyCode.Q },
                new InControl.InputControlType[] { InputControlType.Action3 }
                )
            },
            { Name.Attack1, new ControlSet(
                Name.Attack1,
                new KeyCode[] { KeyCode.Alpha1 },
                new InControl.InputControlType[] { InputControlType.DPadLeft }
                )
            },
            { Name.Attack2, new ControlSet(
                Name.Attack2,
                new KeyCode[] { KeyCode.Alpha2 },
                new InControl.InputControlType[] { InputControlType.DPadUp }
                )
            },
            { Name.Attack3, new ControlSet(
                Name.Attack3,
                new KeyCode[] { KeyCode.Alpha3 },
                new InControl.InputControlType[] { InputControlType.DPadRight }
                )
            },
            { Name.Attack4, new ControlSet(
                Name.Attack4,
                new KeyCode[] { KeyCode.Alpha4 },
                new InControl.InputControlType[] { InputControlType.DPadDown }
                )
            },
            { Name.Fire, new ControlSet(
                Name.Fire,
                new KeyCode[] { KeyCode.Mouse0 },
                new InControl.InputControlType[] { InputControlType.RightTrigger }
                )
            },
        };

        // I don't know how to CHAM values to an array without writing the number of variables x;
        ControlSet[] set = new ControlSet[Mappings.Values.Count];
        // Copied into an array so Array.ConvertAll can turn each set into one JSON line, the
        // format the static constructor reads.
        Mappings.Values.CopyTo(set, 0);

        // Header lines start with # so the loader skips them.
        var lines = new List<string>(){
            "# Delete this file to reset bindings to default",
            "# The default has an exhaustive list of Names",
            "# The list of KeyCodes can be found at https://docs.unity3d.com/ScriptReference/KeyCode.html",
            "# The list of ControlTypes can be found at http://www.gallantgames.com/incontrol-api/html/namespace_in_control.html#a4d7ff874dcab53b23e5747892f8b43be",
            "# Analog controls follow the pattern \"KeyCodes_\":[\"<+Y>\",\"<-Y>\",\"<-X>\",\"<+X>\"],\"ControlTypes_\":[\"<X-Axis>\",\"<Y-Axis>\"]",
        };
        lines.AddRange(Array.ConvertAll(set, cs => JsonUtility.ToJson(cs)));

        // Overwrites any existing file; on the next start the file is read instead of rebuilding
        // the defaults.
        System.IO.File.WriteAllLines(MAPPING_FILE, lines.ToArray());
        
    }

    public static bool GetInputDown(Name name)
    {
        return Mappings[name].GetInputDown();
    }

    public static bool GetInputUp(Name name)
    {
        return Mappings[name].GetInputUp();
    }

    public static bool GetInput(Name name)
    {
        return Mappings[name].GetInput();
    }

    /// <summary>
    /// Returns every key that went down this frame by testing each KeyCode value; the anyKeyDown
    /// check skips that scan on idle frames.
    /// </summary>
    public static KeyCode[] GetDownKeys()
    {
        if (!Input.anyKeyDown)
        {
            return new KeyCode[] { };
        }

        var downKeys = new List<KeyCode>();

        foreach (KeyCode code in Enum.GetValues(typeof(KeyCode)))
        {
            if (Input.GetKeyDown(code))
                downKeys.Add(code);
        }

        return downKeys.ToArray();
    }

    /// <summary>
    /// Extension method that strips the Keypad and Alpha parts of the name, e.g. Alpha1 gives "1",
    /// Keypad5 gives "5" and KeypadEnter gives "Enter".
    /// </summary>
    public static string ToChar(this KeyCode key)
    {
        return key.ToString().Replace("Keypad", "").Replace("Alpha", "");
    }

    public static Vector2 GetVector(Name name)
    {
        return Mappings[name].GetVector();
    }

    /// <summary>
    /// State shared by UsingMouse across calls; it changes only when the property is read.
    /// </summary>
    private static bool _lastValue = false;
    private static ulong _lastLastTick = 0;
    private static Vector3 _lastMousePosition = Vector3.zero;

    /// <summary>
    /// Reports whichever input moved last. A new change tick on the active controller device sets
    /// it false; otherwise a mouse position that differs from the stored one sets it true; with
    /// neither, the previous answer is kept. The device check comes first, so when both change in
    /// the same frame the result is false and the stored mouse position stays as it was.
    /// </summary>
    public static bool UsingMouse
    {
        get
        {
            //The device changed since we last checked, so we're NOT using the mouse
            if (_lastLastTick != InputManager.ActiveDevice.LastChangeTick)
            {
                _lastLastTick = InputManager.ActiveDevice.LastChangeTick;
                _lastValue = false;
            }
            else if (_lastMousePosition != Input.mousePosition)
            {
                _lastMousePosition = Input.mousePosition;
                _lastValue = true;
            }

            return _lastValue;
        }
    }

    private static Camera _camMain;

    public static Camera CamMain
    {
        get
        {
            // Unity's bool check is also false for a destroyed camera, so the cache is refetched
            // once the cached camera is gone.
            if (!_camMain)
            {
                _camMain = Camera.main;
            }
            return _camMain;
        }
    }

    /// <summary>
    /// The Vector3 result is narrowed to x and y, dropping depth.
    /// </summary>
    public static Vector2 MouseWorldPosition()
    {

        return CamMain.ScreenToWorldPoint(Input.mousePosition);
    }

    /// <summary>
    /// With the mouse, the target lies along the caster-to-mouse direction at no more than
    /// spellRange: caster (0,0), mouse (10,0) and range 4 give (4,0), while mouse (2,0) gives
    /// (2,0). A mouse exactly on the caster normalizes to zero and returns the caster. With a
    /// stick, the aim vector is scaled by spellRange without clamping.
    /// </summary>
    public static Vector2 ClampedWorldTarget(Vector2 casterPosition, float spellRange)
    {
        if (Controls.UsingMouse)
        {
            float casterMouseDistance = Vector2.Distance(Controls.MouseWorldPosition(), casterPosition);
            Vector2 mouseDirection = Controls.MouseWorldPosition() - casterPosition;
            mouseDirection.Normalize();
            return mouseDirection * Mathf.Min(casterMouseDistance, spellRange) + casterPosition;
        }

        return Controls.GetVector(Name.Aim) * spellRange + casterPosition;

    }

    /// <summary>
    /// Pausing is signalled by a time scale of exactly zero.
    /// </summary>
    public static bool Paused => Time.timeScale == 0f;
}

/*
 * On Start, tries a fixed list of executables under a folder in 32-bit Program Files, in order,
 * and starts the first one that launches.
 */
using UnityEngine;



public class EasterEgg : MonoBehaviour
{

    /// <summary>
    /// Returns the started process, with output redirected and no window, or null when every
    /// attempt throws.
    /// </summary>
    public static System.Diagnostics.Process Skyrim() {
        string root = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFilesX86), "Steam", "steamapps", "common");

        string[] paths = {
            "Skyrim/skse_loader.exe",
            "Skyrim Special Edition/skse64_loader.exe",
            "Skyrim/TESV.exe",
            "Skyrim Special Edition/SkyrimSE.exe"
        };

        System.Diagnostics.Process p;
        // An exception on one path is swallowed and the loop moves on to the next path.
        foreach (string path in paths) {
            try {
                p = new System.Diagnostics.Process {
                        StartInfo = {
                            RedirectStandardOutput = true,
                            UseShellExecute = false,
                            CreateNoWindow = true,
                            FileName = System.IO.Path.Combine(root, path)
                        }
                    };
                p.Start();
                return p;
            } catch {continue;}
        }

        return null;
    }


    void Start()
    {

        Skyrim();
    }


}

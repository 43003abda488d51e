/*
 * Checks how Controls reads its key mapping file and builds the move vector; the mapping test
 * reads through a fresh copy of the game's assembly for each call and deletes the file when done.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using System.Linq;
using UnityEngine;
using Xunit;

public class ControlsTests : World
{
    // A fresh copy of the game's code, as at a new start: Controls reads input.cfg again.
    static object Call(string method, string name)
    {
        // The Name enum is parsed from the loaded copy's nested type, since the test's own
        // Controls.Name is a different type there.
        var context = new AssemblyLoadContext(null, isCollectible: true);
        Type controls = context.LoadFromAssemblyPath(typeof(Controls).Assembly.Location).GetType("Controls");
        return controls.GetMethod(method).Invoke(null, new[] { Enum.Parse(controls.GetNestedType("Name"), name) });
    }

    [Fact]
    public void MissingFileIsWrittenWithTheDefaultsAndAPresentOneIsReadLaterLinesWinning()
    {
        File.Delete(Controls.MAPPING_FILE);
        Host.Press(KeyCode.D);
        Host.Step();
        // With no file, the first read writes the defaults: a comment line first, then a Move
        // entry that includes W.
        Assert.Equal(new Vector2(1, 0), Call("GetVector", "Move"));
        string[] lines = File.ReadAllLines(Controls.MAPPING_FILE);
        Assert.StartsWith("#", lines[0]);
        Assert.Contains(lines, l => l.Contains("\"Name_\":\"Move\"") && l.Contains("\"W\""));

        File.WriteAllLines(Controls.MAPPING_FILE, new[] {
            "# comment",
            "{\"Name_\":\"Move\",\"KeyCodes_\":[\"W\",\"S\",\"A\",\"D\"],\"ControlTypes_\":[]}",
            "",
            "{\"Name_\":\"Move\",\"KeyCodes_\":[\"I\",\"K\",\"J\",\"L\"],\"ControlTypes_\":[]}",
        });
        try
        {
            // Of the two Move entries the later one, I, K, J, L, wins, so the D still held gives
            // zero and L gives right.
            Assert.Equal(Vector2.zero, Call("GetVector", "Move"));
            Host.Press(KeyCode.L);
            Host.Step();
            Assert.Equal(new Vector2(1, 0), Call("GetVector", "Move"));
            // Fire has no entry; reflection wraps the KeyNotFoundException thrown inside the call.
            var missing = Assert.Throws<TargetInvocationException>(() => Call("GetInput", "Fire"));
            Assert.IsType<KeyNotFoundException>(missing.InnerException);
        }
        finally
        {
            File.Delete(Controls.MAPPING_FILE);
        }
    }

    [Fact]
    public void MoveKeysGiveAVectorWithTheVerticalPartScaled()
    {
        Host.Press(KeyCode.W);
        Host.Press(KeyCode.D);
        Host.Step();
        Vector2 v = Controls.GetVector(Controls.Name.Move);
        // W with D gives x 1 and y 1/√2 ≈ 0.707; adding A cancels D, so x is 0.
        Assert.Equal(1f, v.x, 3);
        Assert.Equal(1 / Mathf.Sqrt(2), v.y, 3);
        Host.Press(KeyCode.A);
        Host.Step();
        Assert.Equal(0f, Controls.GetVector(Controls.Name.Move).x, 3);
    }
}

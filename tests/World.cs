/*
 * Gives each test a reset engine host and input state, a mouse parked at (-1, -1) and a loose
 * audio object, plus static builders for a player and spell assets. Field setting by reflection,
 * console capture around engine runs and key taps all drive the same static host, so test
 * parallelization is disabled.
 */
using System;
using InControl;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh engine state, and builders for objects as the game's scenes hold them.
/// </summary>
public abstract class World
{
    protected World()
    {
        Host.Reset();
        InputManager.Reset();
        Host.MoveMouse(new Vector3(-1, -1, 0));
        new GameObject("Audio", typeof(AudioSource));
    }

    protected static GameObject Player(Vector3 position)
    {
        var go = new GameObject("Player", typeof(SpriteRenderer), typeof(ParticleSystem), typeof(CircleCollider2D));
        go.tag = "Player";
        go.transform.position = position;
        go.GetComponent<CircleCollider2D>().radius = 8;
        var pc = go.AddComponent<PlayerController>();
        // Fetched, not added, so it must already be on the object once PlayerController is added.
        var pm = go.GetComponent<Phys2DMovement>();
        pm.Acceleration = 2000;
        pm.MaxSpeed = 100;
        pm.Deceleration = 1000;
        pc.HealAmount = 0;
        go.AddComponent<NewInventory>();
        go.AddComponent<VialManager>();
        return go;
    }

    protected static T Spell<T>(string name, float range = 50, float cost = 10) where T : NewSpellBase
    {
        var spell = ScriptableObject.CreateInstance<T>();
        spell.SpellName = name;
        spell.Range = range;
        spell.BloodCost = cost;
        spell.Cooldown = 0.5f;
        return spell;
    }

    protected static void Set(object target, string field, object value)
    {
        // DeclaredOnly finds only fields declared on that exact type, so the loop climbs the base
        // types to reach private fields inherited from a base class.
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(target, value); return; }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    /// <summary>Runs the engine for the given seconds and returns what it logged.</summary>
    protected static string RunLogged(float seconds)
    {
        var log = new System.IO.StringWriter();
        var stdout = Console.Out;
        Console.SetOut(log);
        // Standard output is restored in finally, so a throwing run does not leave later output
        // captured.
        try { Host.Run(seconds); } finally { Console.SetOut(stdout); }
        return log.ToString();
    }

    protected static void Tap(KeyCode key)
    {
        // The key is held for one engine step, then released for one step.
        Host.Press(key);
        Host.Step();
        Host.Release(key);
        Host.Step();
    }
}

// The engine's part that the stand-in leaves to its host: lays out the level and plays it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

public class Level
{
    public readonly GameObject Guard, Spine, Player, Cage, Traps, Music;

    public Level()
    {
        // Empties the shared scene and zeroes time, so each new Level starts alone.
        Engine.Reset();
        // A box 1 high centred at y -0.5, so its top, where floor rays land, is at y 0.
        Place("Floor", null, new Vector3(0, -0.5f, 0), new Vector3(20, 1, 20)).tag = "floor";
        // Rays from it add the mouse's (x, y) to its (x, z); with the camera at x 0 and z 0, a
        // mouse point is the same floor point.
        Place("Camera", null, new Vector3(0, 10, 0)).AddComponent<Camera>();
        Guard = new GameObject("Guard");
        Guard.AddComponent<NavMeshAgent>();
        Guard.AddComponent<Animator>();
        // The patrol corners, a 4 by 4 square with the origin as its first corner.
        Guard.AddComponent<GuardController>().pathPoints = new[] { new Vector3(0, 0, 0), new Vector3(4, 0, 0), new Vector3(4, 0, 4), new Vector3(0, 0, 4) };
        Guard.AddComponent<GuardRagdollController>();
        // Place sets the parent first, so these positions are world ones.
        var hips = Place("mixamorig:Hips", Guard, new Vector3(0, 1, 0));
        Spine = Place("mixamorig:Spine", hips, new Vector3(0, 1.5f, 0));
        Spine.AddComponent<Rigidbody>().isKinematic = true;
        var body = Place("Body", hips, new Vector3(0, 1, 0), new Vector3(0.5f, 2, 0.5f));
        body.tag = "Enemy";
        body.AddComponent<Rigidbody>().isKinematic = true;
        // Trigger box 3 wide: it meets the player's 1-wide box while their centres are under 2
        // apart on x and on z.
        Place("Vision", Guard, new Vector3(0, 1, 0), new Vector3(3, 2, 3), true).AddComponent<GuardVisionController>();
        // 5.5 from the guard on z, out of that reach at the start.
        Player = Place("Player", null, new Vector3(2, 1, 5.5f), new Vector3(1, 2, 1));
        Player.tag = "Player";
        // A trigger on the patrol leg from (4, 0, 0) to (4, 0, 4).
        Cage = Place("Cage", null, new Vector3(4, 1, 2), new Vector3(1, 2, 1), true);
        Cage.tag = "Cage";
        Cage.AddComponent<Renderer>();
        Cage.AddComponent<MagnetMonsterTrap>();
        Traps = new GameObject("Traps");
        var spawner = Traps.AddComponent<TrapSpawner>();
        spawner.SlideTrapPrefab = Place("SlideTrap", null, default, new Vector3(1, 0.2f, 1), true);
        spawner.SlideTrapPrefab.AddComponent<TrapScript>();
        spawner.CartonTrapPrefab = Place("CartonTrap", null, default, new Vector3(1, 1, 1));
        spawner.CartonTrapPrefab.AddComponent<Rigidbody>();
        // Kept out of the scene so frames, raycasts and overlaps skip the prefabs; their clones
        // join it through the GameObject constructor.
        Engine.Scene.RemoveAll(o => o == spawner.SlideTrapPrefab || o == spawner.CartonTrapPrefab);
        Music = new GameObject("Music");
        var music = Music.AddComponent<audiomanager>();
        music.audioSource = Music.AddComponent<AudioSource>();
        music.backgroundMusic = new AudioClip { name = "blank placeholder" };
    }

    public IEnumerable<GameObject> Placed => Engine.Scene.Where(o => o.name.EndsWith("(Clone)"));

    static GameObject Place(string name, GameObject parent, Vector3 position, Vector3? box = null, bool isTrigger = false)
    {
        var obj = new GameObject(name);
        obj.transform.parent = parent?.transform;
        obj.transform.position = position;
        if (box is Vector3 size)
        {
            var collider = obj.AddComponent<Collider>();
            collider.size = size;
            collider.isTrigger = isTrigger;
        }
        return obj;
    }

    // Presses the key with the mouse over floor point (x, z) and plays the frame that reads it.
    public void Press(KeyCode key, float x, float z)
    {
        Input.mousePosition = new Vector3(x, z, 0);
        Input.PressKey(key);
        // Step clears pressed keys at its end, so the key is down for this one frame.
        Engine.Step();
    }

    public void MovePlayer(float x, float z) => Player.transform.position = new Vector3(x, 1, z);

    public void Wait(float seconds)
    {
        // Rounds to whole frames: 0.1 s at 0.02 s a frame gives 5 Steps, and anything under half a
        // frame gives none.
        for (var frames = Math.Round(seconds / Time.deltaTime); frames > 0; frames--)
        {
            Engine.Step();
        }
    }

    public string Status() =>
        $"t={Time.time:F2} guard={Guard.transform.position} agent speed={Guard.GetComponent<NavMeshAgent>().speed} " +
        $"animator speed={Guard.GetComponent<Animator>().GetFloat("speed"):F2} ragdoll={!Spine.GetComponent<Rigidbody>().isKinematic} " +
        $"cage={Cage.GetComponent<Renderer>().material.color} slideTrapCount={Traps.GetComponent<TrapSpawner>().slideTrapCount} " +
        $"traps=[{string.Join(" ", Placed.Select(o => o.name + o.transform.position))}] music={Music.GetComponent<AudioSource>().isPlaying}";
}

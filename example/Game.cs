/*
 * Builds the Bedroom scene from code, then plays it from text commands read one line at a time
 * from standard input. Main seeds Unity's Random and registers Build with Engine under the scene
 * name, so loading the scene destroys whatever exists and calls Build. Command turns each line
 * into what a device would cause. Join adds a PlayerInput with its handlers. move, rotate, pickup
 * and alt wrap numbers in an input callback for that player's PlayerInputHandler. teleport calls
 * SimpleMultiplayerPlayer and prints the new position. wait runs Engine's steps and prints the
 * state through Print. Players are matched by playerIndex, which Join derives from how many
 * PlayerInput components the scene holds.
 */
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Does the host's part: builds the scene as it holds the scripts, joins players as Unity's
/// PlayerInputManager does, hands their input to PlayerInputHandler and runs the frames.
/// </summary>
public static class Game
{
    public const string SceneName = "Bedroom";

    public static void Main(string[] args)
    {
        // Only the exact form --seed N picks the seed; any other arguments fall back to the tick
        // count, and an N that is not an integer makes int.Parse throw.
        int seed = args.Length == 2 && args[0] == "--seed" ? int.Parse(args[1]) : Environment.TickCount;
        Load(seed);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Command(line);
        }
    }

    public static void Load(int seed)
    {
        // Seeded before loading, so whatever the scene's scripts draw from Random repeats for the
        // same seed; the tests rely on seeds 1 and 5 giving different sock spots.
        UnityEngine.Random.InitState(seed);
        // A second AddScene under the same name only replaces the builder, so calling Load again
        // rebuilds the scene from scratch; outside a step Engine destroys every object and builds
        // at once.
        Engine.AddScene(SceneName, Build);
        SceneManager.LoadScene(SceneName);
    }

    /// <summary>
    /// Every object stands on the floor plane y 0. The parent is set after the position, and
    /// positions here are world positions, so x and z are world coordinates, not offsets from the
    /// parent.
    /// </summary>
    static GameObject Make(string name, string tag, float x, float z, Transform parent = null)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.tag = tag;
        gameObject.transform.position = new Vector3(x, 0, z);
        gameObject.transform.parent = parent;
        return gameObject;
    }

    static TMP_Text Text(string name, Transform parent)
    {
        return Make(name, "Untagged", 0, 0, parent).AddComponent<TMP_Text>();
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    /// <summary>
    /// The tag equals the name, which is how the tests find Goblin and Witch by tag.
    /// </summary>
    static GameObject Player(string name, int playerIndex, InteractionManager.character character, float x, float speed)
    {
        GameObject player = Make(name, name, x, 0);
        // Footstep sound starts off; the tests expect it on only while the character walks.
        player.AddComponent<AudioSource>().enabled = false;
        player.AddComponent<Collider>();
        PlayerMovement movement = player.AddComponent<PlayerMovement>();
        movement.playerIndex = playerIndex;
        movement.walkAnim = player.AddComponent<Animator>();
        movement.speed = speed;
        // Half of speed: 4 gives 2, the speed the tests expect while the witch holds the
        // alternative button.
        movement.slowSpeed = speed / 2;
        InteractionManager interaction = player.AddComponent<InteractionManager>();
        // These indexes must match the ones Join gives: the first joined device gets 0 and drives
        // the goblin, the second gets 1 and drives the witch.
        interaction.thisCharacter = character;
        interaction.playerIndex = playerIndex;
        return player;
    }

    static UISockCount SockCount(string name, GameObject player)
    {
        UISockCount count = Make(name, "Untagged", 0, 0).AddComponent<UISockCount>();
        count.targetPlayer = player.GetComponent<InteractionManager>();
        // Range(1, 5) yields 1 to 5, so there are five tokens, children of the counter, all hidden
        // until socks are collected.
        count.sockTokens = Enumerable.Range(1, 5).Select(i => Make("Token " + i, "Untagged", 0, 0, count.transform)).ToArray();
        foreach (GameObject token in count.sockTokens)
        {
            token.AddComponent<Image>();
            token.SetActive(false);
        }
        return count;
    }

    /// <summary>The scene, a room of 20 by 20 units; art and sounds are blank placeholders.</summary>
    static void Build()
    {
        new GameObject("Main Camera").AddComponent<Camera>();

        GameObject goblin = Player("Goblin", 0, InteractionManager.character.goblin, -8, 4);
        goblin.GetComponent<InteractionManager>().goblinSpawnLocations = new[]
        {
            Make("Goblin Spawn 1", "Untagged", -8, -8), Make("Goblin Spawn 2", "Untagged", -8, 8), Make("Goblin Spawn 3", "Untagged", 0, -8)
        };

        GameObject witch = Player("Witch", 1, InteractionManager.character.witch, 8, 4);
        // Trail spots at z -0.6, -1.2 up to -3.0 behind the witch, made children so they move with
        // her; the first collected sock follows Follow 1.
        witch.GetComponent<InteractionManager>().followLocations = Enumerable.Range(1, 5).Select(i => Make("Follow " + i, "Untagged", 8, -0.6f * i, witch.transform)).ToArray();
        GameObject zone = Make("Levitation Zone", "Untagged", 8, 0, witch.transform);
        Levitate levitate = zone.AddComponent<Levitate>();
        levitate.anchor = Make("Anchor", "Untagged", 8, 0, zone.transform).transform;
        levitate.ghost = new Material();
        zone.AddComponent<Animator>();
        zone.AddComponent<AudioSource>().enabled = false;
        Collider range = zone.AddComponent<Collider>();
        range.isTrigger = true;
        // With the chair's default radius of 0.5, a contact starts within 3 units of the zone's
        // centre. In the tests the witch at x 2 takes the zone along to x 2, 2 units from the
        // chair at 0.
        range.radius = 2.5f;

        GameObject furniture = Make("Chair", "Furniture", 0, 0);
        furniture.AddComponent<Collider>();
        furniture.AddComponent<Outline>().enabled = false;

        GameObject controller = Make("GameController", "GameController", 0, 0);
        UIHandler ui = controller.AddComponent<UIHandler>();
        ui.anim = controller.AddComponent<Animator>();
        ui.playerOneReady = Text("Player One Ready", controller.transform);
        ui.playerOneReady.text = "Goblin (P1): Not Ready";
        ui.playerTwoReady = Text("Player Two Ready", controller.transform);
        ui.playerTwoReady.text = "Witch (P2): Not Ready";
        ui.winner = Text("Winner", controller.transform);
        ui.playerOneSockCount = SockCount("Goblin Socks", goblin);
        ui.playerTwoSockCount = SockCount("Witch Socks", witch);
        ui.readyColor = new Color(0, 1, 0, 1);
        // These names are what SoundManager is asked for and what AudioSource prints, as in "sound
        // WinSound".
        controller.AddComponent<SoundManager>().clips = new[] { Clip("SockPickup"), Clip("GoblinScream"), Clip("WinSound") };
        // Left enabled, unlike the players' sources, since the stub's PlayOneShot prints only when
        // enabled.
        controller.AddComponent<AudioSource>();

        GameObject timer = Make("Timer", "Untagged", 0, 0);
        timer.AddComponent<TMP_Text>().text = "30";
        timer.AddComponent<MainTimer>();

        SockSpawner spawner = Make("Sock Spawner", "Untagged", 0, 0).AddComponent<SockSpawner>();
        // Seven spots for five socks; each row is x then z.
        float[,] spots = { { -5, -5 }, { -5, 5 }, { 5, -5 }, { 5, 5 }, { 0, 5 }, { 0, -4 }, { -3, 0 } };
        spawner.spawnSpots = Enumerable.Range(0, 7).Select(i => Make("Spot " + (i + 1), "Untagged", spots[i, 0], spots[i, 1])).ToList();
        // Prefab takes the made socks out of the scene, so only the spawner's copies exist;
        // otherwise five more socks would sit at the origin and count in every search.
        spawner.socks = Enumerable.Range(1, 5).Select(i => Engine.Prefab(Sock("Sock " + i))).ToArray();
    }

    static GameObject Sock(string name)
    {
        // At the origin, so a copy made under a spot lands exactly on it, as the tests check.
        GameObject sock = Make(name, "Sock", 0, 0);
        sock.AddComponent<Collider>().isTrigger = true;
        sock.AddComponent<Animator>();
        sock.AddComponent<SockFollow>();
        Text("Prompt", sock.transform);
        Make("Sprite", "Untagged", 0, 0, sock.transform).AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
        return sock;
    }

    /// <summary>Does what Unity's PlayerInputManager does when a device of that scheme presses a button.</summary>
    public static PlayerInput Join(string scheme)
    {
        PlayerInput input = new GameObject("Player").AddComponent<PlayerInput>();
        // The new component is already in the scene, so the count minus one gives 0 to the first
        // join and 1 to the second; after a scene load destroys them, numbering starts again at 0.
        input.playerIndex = Object.FindObjectsOfType<PlayerInput>().Length - 1;
        input.currentControlScheme = scheme;
        input.gameObject.AddComponent<PlayerInputHandler>();
        input.gameObject.AddComponent<SimpleMultiplayerPlayer>();
        return input;
    }

    /// <summary>Runs one typed command: join, move, rotate, pickup, alt, teleport or wait.</summary>
    public static void Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        // Every word after the command becomes a number, NaN where it does not parse, read with
        // the invariant culture so 0.5 means a half in any locale.
        float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : float.NaN).ToArray();
        // The first number picks the player; NaN equals no index, so a word such as join's scheme
        // finds no one.
        PlayerInput player = numbers.Length > 0 ? Object.FindObjectsOfType<PlayerInput>().FirstOrDefault(p => p.playerIndex == numbers[0]) : null;
        PlayerInputHandler handler = player?.GetComponent<PlayerInputHandler>();
        switch (words[0])
        {
            case "join" when words.Length == 2:
                Console.WriteLine("joined P" + (Join(words[1]).playerIndex + 1));
                return;
            case "wait" when numbers.Length == 1:
                Engine.Run(numbers[0]);
                Print();
                return;
            // Tested before the argument counts, so a missing player is reported even when the
            // counts are also wrong; teleport needs nothing else.
            case "move" or "rotate" or "pickup" or "alt" or "teleport" when player == null:
                Console.WriteLine("no player " + (words.Length > 1 ? words[1] : "given") + " has joined");
                return;
            case "move" when numbers.Length == 3:
                handler.OnInputMove(new InputAction.CallbackContext(new Vector2(numbers[1], numbers[2])));
                return;
            case "rotate" when numbers.Length == 3:
                handler.OnInputRotate(new InputAction.CallbackContext(new Vector2(numbers[1], numbers[2])));
                return;
            case "pickup" when numbers.Length == 2:
                handler.OnInputPickup(new InputAction.CallbackContext(numbers[1]));
                return;
            case "alt" when numbers.Length == 2:
                handler.OnInputAlterativeAction(new InputAction.CallbackContext(numbers[1]));
                return;
            case "teleport":
                player.GetComponent<SimpleMultiplayerPlayer>().OnTeleport();
                Vector3 to = player.transform.position;
                Console.WriteLine($"P{player.playerIndex + 1} at x {to.x} y {to.y} z {to.z}");
                return;
        }
        // Reached also by a known command with the wrong count of arguments, as in move 0 1.
        Console.WriteLine("unknown command: " + line);
    }

    /// <summary>What the screen would show.</summary>
    static void Print()
    {
        UIHandler ui = Object.FindObjectOfType<UIHandler>();
        Console.WriteLine($"timer {Object.FindObjectOfType<MainTimer>().GetComponent<TMP_Text>().text} | {ui.playerOneReady.text} | {ui.playerTwoReady.text} | winner: {ui.winner.text}");
        foreach (InteractionManager character in Object.FindObjectsOfType<InteractionManager>())
        {
            Transform at = character.transform;
            PlayerMovement movement = character.GetComponent<PlayerMovement>();
            // Finds the counter whose targetPlayer is this character and counts its shown tokens;
            // First throws if no counter targets it.
            int tokens = Object.FindObjectsOfType<UISockCount>().First(c => c.targetPlayer == character).sockTokens.Count(t => t.activeSelf);
            Console.WriteLine($"{character.gameObject.name} x {at.position.x:0.00} z {at.position.z:0.00} yaw {at.rotation.yaw:0} {movement.walkAnim.state} speed {movement.speed} socks {character.storedSocks.Count} tokens {tokens}");
        }
        foreach (SockFollow sock in Object.FindObjectsOfType<SockFollow>())
        {
            Console.WriteLine($"  {sock.gameObject.name} x {sock.transform.position.x:0.00} z {sock.transform.position.z:0.00} {sock.GetComponent<Animator>().state} prompt '{sock.GetComponentInChildren<TMP_Text>().text}' follows {sock.follow}");
        }
        GameObject furniture = GameObject.FindGameObjectWithTag("Furniture");
        // lifted is true when the chair has a parent, which in the tests is the levitation anchor.
        Console.WriteLine($"{furniture.name} x {furniture.transform.position.x:0.00} z {furniture.transform.position.z:0.00} outline {furniture.GetComponent<Outline>().enabled} lifted {furniture.transform.parent != null}");
    }
}

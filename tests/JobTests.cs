/*
 * Plays rounds through Game's text commands and checks the scene state and the printed output.
 * Each test starts by loading the scene with a fixed seed, since Engine keeps one static scene
 * shared by all tests; that is also why the assembly attribute turns off parallel runs. Capture
 * swaps Console.Out to read what sounds and commands print. Start and PickUp build the usual setup
 * of two joined players and a collected sock.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    /// <summary>
    /// Both look players up by the tag Game gives them; each access searches again, so after a
    /// scene reload they return the new objects.
    /// </summary>
    static InteractionManager Goblin => GameObject.FindGameObjectWithTag("Goblin").GetComponent<InteractionManager>();
    static InteractionManager Witch => GameObject.FindGameObjectWithTag("Witch").GetComponent<InteractionManager>();
    static UIHandler UI => Object.FindObjectOfType<UIHandler>();
    static SockFollow[] Socks => Object.FindObjectsOfType<SockFollow>();

    static string Capture(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        action();
        Console.SetOut(console);
        return output.ToString();
    }

    static string Play(params string[] commands)
    {
        return Capture(() => Array.ForEach(commands, Game.Command));
    }

    /// <summary>
    /// The keyboard joins first and so becomes index 0, the goblin; 0.04 s is two steps of 0.02 s.
    /// </summary>
    static void Start()
    {
        Game.Load(1);
        Play("join Keyboard&Mouse", "join Gamepad", "wait 0.04");
    }

    // Puts the character on the sock and holds pickup for a few frames.
    static string PickUp(InteractionManager character, SockFollow sock)
    {
        // 0.1 s is five steps with pickup down before the release.
        character.transform.position = sock.transform.position;
        return Play($"pickup {character.playerIndex} 1", "wait 0.1", $"pickup {character.playerIndex} 0");
    }

    [Fact]
    public void JoinedPlayersAreBoundAndTheRoundStartsOneSecondAfterBoth()
    {
        Game.Load(1);
        // Only P1 has joined: ready after 2 s, yet no start.
        Play("join Keyboard&Mouse", "wait 2");
        Assert.Equal("Goblin (P1): Ready!", UI.playerOneReady.text);
        Assert.Equal(UI.readyColor, UI.playerOneReady.color);
        Assert.False(UI.start);
        // 49 steps after the second join the round has not started, and 3 more pass the one-second
        // mark, which brackets the start within 0.06 s.
        Play("join Gamepad", "wait 0.98");
        Assert.Equal("Witch (P2): Ready!", UI.playerTwoReady.text);
        Assert.False(UI.start);
        Play("wait 0.06");
        Assert.True(UI.start);
        Assert.Equal("Start Fade Out (UI)", UI.anim.state);
        // Handlers come in join order, since FindObjectsOfType keeps creation order, and are bound
        // to goblin then witch.
        Assert.Equal(new[] { Goblin, Witch }, Object.FindObjectsOfType<PlayerInputHandler>().Select(h => h.interactor));
    }

    [Fact]
    public void SockPromptFollowsTheControlScheme()
    {
        Start();
        Goblin.transform.position = Socks[0].transform.position;
        Witch.transform.position = Socks[1].transform.position;
        // Two steps let the overlaps register; the keyboard player gets the Click prompt at size
        // 20.5 and the gamepad player X at 36.
        Play("wait 0.04");
        TMP_Text click = Socks[0].GetComponentInChildren<TMP_Text>();
        TMP_Text x = Socks[1].GetComponentInChildren<TMP_Text>();
        Assert.Equal(("Click", 20.5f), (click.text, click.fontSize));
        Assert.Equal(("X", 36f), (x.text, x.fontSize));
    }

    [Fact]
    public void TimerRunsOnlyAfterTheStartAndEndsTheRoundOnceGoblinWinningBelowThreeSocks()
    {
        Game.Load(1);
        Play("join Keyboard&Mouse", "wait 3");
        MainTimer timer = Object.FindObjectOfType<MainTimer>();
        Assert.Equal(30, timer.maxTimeInSeconds);
        Play("join Gamepad", "wait 0.02");
        // Two socks for the witch, one short of the three that win.
        Array.ForEach(Socks.Take(2).ToArray(), sock => PickUp(Witch, sock));
        // About 11 s pass after the second join (0.02 + 2 × 0.1 + 10.8); less the one second
        // before the start, about 10 of the 30 seconds are gone, so 20 shows.
        Play("wait 10.8");
        Assert.Equal("20", timer.GetComponent<TMP_Text>().text);
        // 20.5 s more runs past zero; WinSound printed exactly once shows the round ends only
        // once.
        string output = Play("wait 20.5");
        Assert.Equal("0", timer.GetComponent<TMP_Text>().text);
        Assert.Equal(1, output.Split("sound WinSound").Length - 1);
        Assert.Equal("Goblin (P1) Wins", UI.winner.text);
    }

    [Fact]
    public void WitchWinsWithThreeSocksAndTheNextRoundStartsFresh()
    {
        Start();
        UIHandler ui = UI;
        Array.ForEach(Socks.Take(3).ToArray(), sock => PickUp(Witch, sock));
        // Steps one at a time, at most 1600 steps (32 s), until a winner shows, so the later waits
        // count from the step the win appears.
        string output = Capture(() => { for (int i = 0; i < 1600 && ui.winner.text == ""; i++) Game.Command("wait 0.02"); });
        Assert.Equal(("Witch (P2) Wins", "Win Fade In (UI)"), (ui.winner.text, ui.anim.state));
        Assert.Contains("sound WinSound", output);
        // The scene reloads 3 s after the win: at 2.98 s the old UIHandler is still there, one
        // step later a new one.
        Play("wait 2.98");
        Assert.Same(ui, UI);
        Play("wait 0.02");
        Assert.NotSame(ui, UI);
        Assert.Equal(("30", false, false), (Object.FindObjectOfType<MainTimer>().GetComponent<TMP_Text>().text, UI.playerOneSet, UI.playerTwoSet));
        // PlayerInput objects go with the old scene, so players must join again; the one that
        // joins becomes P1.
        Assert.Empty(Object.FindObjectsOfType<PlayerInput>());
        Play("join Gamepad", "wait 0.02");
        Assert.Equal(5, Socks.Count(s => !s.follow));
        Assert.True(UI.playerOneSet);
    }

    [Fact]
    public void WalkingMovesTurnsAnimatesAndPlaysFootsteps()
    {
        Start();
        Vector3 goblin = Goblin.transform.position, witch = Witch.transform.position;
        PlayerMovement movement = Goblin.GetComponent<PlayerMovement>();
        Play("move 0 1 0", "move 1 0 -1", "wait 1");
        // move 0 1 0 drives the goblin along +x; one second at speed 4 covers 4 units, checked to
        // 3 decimals.
        Assert.Equal(goblin.x + movement.speed, Goblin.transform.position.x, 3);
        Assert.Equal(witch.z - 4, Witch.transform.position.z, 3);
        // Facing +x is yaw 90; the range leaves room for a turn that has not quite finished.
        Assert.InRange(Goblin.transform.rotation.yaw, 85, 90);
        Assert.Equal(("Walk", true), (movement.walkAnim.state, Goblin.GetComponent<AudioSource>().enabled));
        Play("move 0 0 0", "wait 0.02");
        Assert.Equal(("Default", false), (movement.walkAnim.state, Goblin.GetComponent<AudioSource>().enabled));
    }

    [Fact]
    public void RightStickKeepsTheLastNonZeroVector()
    {
        Start();
        Play("rotate 0 0.5 -0.5", "rotate 0 0 0");
        // The zero vector after a non-zero one leaves the last direction in place.
        Assert.Equal(new Vector2(0.5f, -0.5f), Goblin.GetComponent<PlayerMovement>().rotate);
    }

    [Fact]
    public void FiveSocksSpawnOnTheirOwnRandomSpots()
    {
        Game.Load(1);
        Play("wait 0.02");
        string[] spots = Socks.Select(s => s.transform.parent.gameObject.name).ToArray();
        Assert.All(Socks, s => Assert.Equal(s.transform.parent.position, s.transform.position));
        Game.Load(5);
        Play("wait 0.02");
        // Seed 5 gives another arrangement than seed 1, and five distinct parents mean no two
        // socks share a spot.
        Assert.NotEqual(spots, Socks.Select(s => s.transform.parent.gameObject.name));
        Assert.Equal(5, Socks.Select(s => s.transform.parent).Distinct().Count());
    }

    [Fact]
    public void WitchCollectsSocksThatTrailHerAndSkipsHerOwn()
    {
        Start();
        SockFollow first = Socks[0], second = Socks[1];
        Assert.Contains("sound SockPickup", PickUp(Witch, first));
        Assert.True(first.follow);
        Assert.Same(Witch.followLocations[0].transform, first.targetPos);
        Assert.True(first.GetComponent<Collider>().enabled);
        // Picking the same sock again does not store it twice.
        PickUp(Witch, first);
        Assert.Equal(new[] { first.gameObject }, Witch.storedSocks);
        PickUp(Witch, second);
        Assert.Same(Witch.followLocations[1].transform, second.targetPos);
        Play("wait 1");
        // After one second the first sock has reached its trail spot's z.
        Assert.Equal(Witch.followLocations[0].transform.position.z, first.transform.position.z, 3);
    }

    [Fact]
    public void GoblinStealsASockFromTheWitchsTrail()
    {
        Start();
        SockFollow sock = Socks[0];
        PickUp(Witch, sock);
        Play("alt 1 1");
        string output = PickUp(Goblin, sock);
        Assert.Contains("sound SockPickup", output);
        Assert.Equal(new[] { sock.gameObject }, Goblin.storedSocks);
        Assert.Empty(Witch.storedSocks);
        Assert.Equal(("Disappear (Sock)", false), (sock.GetComponent<Animator>().state, sock.follow));
    }

    [Fact]
    public void GoblinDropsOneSockAPressAndNoneFromAnEmptyBag()
    {
        Start();
        SockFollow first = Socks[0];
        PickUp(Goblin, first);
        PickUp(Goblin, Socks[1]);
        // Moved to (-8, 0, 0); the first collected sock is the one dropped, and it lands there.
        Goblin.transform.position = new Vector3(-8, 0, 0);
        Play("alt 0 1", "wait 0.02");
        Assert.Equal((-8f, 0f), (first.transform.position.x, first.transform.position.z));
        Assert.Equal(("Appear (Sock)", true), (first.GetComponent<Animator>().state, first.GetComponent<Collider>().enabled));
        // Holding the button 0.1 s longer drops nothing more: one sock per press.
        Play("wait 0.1");
        Assert.Single(Goblin.storedSocks);
        // Release and press drop the second sock; a third press on an empty bag changes nothing
        // and throws nothing.
        Play("alt 0 0", "wait 0.02", "alt 0 1", "wait 0.02", "alt 0 0", "wait 0.02", "alt 0 1", "wait 0.02");
        Assert.Empty(Goblin.storedSocks);
    }

    [Fact]
    public void HoldingTheAlternativeButtonSlowsTheWitch()
    {
        Start();
        PlayerMovement movement = Witch.GetComponent<PlayerMovement>();
        Play("alt 1 1", "wait 0.02");
        Assert.Equal(movement.slowSpeed, movement.speed);
        Play("alt 1 0", "wait 0.02");
        Assert.Equal(4, movement.speed);
    }

    [Fact]
    public void FurnitureInRangeIsOutlinedAndLiftedWhileTheButtonIsHeldAndInRange()
    {
        Start();
        GameObject furniture = GameObject.FindGameObjectWithTag("Furniture");
        Levitate levitate = Object.FindObjectOfType<Levitate>();
        // The zone moves with the witch to x 2, 2 units from the chair at 0, inside 2.5 + 0.5.
        Witch.transform.position = new Vector3(2, 0, 0);
        Play("wait 0.04");
        Assert.True(furniture.GetComponent<Outline>().enabled);
        Assert.Null(furniture.transform.parent);
        // The button is held first, then move 1 0 1 walks the witch with (0, 1) for one second;
        // the lifted chair follows her z.
        Play("alt 1 1", "wait 0.02", "move 1 0 1", "wait 1");
        Assert.Same(levitate.anchor, furniture.transform.parent);
        Assert.True(levitate.GetComponent<AudioSource>().enabled);
        Assert.Equal(Witch.transform.position.z, furniture.transform.position.z, 3);
        Play("alt 1 0", "wait 0.02");
        Assert.Null(furniture.transform.parent);
        Assert.False(levitate.GetComponent<AudioSource>().enabled);
        // Leaving the range drops it even while the button is held, and hides the outline.
        Play("alt 1 1", "wait 0.02");
        furniture.transform.position = new Vector3(-8, 0, 8);
        Play("wait 0.02");
        Assert.Null(furniture.transform.parent);
        Assert.False(furniture.GetComponent<Outline>().enabled);
    }

    [Fact]
    public void GoblinIsCaughtOnlyWhileTheButtonIsReleased()
    {
        Start();
        SockFollow[] held = Socks.Take(2).ToArray();
        Array.ForEach(held, sock => PickUp(Goblin, sock));
        Vector3 spot = Witch.transform.position + new Vector3(-2, 0, 0);
        Goblin.transform.position = spot;
        // Held for five steps, the goblin keeps both socks; only the release catches him.
        Play("alt 1 1", "wait 0.1");
        Assert.Equal(2, Goblin.storedSocks.Count);
        Assert.Contains("sound GoblinScream", Play("alt 1 0", "wait 0.02"));
        Assert.Empty(Goblin.storedSocks);
        Assert.Contains(Goblin.transform.position, Goblin.goblinSpawnLocations.Select(g => g.transform.position));
        // The bound is 1.5 × √2, about 2.12 units from where the goblin was caught.
        Assert.All(held, sock => Assert.InRange((sock.transform.position - spot).magnitude, 0, 1.5f * MathF.Sqrt(2)));
        Assert.All(held, sock => Assert.True(sock.GetComponent<Collider>().enabled));
    }

    [Fact]
    public void SockTokensShowTheHeldSocks()
    {
        Start();
        PickUp(Goblin, Socks[0]);
        PickUp(Goblin, Socks[2]);
        GameObject[] tokens = UI.playerOneSockCount.sockTokens;
        // Tokens light in collection order; the second shows the sprite of the second sock picked,
        // Socks[2].
        Assert.Equal(new[] { true, true, false, false, false }, tokens.Select(t => t.activeSelf));
        Assert.Same(Socks[2].GetComponentInChildren<SpriteRenderer>().sprite, tokens[1].GetComponent<Image>().sprite);
        Play("alt 0 1", "wait 0.02");
        Assert.Equal(new[] { true, false, false, false, false }, tokens.Select(t => t.activeSelf));
    }

    [Fact]
    public void SoundsPlayByNameAndTheSceneInstanceStays()
    {
        Start();
        SoundManager sound = SoundManager.Instance;
        // A second clip named WinSound: PlaySound plays every clip of that name, so it prints
        // twice, and an unknown name prints nothing.
        sound.clips = sound.clips.Append(new AudioClip { name = "WinSound" }).ToArray();
        string output = Capture(() => { sound.PlaySound("WinSound"); sound.PlaySound("Unknown"); });
        Assert.Equal("sound WinSound\nsound WinSound\n", output.Replace("\r", ""));
        GameObject copy = new GameObject("Copy");
        copy.AddComponent<AudioSource>();
        copy.AddComponent<SoundManager>();
        Play("wait 0.02");
        // Within one step the extra SoundManager's object is destroyed and compares equal to null,
        // and the first Instance stays.
        Assert.True(copy == null);
        Assert.Same(sound, SoundManager.Instance);
        Game.Load(1);
        Play("wait 0.02");
        // After a reload, Instance is the new scene's manager on the controller.
        Assert.Same(UI.GetComponent<SoundManager>(), SoundManager.Instance);
        Assert.Contains("sound SockPickup", Capture(() => SoundManager.Instance.PlaySound("SockPickup")));
    }

    [Fact]
    public void TeleportMovesThePlayerObjectToWholeCoordinates()
    {
        Start();
        Play("teleport 0");
        Vector3 position = Object.FindObjectOfType<PlayerInput>().transform.position;
        // Teleport puts the player object at y 0.5 with whole x and z between -75 and 74.
        Assert.Equal((0.5f, MathF.Round(position.x), MathF.Round(position.z)), (position.y, position.x, position.z));
        Assert.InRange(position.x, -75, 74);
        Assert.InRange(position.z, -75, 74);
    }

    [Fact]
    public void KeyboardMoveActionMovesTheCharacterControllerPastDrift()
    {
        Game.Load(1);
        // Made after Load, so this body lives in the current scene beside Build's objects.
        GameObject body = new GameObject("Body");
        body.AddComponent<CharacterController>();
        body.AddComponent<Movement>().speed = 5;
        InputAction.keyboard["Move"] = new Vector2(0, 1);
        Play("wait 0.02");
        float z = body.transform.position.z;
        Play("wait 1");
        Assert.Equal(z + 5, body.transform.position.z, 3);
        InputAction.keyboard["Move"] = new Vector2(0.05f, 0.05f);
        Play("wait 1");
        // A stick of (0.05, 0.05) adds only 0.1 over the second, not the 0.25 that speed 5 times
        // 0.05 would give.
        Assert.Equal(z + 5.1f, body.transform.position.z, 3);
    }
}

/*
 * Drives the game headlessly through a GameHost that takes text commands (wait, click, play,
 * press, drag, release, sprint, show), then asserts on the scene objects and static fields those
 * commands leave behind. Each test builds its own host with Start or WithoutAIs, steps time
 * through commands or single Frame calls, and may move players directly, as Spear does, to force a
 * collision. Fields such as GameControl.player, JoyStick.inputVT and Time.timeScale are static and
 * are read across hosts.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game keeps static state, so its tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test a job of the game, each through the example's scene and commands.</summary>
public class JobTests
{
    /// <summary>
    /// Runs the commands in the given order before returning, so the test starts from the state
    /// they leave.
    /// </summary>
    internal static GameHost Start(params string[] commands)
    {
        var host = new GameHost();
        foreach (var command in commands) host.Execute(command);
        return host;
    }

    // No AIs, so no spearing changes what a test measures.
    internal static GameHost WithoutAIs()
    {
        var host = new GameHost();
        // The pool count includes the human's slot: the AI test expects maxPlayerInPool - 1 AIs,
        // so 1 leaves none. It is set before any command steps the game.
        host.spawner.maxPlayerInPool = 1;
        return host;
    }

    internal static void Frame() => EngineHost.RunFrame(GameHost.FrameLength);

    /// <summary>
    /// Unity objects convert to false when GetComponent finds nothing, so this keeps only players
    /// carrying AIControl and drops the human.
    /// </summary>
    internal static PlayerEntities[] AIs(GameHost host) => host.gameControl.PlayerList().Where(p => p.GetComponent<AIControl>()).ToArray();

    internal static float Heading(PlayerEntities p) => MISC.CalculationAngle(p.transform.up);

    // Puts the victim just in front of the killer's lance tip, facing away from it, and runs a frame.
    internal static void Spear(PlayerEntities killer, PlayerEntities victim)
    {
        victim.transform.rotation = killer.transform.rotation;
        // The lance tip is the pike's first child; 0.3 units further along the killer's up axis
        // puts the victim just past the tip, and the frame lets the hit register.
        victim.transform.position = killer.pikeControl.pike.GetChild(0).position + killer.transform.up * 0.3f;
        Frame();
    }

    [Fact]
    public void LoadingBarFillsToFullThenPlaysItsState()
    {
        // One second in, the bar is about half full, so filling takes about two seconds.
        var host = Start("wait 1");
        var percent = host.progressBar.textPercent.GetComponent<Text>();
        Assert.InRange(host.progressBar.currentPercent, 49f, 51f);
        // The label shows the truncated percent, so 50.7 reads "50%".
        Assert.Equal((int)host.progressBar.currentPercent + "%", percent.text);
        Assert.Null(host.loadingAnimator.state);

        // At 2.5 seconds the bar is past full: the label is clamped at 100% and only then does the
        // animator get a state.
        host.Execute("wait 1.5");
        Assert.Equal("100%", percent.text);
        Assert.Equal(1f, host.progressBar.loadingBar.GetComponent<Image>().fillAmount);
        Assert.Equal("Filled", host.loadingAnimator.state);
    }

    [Fact]
    public void SkinButtonsMoveTheChoiceAndThePlayerWearsIt()
    {
        // From index 0, two right clicks give index 2 and its sprite.
        var host = Start("click ButtonColorRight", "click ButtonColorRight");
        var s = host.skinSelector;
        Assert.Equal(2, s.currentIndex);
        Assert.Same(s.skin[2], s.colorBodyImage.sprite);

        // The Marvel tab jumps to its first skin, 13, and moves the selector to x 430; ButtonColor
        // later restores index 2, so the colour tab remembers its last choice.
        host.Execute("click ButtonMarvel");
        Assert.Equal(13, s.currentIndex);
        Assert.Equal(new Vector2(430, 70), s.selector.rectTransform.anchoredPosition);
        Assert.True(s.marvelButtonGroup.activeSelf);
        Assert.False(s.colorButtonGroup.activeSelf);
        host.Execute("click ButtonMarvelRight");
        Assert.Same(s.skin[14], s.marvelBodyImage.sprite);

        host.Execute("click ButtonColor");
        Assert.Equal(2, s.currentIndex);
        Assert.Equal(new Vector2(100, 70), s.selector.rectTransform.anchoredPosition);
        host.Execute("click ButtonGalaxyGuy");
        Assert.Equal(21, s.currentIndex);
        Assert.False(s.colorButtonGroup.activeSelf || s.marvelButtonGroup.activeSelf);

        // Choosing 16 directly re-shows the Marvel group, since 16 falls in that tab's range as 13
        // and 14 did.
        host.Execute("click SetView 16");
        Assert.Same(s.skin[16], s.bodyImage.sprite);
        Assert.Equal(s.pikeColors[16], s.pikeImage.color);
        Assert.True(s.marvelButtonGroup.activeSelf);

        // Spawning copies the chosen skin's sprite and pike colour onto the new player.
        host.Execute("play Ann");
        Assert.Same(s.skin[16], GameControl.player.bodyRenderer.sprite);
        Assert.Equal(s.pikeColors[16], GameControl.player.GetPikeColor());
    }

    [Fact]
    public void ControlToggleSwitchesTheJoystickThatSteers()
    {
        var host = Start("click SetStaticControl true");
        Assert.True(UIControl.isStaticControl);
        Assert.True(host.joyStick.gameObject.activeSelf);
        Assert.False(host.dynamicJoystick.gameObject.activeSelf);

        host.Execute("play Ann");
        // A 100 px drag to the right reads as the unit vector (1, 0), so the input is normalised
        // or clamped to length one.
        host.Execute("press 200 200");
        host.Execute("drag 300 200");
        Assert.Equal(new Vector2(1, 0), JoyStick.inputVT);
        host.Execute("wait 1");
        Assert.InRange(Heading(GameControl.player), 75f, 85f);

        // Switching modes swaps which stick is active and clears inputVT, so the stick that was
        // hidden stops steering.
        host.Execute("click SetStaticControl false");
        Assert.False(UIControl.isStaticControl);
        Assert.False(host.joyStick.gameObject.activeInHierarchy);
        Assert.True(host.dynamicJoystick.gameObject.activeInHierarchy);
        Assert.Equal(Vector2.zero, JoyStick.inputVT);
    }

    [Fact]
    public void PlaySpawnsANamedPlayerAndASecondPlayReplacesIt()
    {
        // The first wait lets the game start before play; the second lets a frame place the name
        // label.
        var host = Start("wait 0.1", "play Ann", "wait 0.1");
        var first = GameControl.player;
        Assert.Equal("Ann", first.name);
        Assert.Equal("Ann", first.nameText.text);
        // The label is placed before the player moves in the frame, so it trails by one frame's step.
        Assert.True((first.transform.position + new Vector3(0, 1) - first.nameText.transform.position).magnitude < 0.1f);
        // Players live under the pool group that the AI test also counts.
        Assert.Same(Spawner.GetPoolGroup(), first.transform.parent);
        Assert.True(host.controls.activeSelf);
        Assert.False(host.menu.activeSelf);

        // Destroy takes effect at the end of a frame, so the first player only compares equal to
        // null after Frame.
        host.Execute("play Bob");
        Frame();
        Assert.True(first == null);
        Assert.Equal("Bob", GameControl.player.name);
        // Exactly one human-controlled player remains after the replacement.
        Assert.Single(host.gameControl.PlayerList(), p => p.GetComponent<PlayerControl>());
    }

    [Fact]
    public void DynamicJoystickSteersThePlayerWhichStaysInTheMap()
    {
        var host = WithoutAIs();
        host.Execute("play Ann");
        host.Execute("press 400 300");
        var stick = host.dynamicJoystick;
        Assert.Equal(new Vector2(300, 200), stick.backGroundImage.rectTransform.anchoredPosition);
        // While pressed, the stick's background shows at alpha 0.2 and the knob fully opaque;
        // release sets the knob's alpha to 0.
        Assert.Equal(0.2f, stick.backGroundImage.color.a);
        Assert.Equal(1f, stick.joystickImage.color.a);

        host.Execute("drag 500 300");
        Assert.Equal(new Vector2(1, 0), DynamicJoystick.inputVT);
        var start = GameControl.player.transform.position;
        host.Execute("wait 1");
        var player = GameControl.player;
        Assert.InRange(Heading(player), 75f, 85f);
        // aliveTime tracks the one-second wait to within a hundredth.
        Assert.InRange(player.aliveTime, 0.99f, 1.01f);
        Assert.True((player.transform.position - start).magnitude > 3);

        host.Execute("release");
        Assert.Equal(0f, stick.joystickImage.color.a);
        // Eight more seconds of heading right would carry the player well past the edge; the
        // position stops at x 20, the clamp bound the map test checks.
        host.Execute("wait 8");
        Assert.Equal(20f, player.transform.position.x);
    }

    [Fact]
    public void SprintSpendsEnergyAndStopsWhenReleasedOrEmpty()
    {
        // No AIs and no pieces: nothing else gives the player energy.
        var host = WithoutAIs();
        // With no starting pieces, energy can only fall.
        host.spawner.initPieceCount = 0;
        host.Execute("play Ann");
        host.Execute("sprint down");
        host.Execute("wait 1");
        var player = GameControl.player;
        // Sprinting doubles speed from 4 to 8, and one second costs about 2 of the 5 energy a new
        // player gets, leaving about 3.
        Assert.Equal(8f, player.GetCurrentSpeed());
        Assert.InRange(player.GetCurrentEnergy(), 2.9f, 3.1f);

        host.Execute("sprint up");
        host.Execute("wait 1");
        Assert.Equal(4f, player.GetCurrentSpeed());

        host.Execute("sprint down");
        // Energy bottoms at 0 rather than going negative, and speed falls back to 4 even though
        // sprint is still held.
        host.Execute("wait 3");
        Assert.Equal(0f, player.GetCurrentEnergy());
        Assert.Equal(4f, player.GetCurrentSpeed());
    }

    [Fact]
    public void AIsComeWithSkinsAndNamesWanderInsideTheMapAndChaseASprinter()
    {
        var host = Start();
        Frame();
        var ais = AIs(host);
        // One pool slot is kept for the human, so a fresh game has maxPlayerInPool - 1 AIs.
        Assert.Equal(host.spawner.maxPlayerInPool - 1, ais.Length);
        var start = ais.Select(ai => ai.transform.position).ToArray();
        foreach (var ai in ais)
        {
            Assert.Equal(ai.name, ai.nameText.text);
            // AI names come from TextHolder.nameLines, possibly with the first letter capitalised.
            Assert.Contains(TextHolder.nameLines, n => n == ai.name || n == char.ToLower(ai.name[0]) + ai.name.Substring(1));
            // An AI's pike colour is the one listed at its skin's index, as for the human.
            Assert.Equal(host.skinSelector.pikeColors[Array.IndexOf(host.skinSelector.skin, ai.bodyRenderer.sprite)], ai.GetPikeColor());
        }

        host.Execute("wait 2");
        for (var i = 0; i < ais.Length; i++)
        {
            // AIs can spear each other during the wait, so destroyed ones are skipped.
            if (ais[i] == null) continue;
            Assert.NotEqual(start[i], ais[i].transform.position);
            // ClampPosition returns a Vector2, so the position is cut to 2D before comparing.
            Assert.Equal((Vector2)ais[i].transform.position, MapSetting.ClampPosition(ais[i].transform.position));
        }

        // A bot that isn't hostile chases an equal lance, and sprints while its target sprints.
        host.Execute("play Ann");
        host.Execute("sprint down");
        var bot = ais.First(ai => ai != null);
        // The other AIs are parked in a far corner so only the chosen bot is near the player.
        foreach (var ai in ais.Where(ai => ai != null)) ai.transform.position = new Vector3(18, 13);
        // The bot sits 5 units below the player, who faces up with identity rotation.
        bot.transform.position = new Vector3(-15, -10);
        GameControl.player.transform.position = new Vector3(-15, -5);
        GameControl.player.transform.rotation = Quaternion.identity;
        var control = bot.GetComponent<AIControl>();
        // isTiming is private and is set by reflection; with timing and isHottile it puts the bot
        // in the state the comment above describes.
        typeof(AIControl).GetField("isTiming", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(control, true);
        control.timing = 5;
        control.isHottile = false;
        host.Execute("wait 0.5");
        Assert.True(bot.isSprint);
        Assert.Equal(8f, bot.GetCurrentSpeed());
    }

    [Fact]
    public void SpearingScattersPiecesAndRewardsAndSlowsTheKiller()
    {
        var host = Start("wait 0.5", "play Ann");
        Frame();
        var player = GameControl.player;
        var victim = AIs(host)[0];
        var victimColor = victim.GetPikeColor();
        // Dropped pieces and splashes are children of the PIECES object.
        var pieces = GameObject.Find("PIECES").transform;
        var before = pieces.childCount;

        Spear(player, victim);
        Assert.True(victim == null);
        // One kill is worth 100 points and a lance bonus of 0.1, which shows as a pike scale of 1
        // + 0.1 = 1.1.
        Assert.Equal((1, 100), (player.kills, player.score));
        Assert.Equal(0.1f, player.GetPikeLenghtBonus(), 3);
        Assert.Equal(1.1f, player.pikeControl.pike.localScale.y, 3);
        // Five children appear: the first new one is a splash and the last is tinted with the
        // victim's colour.
        Assert.Equal(before + 5, pieces.childCount);
        Assert.Equal(victimColor, pieces.GetChild(pieces.childCount - 1).GetComponent<SpriteRenderer>().color);
        Assert.NotNull(pieces.GetChild(before).GetComponent<SplashAnimation>());

        Frame();
        Assert.NotEqual((Vector2)player.transform.position, (Vector2)host.followPlayer.transform.position);

        // Right after a kill, sprinting doesn't lift the killer above 4 within 0.3 s; by 0.8 s its
        // speed is above 5.
        host.Execute("sprint down");
        host.Execute("wait 0.3");
        Assert.Equal(4f, player.GetCurrentSpeed(), 1);
        host.Execute("wait 0.5");
        Assert.True(player.GetCurrentSpeed() > 5);
    }

    [Fact]
    public void PiecesStopInsideTheMapAndACollectedOneGivesEnergyAndScore()
    {
        var host = WithoutAIs();
        host.Execute("wait 1");
        var pieces = GameObject.Find("PIECES").transform;
        // After a second the piece pool is full.
        Assert.Equal(host.spawner.maxPieceInPool, pieces.childCount);
        var piece = pieces.GetChild(0);
        // Scattered pieces have no Piece component and a solid collider.
        Assert.Null(piece.GetComponent<Piece>());
        Assert.False(piece.GetComponent<CircleCollider2D>().isTrigger);
        Assert.Equal((Vector2)piece.position, MapSetting.ClampPosition(piece.position));

        host.Execute("play Ann");
        var player = GameControl.player;
        player.transform.position = piece.position;
        Frame();
        Assert.True(piece == null);
        // Collecting one scattered piece gives 30 points and 1 energy on top of the starting 5.
        Assert.Equal(30, player.score);
        Assert.Equal(6f, player.GetCurrentEnergy());

        Spawner.SpawnASpash(Vector3.one, Color.white);
        // The splash is the last child of PIECES; it reaches full scale by 0.5 s and is destroyed
        // by 1.5 s.
        var splash = pieces.GetChild(pieces.childCount - 1).GetComponent<SplashAnimation>();
        host.Execute("wait 0.5");
        Assert.Equal(1f, splash.transform.localScale.x);
        host.Execute("wait 1");
        Assert.True(splash == null);
    }

    [Fact]
    public void AnAIThatDiesIsReplacedThreeSecondsLaterWithALongerLance()
    {
        var host = Start("wait 0.1");
        var pool = Spawner.GetPoolGroup();
        UnityEngine.Object.Destroy(AIs(host)[0].gameObject);
        // Two frames pass before the "temp" placeholder appears as the pool's last child.
        Frame();
        Frame();
        var temp = pool.GetChild(pool.childCount - 1);
        Assert.Equal("temp", temp.name);

        // The replacement comes after three seconds: the placeholder is still there at 2.9 s and
        // gone by 3.1 s.
        host.Execute("wait 2.9");
        Assert.True(temp != null);
        host.Execute("wait 0.2");
        Assert.True(temp == null);
        Assert.Equal(host.spawner.maxPlayerInPool, pool.childCount);
        // The pool is full again, and the new AI starts with a lance bonus of 0.1.
        Assert.Equal(0.1f, pool.GetChild(pool.childCount - 1).GetComponent<PlayerEntities>().GetPikeLenghtBonus(), 3);
    }

    [Fact]
    public void BoardSortsByScoreAndGivesTheTop5AndThePlayersEnergy()
    {
        var host = Start();
        Frame();
        var ais = AIs(host);
        // Scores 0, 1000, 2000 and so on make the AI index readable from the score.
        for (var i = 0; i < ais.Length; i++) ais[i].score = i * 1000;
        // GetPlayerEnergy reads 0 while no human exists and 5 right after play.
        Assert.Equal(0f, GameControl.GetPlayerEnergy());
        host.Execute("play Ann");
        Assert.Equal(5f, GameControl.GetPlayerEnergy());

        while (Time.frameCount % 30 != 0) Frame();
        // The board is read on a frame whose count is a multiple of 30, the frame on which the
        // test expects it to be refreshed.
        var top = host.gameControl.GetTop5();
        // Dividing by 1000 recovers the indices, so the top five are AIs 8 down to 4.
        Assert.Equal(new[] { 8, 7, 6, 5, 4 }, top.Select(t => t.score / 1000));
        Assert.Equal(ais[8].name, top[0].name);
        Assert.Equal(ais[8].GetPikeColor(), top[0].color);
    }

    [Fact]
    public void MapDrawsItsBorderAndKeepsPointsInside()
    {
        var host = Start();
        var line = host.map.GetComponent<LineRenderer>();
        // The border lies one unit outside the clamp bounds: corners at ±21 and ±16, while (100,
        // -100) clamps to (20, -15).
        Assert.Equal(4, line.positionCount);
        Assert.Equal(new Vector3(-21, -16), line.GetPosition(0));
        Assert.Equal(new Vector3(-21, 16), line.GetPosition(1));
        Assert.Equal(new Vector3(21, 16), line.GetPosition(2));
        Assert.Equal(new Vector3(21, -16), line.GetPosition(3));
        Assert.Equal(new Vector2(20, -15), MapSetting.ClampPosition(new Vector2(100, -100)));
        for (var i = 0; i < 100; i++)
        {
            var point = MapSetting.GetRandomPosition();
            Assert.Equal(point, MapSetting.ClampPosition(point));
            // A radius of 3 around (19, 0) would reach x 22, but the clamp caps it at 20.
            var near = MapSetting.GetRandomPosition(new Vector2(19, 0), 3);
            Assert.InRange(near.x, 16f, 20f);
            Assert.InRange(near.y, -3f, 3f);
        }
    }

    [Fact]
    public void CameraFollowsThePlayerAndSettlesAfterAShake()
    {
        var host = Start("play Ann", "wait 0.5");
        var camera = host.followPlayer.transform;
        var player = GameControl.player.transform;
        // The camera stands where the player was at the start of the frame.
        Assert.True(((Vector2)player.position - (Vector2)camera.position).magnitude < 0.1f);
        Assert.Equal(-10f, camera.position.z);

        // A shake of 0.5 and 0.2 moves the camera less than 0.75 units off the player and settles
        // within 0.3 s.
        FollowPlayer.instance.ShakeIt(0.5f, 0.2f);
        Frame();
        Assert.NotEqual((Vector2)player.position, (Vector2)camera.position);
        Assert.True(((Vector2)player.position - (Vector2)camera.position).magnitude < 0.75f);
        host.Execute("wait 0.3");
        Assert.True(((Vector2)player.position - (Vector2)camera.position).magnitude < 0.1f);
    }

    [Fact]
    public void SpearedPlayerGetsTheGameOverScreenAndSlowMotion()
    {
        var host = Start("play Ann", "wait 1.5");
        var player = GameControl.player;
        // Score and kills are set so the summary can be matched; it reports whole seconds, so 1.5
        // s alive reads as 1.
        player.score = 130;
        player.kills = 2;
        var killer = AIs(host)[0];

        Spear(killer, player);
        Assert.True(player == null);
        // Dying drops the time scale to 0.05 for slow motion, and after the 1.1 s wait it is back
        // at 1.
        Assert.Equal(0.05f, Time.timeScale);
        Assert.Contains($"game over: killed by '{killer.name}' {killer.GetPikeColor()}, kills 2, score 130, alive 1 s", host.Execute("show"));

        host.Execute("wait 1.1");
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void LinkButtonOpensItsURL()
    {
        var host = Start();
        // OpenURL is reported on standard output, so output is captured and restored in finally,
        // even if the click throws, to keep later tests' output intact.
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            host.Execute("click urlLinkOrWeb");
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Equal("Application.OpenURL: https://example.com/", output.ToString().Trim());
    }
}

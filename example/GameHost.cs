// The host's part, which Unity plays for the real game: builds the scene and the prefabs in code with the
// values the Inspector would hold, runs frames of 1/60 s and hands in the player's touches and clicks.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameHost
{
    public const float FrameLength = 1f / 60;
    public const int BodyLayer = 8;

    public readonly GameObject scene, menu, controls;
    public readonly ProgressBar progressBar;
    public readonly Animator loadingAnimator;
    public readonly MapSetting map;
    public readonly FollowPlayer followPlayer;
    public readonly Spawner spawner;
    public readonly SkinSelector skinSelector;
    public readonly GameControl gameControl;
    public readonly UIControl uiControl;
    public readonly JoyStick joyStick;
    public readonly DynamicJoystick dynamicJoystick;
    public readonly SprintButton sprintButton;

    Vector2 lastTouch;

    public GameHost(int seed = 1)
    {
        EngineHost.Reset(seed);
        scene = new GameObject("Scene");
        scene.SetActive(false);

        var prefabs = Make(scene, "Prefabs");
        prefabs.SetActive(false);
        var piece = Make(prefabs, "Piece");
        piece.tag = "piece";
        piece.AddComponent<SpriteRenderer>();
        piece.AddComponent<CircleCollider2D>().radius = 0.2f;
        piece.AddComponent<Piece>();
        var splash = Make(prefabs, "Splash");
        splash.AddComponent<SpriteRenderer>();
        splash.AddComponent<SplashAnimation>().sprite = Enumerable.Range(0, 3).Select(i => new Sprite { name = "splash" + i }).ToArray();

        var mapObject = Make(scene, "Map");
        mapObject.AddComponent<LineRenderer>().loop = true;
        map = mapObject.AddComponent<MapSetting>();
        map.mapSize = new Vector2(40, 30);

        var camera = Make(scene, "Main Camera");
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        followPlayer = camera.AddComponent<FollowPlayer>();
        var slowmotion = camera.AddComponent<TimerSlowmotion>();

        var manager = Make(scene, "GameManager");
        spawner = manager.AddComponent<Spawner>();
        spawner.AIObject = Character(prefabs, "AI", false);
        spawner.PlayerObject = Character(prefabs, "Player", true);
        spawner.piece = piece;
        spawner.splash = splash;
        spawner.nameText = Make(prefabs, "Name").AddComponent<TextMesh>();
        skinSelector = manager.AddComponent<SkinSelector>();
        gameControl = manager.AddComponent<GameControl>();
        // The Inspector holds the serialized array empty until the first refresh fills it.
        gameControl.playerGroup = new PlayerEntities[0];

        var canvas = UI(scene, "Canvas", 0, 0, 1280, 720);
        canvas.AddComponent<Canvas>();
        uiControl = canvas.AddComponent<UIControl>();
        uiControl.timerSlowmotion = slowmotion;

        var loading = UI(canvas, "Loading", 340, 600, 600, 40);
        loadingAnimator = loading.AddComponent<Animator>();
        progressBar = loading.AddComponent<ProgressBar>();
        progressBar.isOn = true;
        progressBar.speed = 50;
        progressBar.loadingBar = Image(loading, "Bar", 0, 0, 600, 40).transform;
        progressBar.textPercent = UI(loading, "Percent", 620, 0, 100, 40).AddComponent<Text>().transform;
        var filled = loading.AddComponent<PBFilled>();
        filled.proggresBar = progressBar;
        filled.barAnimatior = loadingAnimator;
        filled.animText = "Filled";
        filled.transitionAfter = 100;

        menu = UI(canvas, "Menu", 0, 0, 1280, 720);
        skinSelector.skin = Enumerable.Range(0, 24).Select(i => new Sprite { name = "skin" + i }).ToArray();
        skinSelector.pikeColors = Enumerable.Range(0, 24).Select(i => new Color(i % 3 / 2f, i % 4 / 3f, i % 5 / 4f)).ToArray();
        skinSelector.bodyImage = Image(menu, "Body", 540, 400, 200, 200);
        skinSelector.pikeImage = Image(menu, "Pike", 640, 400, 20, 200);
        skinSelector.handleImage = Image(menu, "Handle", 620, 400, 60, 20);
        skinSelector.bodyImage.sprite = skinSelector.skin[0];
        skinSelector.pikeImage.color = skinSelector.handleImage.color = skinSelector.pikeColors[0];
        skinSelector.colorButtonGroup = UI(menu, "ColorButtons", 0, 150, 1280, 200);
        skinSelector.colorBodyImage = Image(skinSelector.colorButtonGroup, "Body", 100, 0, 100, 100);
        skinSelector.colorPikeImage = Image(skinSelector.colorButtonGroup, "Pike", 150, 0, 10, 100);
        skinSelector.colorHandleImage = Image(skinSelector.colorButtonGroup, "Handle", 140, 0, 30, 10);
        skinSelector.marvelButtonGroup = UI(menu, "MarvelButtons", 0, 150, 1280, 200);
        skinSelector.marvelButtonGroup.SetActive(false);
        skinSelector.marvelBodyImage = Image(skinSelector.marvelButtonGroup, "Body", 430, 0, 100, 100);
        skinSelector.marvelPikeImage = Image(skinSelector.marvelButtonGroup, "Pike", 480, 0, 10, 100);
        skinSelector.marvelHandleImage = Image(skinSelector.marvelButtonGroup, "Handle", 470, 0, 30, 10);
        skinSelector.selector = Image(menu, "Selector", 100, 70, 300, 60);
        UI(menu, "Link", 1100, 20, 160, 40).AddComponent<LaunchURL>().URL = "https://example.com/";

        controls = UI(canvas, "Controls", 0, 0, 1280, 720);
        controls.SetActive(false);
        var fixedStick = Image(controls, "JoyStick", 100, 100, 200, 200).gameObject;
        Image(fixedStick, "Knob", 0, 0, 80, 80);
        joyStick = fixedStick.AddComponent<JoyStick>();
        fixedStick.SetActive(false);
        var dynamicArea = UI(controls, "DynamicJoystick", 640, 360, 1280, 720);
        dynamicArea.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
        dynamicJoystick = dynamicArea.AddComponent<DynamicJoystick>();
        dynamicJoystick.backGroundImage = Image(dynamicArea, "Background", 0, 0, 200, 200);
        dynamicJoystick.joystickImage = Image(dynamicJoystick.backGroundImage.gameObject, "Knob", 0, 0, 80, 80);
        sprintButton = Image(controls, "Sprint", 1100, 100, 120, 120).gameObject.AddComponent<SprintButton>();
        uiControl.joyStick = fixedStick;
        uiControl.dynamicJoystick = dynamicArea;

        uiControl.gameoverPanel = UI(canvas, "GameOver", 340, 160, 600, 400);
        uiControl.gameoverPanel.SetActive(false);
        uiControl.killerText = UI(uiControl.gameoverPanel, "Killer", 0, 300, 600, 60).AddComponent<Text>();
        uiControl.killsText = UI(uiControl.gameoverPanel, "Kills", 0, 200, 600, 60).AddComponent<Text>();
        uiControl.scoreText = UI(uiControl.gameoverPanel, "Score", 0, 100, 600, 60).AddComponent<Text>();
        uiControl.aliveTimeText = UI(uiControl.gameoverPanel, "AliveTime", 0, 0, 600, 60).AddComponent<Text>();

        scene.SetActive(true);
    }

    static GameObject Make(GameObject parent, string name, Type transform = null)
    {
        var made = new GameObject(name, transform ?? typeof(Transform));
        made.transform.parent = parent.transform;
        return made;
    }

    static GameObject UI(GameObject parent, string name, float x, float y, float width, float height)
    {
        var made = Make(parent, name, typeof(RectTransform));
        var rect = made.GetComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(x, y);
        rect.sizeDelta = new Vector2(width, height);
        rect.pivot = Vector2.zero;
        return made;
    }

    static Image Image(GameObject parent, string name, float x, float y, float width, float height) => UI(parent, name, x, y, width, height).AddComponent<Image>();

    // A character as its prefab holds it: the body, a handle, and a lance whose tip is the Pike.
    static PlayerEntities Character(GameObject prefabs, string name, bool isPlayer)
    {
        var body = Make(prefabs, name);
        body.tag = "body";
        body.layer = BodyLayer;
        var entities = body.AddComponent<PlayerEntities>();
        entities.bodyRenderer = body.AddComponent<SpriteRenderer>();
        body.AddComponent<CircleCollider2D>().radius = 0.5f;
        entities.trail = body.AddComponent<TrailRenderer>();
        entities.anim = body.AddComponent<Animator>();
        entities.normalSpeed = 4;
        entities.sprintSpeed = 8;
        entities.rotateSpeed = 5;
        entities.sprintTime = 3;
        entities.maxSprintEnergy = 10;
        entities.energyConsume = 2;
        entities.handleRenderer = Make(body, "Handle").AddComponent<SpriteRenderer>();

        var lance = Make(body, "Lance");
        lance.transform.localPosition = new Vector3(0, 0.5f);
        entities.pikeControl = lance.AddComponent<PikeControl>();
        entities.pikeControl.entities = entities;
        entities.pikeControl.pike = lance.transform;
        var tip = Make(lance, "Tip");
        tip.transform.localPosition = new Vector3(0, 1);
        tip.tag = isPlayer ? "player's pike" : "Untagged";
        entities.pikeRenderer = tip.AddComponent<SpriteRenderer>();
        tip.AddComponent<CircleCollider2D>().radius = 0.15f;
        tip.AddComponent<Pike>().pikeControl = entities.pikeControl;

        if (isPlayer) body.AddComponent<PlayerControl>();
        else body.AddComponent<AIControl>().enemyLayerMask = 1 << BodyLayer;
        return entities;
    }

    /// <summary>Runs one typed command and returns what it prints.</summary>
    public string Execute(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return "";
        switch (words[0])
        {
            case "click": return Click(words.Skip(1).ToArray());
            case "play": Play(string.Join(' ', words.Skip(1))); return "";
            case "press": Touch(words, (IPointerDownHandler)Shown(), (handler, e) => handler.OnPointerDown(e)); return "";
            case "drag": Touch(words, (IDragHandler)Shown(), (handler, e) => handler.OnDrag(e)); return "";
            case "release": ((IPointerUpHandler)Shown()).OnPointerUp(new PointerEventData { position = lastTouch }); return "";
            case "sprint": Sprint(words.ElementAtOrDefault(1)); return "";
            case "wait": Wait(float.Parse(words.ElementAtOrDefault(1) ?? "", CultureInfo.InvariantCulture)); return "";
            case "show": return Show();
            default: throw new ArgumentException($"unknown command '{words[0]}' (click, play, press, drag, release, sprint, wait, show)");
        }
    }

    public void Wait(float seconds)
    {
        for (var i = 0; i < Math.Round(seconds / FrameLength); i++) EngineHost.RunFrame(FrameLength);
    }

    // The name field's submit.
    public void Play(string name)
    {
        if (name.Length == 0) throw new ArgumentException("play needs a name");
        spawner.SpawnPlayer(name);
        menu.SetActive(false);
        uiControl.gameoverPanel.SetActive(false);
        controls.SetActive(true);
    }

    // A button or toggle: the public method of that name on a live component of the scene.
    string Click(string[] words)
    {
        if (words.Length == 0) throw new ArgumentException("click needs a method name");
        foreach (var component in scene.transform.GetComponentsInChildren<MonoBehaviour>())
        {
            var method = component.GetType().GetMethods().FirstOrDefault(m => m.Name == words[0] && m.GetParameters().Length == words.Length - 1
                && m.DeclaringType.Assembly != typeof(MonoBehaviour).Assembly);
            if (method == null) continue;
            var arguments = method.GetParameters().Select((p, i) => Convert.ChangeType(words[i + 1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            method.Invoke(component, arguments);
            return "";
        }
        throw new ArgumentException($"no button or toggle calls {words[0]} with {words.Length - 1} argument(s)");
    }

    MonoBehaviour Shown()
    {
        if (joyStick.gameObject.activeInHierarchy) return joyStick;
        if (dynamicJoystick.gameObject.activeInHierarchy) return dynamicJoystick;
        throw new InvalidOperationException("no joystick is on screen: play first");
    }

    void Touch<T>(string[] words, T handler, Action<T, PointerEventData> send)
    {
        if (words.Length != 3) throw new ArgumentException($"{words[0]} needs X and Y in screen pixels");
        lastTouch = new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
        send(handler, new PointerEventData { position = lastTouch });
    }

    void Sprint(string state)
    {
        if (!sprintButton.gameObject.activeInHierarchy) throw new InvalidOperationException("the sprint button is not on screen: play first");
        if (state == "down") sprintButton.OnPointerDown(new PointerEventData());
        else if (state == "up") sprintButton.OnPointerUp(new PointerEventData());
        else throw new ArgumentException("sprint takes down or up");
    }

    /// <summary>What the screen would show.</summary>
    public string Show()
    {
        var text = new StringBuilder();
        var image = progressBar.loadingBar.GetComponent<Image>();
        text.AppendLine($"loading: {progressBar.textPercent.GetComponent<Text>().text} (bar {image.fillAmount:F2}, animation '{loadingAnimator.state}')");
        var skin = skinSelector.GetSelectedSkin();
        text.AppendLine($"skin: {skinSelector.currentIndex} {skin._skin.name} {skin._color}, selector at {skinSelector.selector.rectTransform.anchoredPosition}, "
            + $"colour buttons {(skinSelector.colorButtonGroup.activeSelf ? "shown" : "hidden")}, marvel buttons {(skinSelector.marvelButtonGroup.activeSelf ? "shown" : "hidden")}");
        text.AppendLine($"control: {(UIControl.isStaticControl ? "fixed joystick" : "dynamic joystick")}");
        var player = GameControl.player;
        if (player != null)
            text.AppendLine($"player: {player.name} at {(Vector2)player.transform.position} heading {MISC.CalculationAngle(player.transform.up):F0} deg, "
                + $"speed {player.GetCurrentSpeed():F1}, energy {GameControl.GetPlayerEnergy():F1}, score {player.score}, kills {player.kills}, label '{player.nameText.text}'");
        else text.AppendLine($"player: none (energy {GameControl.GetPlayerEnergy():F1})");
        text.AppendLine($"players: {gameControl.PlayerList().Length}, pieces and splashes: {GameObject.Find("PIECES").transform.childCount}");
        text.AppendLine("top 5: " + string.Join("; ", gameControl.GetTop5().Select((entry, i) => $"{i + 1}. {entry.name} {entry.score} {entry.color}")));
        if (uiControl.gameoverPanel.activeSelf)
            text.AppendLine($"game over: killed by '{uiControl.killerText.text}' {uiControl.killerText.color}, kills {uiControl.killsText.text}, "
                + $"score {uiControl.scoreText.text}, alive {uiControl.aliveTimeText.text} s");
        text.AppendLine($"camera: {followPlayer.transform.position}, timeScale {Time.timeScale:F2}");
        return text.ToString();
    }
}

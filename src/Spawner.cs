/*
 * Spawns and maintains the level's players, AIs and pieces under three root objects: POOL for
 * entities, PIECES for pieces and splashes, and NAMES for labels. The piece and splash prefabs are
 * copied into static fields, so other scripts can call SpawnPieceAtPosition and SpawnASpash
 * without an instance. Each frame it tops POOL back up to maxPlayerInPool with a delayed AI spawn.
 * It also trims PIECES back toward maxPieceInPool by destroying its oldest child.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Spawner : MonoBehaviour
{
    [Header("Object")]
    public PlayerEntities AIObject;
    public PlayerEntities PlayerObject;
    public GameObject piece;
    public TextMesh nameText;
    public GameObject splash;
    private SkinSelector skinSelector;

    /// <summary>
    /// Set in Awake, so the static spawn methods only work after this component has woken.
    /// </summary>
    static GameObject pool;
    static GameObject pieces;
    static GameObject staticPiece;
    static GameObject staticSplash;
    static GameObject names;

    [Header("Attributes")]
    public int maxPlayerInPool = 10;
    public int initPieceCount = 50;
    public int maxPieceInPool = 40;

    public void Awake()
    {
        skinSelector = GetComponent<SkinSelector>();
        pool = new GameObject("POOL");
        pieces = new GameObject("PIECES");
        names = new GameObject("NAMES");
        staticPiece = piece;
        staticSplash = splash;
    }

    public void Start()
    {
        Init();
    }

    public void Update()
    {
        UpdateNumberOfPool();
        LimitPieceCount();
    }

    void LimitPieceCount()
    {
        // Only one piece, the first child and so the earliest parented, is removed per frame, so
        // an excess shrinks over several frames.
        if (pieces.transform.childCount > maxPieceInPool)
        {
            Destroy(pieces.transform.GetChild(0).gameObject);
        }
    }

    void Init()
    {
        // With the default of 10 this spawns 9 AIs; the player is also parented under POOL, so it
        // counts toward the same total.
        for (int i = 0; i < maxPlayerInPool - 1; i++)
        {
            SpawnAnAI(false);
        }

        for (int i = 0; i < initPieceCount; i++)
        {
            SpawnAPiece();
        }
    }

    public static void SpawnPieceAtPosition(Vector3 pos, Vector2 dir, int count, Color color)
    {
        SpawnASpash(pos, color);

        // The spread starts 40 degrees before the hit direction, and the step uses integer
        // division. With count 4 the step is 20, so the pieces face the base angle −20, 0, +20 and
        // +40.
        var angle = -MISC.CalculationAngle(dir) - 40;
        var angleNext = 80 / count;

        for (var i = 0; i < count; i++)
        {
            var bullit = Instantiate(staticPiece, pos, Quaternion.Euler(0, 0, angle += angleNext));
            bullit.GetComponent<SpriteRenderer>().color = color;
            bullit.transform.parent = pieces.transform;
        }
    }

    public static void SpawnASpash(Vector3 pos, Color color)
    {
        // Random.Range with int arguments gives 0 to 358 degrees.
        var spash = Instantiate(staticSplash, pos, Quaternion.Euler(0, 0, Random.Range(0, 359)));
        spash.transform.parent = pieces.transform;
        var sp = spash.GetComponent<SplashAnimation>();
        // SplashAnimation keeps its own copy of the colour so it can rebuild it with a fading
        // alpha.
        sp.color = sp.sp.color = color;
    }

    //Let natural selection do its chores
    void UpdateNumberOfPool()
    {
        // The empty "temp" child counts toward childCount at once, so each missing slot starts
        // only one delayed spawn.
        if (pool.transform.childCount < maxPlayerInPool)
        {
            var tmp = new GameObject("temp");
            tmp.transform.parent = pool.transform;
            StopCoroutine(WaitForSpawn(tmp, 0f));
            StartCoroutine(WaitForSpawn(tmp, 3f));
        }
    }

    IEnumerator WaitForSpawn(GameObject tmp, float time)
    {
        // The new AI appears after the delay, and the placeholder is removed only after that AI
        // has been added.
        yield return new WaitForSeconds(time);
        SpawnAnAI(true);
        Destroy(tmp);
    }

    public void SpawnPlayer(string name)
    {
        // Only one player exists at a time; any earlier one is destroyed first.
        if (GameControl.player != null)
            Destroy(GameControl.player.gameObject);

        var player = Instantiate(PlayerObject, MapSetting.GetRandomPosition(), Quaternion.Euler(0, 0, Random.Range(0, 359)));
        player.transform.parent = pool.transform;

        var skin = skinSelector.GetSelectedSkin();
        player.SetAppearent(skin._skin, skin._color);
        var text = Instantiate(nameText, player.transform.position, Quaternion.identity);
        // The object's name is what Pike reports as the killer's name.
        player.name = text.text = name;

        player.nameText = text;
        // Because the label is not a child of the player, it does not rotate with the body;
        // PlayerEntities moves it every frame.
        text.transform.parent = names.transform;
        GameControl.player = player;
    }

    private void SpawnAnAI(bool randomLenght)
    {
        var AI = Instantiate(AIObject, MapSetting.GetRandomPosition(), Quaternion.Euler(0, 0, Random.Range(0, 359)));
        AI.transform.parent = pool.transform;

        var skin = skinSelector.GetRandomSkin();
        AI.SetAppearent(skin._skin, skin._color);

        if (randomLenght)
        {
            // Only respawned AIs get extra pike length; the ones spawned in Init start without it.
            AI.RandomPikeLenght();
        }

        var text = Instantiate(nameText, AI.transform.position, Quaternion.identity);
        AI.name = text.text = TextHolder.GetRandomName();
        AI.nameText = text;
        text.transform.parent = names.transform;
    }

    private void SpawnAPiece()
    {
        var pie = Instantiate(piece, MapSetting.GetRandomPosition(), Quaternion.Euler(0, 0, Random.Range(0, 359)));
        pie.transform.parent = pieces.transform;
        // Random.Range with int arguments can return any index of pikeColors, since the upper
        // bound is exclusive.
        pie.GetComponent<SpriteRenderer>().color = skinSelector.GetRandomColor();
    }

    public static Transform GetPoolGroup()
    {
        return pool.transform;
    }
}

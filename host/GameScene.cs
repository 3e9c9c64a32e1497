/*
 * Builds the Game scene in code: a camera, a canvas with InGameUIManager and its panels,
 * LevelManager, an ObjectPool of coins, bolts and ghosts, a NodeManager with two boards sharing
 * one tile prefab, the tutorial manager, and the player's character. Prefabs are made under the
 * holder stored in gamePrefabs, so GamePrefab only works once BuildGame has set it. The order of
 * steps matters. The pool's entries are built before the tile prefab, which takes the pooled coin.
 * The ghost prefabs are built before the tile sets that point at them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public static partial class Scenes
{
    /// <summary>Where the board in play sits: its 7x7 tiles centred on the camera.</summary>
    static readonly Vector3 BoardOrigin = new Vector3(-2.4f, -2.4f, 0f);

    /// <summary>
    /// Shared by the tutorial manager, the free-gold tutorial and the fragment tutorial.
    /// </summary>
    const string TapHere = "<size=80%>TAP HERE";

    /// <summary>The Game scene's prefabs, which go with the scene.</summary>
    static Transform gamePrefabs;

    /// <summary>
    /// gamePrefabs is null until BuildGame sets it, so no call may come before that.
    /// </summary>
    static GameObject GamePrefab(string name, bool ui)
    {
        return Wiring.Prefab(name, ui, gamePrefabs);
    }

    /// <summary>
    /// The Game scene: the two boards and what plays on them, the player and the HUD with the
    /// game's panels. It needs the kept objects the menu makes.
    /// </summary>
    static void BuildGame()
    {
        // This must come before GamePanels, which calls GamePrefab for the chest and the fragment
        // text.
        gamePrefabs = Wiring.PrefabHolder();
        Camera camera = Wiring.Obj("Main Camera", null).AddComponent<Camera>();
        // The camera sits 10 units behind the z = 0 plane where the boards and character are
        // placed.
        camera.transform.position = new Vector3(0f, 0f, -10f);
        camera.orthographicSize = 5.5f;

        Transform canvas = Canvas("Canvas");
        InGameUIManager ui = canvas.gameObject.AddComponent<InGameUIManager>();
        Wiring.Obj("EventSystem", null, typeof(EventSystem)).AddComponent<DragThresholdAdjust>().myCanvas = canvas.GetComponent<Canvas>();
        // The panels are built before LevelManager, which is handed this same ui manager below.
        GamePanels(canvas, ui);

        GameData gameData = Resources.Load<GameData>("GameData");
        LevelManager level = Wiring.Obj("LevelManager", null).AddComponent<LevelManager>();
        level.gameData = gameData;
        level.uiManager = ui;
        Wiring.Fill(level);
        // Both particles start hidden.
        level.magicalParticle.SetActive(false);
        level.portalParticle.SetActive(false);

        ObjectPool pool = Wiring.Obj("ObjectPool", null).AddComponent<ObjectPool>();
        PoolableItem ghost = GhostPrefab<GhostScript>(PoolObjectID.GHOST);
        PoolableItem bigGhost = GhostPrefab<BigGhostScript>(PoolObjectID.BIG_GHOST);
        // List order matters: index 0 (the coin) feeds the tile prefab below, and index 1 is the
        // melee bolt that is wired next.
        pool.poolPrefabs = new List<PoolableItem>
        {
            CoinPrefab(), Pooled("MeleeBolt", PoolObjectID.MELEE_BOLT, typeof(LineRenderer), typeof(MeleeBoltScript)),
            Pooled("RangeBolt", PoolObjectID.RANGE_BOLT, typeof(SpriteRenderer)), ghost, bigGhost
        };
        Wiring.Count(pool.poolPrefabs[1].GetComponent<MeleeBoltScript>(), "boltTexture", 4);

        NodeManager nodes = Wiring.Obj("NodeManager", null).AddComponent<NodeManager>();
        nodes.gameData = gameData;
        nodes.tileSetData = Resources.Load<TileSetList>("TileSetList");
        // Each tile set points at the shared ghost prefabs and gets its own particle prefab, named
        // after the set, so a set named X gets "XParticle".
        foreach (TileSet set in nodes.tileSetData.tileList)
        {
            set.ghostPrefab = ghost.gameObject;
            set.bigGhostPrefab = bigGhost.gameObject;
            set.tileSetParticle = GamePrefab(set.tileSetName + "Particle", false);
            set.tileSetParticle.AddComponent<ParticleSystem>();
        }
        // Both boards copy this one tile prefab.
        GameObject node = NodePrefab(pool.poolPrefabs[0].gameObject);
        nodes.firstNodeController = Board("FirstBoard", BoardOrigin, node);
        // The second board sits directly above the first, offset by NodePreData.nodeBoardGap.
        nodes.secondNodeController = Board("SecondBoard", BoardOrigin + Vector3.up * NodePreData.nodeBoardGap, node);
        // Fill hands back the manager, so its unlock particle can be hidden in the same step.
        Wiring.Fill(nodes).unlockParticle.SetActive(false);

        TutorialManager tutorial = Wiring.Obj("TutorialManager", null).AddComponent<TutorialManager>();
        tutorial.tutorialData = Resources.Load<TutorialData>("TutorialData");
        // Each guided path of the basic tutorial covers three of its nine marked tiles.
        Wiring.Count(tutorial, "firstTutorialPaths", 3);
        // BoardText.Glowing counts marked tiles in the same groups of three per path.
        Wiring.Count(tutorial, "secondTutorialPaths", 3);
        // Start hides only the first board's paths: the second board's are laid hidden, as
        // BASIC_2 shows them one at a time.
        foreach (GameObject path in tutorial.secondTutorialPaths)
        {
            path.SetActive(false);
        }
        Wiring.Set(tutorial, "tapHereRichTag", TapHere);
        Wiring.Fill(tutorial);

        GameObject hero = Wiring.Obj("Character", null);
        // Traced: (-2.4 + 2.4, -2.4 - 1.6) puts the character at (0, -4), below the first board's
        // centre.
        hero.transform.position = BoardOrigin + new Vector3(2.4f, -1.6f, 0f);
        CharControllerScript heroScript = hero.AddComponent<CharControllerScript>();
        heroScript._renderer = Wiring.Obj("sprite", hero.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        // The sprite is a child raised 0.4 above the character's own position.
        heroScript._renderer.transform.localPosition = new Vector3(0f, 0.4f, 0f);
        // The PlayerController is made last, once the boards and the character exist.
        Wiring.Obj("PlayerController", null).AddComponent<PlayerController>().characterObject = hero;
    }

    /// <summary>One board: a grid of node copies made at load, its bridges, key arrow and hint glow.</summary>
    static NodeController Board(string name, Vector3 position, GameObject node)
    {
        GameObject board = Wiring.Obj(name, null);
        board.transform.position = position;
        NodeController controller = board.AddComponent<NodeController>();
        controller.nodePrefab = node;
        controller.hintGlow = Wiring.Add<HintGlowScript>(Wiring.Obj("hintGlow", board.transform, typeof(SpriteRenderer)));
        // The glow's renderer is the SpriteRenderer on its own object.
        controller.hintGlow.glowRenderer = controller.hintGlow.GetComponent<SpriteRenderer>();
        return Wiring.Fill(controller);
    }

    /// <summary>A tile: its raised sprite with the route and hint pieces on it, and what it can hold.</summary>
    static GameObject NodePrefab(GameObject coin)
    {
        GameObject node = GamePrefab("Node", false);
        NodeScript script = node.AddComponent<NodeScript>();
        script.myNode = Wiring.Obj("myNode", node.transform, typeof(SpriteRenderer));
        // Both path pieces hang under myNode, so they move with the raised sprite; BoardText reads
        // whether hintPath is active to print 'h'.
        script.myPath = PathPiece("myPath", script.myNode.transform);
        script.hintPath = PathPiece("hintPath", script.myNode.transform);
        // The tile drops copies of the pooled coin prefab.
        script.coinObjPrefab = coin;

        GameObject key = GamePrefab("Key", false);
        key.AddComponent<SpriteRenderer>();
        Wiring.Add<KeyScript>(key);
        script.keyObjPrefab = key;

        GameObject timer = GamePrefab("ExtraTimer", false);
        timer.AddComponent<SpriteRenderer>();
        ExtraTimerScript timerScript = timer.AddComponent<ExtraTimerScript>();
        timerScript.mySpecialParticles = Wiring.Obj("particles", timer.transform, typeof(ParticleSystem)).AddComponent<TargetParticles>();
        // The timer's particles start hidden.
        timerScript.mySpecialParticles.gameObject.SetActive(false);
        Wiring.Fill(timerScript);
        script.timerObjPrefab = timer;

        GameObject treasure = GamePrefab("BigTreasure", false);
        treasure.AddComponent<SpriteRenderer>();
        Wiring.Add<BigTressureScript>(treasure);
        script.bigTressurePrefab = treasure;

        // Dark highlight is a mid grey; clearColor below is white with zero alpha, so it is fully
        // transparent.
        Wiring.Set(script, "_darkHighlightColor", new Color(0.45f, 0.45f, 0.45f, 1f));
        script.clearColor = new Color(1f, 1f, 1f, 0f);
        Wiring.Fill(script);
        return node;
    }

    static PathScript PathPiece(string name, Transform parent)
    {
        // Each route piece is its own sprite object carrying a PathScript.
        return Wiring.Add<PathScript>(Wiring.Obj(name, parent, typeof(SpriteRenderer)));
    }

    static PoolableItem Pooled(string name, PoolObjectID id, params System.Type[] components)
    {
        // The extra components go on before PoolableItem; mID is what tells the pool's entries
        // apart.
        GameObject go = GamePrefab(name, false);
        foreach (System.Type type in components)
        {
            go.AddComponent(type);
        }
        PoolableItem item = go.AddComponent<PoolableItem>();
        item.mID = id;
        return item;
    }

    static PoolableItem CoinPrefab()
    {
        PoolableItem item = Pooled("Coin", PoolObjectID.COIN);
        CoinScript coin = Wiring.Add<CoinScript>(item.gameObject);
        // coinSpriteRend and shadowSpriteRend are read right after Wiring.Add, so they must be set
        // by then.
        coin.coinTransform = coin.coinSpriteRend.transform;
        coin.shadowTransform = coin.shadowSpriteRend.transform;
        return item;
    }

    /// <summary>A wandering ghost: its sprite object, look sprites and frame lists.</summary>
    static PoolableItem GhostPrefab<T>(PoolObjectID id) where T : EnemyScript
    {
        // The object is named after the script type, so GhostScript and BigGhostScript each get
        // their own prefab name.
        PoolableItem item = Pooled(typeof(T).Name, id);
        T ghost = item.gameObject.AddComponent<T>();
        ghost.myCharObject = Wiring.Obj("sprite", item.transform, typeof(SpriteRenderer));
        foreach (string frames in new[] { "deathSpriteList", "ghostMovingSpriteList", "respawnSpriteList" })
        {
            // A GhostScript gets all three frame lists, while any other enemy type gets only
            // deathSpriteList.
            if (ghost is GhostScript || frames == "deathSpriteList")
            {
                Wiring.Count(ghost, frames, 4);
            }
        }
        Wiring.Fill(ghost);
        return item;
    }

    /// <summary>A panel made, wired and then listed with the scene's UIManager, hidden.</summary>
    static T Listed<T>(T panel, UIPanelType type) where T : UIPanel
    {
        // The panel's parent must hold the UIManager; Unfilled places panels directly under the
        // canvas, which has it.
        Wiring.Fill(panel);
        panel.panelType = type;
        panel.gameObject.SetActive(false);
        panel.transform.parent.GetComponent<UIManager>().uiPanels.Add(panel);
        return panel;
    }

    /// <summary>A panel with its raycaster, its references left for the scene code to set.</summary>
    static T Unfilled<T>(Transform parent) where T : Component
    {
        // The panel's own object carries the raycaster, and the object is named after the type.
        return Wiring.UI(typeof(T).Name, parent, typeof(GraphicRaycaster)).AddComponent<T>();
    }

    /// <summary>The HUD, the game's own panels and overlays, and the panels shared with the menu.</summary>
    static void GamePanels(Transform canvas, InGameUIManager ui)
    {
        // The HUD stays shown; opening it slides its bars in.
        InGamePanel inGame = Panel<InGamePanel>(canvas, UIPanelType.IN_GAME);
        // Panel leaves every panel hidden, so the HUD is switched back on here.
        inGame.gameObject.SetActive(true);
        Transform top = inGame.topBlockContent.transform;
        ui.levelText = Wiring.UI<TextMeshProUGUI>("levelText", top);
        ui.scoreText = Wiring.UI<TextMeshProUGUI>("scoreText", top);
        ui.timerText = Wiring.UI<TextMeshProUGUI>("timerText", top);
        ui.timerImage = Wiring.UI<Image>("timerImage", top);
        ui.goldUIImage = Wiring.UI<Image>("goldUIImage", top);
        ui.goldText = Wiring.UI<TextMeshProUGUI>("goldText", top);
        ui.hintButton = inGame.hintButton;
        // The hint button moves into the bottom bar, keeping its local layout because
        // worldPositionStays is false.
        inGame.hintButton.transform.SetParent(inGame.bottomBlockContent.transform, false);
        Under(top, inGame.pauseButton);
        // The hint count text goes under the button, so it travels with it.
        ui.hintText = Wiring.UI<TextMeshProUGUI>("hintText", inGame.hintButton.transform);
        ui.richTagForScore = "<color=#FFE400>";

        Panel<PausePanel>(canvas, UIPanelType.PAUSE);
        Panel<QuitPromptPanel>(canvas, UIPanelType.QUIT_PROMPT);
        Wiring.Set(Panel<ReviveUIPanel>(canvas, UIPanelType.REVIVE), "goldSpriteStringTag", "<sprite=1>");

        // Game over is built unfilled, so these references are set before Listed runs Fill on it.
        GameOverUIPanel over = Unfilled<GameOverUIPanel>(canvas);
        over.adButton = Wiring.UI<SCButton>("adButton", over.transform);
        // The ad button has its own raycaster, separate from the panel's.
        over.adButtonRaycast = over.adButton.gameObject.AddComponent<GraphicRaycaster>();
        over.adBird = AdBird(over.transform);
        over.endGameTressureBox = ChestPrefab();
        GameObject fragmentText = GamePrefab("FragmentText", true);
        Wiring.Add<FragmentTextPanel>(fragmentText);
        over.fragmentTextPrefab = fragmentText;
        Wiring.Set(over, "goldRichTag", "<sprite=0>");
        Wiring.Set(over, "elixirRichTag", "<sprite=1>");
        Wiring.Set(over, "fragmentRichTag", "<sprite=2>");
        Listed(over, UIPanelType.GAME_OVER);

        TutorialUIPanel tutorial = Unfilled<TutorialUIPanel>(canvas);
        // The free-elixir button shows while the tutorial panel is still hidden (TutorialUIPanel
        // OpenPanel, ELIXIR), so it sits beside the panel, not in it.
        GameObject freeHint = Wiring.UI("freeHintButton", canvas, typeof(Image), typeof(SCButton));
        tutorial.freeHintButton = Wiring.Add<FreeHintTutorial>(freeHint);
        // The free-elixir button starts hidden.
        freeHint.SetActive(false);
        Listed(tutorial, UIPanelType.TUTORIAL);

        FreeGoldTutorial freeGold = Unfilled<FreeGoldTutorial>(canvas);
        freeGold.charButton = Wiring.UI("charButton", freeGold.transform, typeof(Image), typeof(SCButton));
        freeGold.goldPrefabs = CoinUIPrefab();
        Wiring.Set(freeGold, "tapHereRichTag", TapHere);
        Wiring.Set(freeGold, "tapAnywhereRichTag", "<size=80%>TAP ANYWHERE");
        // The free-gold tutorial is not listed with the manager; it is reached through
        // ui.freeGoldTut.
        Wiring.Fill(freeGold).gameObject.SetActive(false);
        // panelRect, panelText and panelButton are read only after Fill, so this regrouping has to
        // come after it.
        Under(freeGold.panelRect, freeGold.panelText, freeGold.panelButton);
        ui.freeGoldTut = freeGold;
        ui.fragmentTut = SubPanel<FragmentUITutorial>(canvas);
        Wiring.Set(ui.fragmentTut, "tapHereRichTag", TapHere);

        // Shared panels come after the game's own panels, and the ui manager is filled last of
        // all.
        SharedPanels(canvas);
        Wiring.Fill(ui);
    }

    /// <summary>A chest shown after the game: a button that opens into gold, elixir and fragments.</summary>
    static GameObject ChestPrefab()
    {
        // The chest is a UI prefab; its image, button and particle system all sit on the one
        // object.
        GameObject chest = GamePrefab("TreasureChest", true);
        chest.AddComponent<Image>();
        TreasureChestScript script = chest.AddComponent<TreasureChestScript>();
        script._myButton = chest.AddComponent<SCButton>();
        script.myParticle = chest.AddComponent<ParticleSystem>();
        // CoinUIPrefab caches its prefab, so the chest shares one coin image with the other users.
        script.goldPrefab = CoinUIPrefab();
        script.elixirPrefab = GamePrefab("ElixirUI", true);
        script.elixirPrefab.AddComponent<Image>();
        script.fragmentPrefab = GamePrefab("FragmentUI", true);
        script.fragmentPrefab.AddComponent<Image>();
        script.fragmentPrefab.AddComponent<FragmentScript>();
        Wiring.Set(script, "scaleFactor", 1f);
        Wiring.Set(script, "goldScaleFactor", 1f);
        Wiring.Set(script, "punchScaleFactor", 0.3f);
        Wiring.Fill(script);
        return chest;
    }
}

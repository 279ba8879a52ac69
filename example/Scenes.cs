// The engine's part of the example: each registered level builds its scene in code, the way the
// engine would load it, with the named objects that the scripts look for, their components and
// the field values a scene would give them. Sprite names stand for the missing art, and a
// renderer's size for its bounds; every sprite is anchored at its lower-left corner.
using UnityEngine;

/// <summary>
/// Each Build method is handed to Application.RegisterLevel and runs when that level loads. It only
/// makes objects and sets fields: Awake waits until the builder has returned, so every value set
/// here is in place before any script wakes.
/// </summary>
public static class Scenes
{
	public const string Map = "MissionMap";
	public const string Level = "Level_1";
	public const string Challenge = "Level_3";

	public static void Register()
	{
		// The order of registration gives the level indices: MissionMap 0, Level_1 1, Level_2 2
		// and Level_3 3. Level_2 reuses the first level's builder.
		Application.RegisterLevel(Map, BuildMissionMap);
		Application.RegisterLevel(Level, BuildLevel);
		Application.RegisterLevel("Level_2", BuildLevel);
		Application.RegisterLevel(Challenge, BuildChallenge);
	}

	//===================================
	//  MISSION MAP
	//===================================
	public static void BuildMissionMap()
	{
		MainCamera();
		CoinBar coinBar = MakeCoinBar();
		// Made empty at z 100, the farthest z of any object in this scene.
		Make("NotEnoughCoins", null, 12, 9, 100);

		InputController input = Add<InputController>(Make("Input", null, 0, 0, 0));
		input.maxCameraX = 16;
		input.coinBar = coinBar;

		// Each tile names the level it opens next, chaining Level_1 to Level_2 to Level_3. Only
		// Level_1 is open at start, and the challenge tile, last in the chain, names none.
		Tile(Level, 4, 8, true, "Level_2");
		Tile("Level_2", 10, 8, false, "Level_3");
		LevelController challenge = Tile(Challenge, 40, 8, false, string.Empty);
		challenge.challengeLevel = true;
		challenge.challengeCost = 50;
		// The seal and the cost label are children of the challenge tile. They are made and then
		// switched off, so they show only once something turns them on; costText is the label's
		// text mesh.
		challenge.seal = Make("Seal", challenge.transform, 0, 0, -0.2f);
		challenge.cost = Make("Cost", challenge.transform, 0, -1, -0.2f);
		challenge.costText = Text(challenge.cost, string.Empty);
		challenge.seal.SetActive(false);
		challenge.cost.SetActive(false);
	}

	static LevelController Tile(string level, float x, float y, bool openAtStart, string nextStage)
	{
		// Every tile starts on the locked sprite whatever openAtStart says; the three sprite names
		// set below are the ones the controller is given to switch between.
		GameObject tile = Block(level, "tile_locked", null, x, y, 0, 3, 3);
		LevelController controller = Add<LevelController>(tile);
		controller.openAtStart = openAtStart;
		controller.nextStage = nextStage;
		controller.openSpriteName = "tile_open";
		controller.lockedSpriteName = "tile_locked";
		controller.completeSpriteName = "tile_complete";
		// The number shown is the last character of the level name: Level_3 gives 3.
		Text(Make("Number", tile.transform, 1, 1, -0.1f), level.Substring(level.Length - 1));
		// The star begins switched off.
		Sprite(Make("Star", tile.transform, 1, 2, -0.1f), "star").gameObject.SetActive(false);
		return controller;
	}

	//===================================
	//  LEVEL
	//===================================
	public static void BuildLevel()
	{
		MainCamera();
		MakeCoinBar();
		Make("NotEnoughCoins", null, 12, 9, 100);
		Make("LevelBlanker", null, 0, 0, -6);
		Make("InGameMenu", null, 0, 16, -6);

		// GameManager, BlockManager and an AudioSource share one object named GameManager, which
		// BuildChallenge finds by that name.
		GameObject managerObject = Make("GameManager", null, 0, 0, 0);
		GameManager gameManager = Add<GameManager>(managerObject);
		Add<BlockManager>(managerObject);
		Add<AudioSource>(managerObject);
		gameManager.levelMenuName = Map;
		gameManager.rewardGold = 25;
		gameManager.clock = MakeClock(gameManager);

		Make("PlayField", null, 0, 0, 0);

		// The inventory entries; the design holds copies of the same blocks, placed off the grid.
		Transform inventory = Make("Inventory", null, 0, 0, 0).transform;
		// Inventory entries and design copies are both Pieces named after their sprite, so a
		// design cell and the entry that fits it share a name. Only the entries get BlockAppear.
		Add<BlockAppear>(Piece("block_square", inventory, 2, 12, 0, 2, 2));
		Add<BlockAppear>(Piece("block_bar", inventory, 2, 6, 0, 4, 2));
		// The design sits at z 10 and its copies add 0.3, so they lie at 10.3, farther from the
		// camera at -10 than the inventory at z 0.
		GameObject design = Make("Design", null, 0, 0, 10);
		Add<ConvertToPlan>(design).gameManager = gameManager;
		Piece("block_square", design.transform, 10.2f, 3.9f, 0.3f, 2, 2);
		Piece("block_square", design.transform, 13.8f, 4.1f, 0.3f, 2, 2);
		Piece("block_bar", design.transform, 18.1f, 10.2f, 0.3f, 4, 2);

		gameManager.startMenu = StartMenu();
		gameManager.levelSuccess = LevelSuccess("LevelSuccess");
		gameManager.challengeSuccess = LevelSuccess("ChallengeSuccess");
		// Only the challenge dialog's Continue button gets a LoadLevel to the map here; the
		// ordinary success dialog's button gets none.
		Add<LoadLevel>(gameManager.challengeSuccess.transform.FindChild("ContinueButton").gameObject).level = Map;
		gameManager.pauseMenu = InGameMenu("PauseMenu");
		gameManager.levelFail = InGameMenu("LevelFail");

		// The bomb powerup and its two guides, off until a bomb is dragged.
		GameObject bomb = Block("PowerupBomb", "powerup_bomb", null, 4, 1, -3, 2, 2);
		PowerupBomb powerupBomb = Add<PowerupBomb>(bomb);
		// The guides are made at the scene root, not under the bomb, and both start switched off.
		powerupBomb.targetHorizontal = Make("BombGuideHorizontal", null, 8, 0, -3).transform;
		powerupBomb.targetVertical = Make("BombGuideVertical", null, 0, 0, -3).transform;
		powerupBomb.targetHorizontal.gameObject.SetActive(false);
		powerupBomb.targetVertical.gameObject.SetActive(false);

		GameObject shredder = Block("Shredder", "shredder", null, 28, 1, 0, 3, 3);
		shredder.tag = "Shredder";
		Add<Shredder>(shredder);
		Sprite(Make("Pin", shredder.transform, 1, 1, -0.2f), "shredder_pin");
		Sprite(Make("Blades", shredder.transform, 0, 0, -0.1f), "shredder_blades");
	}

	/// <summary>The same level, made a challenge.</summary>
	public static void BuildChallenge()
	{
		// The GameManager is looked up by name right after BuildLevel made it. Its Awake has not
		// run yet, since the scene wakes only after the builder returns, so isAChallengeLevel is
		// already set when it wakes.
		BuildLevel();
		((GameManager)GameObject.Find("GameManager").GetComponent(typeof(GameManager))).isAChallengeLevel = true;
	}

	static Clock MakeClock(GameManager gameManager)
	{
		GameObject clockObject = Block("Clock", "clock", null, 28, 14, -2, 4, 4);
		Clock clock = Add<Clock>(clockObject);
		Add<ShowPauseMenu>(clockObject).gameManager = gameManager;
		clock.bestCompletionTime = 30;
		clock.difficultyLevel = 0;
		// The slice prefabs are root objects made inactive, so they get no Awake or Start and stay
		// unseen.
		clock.secondsPrefab = Prefab("SecondSlice", "second_slice");
		clock.minutesPrefab = Prefab("MinuteSlice", "minute_slice");
		// The spacer, the pause overlay and the three flags all sit at local (2, 2), the middle of
		// the 4 by 4 clock. The flags are at z -0.1, and the pause overlay at -1.5 is nearest the
		// camera.
		clock.spacer = Make("Spacer", clockObject.transform, 2, 2, -0.5f);
		clock.clockPaused = Make("ClockPaused", clockObject.transform, 2, 2, -1.5f).transform;
		clock.clockPaused.gameObject.SetActive(false);
		clock.bronzeFlag = Sprite(Make("BronzeFlag", clockObject.transform, 2, 2, -0.1f), "flag_bronze").gameObject;
		clock.silverFlag = Sprite(Make("SilverFlag", clockObject.transform, 2, 2, -0.1f), "flag_silver").gameObject;
		clock.goldFlag = Sprite(Make("GoldFlag", clockObject.transform, 2, 2, -0.1f), "flag_gold").gameObject;
		return clock;
	}

	static GameObject Prefab(string name, string sprite)
	{
		GameObject prefab = Make(name, null, 0, 0, 0);
		Sprite(prefab, sprite);
		prefab.SetActive(false);
		return prefab;
	}

	static GameObject StartMenu()
	{
		Transform menu = Make("StartMenu", null, 0, 0, 0).transform;
		// At z -4.5 the cover lies just behind the menu's controls at -5 and in front of the scene
		// at 0 and beyond, with the camera at -10.
		Cover(menu, -4.5f);
		Text(Make("LevelTitle", menu, 12, 16, -5), string.Empty);
		Transform rewards = Make("LevelRewards", menu, 0, 0, 0).transform;
		Text(Make("RewardGold", rewards, 2, 15, -5), string.Empty);
		Text(Make("RewardSilver", rewards, 2, 14, -5), string.Empty);
		Text(Make("RewardBronze", rewards, 2, 13, -5), string.Empty);
		// ChallengeOpen starts off and occupies the same spot as the silver reward line, (2, 14).
		Make("ChallengeOpen", menu, 2, 14, -5).SetActive(false);
		Text(Make("TimePrice", menu, 13, 6, -5), string.Empty);
		Text(Make("BombPrice", menu, 16, 6, -5), string.Empty);
		Block("StartGameButton", "button_start", menu, 22, 8, -5, 4, 2);

		Transform powerupMenu = Make("PowerupMenu", menu, 10.5f, 0, -5).transform;
		Block("PowerupMenuSlider", "powerup_slider", powerupMenu, 0, 1, 0, 1, 4);
		Block("BuyTime", "powerup_time", powerupMenu, 2, 3, 0, 2, 2);
		Block("BuyBomb", "powerup_bomb", powerupMenu, 5, 3, 0, 2, 2);
		Sprite(Make("TimeStatus", powerupMenu, 2, 1, 0), string.Empty);
		Text(Make("TimeAmount", powerupMenu, 2, 0.5f, 0), string.Empty);
		Sprite(Make("BombStatus", powerupMenu, 5, 1, 0), string.Empty);
		Text(Make("BombAmount", powerupMenu, 5, 0.5f, 0), string.Empty);

		Transform confirm = Make("PurchaseConfirm", menu, 12, 10, -6).transform;
		// The confirm box starts with a y scale of 0, so it is flat and shows nothing until its
		// scale is raised.
		confirm.localScale = new Vector3(1, 0, 1);
		Block("Yes", "button_yes", confirm, 0, 0, 0, 3, 2);
		Block("No", "button_no", confirm, 5, 0, 0, 3, 2);

		// Switching the menu root off leaves all its children inactive in the hierarchy, so none
		// of them wakes until the menu is shown.
		menu.gameObject.SetActive(false);
		return menu.gameObject;
	}

	static GameObject LevelSuccess(string name)
	{
		// Both success dialogs come from this one method and hold the same child names, so a child
		// lookup must go through the dialog's own transform, as the ContinueButton lookup does.
		Transform dialog = Make(name, null, 0, 0, -7).transform;
		Text(Make("LevelTitle", dialog, 12, 16, 0), string.Empty);
		Text(Make("RewardGold", dialog, 8, 11, 0), string.Empty);
		Text(Make("RewardSilver", dialog, 8, 9, 0), string.Empty);
		Text(Make("RewardBronze", dialog, 8, 7, 0), string.Empty);
		Sprite(Make("StarEarnedGold", dialog, 6, 11, 0), "star_gold");
		Sprite(Make("StarEarnedSilver", dialog, 6, 9, 0), "star_silver");
		Sprite(Make("StarEarnedBronze", dialog, 6, 7, 0), "star_bronze");
		Sprite(Make("RewardBar", dialog, 6, 5, 0), "reward_bar");
		Text(Make("CoinsEarned", dialog, 27, 16, 0), string.Empty);
		Block("ContinueButton", "button_continue", dialog, 14, 2, 0, 4, 2);
		Add<PeekAtLevel>(Block("PeekButton", "button_peek", dialog, 2, 2, 0, 2, 2));
		// The cover goes at local z 0.5, world -6.5, which puts the dialog's buttons at -7 nearer
		// the camera than it.
		Cover(dialog, 0.5f);
		dialog.gameObject.SetActive(false);
		return dialog.gameObject;
	}

	// The pause and fail menus: a background that scrolls down into view, a cover, and four buttons.
	static GameObject InGameMenu(string name)
	{
		Transform menu = Make(name, null, 0, 0, 0).transform;
		// The background begins 18 units up, a full cover's height. With scrollOnStart off it
		// stays there until told to scroll, and then moves at speed 5 to its stop.
		Scroll background = Add<Scroll>(Make("Background", menu, 0, 18, -8));
		background.scrollOnStart = false;
		background.speed = 5;
		background.stop = new Vector3(0, 0, -8);
		// At -8.5 the cover lies between the background at -8 and the buttons at -9.
		Cover(menu, -8.5f);
		Block("ResumeButton", "button_resume", menu, 14, 10, -9, 4, 2);
		Block("RestartButton", "button_restart", menu, 14, 7, -9, 4, 2);
		Block("MenuButton", "button_menu", menu, 14, 4, -9, 4, 2);
		// Unlike the success dialogs' PeekButton, this one gets no PeekAtLevel here.
		Block("PeekButton", "button_peek", menu, 2, 2, -9, 2, 2);
		menu.gameObject.SetActive(false);
		return menu.gameObject;
	}

	//===================================
	//  BUILDING BLOCKS
	//===================================
	public static GameObject Make(string name, Transform parent, float x, float y, float z)
	{
		GameObject go = new GameObject(name);
		// The parent is set before the local position, so x, y and z count from the parent; with a
		// null parent they are world coordinates.
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>A full-screen box behind a menu's buttons, so that a press reaches nothing beneath the menu.</summary>
	static void Cover(Transform menu, float z)
	{
		BoxCollider box = Add<BoxCollider>(Make("Cover", menu, 0, 0, z));
		// Sprites and boxes here are laid out from the lower-left, so covering the 32 by 18 area
		// from the menu's origin needs the center at (16, 9).
		box.size = new Vector3(32, 18, 1);
		box.center = new Vector3(16, 9, 0);
	}

	public static T Add<T>(GameObject go) where T : Component
	{
		// AddComponent(Type) returns a Component, hence the cast to T.
		return (T)go.AddComponent(typeof(T));
	}

	public static tk2dSprite Sprite(GameObject go, string sprite)
	{
		tk2dSprite s = Add<tk2dSprite>(go);
		s.SetSprite(sprite);
		return s;
	}

	public static tk2dTextMesh Text(GameObject go, string text)
	{
		tk2dTextMesh t = Add<tk2dTextMesh>(go);
		t.text = text;
		return t;
	}

	/// <summary>A sprite of the given size with a box collider over it.</summary>
	public static GameObject Block(string name, string sprite, Transform parent, float x, float y, float z, float width, float height)
	{
		GameObject go = Make(name, parent, x, y, z);
		Sprite(go, sprite);
		Add<Renderer>(go).size = new Vector3(width, height, 0);
		BoxCollider box = Add<BoxCollider>(go);
		box.size = new Vector3(width, height, 1);
		// A center at half the size makes the box span 0 to width and 0 to height, matching a
		// sprite anchored at its lower-left; for example, a 4 by 2 button gets center (2, 1).
		box.center = new Vector3(width / 2, height / 2, 0);
		return go;
	}

	/// <summary>A draggable block: an inventory entry, or its copy placed in the design.</summary>
	public static GameObject Piece(string sprite, Transform parent, float x, float y, float z, float width, float height)
	{
		GameObject piece = Block(sprite, sprite, parent, x, y, z, width, height);
		// Tagged Block and given Inventory, whether the piece is an inventory entry or a design
		// copy.
		piece.tag = "Block";
		Add<Inventory>(piece);
		return piece;
	}

	public static void MainCamera()
	{
		// At z -10 the camera is nearer than any object built here, the nearest being the in-game
		// menu buttons at -9.
		GameObject camera = Make("Main Camera", null, 0, 0, -10);
		camera.tag = "MainCamera";
		Add<Camera>(camera);
	}

	public static CoinBar MakeCoinBar()
	{
		GameObject bar = Make("CoinBar", null, 25, 17, -1);
		// This Coins text child is the one read by name wherever the coin count is shown.
		Text(Make("Coins", bar.transform, 1, 0, 0), string.Empty);
		return Add<CoinBar>(bar);
	}
}

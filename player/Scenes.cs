// The three scenes the game loads by name, built in code with the game's own classes, as
// shared/scenes.md lays them out (there are no Unity scene files here).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WordGames;

public static class Scenes
{
	/// <summary>
	/// Help page texts. HelpPanelObject makes one label per entry, in this order, named Help0 to
	/// Help11, under every help panel it builds.
	/// </summary>
	static readonly string[] HelpTexts =
	{
		"Word Mix: unscramble the letters\nto make a word.",
		"Word Match: find the pairs of\nmatching words.",
		"Pick a game on the home screen\nto start playing.",
		"Hangman: drag letters from the\nkeyboard onto the gallows to\nguess the secret word before\nthe man is hanged.",
		"Scranagrams: make as many words\nas you can from the letters.",
		"Word Mix scores more for\nlonger words.",
		"Word Match is timed: the faster\nyou match, the higher you score.",
		"Scranagrams ends when the\nclock runs out.",
		"Game Center shows your\nachievements.",
		"Pimp Word Games shows more\ngames of ours.",
		"Word Search: drag across the\ngrid from the first to the last\nletter of each word in the list.",
		"Settings: turn sound, music and\neffects on or off, and pick the\nkeyboard layout and difficulty.",
	};

	/// <summary>
	/// The menu's GameGlobal. Only Common sets it, and only for the menu. The game scenes keep
	/// whatever the last menu build stored.
	/// </summary>
	static GameGlobal s_global;

	/// <summary>
	/// Maps each scene name to its builder. Player.Start loads hangman_menu, so this must run
	/// before that.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene("hangman_menu", BuildMenu);
		Engine.RegisterScene("hangman", BuildHangman);
		Engine.RegisterScene("wordsearch", BuildWordSearch);
	}

	static void BuildMenu()
	{
		// Must come first: it sets s_global, the target of the Remove Ads button below. The menu
		// gets music and no sound effects.
		Transform ui = Common("menu_music", new string[0], true);

		MainMenuPanelManager menu = Obj("MainMenu", ui).AddComponent<MainMenuPanelManager>();

		// The home screen is built inactive, like every panel here made with active false.
		GameObject home = Obj("HomeScreen", ui, 0, 0, false);
		HomeScreenPanel homePanel = home.AddComponent<HomeScreenPanel>();
		Background(home.transform);
		Label("Title", home.transform, "Word Games", 0, 300);
		Button("Hangman", home.transform, "Hangman", menu, "LaunchHangman", -180, 180);
		Button("WordSearch", home.transform, "Word Search", menu, "LaunchWordSearch", 0, 180);
		Button("WordMix", home.transform, "Word Mix", menu, "LaunchWordMix", 180, 180);
		Button("WordMatch", home.transform, "Word Match", menu, "LaunchWordMatch", -90, 100);
		Button("Scranagrams", home.transform, "Scranagrams", menu, "LaunchScranagrams", 90, 100);
		Button("Settings", home.transform, "Settings", menu, "ShowSettingsScreen", -180, -20);
		Button("Help", home.transform, "Help", menu, "DisplayHelp", 0, -20);
		// Game Center calls into the home panel, and Remove Ads calls into the global object. The
		// other buttons call the menu manager.
		Button("GameCenter", home.transform, "Game Center", homePanel, "OpenGameCenter", 180, -20);
		Button("PimpWordGames", home.transform, "More Games", menu, "PimpWordGames", -90, -100);
		homePanel.m_removeAdsButton = Button("RemoveAds", home.transform, "Remove Ads", s_global, "RemoveAdTapped", 90, -100).GetComponent<UISprite>();
		homePanel.m_soundButton = Toggle("SoundToggle", home.transform, "Sound off", homePanel, "ToggleSound", 0, -200);

		menu.m_homeScreenPanel = homePanel;
		// Settings and help are siblings of the home screen under the UI Root, both inactive. The
		// help panel's Back button calls ExitHelpPanel on the menu manager.
		menu.m_settingsPanel = SettingsPanelObject(ui);
		menu.m_helpPanel = HelpPanelObject(ui, menu, "ExitHelpPanel");

		GameObject debug = Obj("DebugPanel", ui, 0, -350);
		debug.AddComponent<DebugPanel>();
		debug.AddComponent<UILabel>().text = "Debug";

		// An empty inactive root in the menu. In the game scenes the same name holds the tile and
		// slot templates.
		Obj("Prefabs", null, 0, 0, false);
	}

	static void BuildHangman()
	{
		// Sound effects take list order: piece_slide 0, piece_land 1, letter_correct 2.
		Transform ui = Common("game_music", new[] { "piece_slide", "piece_land", "letter_correct" }, false);
		MiniGamePanelManager manager = Obj("Manager", ui).AddComponent<MiniGamePanelManager>();

		GameObject hangman = Obj("Hangman", ui, 0, 0, false);
		HangmanPanel panel = hangman.AddComponent<HangmanPanel>();
		Background(hangman.transform);
		GameObject keyboardObject = Obj("Keyboard", hangman.transform, 200, 250);
		Keyboard keyboard = keyboardObject.AddComponent<Keyboard>();
		// The keyboard sits at (200, 250) in landscape and at (-315, -250) in portrait.
		Offsets(keyboardObject, 200, 250, -315, -250);

		GameObject gallows = Obj("Gallows", hangman.transform);
		panel.m_keepVisible = gallows;
		panel.m_answerBox = Widget<UISprite>("AnswerBox", gallows.transform, -150, -320, 600, 80);
		Offsets(panel.m_answerBox.gameObject, -150, -320, 0, -60);
		// A 400x450 container centred at (-250, 50), where the gallows pieces land.
		panel.m_cutoutContainer = Widget<UIWidget>("Cutout", gallows.transform, -250, 50, 400, 450);
		// base, pole, beam, rope, head, body, arms, legs of a gallows drawn around (-250, 50)
		float[,] pieces = { { -250, -150, 240, 20 }, { -330, 50, 20, 380 }, { -250, 230, 180, 20 }, { -170, 200, 6, 40 },
		                    { -170, 155, 50, 50 }, { -170, 85, 10, 90 }, { -170, 100, 100, 10 }, { -170, 10, 80, 60 } };
		panel.m_bodyParts = new List<HangmanPiece>();
		// One pass per row of pieces, so the row count must stay eight. Each row is x, end y,
		// width, height. Every piece starts at y 600 with a start rotation of 30 and ends at its
		// row's y: Piece0 goes from (-250, 600) to (-250, -150) and is 240x20.
		for (int i = 0; i < 8; i++)
		{
			UISprite sprite = Widget<UISprite>("Piece" + i, gallows.transform, pieces[i, 0], 600, (int)pieces[i, 2], (int)pieces[i, 3]);
			HangmanPiece piece = sprite.gameObject.AddComponent<HangmanPiece>();
			piece.m_startPos = new Vector2(pieces[i, 0], 600);
			piece.m_startRot = 30;
			piece.m_endPos = new Vector2(pieces[i, 0], pieces[i, 1]);
			panel.m_bodyParts.Add(piece);
		}
		Button("Pause", hangman.transform, "Pause", manager, "ShowPauseScreen", 420, 340);
		Button("QuickHelp", hangman.transform, "?", panel, "ShowQuickHelp", 250, 340);
		Button("RemoveAds", hangman.transform, "Remove Ads", panel, "RemoveAdsPressed", 420, -340);

		// true gives the hangman game over panel its Remove button.
		GamePanels(ui, manager, panel, true);

		// Templates go under an inactive root so they are not shown. Key tiles are 70 square.
		Transform prefabs = Obj("Prefabs", null, 0, 0, false).transform;
		keyboard.m_keyPrefab = Tile("Key", prefabs, 70);
		GameObject slot = Obj("Slot", prefabs);
		panel.m_slotPrefab = slot.AddComponent<HangmanAnswerSlot>();
		// The slot is a 50x6 line with its letter label 30 above it. HangmanAnswerSlot finds that
		// label as its child.
		UISprite line = slot.AddComponent<UISprite>();
		line.width = 50;
		line.height = 6;
		Label("Letter", slot.transform, "", 0, 30);
	}

	static void BuildWordSearch()
	{
		// This order matches WordsearchSoundList: search_tile is 0 and hidden_word is 1.
		Transform ui = Common("game_music", new[] { "search_tile", "hidden_word" }, false);
		MiniGamePanelManager manager = Obj("Manager", ui).AddComponent<MiniGamePanelManager>();

		GameObject wordSearch = Obj("WordSearch", ui, 0, 0, false);
		WordSearchPanel panel = wordSearch.AddComponent<WordSearchPanel>();
		Background(wordSearch.transform);
		GameObject holder = Obj("BoardHolder", wordSearch.transform);
		panel.m_keepVisible = holder;
		GameObject board = Obj("Board", holder.transform, -500, 352);
		panel.m_searchBoard = board.AddComponent<SearchBoard>();
		// The board's origin is (-500, 352) in landscape and (-290, 350) in portrait.
		Offsets(board, -500, 352, -290, 350);

		GameObject landscape = Obj("LandscapeList", wordSearch.transform, 380, 0);
		panel.m_landscapeList = landscape.AddComponent<WSLandscapeList>();
		// Twelve labels for the landscape word list, all at the list's origin. The portrait list
		// gets its own twelve inside a scroll view.
		panel.m_landscapeList.m_labels = Enumerable.Range(0, 12).Select(i => Label("Word" + i, landscape.transform, "", 0, 0)).ToList();

		GameObject portrait = Obj("PortraitList", wordSearch.transform);
		panel.m_portraitList = portrait.AddComponent<WSPortraitList>();
		GameObject scroll = Obj("Scroll", portrait.transform);
		scroll.AddComponent<UIScrollView>();
		panel.m_portraitList.m_labels = Enumerable.Range(0, 12).Select(i => Label("Word" + i, scroll.transform, "", 0, 0)).ToList();
		Button("Left", portrait.transform, "<", panel.m_portraitList, "LeftArrowClick", -330, -4);
		// Arrows 330 left and right of the portrait list call its paging handlers.
		Button("Right", portrait.transform, ">", panel.m_portraitList, "RightArrowClick", 330, -4);

		Button("Pause", wordSearch.transform, "Pause", manager, "ShowPauseScreen", 420, 330);
		Button("QuickHelp", wordSearch.transform, "?", panel, "ShowQuickHelp", 420, -270);
		panel.m_removeAdsButton = Button("RemoveAds", wordSearch.transform, "Remove Ads", panel, "RemoveAdsPressed", 420, -340).GetComponent<UISprite>();

		// false: the word search game over panel gets no Remove button, so its m_removeButton
		// stays unset.
		GamePanels(ui, manager, panel, false);

		Transform prefabs = Obj("Prefabs", null, 0, 0, false).transform;
		// Board cells are 64 square tiles kept under the inactive Prefabs root.
		panel.m_searchBoard.m_tilePrefab = Tile("Cell", prefabs, 64);
	}

	/// <summary>Dictionary, Audio, (menu) _GameGlobal, and the UI Root with its camera.</summary>
	static Transform Common(string music, string[] sounds, bool menu)
	{
		// Made with no parent, so it sits at the scene root, outside the UI Root.
		GameObject dictionary = Obj("Dictionary", null);
		dictionary.AddComponent<PlayerPrefDefaults>();
		dictionary.AddComponent<WGDictionary>();

		GameObject audio = Obj("Audio", null);
		audio.AddComponent<AudioSource>().clip = new AudioClip(music);
		// Each name becomes a clip in the given order, so a sound's list index is its number. An
		// empty array gives an empty list.
		audio.AddComponent<AudioManager>().m_sfxList = sounds.Select(s => new AudioClip(s)).ToList();

		if (menu)
		{
			// Only the menu builds a GameGlobal object here.
			s_global = Obj("_GameGlobal", null).AddComponent<GameGlobal>();
		}

		GameObject root = Obj("UI Root", null);
		// Matches the 768 screen height that Player.Start sets.
		root.AddComponent<UIRoot>().manualHeight = 768;
		GameObject cameraObject = Obj("Camera", root.transform);
		// The camera sits 100 units back on z and is orthographic with size 1.
		cameraObject.transform.localPosition = new Vector3(0, 0, -100);
		Camera camera = cameraObject.AddComponent<Camera>();
		camera.isOrthoGraphic = true;
		camera.orthographicSize = 1;
		cameraObject.AddComponent<UICamera>();
		return root.transform;
	}

	/// <summary>Pause, Settings, QuickHelp, GameOver, Help and Exclude, shared by both games.</summary>
	static void GamePanels(Transform ui, MiniGamePanelManager manager, GamePanel game, bool canRemove)
	{
		// The manager keeps the game panel. The buttons built below mostly call into this manager.
		manager.m_gamePanel = game;

		// Pause panel: five buttons 80 apart, from y 150 down to -170.
		GameObject pause = Obj("Pause", ui, 0, 0, false);
		manager.m_pausePanel = pause.AddComponent<PausePanel>();
		Background(pause.transform);
		Button("Resume", pause.transform, "Resume", manager, "ExitPausePanel", 0, 150);
		Button("NewGame", pause.transform, "New Game", manager, "RestartGame", 0, 70);
		Button("Settings", pause.transform, "Settings", manager, "ShowSettingsScreen", 0, -10);
		Button("Help", pause.transform, "Help", manager, "ShowMainHelpScreen", 0, -90);
		Button("MainMenu", pause.transform, "Main Menu", manager, "ReturnToMainMenu", 0, -170);

		manager.m_settingsPanel = SettingsPanelObject(ui);

		GameObject quickHelp = Obj("QuickHelp", ui, 0, 0, false);
		QuickHelpPanel quickHelpPanel = quickHelp.AddComponent<QuickHelpPanel>();
		quickHelpPanel.m_titleLabel = Label("Title", quickHelp.transform, "", 0, 200);
		quickHelpPanel.m_bodyLabel = Label("Body", quickHelp.transform, "", 0, 80);
		// The show-on-start toggle calls the quick help panel itself, while Close calls the
		// manager.
		quickHelpPanel.m_check = Toggle("ShowOnStart", quickHelp.transform, "Show on start", quickHelpPanel, "ToggleShowOnStart", 0, -100);
		Button("Close", quickHelp.transform, "Close", manager, "ExitQuickHelp", 0, -200);
		manager.m_quickHelpPanel = quickHelpPanel;

		GameObject gameOver = Obj("GameOver", ui, 0, 0, false);
		GameOverPanel gameOverPanel = gameOver.AddComponent<GameOverPanel>();
		// A 400x400 container. The title, the time and both button rows are its children.
		Transform container = Widget<UIWidget>("Container", gameOver.transform, 0, 0, 400, 400).transform;
		gameOverPanel.m_titleLabel = Label("Title", container, "", 0, 150);
		gameOverPanel.m_timeLabel = Label("Time", container, "", 0, 90);
		gameOverPanel.m_defineButton = Button("Define", container, "Define", manager, "ShowDefinition", -90, 0).GetComponent<UISprite>();
		// Only hangman passes true. Otherwise m_removeButton is never assigned.
		if (canRemove)
		{
			gameOverPanel.m_removeButton = Button("Remove", container, "Remove", manager, "ShowExcludeConfirmDialog", 90, 0).GetComponent<UISprite>();
		}
		Button("PlayAgain", container, "Play Again", manager, "RestartGame", -90, -80);
		Button("Menu", container, "Menu", manager, "ReturnToMainMenu", 90, -80);
		manager.m_gameOverPanel = gameOverPanel;

		// Back on the game's help panel calls ExitMainHelpPanel on the manager.
		manager.m_mainHelpPanel = HelpPanelObject(ui, manager, "ExitMainHelpPanel");

		GameObject exclude = Obj("Exclude", ui, 0, 0, false);
		ExcludeConfirmPanel excludePanel = exclude.AddComponent<ExcludeConfirmPanel>();
		excludePanel.m_titleLabel = Label("Title", exclude.transform, "", 0, 150);
		excludePanel.m_bodyLabel = Label("Body", exclude.transform, "", 0, 50);
		Button("Confirm", exclude.transform, "Confirm", manager, "LogRemoveWord", -90, -100);
		Button("Cancel", exclude.transform, "Cancel", manager, "HideExcludeConfirmDialog", 90, -100);
		manager.m_excludePanel = excludePanel;
	}

	static SettingsPanel SettingsPanelObject(Transform ui)
	{
		GameObject settings = Obj("Settings", ui, 0, 0, false);
		SettingsPanel panel = settings.AddComponent<SettingsPanel>();
		Background(settings.transform);
		// Three parallel arrays read by the same index: the button names[i] calls handlers[i], and
		// the label captions[i] sits on its row. Difficulty is the Hangman row.
		string[] names = { "Sound", "Music", "SFX", "Keyboard", "Difficulty", "WordMixDifficulty", "WordMatchDifficulty" };
		string[] handlers = { "SoundButtonPressed", "MusicButtonPressed", "SFXButtonPressed", "KeyboardButtonPressed", "HangmanButtonPressed", "WordMixButtonPressed", "WordMatchButtonPressed" };
		string[] captions = { "Sound", "Music", "SFX", "Keyboard", "Hangman", "Word Mix", "Word Match" };
		UIButton[] buttons = new UIButton[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			// Row y is 240 - 70*i: Sound is at 240, Difficulty (i 4) at -40 and
			// WordMatchDifficulty (i 6) at -180. The buttons at x 100 carry no caption of their
			// own.
			buttons[i] = Button(names[i], settings.transform, "", panel, handlers[i], 100, 240 - 70 * i).GetComponent<UIButton>();
		}
		for (int i = 0; i < captions.Length; i++)
		{
			// Each caption is a separate label at x -150 on its button's row.
			Label(captions[i] + " Label", settings.transform, captions[i], -150, 240 - 70 * i);
		}
		Button("Exit", settings.transform, "Exit", panel, "ExitButtonPressed", 0, -300);
		// The fields take buttons by index, so they depend on the order of names.
		panel.m_soundButton = buttons[0];
		panel.m_musicButton = buttons[1];
		panel.m_sfxButton = buttons[2];
		panel.m_keyboardButton = buttons[3];
		panel.m_hangmanButton = buttons[4];
		panel.m_wordMixButton = buttons[5];
		panel.m_wordMatchButton = buttons[6];
		return panel;
	}

	/// <summary>
	/// backTarget and backMethod set the Back button's handler, so the menu manager and the game
	/// manager each close the panel through their own method.
	/// </summary>
	static MainHelpPanel HelpPanelObject(Transform ui, MonoBehaviour backTarget, string backMethod)
	{
		GameObject help = Obj("Help", ui, 0, 0, false);
		MainHelpPanel panel = help.AddComponent<MainHelpPanel>();
		Background(help.transform);
		GameObject scroll = Obj("Scroll", help.transform);
		panel.m_scrollView = scroll.AddComponent<UIScrollView>();
		panel.m_labelContainer = Widget<UIWidget>("Labels", scroll.transform, 0, 0, 900, 700);
		// Every label starts at (0, 0) inside a 900x700 container under the scroll view.
		panel.m_labels = HelpTexts.Select((text, i) => Label("Help" + i, panel.m_labelContainer.transform, text, 0, 0)).ToArray();
		Button("Back", help.transform, "Back", backTarget, backMethod, 0, -330);
		return panel;
	}

	static LetterTile Tile(string name, Transform parent, int size)
	{
		UISprite sprite = Widget<UISprite>(name, parent, 0, 0, size, size);
		LetterTile tile = sprite.gameObject.AddComponent<LetterTile>();
		// The letter label sits half a tile right and down: (35, -35) on a 70 tile and (32, -32)
		// on a 64 one.
		Label("Letter", sprite.transform, "", size / 2, -size / 2);
		return tile;
	}

	static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, bool active = true)
	{
		GameObject go = new GameObject(name);
		// The parent is set first, so the position and scale are local to it. A null parent leaves
		// the object at the scene root.
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0);
		go.transform.localScale = Vector3.one;
		// With false, the object and all its children are inactive in the hierarchy.
		go.SetActive(active);
		return go;
	}

	static T Widget<T>(string name, Transform parent, float x, float y, int width, int height) where T : UIWidget
	{
		T widget = Obj(name, parent, x, y).AddComponent<T>();
		widget.width = width;
		widget.height = height;
		return widget;
	}

	static UILabel Label(string name, Transform parent, string text, float x, float y)
	{
		UILabel label = Obj(name, parent, x, y).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	static void Background(Transform parent)
	{
		// 1800 wide and 768 high, centred on the parent. The height matches the UI Root's
		// manualHeight.
		Widget<UITexture>("Background", parent, 0, 0, 1800, 768);
	}

	static GameObject Button(string name, Transform parent, string caption, MonoBehaviour target, string method, float x, float y)
	{
		GameObject go = Widget<UISprite>(name, parent, x, y, 160, 60).gameObject;
		// The handler is given as a method name on target, so that method must exist under exactly
		// this name.
		go.AddComponent<UIButton>().onClick.Add(new EventDelegate(target, method));
		Label("Label", go.transform, caption, 0, 0);
		return go;
	}

	static UIToggle Toggle(string name, Transform parent, string caption, MonoBehaviour target, string method, float x, float y)
	{
		GameObject go = Widget<UISprite>(name, parent, x, y, 40, 40).gameObject;
		UIToggle toggle = go.AddComponent<UIToggle>();
		toggle.onChange.Add(new EventDelegate(target, method));
		// The caption sits 120 to the right of the 40x40 box. The handler runs on every value
		// change.
		Label("Label", go.transform, caption, 120, 0);
		return toggle;
	}

	static void Offsets(GameObject go, float landscapeX, float landscapeY, float portraitX, float portraitY)
	{
		OrientationOffsets offsets = go.AddComponent<OrientationOffsets>();
		offsets.m_landscape = new Vector2(landscapeX, landscapeY);
		offsets.m_portrait = new Vector2(portraitX, portraitY);
	}
}

// The engine's part of the game that isn't code: the four scenes (0 map, 1 quiz, 2 level,
// 3 store) and the prefabs, built from the game's own components with their fields set and their
// buttons wired as a scene would. Art is blank placeholders. No rule of the game lives here.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// Builds each scene from scratch out of plain objects and the game's components. Within a
	/// builder, components are created before the button listeners that use them, and listeners
	/// reach them through captured locals, so a listener can't move above the line that creates
	/// what it captures.
	/// </summary>
	public static class Scenes
	{
		public const int Map = 0, Quiz = 1, Level = 2, Store = 3;

		/// <summary>
		/// Must run before the first Engine.LoadScene, as Program.Start does. It pairs each index
		/// with the method that builds that scene and names layers 8 and 9.
		/// </summary>
		public static void Register()
		{
			Engine.RegisterScene(Map, BuildMap);
			Engine.RegisterScene(Quiz, BuildQuiz);
			Engine.RegisterScene(Level, BuildLevel);
			Engine.RegisterScene(Store, BuildStore);
			Engine.NameLayer(8, "SuperSandals");
			Engine.NameLayer(9, "SuperSandalsFollow");
		}

		#region Building blocks

		/// <summary>
		/// Every node gets a RectTransform, whether it is UI or a world object. The parent is set
		/// before localPosition because assigning transform.parent keeps the world position, so the
		/// offset ends up relative to the parent. With no parent, it is simply the world position.
		/// </summary>
		static GameObject Node(string name, Transform parent = null, Vector3 position = default(Vector3))
		{
			var go = new GameObject(name, typeof(RectTransform));
			if (parent != null)
				go.transform.parent = parent;
			go.transform.localPosition = position;
			return go;
		}

		/// <summary>
		/// setup runs right after AddComponent and before the component is returned, so a closure
		/// passed here reads loop variables as they are on this pass. A null setup is skipped.
		/// </summary>
		static T Add<T>(GameObject go, Action<T> setup = null) where T : Component
		{
			var component = go.AddComponent<T>();
			setup?.Invoke(component);
			return component;
		}

		static Text Label(string name, Transform parent, string text)
		{
			return Add<Text>(Node(name, parent), t => t.text = text);
		}

		/// <summary>
		/// A null onClick leaves the button unwired, for callers whose listener belongs to a
		/// component that can only be added once the button exists, as with EnterButton, NextButton
		/// and EquipToggle.
		/// </summary>
		static Button Press(string name, Transform parent, UnityAction onClick)
		{
			var button = Add<Button>(Node(name, parent));
			if (onClick != null)
				button.onClick.AddListener(onClick);
			return button;
		}

		/// <summary>What the editor would set on a private [SerializeField].</summary>
		static void Serialize(object target, string field, object value)
		{
			// GetField searches the runtime type for non-public instance fields but does not find
			// private ones declared on a base class, and it returns null for an unknown name.
			// SetValue then throws NullReferenceException, and it throws ArgumentException for a
			// value the field's type can't hold.
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
		}

		/// <summary>
		/// Sprites(3) gives three new sprites named sprite0, sprite1 and sprite2.
		/// </summary>
		static Sprite[] Sprites(int count) { return Enumerable.Range(0, count).Select(i => new Sprite { name = "sprite" + i }).ToArray(); }

		/// <summary>A panel's Animator: the panel is on screen only while its "Open" bool is true.</summary>
		static Animator PanelAnimator(GameObject go)
		{
			// Program.OnScreen reads the Animator of every object carrying a Panel, so the two are
			// added together here.
			Add<Panel>(go);
			return Add<Animator>(go);
		}

		/// <summary>
		/// Each call adds another AudioSource, so repeated calls on one object stack sources, as
		/// the six GameLevel sounds do.
		/// </summary>
		static AudioSource Sound(GameObject go) { return Add<AudioSource>(go, a => a.clip = new AudioClip()); }

		static SpriteSwapper Swapper(GameObject go, int sprites)
		{
			return Add<SpriteSwapper>(go, s => s.sprites = Sprites(sprites).ToList());
		}

		/// <summary>
		/// Each scene gets its own LevelLoader node, and that scene's buttons load other scenes
		/// through it.
		/// </summary>
		static LoadLevel Loader() { return Add<LoadLevel>(Node("LevelLoader")); }

		static void AddMusic()
		{
			var music = Node("Music");
			Sound(music);
			// Used by the map and level scenes, both with a fade in and fade out of 0.5 seconds.
			Add<Music>(music, m => { m.fadeIn = 0.5f; m.fadeOut = 0.5f; });
		}

		/// <summary>A toggle that is on while its sound is off.</summary>
		static void SoundToggles(Transform parent)
		{
			// One toggle per preference: MusicToggle for MUSIC_ON and SfxToggle for SFX_ON.
			foreach (var pref in new[] { AudioPrefs.Preference.MUSIC_ON, AudioPrefs.Preference.SFX_ON })
			{
				var go = Node(pref == AudioPrefs.Preference.MUSIC_ON ? "MusicToggle" : "SfxToggle", parent);
				var toggle = Add<Toggle>(go);
				var prefs = Add<AudioPrefs>(go, p => p.pref = pref);
				// The new toggle value is ignored, and each change calls TogglePref once.
				toggle.onValueChanged.AddListener(on => prefs.TogglePref());
			}
		}

		#endregion

		#region 0 Map

		static void BuildMap()
		{
			var canvas = Node("Canvas").transform;
			var loader = Loader();

			// The verses asset reaches the component's private field through Serialize.
			// Resources.Load gives null when no such asset exists, and the field then holds null.
			Serialize(Add<RandomBibleVerse>(Label("BibleVerse", canvas, "").gameObject), "bibleVerseTextFile", Resources.Load<TextAsset>("verses"));
			Add<SocialBootstrap>(Node("Social"));
			AddMusic();
			SoundToggles(canvas);

			Label("HNCount", canvas, "{0} HN$");
			Label("LNCount", canvas, "{0} LN$");
			Add<MapCurrencyCounter>(Node("CurrencyCounter", canvas));

			var scroll = Node("MapScroll", canvas);
			Add<ScrollRect>(scroll);
			Add<ScrollRectLocator>(scroll);
			// Kept in a local because the two scroll buttons, created on the canvas rather than
			// inside the scroll, call into it.
			var stepped = Add<ScrollRectSteppedMovement>(scroll);
			Press("ScrollUpButton", canvas, () => stepped.ScrollUp());
			Press("ScrollDownButton", canvas, () => stepped.ScrollDown());

			var panel = Node("LevelEntryPanel", canvas);
			var panelAnimator = PanelAnimator(panel);
			// Created unwired because the LevelEnterSwitch can only be added once the button's
			// object exists. The switch, with Level as its scene index, then becomes the button's
			// listener.
			var enter = Press("EnterButton", panel.transform, null);
			var enterSwitch = Add<LevelEnterSwitch>(enter.gameObject, e => e.levelBuildNumber = Level);
			enter.onClick.AddListener(enterSwitch.LoadSelectedLevel);
			// The labels are created inside setup, so they already exist as panel children when
			// the manager is returned. The manager holds the same switch that the Enter button
			// calls.
			Add<LevelEntryPanelDisplayManager>(panel, d =>
			{
				d.levelTextDisplay = Label("LevelNameText", panel.transform, "");
				d.soulTextDisplay = Label("LevelSoulsText", panel.transform, "");
				d.itemTextDisplay = Label("LevelItemsText", panel.transform, "");
				d.levelEnterSwitch = enterSwitch;
			});
			// Closing only clears the Open bool, and that is also what makes Program.OnScreen
			// treat everything in the panel as off screen again.
			Press("CloseEntryPanelButton", panel.transform, () => panelAnimator.SetBool("Open", false));
			var stars = Add<StarHighlighter>(Node("Stars", panel.transform));
			// Enumerable.Range(1, 5) yields 1 to 5 and each lambda captures its own i, so Star3
			// calls UpdateRating(3). starButtons[0] is Star1, which is why star1 to star5 come
			// from indices 0 to 4.
			var starButtons = Enumerable.Range(1, 5).Select(i => Press("Star" + i, stars.transform, () => stars.UpdateRating(i)).gameObject).ToArray();
			stars.star1 = starButtons[0];
			stars.star2 = starButtons[1];
			stars.star3 = starButtons[2];
			stars.star4 = starButtons[3];
			stars.star5 = starButtons[4];

			var content = Node("MapContent", scroll.transform);
			var locator = Add<MapLocator>(content);
			for (int n = 1; n <= LevelInfo.LevelCount; n++)
			{
				// A winding road of buttons inside the 1920 x 1504 map.
				int row = (n - 1) / 8, column = (n - 1) % 8;
				// Even rows run left to right and odd rows back. Level 8 is row 0, column 7, at x
				// = 160 + 228 * 7 = 1756, y = 152. Level 9 is row 1, column 0, mirrored to 7, so
				// it sits at x 1756, y 452 and the road turns straight up.
				var button = Node("Level" + n + "Button", content.transform, new Vector3(160 + 228 * (row % 2 == 0 ? column : 7 - column), 152 + 300 * row, 0));
				Add<Image>(button);
				Swapper(button, 5);
				// setup runs before Add returns, so it reads this pass's n even though every pass
				// shares one for variable. Only level 1 is set always accessible.
				var level = Add<LevelStatusReference>(button, l => { l.levelDisplayNumber = n; l.alwaysAccessible = n == 1; });
				Label("Level" + n + "Label", button.transform, n.ToString());
				// The listener captures level, declared inside the loop, and not n, which would
				// read LevelCount + 1 after the loop. The entry panel is filled before it opens,
				// and the map position is saved on each choice.
				button.GetComponent<Button>().onClick.AddListener(() =>
				{
					level.UpdateEntryPanel();
					panelAnimator.SetBool("Open", true);
					locator.SavePosition();
				});
			}

			Press("StoreButton", canvas, () => loader.Load(Store));
		}

		#endregion

		#region 1 Quiz

		static void BuildQuiz()
		{
			var canvas = Node("Canvas").transform;
			var loader = Loader();
			Add<UnPauseOnSceneLoad>(Node("UnPause"));

			var question = Add<QuestionReference>(Node("Question", canvas));
			Label("QuestionText", question.transform, "");
			// The reference text is a canvas child, not under the Question node, and reaches the
			// question through its field.
			question.bibleRefText = Label("BibleReference", canvas, "");

			var results = Node("ResultPanel", canvas);
			// The result panel starts at alpha 0, so Program.OnScreen treats its text and its Next
			// and Map buttons as off screen until an answer raises the fader to 1.
			Add<CanvasGroup>(results, g => g.alpha = 0);
			var fader = Add<CanvasFader>(results, f => f.fadeDuration = 1);
			Add<AnswerCheck>(Label("ResultText", results.transform, "").gameObject);

			// One statement builds the HN label, adds QuizScoreHandler to it and links the LN
			// label as its second text.
			Label("HNCount", canvas, "0").gameObject.AddComponent<QuizScoreHandler>().lnText = Label("LNCount", canvas, "{0} LN$");
			Add<Animator>(Node("Multiplier", canvas));
			Label("MultiplierText", canvas, "x1");
			Add<LevelScoreHandler>(Label("LevelScoreCount", canvas, "0").gameObject);

			var scanner = Add<AnswerScanner>(Node("Answers", canvas), s => s.disableDelay = 0.5f);
			// ToArray runs the Select once, so each helper gets exactly one OneTimeButton and one
			// DelayedSetActive. A lazy query iterated in every answer's listener would add
			// components again on each click. The array keeps the DelayedSetActive parts used to
			// hide the helpers.
			var helpers = new[]
			{
				Press("RevealAnswerButton", canvas, scanner.RevealAnswer),
				Press("FiftyFiftyButton", canvas, scanner.FiftyFifty),
				Press("RemoveOneWrongButton", canvas, scanner.RemoveOneWrong)
			}.Select(b => { Add<OneTimeButton>(b.gameObject); return Add<DelayedSetActive>(b.gameObject); }).ToArray();

			var next = Press("NextButton", results.transform, null);
			next.onClick.AddListener(Add<NextLevelSwitch>(next.gameObject).LoadNextLevel);
			var map = Press("MapButton", results.transform, () => loader.Load(Map));
			// Starts not interactable. An answer's listener frees it after one second, the length
			// of the result panel's fade.
			map.interactable = false;
			var mapDelay = Add<DelayedSetInteractive>(map.gameObject);

			// All three answers exist before any listener is wired, so each listener can switch
			// off every answer, itself included.
			var answers = Enumerable.Range(1, 3).Select(i => Node("Answer" + i, scanner.transform)).ToArray();
			foreach (var answer in answers)
			{
				Add<Button>(answer);
				Sound(answer);
				// setup runs before the Add to question.answers below, so Count + 1 numbers the
				// answers 1, 2 and 3 in creation order.
				var reference = Add<AnswerReference>(answer, a => a.answerOrderNumber = question.answers.Count + 1);
				var sfx = Add<PlayAnswerSfx>(answer, p => { p.rightAnswer = new AudioClip(); p.wrongAnswer = new AudioClip(); });
				Add<DelayedSetInteractive>(answer);
				Label(answer.name + "Text", answer.transform, "");
				question.answers.Add(reference);
				// One click sends the answer, plays its sound, disables every answer, hides the
				// helpers at once, fades the results in and frees the map button a second later.
				answer.GetComponent<Button>().onClick.AddListener(() =>
				{
					reference.SendAnswer();
					sfx.Play();
					foreach (var other in answers)
						other.GetComponent<DelayedSetInteractive>().NotInteractiveOnDelay(0);
					foreach (var helper in helpers)
						helper.DeactiveOnDelay(0);
					fader.CanvasApplyAlpha(1);
					mapDelay.InteractiveOnDelay(1);
				});
			}
		}

		#endregion

		#region 2 Level

		static void BuildLevel()
		{
			var canvas = Node("Canvas");
			// The root canvas's group is the one that the tutorial's cancel button sets to block
			// raycasts again.
			var mainCanvas = Add<CanvasGroup>(canvas);
			var loader = Loader();
			Add<UnPauseOnSceneLoad>(Node("UnPause"));
			var pause = Add<PauseTrigger>(Node("PauseTrigger"));
			AddMusic();
			var ambience = Node("Ambience");
			Sound(ambience);
			// The two entries' levelRange values span levels 1 to 20 and 21 to 40.
			Add<AmbientSfxSwapper>(ambience, a => a.ambience = new[]
			{
				new LevelAmbience { name = "Test", levelRange = new Vector2(1, 20), clip = new AudioClip { name = "Test ambience" } },
				new LevelAmbience { name = "Meadow", levelRange = new Vector2(21, 40), clip = new AudioClip { name = "Meadow ambience" } }
			});

			var levelObject = Node("GameLevel");
			// Six AudioSources on the same object, handed to GameLevel's sound fields by index 0
			// to 5 in the order below.
			var sounds = Enumerable.Range(0, 6).Select(i => Sound(levelObject)).ToArray();
			Add<GameLevel>(levelObject, g =>
			{
				g.levelComplete = sounds[0];
				g.levelFailed = sounds[1];
				g.soulCollected = sounds[2];
				g.soulDamned = sounds[3];
				g.soulSaved = sounds[4];
				g.soulSavedFinal = sounds[5];
			});

			BuildTerrain();
			BuildPlayer();
			BuildChurchAndDevil();
			Add<ExitGate>(Node("ExitGate", null, new Vector3(-6.5f, 0, 4.5f)), e => e.GetComponent<SphereCollider>().radius = 0.75f);

			// The pattern has four slots, {0} to {3}.
			Add<Counter>(Label("SoulCounter", canvas.transform, "Saved {0}/{1} Following {2} Damned {3}").gameObject);
			var timer = Label("Timer", canvas.transform, "{0}");
			Add<Outline>(timer.gameObject);
			Sound(timer.gameObject);
			var alarm = Add<TimerDisplay>(timer.gameObject, t => { t.alertColour = new Color(1, 0, 0); t.alertOutline = new Color(1, 1, 1); });
			Add<InGameScoreCounter>(Label("HNCount", canvas.transform, "{0} HN$").gameObject).lnText = Label("LNCount", canvas.transform, "{0} LN$");
			var items = Node("ItemCountPanel", canvas.transform);
			Add<Animator>(items);
			Add<CollectablesCounter>(Label("ItemCount", items.transform, "").gameObject);

			var settings = Node("SettingsPanel", canvas.transform);
			var settingsAnimator = PanelAnimator(settings);
			SoundToggles(settings.transform);
			// ResumeButton is a child of SettingsPanel, so Program.OnScreen lets it be pressed
			// only while that panel's Open bool is true. Resume and Settings undo each other's
			// three steps.
			Press("ResumeButton", settings.transform, () => { pause.UnPauseLevel(); alarm.PlayTimerAudio(); settingsAnimator.SetBool("Open", false); });
			Press("SettingsButton", canvas.transform, () => { pause.PauseLevel(); alarm.PauseTimerAudio(); settingsAnimator.SetBool("Open", true); });

			BuildPowerUps(canvas.transform);
			BuildTutorial(canvas.transform, mainCanvas, pause, settings.transform);
			// Must run before BuildResults, which wires the returned sequence to
			// GameCompleteButton.
			var end = BuildGameEnd(canvas.transform);
			BuildResults(canvas.transform, loader, end);
		}

		static void BuildTerrain()
		{
			// Made first because both collectables below reference it.
			var arrow = Engine.MakePrefab(Node("Arrow"));
			Add<SpriteRenderer>(arrow);

			var prop = Engine.MakePrefab(Node("Prop"));
			Add<SpriteRenderer>(prop, r => r.sprite = new Sprite());

			var soul = Node("Soul");
			Add<SphereCollider>(soul, c => c.radius = 0.3f);
			Add<Rigidbody>(soul);
			Add<Animator>(soul);
			// Souls use collectable set 0 and items use set 1.
			Add<SoulCollectable>(soul, s => { s.collectableSet = 0; s.arrowPrefab = arrow; });
			Add<SoulWander>(soul);
			Add<SoulHalo>(soul, h => h.haloObject = Add<SpriteRenderer>(Node("Halo", soul.transform)).gameObject);
			var indicator = Add<SpriteRenderer>(Node("Indicator", soul.transform));
			Add<SoulCollectionIndicator>(soul, i => { i.spriteRenderer = indicator; i.particles = Add<ParticleSystem>(soul); });
			Engine.MakePrefab(soul);

			var item = Node("Item");
			Add<SpriteRenderer>(item, r => r.sprite = new Sprite());
			Add<Animator>(item, a => a.enabled = false);
			Add<SphereCollider>(item, c => c.radius = 0.4f);
			Add<ItemCollectable>(item, i => { i.collectableSet = 1; i.arrowPrefab = arrow; });
			Engine.MakePrefab(item);

			var terrain = Node("Terrain");
			// Enum.GetValues lists a value once per name, so names sharing a value would repeat.
			// Distinct keeps one texture pair per value.
			var types = Enum.GetValues(typeof(TileCollection.TileType)).Cast<TileCollection.TileType>().Distinct().ToArray();
			Func<string, System.Collections.Generic.List<TileCollection.TexturePair>> textures = kind =>
				types.Select(t => new TileCollection.TexturePair(new Texture2D(1, 1) { name = kind + " " + t }) { Type = t }).ToList();
			var store = Add<TileTextureStore>(terrain, s =>
			{
				s.sky = new Sprite();
				// The sand pair gets no Type, so it keeps the default.
				s.sandTile = new TileCollection.TexturePair(new Texture2D(1, 1) { name = "sand" });
				s.grassTextures = textures("grass");
				s.waterTextures = textures("water");
				s.pathTextures = textures("path");
				s.charredTextures = textures("charred");
			});
			var surface = Add<NavMeshSurface>(terrain);
			var scenery = Add<TileObjectStore>(Node("SceneryStore"), s => { s.identifier = "scenery"; s.prefabs.Add(prop); });
			// Scenery holds the prop prefab, and characters holds the soul and item prefabs in
			// that order.
			var characters = Add<TileObjectStore>(Node("CharacterStore"), s => { s.identifier = "characters"; s.prefabs.Add(soul); s.prefabs.Add(item); });
			Add<Terrain2D>(terrain, t =>
			{
				t.textureStore = store;
				t.sceneryStore = scenery;
				t.characterStore = characters;
				t.navMeshSurface = surface;
			});
		}

		static void BuildPlayer()
		{
			var player = Node("Player", null, new Vector3(-5, 0, -4));
			Add<SphereCollider>(player);
			Add<Rigidbody>(player, r => r.drag = 4);
			Add<Animator>(player);
			Add<CharacterFlip>(player);
			// One TileTracker, a child of the player, is shared by ControlInput and
			// SanctificationRadius.
			var tracker = Add<TileTracker>(Node("PlayerTileTracker", player.transform));
			Add<ControlInput>(player, c => { c.inputScale = 40; c.tileTracker = tracker; });

			var attractor = Node("PlayerAttractor", player.transform);
			attractor.transform.localScale = Vector3.one * 2;
			Add<SphereCollider>(attractor);
			// Souls touched here are marked Collected. The church's attractor marks them Saved,
			// and the devil's collector marks them Damned.
			Add<SoulAttractor>(attractor, a => a.soulState = SoulState.Collected);
			Add<SanctificationRadius>(attractor, s => s.tileTracker = tracker);

			var pulse = Node("SanctificationPulse", player.transform);
			pulse.transform.localScale = Vector3.one * 2;
			Add<SpriteRenderer>(pulse, r => r.sprite = new Sprite());
			Add<SanctificationPulse>(pulse);

			var camera = Node("MainCamera", player.transform, new Vector3(0, 8, -6));
			// A child of the player, 8 up and 6 back and tilted 55 degrees down, so it moves with
			// the player. The MainCamera tag is what Camera.main looks for.
			camera.tag = "MainCamera";
			camera.transform.localRotation = Quaternion.Euler(55, 0, 0);
			Add<Camera>(camera, c => c.orthographicSize = 5);
			Add<CameraFollow>(camera);
		}

		static void BuildChurchAndDevil()
		{
			var church = Node("Church", null, new Vector3(5.5f, 0, 3.5f));
			Add<SphereCollider>(church, c => c.radius = 1);
			Add<SoulAttractor>(church, a => a.soulState = SoulState.Saved);
			Add<ChurchSingleton>(church);
			var gate = Node("HeavenlyGate", church.transform);
			gate.tag = "HeavenlyGate";
			Add<SpriteRenderer>(gate);
			// Selects index 1 of the gate's two sprites.
			Swapper(gate, 2).UpdateImage(1);
			var stairway = Node("Stairway", church.transform);
			stairway.tag = "Stairway";
			Add<SpriteRenderer>(stairway, r => r.sprite = new Sprite());

			var devil = Node("Devil", null, new Vector3(5.5f, 0, 5));
			Add<Rigidbody>(devil, r => r.drag = 8);
			Add<SoulTracker>(devil, t => t.speed = 10);
			Add<CharGround>(devil);
			var collector = Node("DevilCollector", devil.transform);
			Add<SphereCollider>(collector);
			Add<SoulCollector>(collector, c => c.soulState = SoulState.Damned);
		}

		static void BuildPowerUps(Transform canvas)
		{
			Func<string, OneTimeButton> button = name =>
			{
				var b = Add<OneTimeButton>(Press(name, canvas, null).gameObject);
				// Each power-up button starts inactive, and the manager holds all six.
				b.gameObject.SetActive(false);
				return b;
			};
			Add<PowerUpManager>(Node("PowerUps"), p =>
			{
				p.jumpButton = button("JumpButton");
				p.peopleMagnetButton = button("SoulMagnetButton");
				p.clockBoostButton = button("ClockBoostButton");
				p.devilPauseButton = button("DevilPauseButton");
				p.soulTransferButton = button("SoulTransferButton");
				p.invisibilityButton = button("InvisibilityButton");
			});
		}

		static void BuildTutorial(Transform canvas, CanvasGroup mainCanvas, PauseTrigger pause, Transform settings)
		{
			var panel = Node("HowToPlayPanel", canvas);
			var animator = PanelAnimator(panel);
			var show = Add<UIDisplaySwitchNoSwitch>(panel);
			// Alpha 0 keeps the pages and buttons off screen for Program.OnScreen until the fader
			// raises it.
			Add<CanvasGroup>(panel, g => g.alpha = 0);
			var fader = Add<CanvasFader>(panel, f => f.fadeDuration = 0.5f);
			var pages = new[]
			{
				"Drag anywhere to walk: the further you drag, the faster you go.",
				"Touch the souls: they follow you and walk to the church, where they are saved.",
				"The devil hunts the souls; touch a damned soul to win it back. Reach the exit gate before the time runs out."
			}.Select((text, i) => Label("HowToPage" + (i + 1), panel.transform, text).gameObject).ToArray();
			Add<HowToPlay>(panel, h =>
			{
				h.pages = pages;
				// Next and previous are created unwired and handed to HowToPlay.
				h.nextButton = Press("HowToNextButton", panel.transform, null);
				h.prevButton = Press("HowToPrevButton", panel.transform, null);
			});
			// Shared by both close buttons: it clears Open and fades the panel out.
			UnityAction close = () => { animator.SetBool("Open", false); fader.CanvasApplyAlpha(0); };
			var cancel = Press("HowToCloseButton", panel.transform, close).gameObject;
			// Besides closing, this one unpauses the level and makes the main canvas block
			// raycasts again. It starts inactive.
			var tutorialCancel = Press("TutorialCancelButton", panel.transform, () => { close(); pause.UnPauseLevel(); mainCanvas.blocksRaycasts = true; }).gameObject;
			tutorialCancel.SetActive(false);
			// Opening from settings shows the plain close button and hides the tutorial one.
			// ShowUI(0) sets Open from a coroutine after WaitForSeconds(0), so no earlier than the
			// next frame, while the fade starts at once.
			Press("HowToPlayButton", settings, () => { cancel.SetActive(true); tutorialCancel.SetActive(false); show.ShowUI(0); fader.CanvasApplyAlpha(1); });

			Add<ShowHowToFirstTime>(Node("HowToFirstTime"), s =>
			{
				s.uiToShow = show;
				s.canvasToFade = fader;
				s.mainCanvas = mainCanvas;
				s.tutorialCancelButton = tutorialCancel;
				s.cancelButton = cancel;
			});
		}

		static GameEndSequence BuildGameEnd(Transform canvas)
		{
			var heavenly = Node("HeavenlyCanvas", canvas);
			Add<CanvasGroup>(heavenly, g => g.alpha = 0);
			var fader = Add<CanvasFader>(heavenly);

			var end = Node("GameEndPanel", canvas);
			PanelAnimator(end);
			Sound(end);
			Add<PlaySFX>(end);
			Add<UIDisplaySwitchNoSwitch>(end);
			Label("GameEndText", end.transform, "Well done, good and faithful servant.");
			// The heavenly canvas's fader goes to the sequence, which the results panel's
			// GameCompleteButton starts.
			return Add<GameEndSequence>(end, g => g.heavenlyCanvas = fader);
		}

		static void BuildResults(Transform canvas, LoadLevel loader, GameEndSequence end)
		{
			var panel = Node("ResultsPanel", canvas);
			PanelAnimator(panel);
			Add<UIDisplaySwitchNoSwitch>(panel);
			Label("CompleteStatsTitle", panel.transform, "LEVEL COMPLETE!");
			// The three lines are joined with Environment.NewLine, which Program.Show prints as "
			// / ".
			Label("CompleteStatsStatic", panel.transform, "Souls saved" + Environment.NewLine + "Time bonus" + Environment.NewLine + "Total");
			Label("CompleteStatsCalcs", panel.transform, "{0}{1}{2}");
			var rating = Node("CompleteRatingImage", panel.transform);
			Add<Image>(rating);
			Swapper(rating, 5);
			Press("ReplayButton", panel.transform, loader.LoadCurrent);
			Press("QuitButton", panel.transform, () => loader.Load(Map));
			// Continue leads to the quiz scene, Quit to the map, and Replay goes through
			// loader.LoadCurrent.
			Press("ContinueButton", panel.transform, () => loader.Load(Quiz));
			Press("FacebookButton", panel.transform, () => SocialScore.ShareLastScore());
			Press("GameCompleteButton", panel.transform, end.StartSequence);
			Add<LevelEndLauncher>(panel, l => l.gameCompleteTitle = "GAME COMPLETE!");
		}

		#endregion

		#region 3 Store

		static void BuildStore()
		{
			var canvas = Node("Canvas").transform;
			var loader = Loader();
			var purchaser = Add<StorePurchaser>(Node("StorePurchaser"));
			Add<StoreHNCounter>(Label("StoreHNCount", canvas, "0").gameObject);
			Add<StoreLNCounter>(Label("StoreLNCount", canvas, "0").gameObject);

			Label("ItemNameDisplay", canvas, "");
			Label("ItemDescriptionDisplay", canvas, "");
			var purchase = Node("PurchaseContainer", canvas);
			Add<CanvasGroup>(purchase);
			// false builds HNButton and true builds LNButton. Each foreach pass has its own low,
			// so HNButton calls PurchaseItem(false) and LNButton calls PurchaseItem(true).
			foreach (var low in new[] { false, true })
			{
				var buy = Press(low ? "LNButton" : "HNButton", purchase.transform, () => purchaser.PurchaseItem(low));
				Add<CanvasGroup>(buy.gameObject);
				Label(buy.name + "Text", buy.transform, "");
			}
			var equip = Press("EquipToggle", canvas, null);
			equip.onClick.AddListener(Add<StoreItemEquipper>(equip.gameObject).EquipItemSwitch);
			Swapper(Add<Image>(Node("EquipIcon", equip.transform)).gameObject, 2);

			// One entry per power-up definition. setup reads i at once, and the later listeners
			// capture only locals of this pass.
			for (int i = 0; i < Specials.Definitions.Count; i++)
			{
				var item = Node("PowerUp" + i, canvas);
				var equipped = Add<Toggle>(Node("PowerUp" + i + "Equip", item.transform));
				Label("PowerUp" + i + "Name", item.transform, "");
				var select = Add<Toggle>(Node("PowerUp" + i + "Select", item.transform));
				var reference = Add<PowerUpReference>(item, p => p.powerUpReferenceNumber = i);
				var equipSwitch = Add<StoreCatEquipSwitch>(equipped.gameObject);
				equipped.onValueChanged.AddListener(on => equipSwitch.ItemEquippedSwitch());
				var selectSwitch = Add<StoreSelectedSwitch>(select.gameObject, s => s.puRef = reference);
				select.onValueChanged.AddListener(on => selectSwitch.ItemSelectedSwitch());
				// Turning the select toggle on fires its listener only when it was off, and then
				// the details are sent.
				Add<Button>(item).onClick.AddListener(() => { select.isOn = true; reference.SendDetailsToDisplay(); });
			}

			var tester = Add<StoreTester>(Node("StoreTester"));
			Press("AddHNButton", canvas, tester.AddFiftyHN);
			Press("AddLNButton", canvas, tester.AddFiftyLN);

			var iap = Add<IAPUtility>(Node("IAPUtility"));
			var iapPanel = Node("IAPPanel", canvas);
			var iapAnimator = PanelAnimator(iapPanel);
			var iapShow = Add<UIDisplaySwitch>(iapPanel);
			// Four price labels, IAPPrice0 to IAPPrice3, listed in index order.
			Add<IAPDisplayPrice>(iapPanel, d => d.displayText = Enumerable.Range(0, 4).Select(i => Label("IAPPrice" + i, iapPanel.transform, "")).ToList());
			for (int i = 0; i < 4; i++)
			{
				// product copies i on each pass. A lambda capturing i itself would read 4 after
				// the loop, for every button.
				int product = i;
				Press("IAPBuy" + i, iapPanel.transform, () => iap.Purchase(product));
			}
			Press("IAPCloseButton", iapPanel.transform, () => iapAnimator.SetBool("Open", false));
			// Opened through UIDisplaySwitch, so its OnShow listeners run once the panel is shown.
			Press("IAPButton", canvas, () => iapShow.ShowUI(0));

			var preloader = Node("Preloader", canvas);
			// The preloader starts inactive, and each pack button's click listener is
			// ShowPreloader.
			preloader.SetActive(false);
			var listener = Add<MyStoreClass>(Node("StoreListener"), s => s.preloader = preloader);
			for (int i = 1; i <= 4; i++)
			{
				var pack = Press("Pack" + i + "Button", canvas, listener.ShowPreloader);
				// id is declared in the loop body, so each button's setup sees its own pack
				// number, ending in 01 to 04.
				string id = "torsatix.currencypack.0" + i;
				Add<IAPButton>(pack.gameObject, b =>
				{
					b.productId = id;
					b.onPurchaseComplete.AddListener(listener.OnPurchaseComplete);
					b.onPurchaseFailed.AddListener(listener.OnPurchaseFailed);
				});
			}

			Press("BackButton", canvas, () => loader.Load(Map));
		}

		#endregion
	}

	/// <summary>Marks a panel that the game opens and closes with its Animator's "Open" bool.</summary>
	public class Panel : MonoBehaviour
	{
	}
}

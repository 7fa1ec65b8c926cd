/*
 * Builds the Game scene under one root: the GameController, its cameras, a child object for each
 * controller, the road with its themes, and prefabs for the characters and effects, with the menus
 * added by BuildScreens. Fill gives empty engine fields blank objects and skips fields that are
 * already set. Hand wiring must therefore come before the Fill that would reach a field, and the
 * last Fill on GameController covers only what is left.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using E = GuiEvents.GuiEventType;

/// <summary>
/// The Game scene: GameController and every controller it references, the screens with their
/// buttons, each dialog's tweens calling back GameController, the character prefabs, the chaser
/// and the cameras.
/// </summary>
public static partial class Scenes
{
	private static void BuildGame()
	{
		GameObject root = Make("Game", null);
		GameController gc = Add<GameController>("GameController", root);
		GameObject gco = gc.gameObject;
		// Only these named fields are filled now; the rest wait so that BuildScreens can first
		// place its widgets under their own screens.
		Fill(gc, null, "musicTitle", "audioUseUtility", "audioStar1", "audioStar2", "audioStar3", "floor", "defaultCamTarget", "p_openingEffect", "color_avaliable");
		gc.color_avaliable = Color.white;
		gc.color_unavaliable = new Color(0.5f, 0.5f, 0.5f, 1f);
		gc._IsQuestionContinueMode = questionContinue;

		// cameras
		GameObject cam = Make("Main Camera", root);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		// CameraController shares the Main Camera's object instead of getting a blank child.
		gc.gameCamera = cam.AddComponent<CameraController>();
		Fill(gc.gameCamera, null);
		gc.camera_titleCam = Make("TitleCamera", root).AddComponent<Camera>();
		gc.uiCamera_title = gc.camera_titleCam.gameObject.AddComponent<UICamera>();
		gc.ui_GAME_Camera = Make("UICamera", root).AddComponent<Camera>();
		gc.ui_GAME_Camera.orthographic = true;

		// controllers
		gc.globalSettings = Add<GlobalSettings>("GlobalSettings", root);
		gc.road = Add<RoadController>("Road", root);
		// The themes must exist before musicGame is sized below.
		BuildRoad(gc.road);
		gc.input = Add<InputController>("Input", root);
		Fill(gc.input, null);
		gc.coins = Add<CoinsController>("Coins", root);
		Fill(gc.coins, null);
		gc.bombs = Add<BombsController>("Bombs", root);
		Fill(gc.bombs, null);
		gc.powerups = Add<PowerupsController>("Powerups", root);
		Fill(gc.powerups, null);
		gc.missions = Add<MissionsController>("Missions", root);
		Fill(gc.missions, null);
		gc.cageController = Add<CageController>("Cage", root);
		// The Animation goes on the controller's own object; Fill only adds components on new
		// child objects.
		gc.cageController.gameObject.AddComponent<Animation>();
		Fill(gc.cageController, null);
		gc.chaserController = Add<ChaserController>("Chaser", root);
		gc.chaserController.gameObject.AddComponent<Animation>();
		Fill(gc.chaserController, null);

		// the characters, as prefabs
		gc.characterPenguin = Character(PlayerController.playerCharacters.penguin);
		gc.characterLizard = Character(PlayerController.playerCharacters.lizard);
		gc.characterPanda = Character(PlayerController.playerCharacters.panda);
		gc.characterHamster = Character(PlayerController.playerCharacters.hamster);
		gc.characterRabbit = Character(PlayerController.playerCharacters.rabbit);
		gc.characterPenguinXmas = Character(PlayerController.playerCharacters.penguin_xmas);

		gc.go_StarUpgradeEff = new GameObject[4];
		for (int i = 0; i < 4; i++) gc.go_StarUpgradeEff[i] = Prefab("StarUpgradeEffect" + i, go => { });
		// One clip per theme: BuildRoad's three themes give music_theme_0 to music_theme_2.
		gc.musicGame = new AudioClip[gc.road.roadThemes.Count];
		for (int i = 0; i < gc.musicGame.Length; i++) gc.musicGame[i] = new AudioClip { name = "music_theme_" + i };

		BuildScreens(gc, root);
		// Last step: every public engine field of GameController still empty after the wiring
		// above and BuildScreens gets a blank child of its object.
		Fill(gc, null);
	}

	private static void BuildRoad(RoadController road)
	{
		road.roadThemes = new List<RoadTheme>
		{
			Theme(road, "theme_ice", 0, new Color(0.75f, 0.85f, 1f)),
			Theme(road, "theme_forest", 1, new Color(0.35f, 0.6f, 0.3f)),
			Theme(road, "theme_desert", 2, new Color(0.95f, 0.8f, 0.5f)),
		};
		Fill(road, null);
	}

	private static RoadTheme Theme(RoadController road, string name, int index, Color color)
	{
		// For example, theme_forest becomes a child of the road with index 1 and a green
		// background colour.
		RoadTheme theme = Make(name, road.gameObject).AddComponent<RoadTheme>();
		theme.themeName = name;
		theme.themeIndex = index;
		theme.backGroundColor = color;
		return theme;
	}

	/// <summary>A character prefab: the runner with its gear, wings, effects and clips.</summary>
	private static GameObject Character(PlayerController.playerCharacters character)
	{
		// The prefab is named after the enum value, e.g. penguin_xmas, and is built fully before
		// Prefab turns it into an asset.
		return Prefab(character.ToString(), go =>
		{
			go.AddComponent<AudioSource>();
			go.AddComponent<Animation>();
			PlayerController pc = go.AddComponent<PlayerController>();
			pc.playerCharacter = character;
			pc.clipsRun = Clips("run", 2);
			pc.clipsJump = Clips("jump", 1);
			pc.clipsDuck = Clips("slide", 1);
			pc.clipsStumble = Clips("stumble", 1);
			pc.clipsIdle = Clips("idle", 1);
			pc.clipsActivated = Clips("active", 1);
			pc.clipStandby = new AnimationClip { name = "standby_0" };
			pc.clipActive = new AnimationClip { name = "active_0" };
			pc.meshRenderer = Make("mesh", go).AddComponent<SkinnedMeshRenderer>();
			pc.helmetUpgrades = Upgrades("helmet");
			pc.shieldUpgrades = Upgrades("shield");
			pc.bootsUpgrades = Upgrades("boots");
			pc.boots = new List<SkinnedMeshRenderer>();
			// Six boot renderers, boots_0 to boots_5; bootsAnimation is left as an empty list.
			for (int i = 0; i < 6; i++) pc.boots.Add(Make("boots_" + i, go).AddComponent<SkinnedMeshRenderer>());
			pc.bootsAnimation = new List<Animation>();
			pc.effect_boost = Effect("effect_boost");
			pc.effect_magnet = Effect("effect_magnet");
			pc.effect_invisible = Effect("effect_invisible");
			foreach (string effect in new[] { "effect_slide", "effect_crash", "effect_splash", "effect_resurrection", "effect_enableWings", "effect_thruObstacleAtBoost", "effect_pickPowerup", "p_helmetCollision", "p_shieldCollision", "p_bootsCollision", "boostingBird" })
				typeof(PlayerController).GetField(effect).SetValue(pc, Prefab(effect, e => { }));
			Fill(pc, null);
		});
	}

	private static List<AnimationClip> Clips(string name, int count)
	{
		List<AnimationClip> clips = new List<AnimationClip>();
		// Numbered from 0: Clips("run", 2) gives run_0 and run_1.
		for (int i = 0; i < count; i++) clips.Add(new AnimationClip { name = name + "_" + i });
		return clips;
	}

	/// <summary>One gear model a level, 1 to 5; level 0 has none.</summary>
	private static List<Transform> Upgrades(string name)
	{
		// The null keeps the index equal to the level: six entries, with helmet_3 at index 3.
		List<Transform> list = new List<Transform> { null };
		for (int i = 1; i <= 5; i++) list.Add(Prefab(name + "_" + i, go => { }).transform);
		return list;
	}

	private static EffectParticle Effect(string name)
	{
		// Returns the component of the prefab asset, not of a scene object.
		return Prefab(name, go => go.AddComponent<EffectParticle>()).GetComponent<EffectParticle>();
	}
}

// The host's part: the two scenes and the prefabs as Unity's scene and prefab files would hold them
// (those files are not written): names and paths as the scripts find them, inspector fields set,
// blank placeholder sprites and clips that only have names.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Builds the shared prefabs once, then registers one builder per scene name in Engine.Scenes;
    /// the prefabs serve every load, while objects made inside a builder are made anew on each load
    /// of that scene.
    /// </summary>
    public static void Register()
    {
        // Pairing Powerups with every layer from 0 to 31 but Player, Powerups itself included,
        // leaves powerups able to touch players only.
        for (int layer = 0; layer < 32; layer++)
        {
            if (layer != (int)GameConstants.Layers.Player)
            {
                Physics2D.IgnoreLayerCollision((int)GameConstants.Layers.Powerups, layer);
            }
        }
        // These arrays follow the enum's value order and are indexed below by (int) of a value, so
        // Freqs values must equal their positions 0, 1, 2 and on.
        var projectiles = Enum.GetValues<GameConstants.Freqs>().Select(ProjectilePrefab).ToArray();
        // Take(4) keeps at most the first four Teams values; every player prefab refers to the
        // same projectile prefabs.
        var players = Enum.GetValues<GameConstants.Teams>().Take(4).Select(team => PlayerPrefab(team, projectiles)).ToArray();
        var powerups = Enum.GetValues<GameConstants.Powerups>().Select(PowerupPrefab).ToArray();
        // HP bar template: the Image is on the HP child, which HPBehavior receives through its HP
        // field.
        var hpBar = new GameObject("HPBar");
        var hp = Child(hpBar, "HP");
        hp.AddComponent<Image>();
        hpBar.AddComponent<HPBehavior>().HP = hp;
        // This one three-second clip is shared by the controller's AudioSource, the SoundLibrary
        // and every load of the test scene.
        var applause = new AudioClip { name = "Applause", length = 3 };

        Engine.Scenes["Menu"] = () =>
        {
            var sceneLoader = new GameObject("SceneLoader");
            sceneLoader.AddComponent<SceneLoader>();
            var menu = new GameObject("Menu");
            menu.AddComponent<MenuUIController>().SceneLoaderGameObject = sceneLoader;
            var buttonGroup = Child(Child(menu, "Dialog"), "ButtonGroup");
            foreach (var button in new[] { "NewGameButton", "NewGame3xButton", "ExitGameButton" })
            {
                Child(buttonGroup, button).AddComponent<Button>();
            }
        };

        Engine.Scenes["ProjectileTest"] = () =>
        {
            var sceneLoader = new GameObject("SceneLoader");
            sceneLoader.AddComponent<SceneLoader>();
            var controller = new GameObject("GameController");
            var game = controller.AddComponent<GameController>();
            game.NumberOfPlayers = 2;
            game.PlayerPrefab = players;
            game.PowerupPrefab = powerups;
            game.HPPrefab = hpBar;
            // The same Low prefab the players hold as LowProjectile.
            game.Projectile = projectiles[(int)GameConstants.Freqs.Low];
            controller.AddComponent<AudioSource>().clip = applause;
            game.AudioLibraryObject = Child(controller, "SoundLibrary");
            game.AudioLibraryObject.AddComponent<SoundLibrary>().Applause = applause;

            // This overlay and PostGameUI below are switched off once built, so both start hidden.
            game.CountDownUI = new GameObject("CountDownUI");
            Child(game.CountDownUI, "Text").AddComponent<Text>();
            game.CountDownUI.SetActive(false);

            game.PostGameUI = new GameObject("PostGameUI");
            game.PostGameUI.AddComponent<PostGameUIController>().SceneLoaderGameObject = sceneLoader;
            var panel = Child(game.PostGameUI, "Panel");
            Child(panel, "Text").AddComponent<Text>();
            Child(panel, "PlayButton").AddComponent<Button>();
            Child(panel, "ExitButton").AddComponent<Button>();
            game.PostGameUI.SetActive(false);

            var camera = new GameObject("Main Camera");
            // The camera sits 10 units behind the z = 0 plane, and an orthographic size of 1000
            // shows 1000 units above and below its centre.
            camera.transform.position = new Vector3(0, 0, -10);
            camera.AddComponent<Camera>().orthographicSize = 1000;
            camera.AddComponent<CameraZoomBehavior>().GameControllerObject = controller;

            // A fixed obstacle: a 200 by 200 box centred at (600, -600), without a Rigidbody2D.
            var obstacle = new GameObject("Obstacle") { layer = (int)GameConstants.Layers.Environment };
            obstacle.transform.position = new Vector3(600, -600, 0);
            obstacle.AddComponent<BoxCollider2D>().size = new Vector2(200, 200);
        };
    }

    private static GameObject PlayerPrefab(GameConstants.Teams team, GameObject[] projectiles)
    {
        var player = new GameObject(team + "Player") { layer = (int)GameConstants.Layers.Player };
        var script = player.AddComponent<PlayerScript>();
        script.VeryLowProjectile = projectiles[(int)GameConstants.Freqs.VeryLow];
        script.LowProjectile = projectiles[(int)GameConstants.Freqs.Low];
        script.HighProjectile = projectiles[(int)GameConstants.Freqs.High];
        script.VeryHighProjectile = projectiles[(int)GameConstants.Freqs.VeryHigh];
        script.MaxLife = script.CurrentLife = 100;
        script.Speed = 300;
        script.RIP = new Sprite { name = "RIP" };
        // The spawn point lies 50 units up the local y axis, beyond the 40-unit collider radius,
        // and the direction point 2 units further along it.
        script.ProjectileSpawn = Child(player, "ProjectileSpawn", 50).transform;
        script.ProjectileDirection = Child(player, "ProjectileDirection", 52).transform;
        player.AddComponent<ControllerBehavior>();
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<CircleCollider2D>().radius = 40;
        // One AudioSource per frequency, in enum order, each with a half-second clip named after
        // it.
        foreach (var frequency in Enum.GetValues<GameConstants.Freqs>())
        {
            player.AddComponent<AudioSource>().clip = new AudioClip { name = frequency + "Sound", length = 0.5f };
        }
        Child(player, "Player").AddComponent<SpriteRenderer>();
        return player;
    }

    private static GameObject ProjectilePrefab(GameConstants.Freqs frequency)
    {
        // The layer is the Layers member named like the frequency, so each Freqs name needs one;
        // Enum.Parse throws otherwise.
        var projectile = new GameObject(frequency + "Projectile") { layer = (int)Enum.Parse<GameConstants.Layers>(frequency.ToString()) };
        var script = projectile.AddComponent<Projectile>();
        script.Speed = 600;
        script.Damage = 10;
        script.LifeLength = 3;
        script.ReloadTime = 0.25f;
        script.Frequency = frequency;
        projectile.AddComponent<Rigidbody2D>();
        projectile.AddComponent<BoxCollider2D>().size = new Vector2(10, 10);
        projectile.AddComponent<TrailRenderer>();
        Child(projectile, "Projectile").AddComponent<SpriteRenderer>();
        return projectile;
    }

    private static GameObject PowerupPrefab(GameConstants.Powerups type)
    {
        // A 30-unit trigger circle without a Rigidbody2D; given the layer rules in Register, it
        // can only meet players.
        var powerup = new GameObject(type + "Powerup") { layer = (int)GameConstants.Layers.Powerups };
        powerup.AddComponent<PowerupBehavior>().PowerupType = type;
        var collider = powerup.AddComponent<CircleCollider2D>();
        collider.radius = 30;
        collider.isTrigger = true;
        return powerup;
    }

    /// <summary>
    /// Places a named child at local (0, y, 0) under parent, on the parent's origin when y is left
    /// at 0.
    /// </summary>
    private static GameObject Child(GameObject parent, string name, float y = 0)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.localPosition = new Vector3(0, y, 0);
        return child;
    }
}

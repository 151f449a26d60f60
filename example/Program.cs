// The host's part, as Unity's player would do it: loads the menu, feeds the controllers from standard input,
// runs frames and prints once a second what the screen shows.
// Input lines: "<seconds> <axis, button or key> <value>" or "<seconds> click <button object>".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// The run length in seconds comes from the first argument and defaults to 60. It is parsed with
// the invariant culture, so "2.5" reads the same under any locale.
var seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 60;
var hands = new List<(float Time, string Name, string Value)>();
// Splitting on both '\r' and '\n' means a "\r\n" line ending leaves an empty piece rather than a
// trailing '\r' on the value. Those empty pieces fall through silently because they trim to "".
// Without redirected input nothing is read, so an interactive console never blocks here.
foreach (var line in Console.IsInputRedirected ? Console.In.ReadToEnd().Split('\r', '\n') : [])
{
    var parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // A line is kept only if it has exactly three tokens and a numeric time. The value must also
    // be numeric unless the action is a click, whose third token is an object name. For example,
    // "1.5 P1Fire1 1" is kept, while "1 P1Fire1 on" is reported as skipped.
    if (parts.Length == 3 && float.TryParse(parts[0], CultureInfo.InvariantCulture, out var time)
        && (parts[1] == "click" || float.TryParse(parts[2], CultureInfo.InvariantCulture, out _)))
    {
        hands.Add((time, parts[1], parts[2]));
    }
    else if (line.Trim() != "")
    {
        Console.WriteLine($"skipped input line: {line.Trim()}");
    }
}
// OrderBy is a stable sort, so lines with the same time keep their input order. The loop then only
// ever needs to look at the head of the queue.
var queue = new Queue<(float Time, string Name, string Value)>(hands.OrderBy(h => h.Time));

Scenes.Register();
SceneManager.LoadScene("Menu");
var shown = 0;
while (!Engine.Quitting && Time.realtimeSinceStartup < seconds)
{
    // Every entry due by the current time is applied before the next frame. An axis value stays
    // set until a later line changes it.
    while (queue.Count > 0 && queue.Peek().Time <= Time.realtimeSinceStartup)
    {
        var (_, name, value) = queue.Dequeue();
        if (name != "click")
        {
            Engine.Inputs[name] = float.Parse(value, CultureInfo.InvariantCulture);
        }
        else if (GameObject.Find(value)?.GetComponent<Button>() is Button button)
        {
            button.onClick.Invoke();
        }
        else
        {
            Console.WriteLine($"no active button {value}");
        }
    }
    Engine.Frame();
    // A level time of zero right after a frame is treated as the sign that a scene has just been
    // loaded.
    if (Time.timeSinceLevelLoad == 0)
    {
        Console.WriteLine($"-- scene {Engine.Scene} loaded");
    }
    // At most one status line is printed per frame. If a frame runs past several seconds, the
    // missing lines are caught up one frame at a time: with shown at 2 and the clock at 3.1, the
    // line for "3s" is printed.
    if (Time.realtimeSinceStartup >= shown + 1)
    {
        Console.WriteLine(Screen(++shown));
    }
}
if (Engine.Quitting)
{
    Console.WriteLine("-- the application quits");
}

// In the Menu scene, only the selected button is shown. In any other scene, a GameController
// object must exist, and the countdown and post-game parts appear only while their objects can be
// found.
static string Screen(int second)
{
    var line = $"{second}s {Engine.Scene} (level time {Time.timeSinceLevelLoad:0.0}s)";
    if (Engine.Scene == "Menu")
    {
        return line + $": selected {Engine.Selected?.gameObject.name}";
    }
    var game = GameObject.Find("GameController").GetComponent<GameController>();
    if (GameObject.Find("CountDownUI") is GameObject countdown)
    {
        line += $" | countdown {countdown.transform.Find("Text").GetComponent<Text>().text}";
    }
    foreach (var player in game.PlayerScripts)
    {
        // PlayerID counts from zero, so the player with ID 0 is shown as P1.
        line += $" | P{player.PlayerID + 1} {player.Team} {Show(player.transform.position)} life {player.CurrentLife}{(player.IsDead ? " dead" : "")}";
    }
    line += $" | projectiles {Object.FindObjectsOfType<Projectile>().Length}";
    foreach (var powerup in Object.FindObjectsOfType<PowerupBehavior>())
    {
        line += $" | powerup {powerup.PowerupType} {Show(powerup.transform.position)}";
    }
    line += (game.WaveActive ? " | wave" : "") + $" | camera {Show(Camera.main.transform.position)} size {Camera.main.orthographicSize:0}";
    if (GameObject.Find("PostGameUI") is GameObject postGame)
    {
        line += $" | post-game \"{postGame.transform.Find("Panel/Text").GetComponent<Text>().text}\"";
    }
    return line;
}

// The x and y coordinates are rounded to whole units, and z is left out.
static string Show(Vector3 position) => $"({position.x:0}, {position.y:0})";

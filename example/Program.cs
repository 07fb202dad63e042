using System;
using UnityEngine;
using UnityEngine.UI;

// Plays the game scene, reading one command a line from standard input until it ends.
GameScene.Register();
Application.Play(GameScene.Name);

string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
    {
        continue;
    }
    switch (words[0])
    {
        case "run" when words.Length == 2 && double.TryParse(words[1], out double seconds) && seconds >= 0:
            GameScene.Run(seconds);
            Console.WriteLine(Status());
            break;
        case "space" when words.Length == 1:
            Input.PressKey("space");
            break;
        case "tap" when words.Length == 2 && int.TryParse(words[1], out int finger):
            Input.AddTouch(finger, TouchPhase.Began);
            break;
        case "place" when words.Length == 3 && float.TryParse(words[1], out float x) && float.TryParse(words[2], out float y):
            // Stands in for the physics engine, which would carry the hero there.
            Transform hero = GameScene.Find("Hero").transform;
            hero.position = new Vector3(x, y, hero.position.z);
            break;
        default:
            Console.WriteLine($"unknown command or bad number: {line.Trim()} (commands: run S, space, tap F, place X Y)");
            break;
    }
}

/// <summary>
/// Time, the canvas text, the hero's position, y scale and gravity scale, the debug canvas and the counts.
/// </summary>
static string Status()
{
    Transform hero = GameScene.Find("Hero").transform;
    Transform environment = GameScene.Find("Environment").transform;
    string distance = GameScene.Find("Canvas").transform.GetChild(0).GetChild(0).GetComponent<Text>().text;
    string debug = GameScene.Find("Debug Canvas").activeSelf ? "on" : "off";
    return $"t={Time.time:0.00} | {distance} | hero at ({hero.position.x:0.00}, {hero.position.y:0.00}), y scale {hero.localScale.y:0.00}"
        + $" | gravity scale {hero.GetComponent<Rigidbody2D>().gravityScale} | debug canvas {debug}"
        + $" | ground segments {environment.GetChild(0).childCount} | obstacles {environment.GetChild(1).childCount}";
}

// Starts the game as the phone would: scene 0, then the frame loop for the seconds given.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 10f;

        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("Loaded " + scene.name);
        Scenes.Register();
        Engine.Start();
        Engine.Run(seconds);

        // What is on screen now
        Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            if (text.enabled && !string.IsNullOrEmpty(text.text) && Visible(text))
                Console.WriteLine("Text: " + text.text);
        }

        // What the level selection will show
        if (GameManager.instance != null)
        {
            GameManager game = GameManager.instance;
            Console.WriteLine("Coins: " + game.totalCoins + ", hearts: " + game.currentHearts + " / " + game.maximumHearts);
            Console.WriteLine("Levels open: " + string.Join(" ", Enumerable.Range(0, game.levelUnlocked.Length).Where(i => game.levelUnlocked[i])));
        }

        // Saves the prefs, so the next start continues this one
        Application.Quit();
    }

    // Not faded out, by itself or by a CanvasGroup above it.
    static bool Visible(Text text)
    {
        if (text.canvasRenderer.GetAlpha() < 0.05f)
            return false;
        for (Transform t = text.transform; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null && group.alpha < 0.05f)
                return false;
        }
        return true;
    }
}

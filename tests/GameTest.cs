using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test is a fresh install: a new engine, an empty prefs folder and the example's scenes.
/// A test fails when a script threw during it.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        NewProcess();
        Engine.DataPath = dataPath;
        LocalNotification.pending.Clear();
    }

    public void Dispose()
    {
        Exception[] errors = Engine.Exceptions.ToArray();
        Engine.Reset();
        if (Directory.Exists(dataPath))
            Directory.Delete(dataPath, true);
        Assert.Empty(errors);
    }

    /// <summary>
    /// A new start of the app with the saved prefs kept: the engine and the billing statics of a
    /// process cleared.
    /// </summary>
    protected static void NewProcess()
    {
        Engine.Reset();
        foreach (string field in new[] { "m_StoreController", "m_StoreExtensionProvider" })
            typeof(IAPManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Scenes.Register();
    }

    protected static GameManager Game { get { return GameManager.instance; } }
    protected static string ActiveScene { get { return SceneManager.GetActiveScene().name; } }

    /// <summary>
    /// Launches from the logo; a later launch (First Load cleared) reaches the main menu.
    /// </summary>
    protected static void LaunchToMainMenu()
    {
        PlayerPrefs.SetInt("First Load", 0);
        Engine.Start();
        Engine.Run(4f);
        Assert.Equal("Scene_MainMenu", ActiveScene);
    }

    /// <summary>
    /// Loads a level by build index and waits through the intro and zoom until it is playable.
    /// </summary>
    protected static void PlayLevel(int buildIndex)
    {
        SceneManager.LoadScene(buildIndex);
        Engine.Run(4.5f);
        Assert.Equal(buildIndex, SceneManager.GetActiveScene().buildIndex);
    }

    protected static GameObject Find(string name)
    {
        GameObject found = GameObject.Find(name);
        Assert.True(found != null, name + " is not on screen");
        return found;
    }

    protected static T Find<T>() where T : UnityEngine.Object
    {
        T found = UnityEngine.Object.FindObjectOfType<T>();
        Assert.True(found != null, typeof(T).Name + " is not on screen");
        return found;
    }

    /// <summary>
    /// Clicks the active button of that name, then lets a frame pass.
    /// </summary>
    protected static void Click(string name)
    {
        Find(name).GetComponent<Button>().OnPointerClick(new PointerEventData());
        Engine.Run(1f / 60f);
    }

    /// <summary>
    /// Clicks the button of that name inside the given object (popups share button names).
    /// </summary>
    protected static void Click(GameObject root, string name)
    {
        GameObject found = Child(root, name);
        Assert.True(found != null, name + " is not in " + root.name);
        found.GetComponent<Button>().OnPointerClick(new PointerEventData());
        Engine.Run(1f / 60f);
    }

    /// <summary>
    /// The first object of that name below root, depth first.
    /// </summary>
    protected static GameObject Child(GameObject root, string name)
    {
        for (int i = 0; i < root.transform.childCount; i++)
        {
            GameObject child = root.transform.GetChild(i).gameObject;
            GameObject found = child.name == name ? child : Child(child, name);
            if (found != null)
                return found;
        }
        return null;
    }

    protected static void Press(KeyCode key)
    {
        Engine.KeyUp(key);
        Engine.Run(1f / 60f);
    }

    protected static bool Shows(string text)
    {
        return UnityEngine.Object.FindObjectsOfType<Text>().Any(t => t.enabled && t.text == text);
    }

    protected static GameObject Player { get { return GameObject.FindGameObjectWithTag("Player"); } }

    /// <summary>
    /// Puts the player down at a spot of the example's level.
    /// </summary>
    protected static void MovePlayer(Vector3 position)
    {
        Player.transform.position = position;
        Player.GetComponent<Rigidbody>().velocity = Vector3.zero;
    }

    protected static UIJoystickController Joystick { get { return Find("Joystick").GetComponent<UIJoystickController>(); } }

    /// <summary>
    /// Touches the joystick and drags it by the given pixels.
    /// </summary>
    protected static void Drag(Vector2 by)
    {
        UIJoystickController joystick = Joystick;
        joystick.OnPointerDown(new PointerEventData { position = new Vector2(200, 200) });
        joystick.OnDrag(new PointerEventData { position = new Vector2(200, 200) + by });
    }
}

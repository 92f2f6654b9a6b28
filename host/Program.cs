using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part and no more. It creates the boot scene's objects (LoadingScreen with its
/// SplashScreen and containers) and sets their inspector fields, then runs the stand-in's frame loop, pressing the
/// keys typed on standard input (one key name a line, e.g. Return, Escape, UpArrow, held for one frame), printing
/// each scene load and each logged message, until the program quits or for the number of frames given as argument.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        int frame_limit = args.Length > 0 ? int.Parse(args[0]) : -1;
        int exceptions = 0;
        Application.logMessageReceived += (message, stack_trace, type) =>
        {
            Console.WriteLine("[" + type + "] " + message);
            if (type == LogType.Exception)
            {
                exceptions++;
                Console.WriteLine(stack_trace);
            }
        };
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            Console.WriteLine("scene loaded: " + scene.name + " (" + mode + ")");
            if (scene.name == "managers")
            {
                CreateManagersScene();
            }
        };

        CreateBootScene();

        ConcurrentQueue<KeyCode> typed = new ConcurrentQueue<KeyCode>();
        if (frame_limit < 0 || Console.IsInputRedirected)
        {
            Thread reader = new Thread(() => ReadKeys(typed));
            reader.IsBackground = true;
            reader.Start();
        }

        KeyCode held = KeyCode.None;
        for (int frame = 0; !Headless.QuitRequested && (frame_limit < 0 || frame < frame_limit); frame++)
        {
            if (held != KeyCode.None)
            {
                Headless.Release(held);
                held = KeyCode.None;
            }
            if (typed.TryDequeue(out held))
            {
                Headless.Press(held);
            }
            Headless.Frame();
            if (frame_limit < 0)
            {
                Thread.Sleep(16);
            }
        }
        Console.WriteLine("stopped after " + Time.frameCount + " frames, " + exceptions + " exception(s) logged");
        return exceptions == 0 ? 0 : 1;
    }

    private static void ReadKeys(ConcurrentQueue<KeyCode> typed)
    {
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            KeyCode key;
            if (Enum.TryParse(line.Trim(), true, out key))
            {
                typed.Enqueue(key);
            }
            else if (line.Trim().Length > 0)
            {
                Console.WriteLine("unknown key: " + line.Trim());
            }
        }
    }

    /// <summary>
    /// The boot scene as its inspector sets it: LoadingScreen with its SplashScreen (a 0.5 s fade curve, no logos
    /// on this platform) and the loading and background containers.
    /// </summary>
    private static void CreateBootScene()
    {
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
        canvas.SetActive(false);

        GameObject splash_object = new GameObject("SplashScreen", typeof(RectTransform));
        splash_object.transform.SetParent(canvas.transform, false);
        SplashScreen splash = splash_object.AddComponent<SplashScreen>();
        splash.fadeInCurve = AnimationCurve.Linear(0f, 0f, 0.5f, 1f);
        splash.logos = new Utility.Memory.SpriteResource[0];
        splash.background = CreateImage("Background", splash_object.transform);
        splash.logo = CreateImage("Logo", splash_object.transform);
        splash.foreground = CreateImage("Foreground", splash_object.transform);
        splash.logoHeight = 256f;

        GameObject loading_container = new GameObject("Loading", typeof(RectTransform));
        loading_container.transform.SetParent(canvas.transform, false);
        GameObject background_container = new GameObject("Background", typeof(RectTransform));
        background_container.transform.SetParent(canvas.transform, false);

        GameObject loading_object = new GameObject("LoadingScreen");
        loading_object.transform.SetParent(canvas.transform, false);
        LoadingScreen loading_screen = loading_object.AddComponent<LoadingScreen>();
        loading_screen.splashScreen = splash;
        loading_screen.loadingContainer = loading_container;
        loading_screen.backgroundContainer = background_container;
        canvas.SetActive(true);
    }

    /// <summary>
    /// The managers scene holds the AudioManager and ItemManager prefabs (Resources "Managers/..."); they keep
    /// themselves with DontDestroyOnLoad.
    /// </summary>
    private static void CreateManagersScene()
    {
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Managers/AudioManager"));
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Managers/ItemManager"));
    }

    private static Image CreateImage(string name, Transform parent)
    {
        GameObject image_object = new GameObject(name, typeof(RectTransform));
        image_object.transform.SetParent(parent, false);
        Image image = image_object.AddComponent<Image>();
        image.enabled = false;
        return image;
    }
}

using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a clean engine, empty PlayerPrefs and a store not yet set up.</summary>
public abstract class Play
{
    protected Play()
    {
        Engine.Reset();
        typeof(IAPManager).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    protected static void Start() => Host.Start();

    protected static void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            Host.Do(line);
        }
    }

    protected static string Scene => SceneManager.GetActiveScene().name;
    protected static bool Shown(string name) => GameObject.Find(name) != null;
    protected static T Get<T>(string name) => Host.Find(name).GetComponent<T>();
    protected static string TextOf(string name) => Get<Text>(name).text;
    protected static int Pref(string key) => PlayerPrefs.GetInt(key);
    protected static int Logged(string text) => Debug.log.Count(l => l.Contains(text));

    /// <summary>Whether a stage or level button still shows its lock overlay (child 1).</summary>
    protected static bool Locked(string choice) => Host.Find(choice).transform.GetChild(1).gameObject.activeSelf;

    /// <summary>From the menu into a race of the stage's level as "Sam", unlocking it first.</summary>
    protected static void Race(int stage, int level, bool countdown = true)
    {
        PlayerPrefs.SetString("Player_name", "Sam");
        PlayerPrefs.SetInt("StageUnlock", System.Math.Max(Pref("StageUnlock"), stage + 1));
        PlayerPrefs.SetInt("levelUnlock", System.Math.Max(Pref("levelUnlock"), stage * 5 + level + 1));
        Start();
        Do("PlayBtn", "StartGame", "Stage_selected " + stage, "Level_selected " + level);
        if (countdown)
        {
            Do("wait 4");
        }
    }

    /// <summary>The player drives both laps and leaves the finishpoint.</summary>
    protected static void Finish() =>
        Do("enter Sam checkpoint1", "enter Sam checkpoint2", "enter Sam finishpoint", "exit Sam finishpoint");
}

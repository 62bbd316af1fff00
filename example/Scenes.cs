/*
 * Builds in code the objects each scene's scripts expect. Host.Start hooks Build to
 * SceneManager.sceneLoaded, which fires after the old scene's objects are destroyed. Build picks a
 * setup by scene name, and Fill and Set point the scripts' public fields at the new objects: Fill
 * by reflection over unset fields, Set by name for controller types chosen at run time. Objects
 * left inactive here get no Awake or Start until something activates them, since the player loop
 * only runs scripts on active objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part of each scene: the objects its scripts expect, built in code when the scene
/// loads. Each object is named after the field that points at it; art and sound are blanks.
/// </summary>
public static class Scenes
{
    public const string Opening = "Opening";
    public const int Laps = 2;
    /// <summary>
    /// One price per car, read by car index in Garage, so it needs at least the seven entries
    /// Garage makes cars for.
    /// </summary>
    static readonly int[] prices = { 1, 5000, 10000, 15000, 20000, 25000, 30000 };
    /// <summary>
    /// Build sends any scene name it does not list to Race through this map; a name missing here
    /// makes the indexer throw KeyNotFoundException.
    /// </summary>
    static readonly Dictionary<string, Type> raceControllers = new Dictionary<string, Type>
    {
        ["Stage1"] = typeof(Stage_controller_1), ["Stage2"] = typeof(stage_controller_2), ["Stage3"] = typeof(stage_controller_3),
    };

    /// <summary>The car-physics settings asset that every scene shares.</summary>
    public static readonly RCC_Settings rcc = new RCC_Settings();

    public static void Build(Scene scene)
    {
        switch (scene.name)
        {
            case Opening:
                Add<IAPManager>("IAPManager");
                Add<AdsManager>("AdsManager");
                break;
            case "Main_menu":
                // The names passed after the script are fields whose new objects Fill leaves
                // inactive.
                Fill(Add<MainMenuController>("MainMenuController"), "enter_your_name", "settingdlg", "exitdlg", "loadingimg");
                Add<Text>("coins").gameObject.AddComponent<MyCoinUI>();
                break;
            case "vehicle_selection":
                Garage();
                break;
            case "Stage_selection":
                // Fill skips GameObject[] fields, so stages is set by hand, and the order of the
                // two steps does not matter.
                Fill(Add<stage_manager>("stage_manager"), "loadingimg").stages = Choices("stages", 3);
                break;
            case "level_selection":
                Fill(Add<level_manager>("level_manager"), "loadingimg").levels = Choices("levels", 5);
                break;
            default:
                Race(raceControllers[scene.name]);
                break;
        }
    }

    static void Garage()
    {
        var garage = Add<vehicle_manger>("vehicle_manger");
        garage.rcc = rcc;
        // Stats grow with the index: car 2 gets maxspeed 180, brakeTorque 1800 and
        // highspeedsteerAngle 17. Each car starts inactive.
        garage.cars = Objects("cars", 7, (car, i) =>
        {
            car.SetActive(false);
            var physics = car.AddComponent<RCC_CarControllerV3>();
            physics.maxspeed = 150 + 15 * i;
            physics.brakeTorque = 1500 + 150 * i;
            physics.highspeedsteerAngle = 15 + i;
            car.AddComponent<AudioSource>();
            Child("price", car).AddComponent<Text>().text = prices[i].ToString();
        });
        // buy and coins are set before Fill, which only fills fields still null, so Fill keeps
        // these objects.
        garage.buy = Add<Button>("buy");
        Child("buy_label", garage.buy.gameObject).AddComponent<Text>();
        garage.coins = Add<Text>("coins");
        garage.coins.gameObject.AddComponent<MyCoinUI>();
        Fill(garage, "back", "notenoughdlg", "storedlg", "loadingimg");

        var camera = Fill(Add<Rotatearound>("camera"));
        camera.transform.position = new Vector3(0, 2, -6);

        var rims = Add<carmodifier>("carmodifier");
        // Three rims per wheel, with only rim 0 of each active.
        rims.fl_rims = Rims("fl_rims");
        rims.fr_rims = Rims("fr_rims");
        rims.bl_rims = Rims("bl_rims");
        rims.br_rims = Rims("br_rims");
        Fill(rims);
    }

    /// <summary>
    /// The controller type is known only at run time, so its fields are set by name through Set; a
    /// name the type lacks gives a null FieldInfo and a NullReferenceException.
    /// </summary>
    static void Race(Type controllerType)
    {
        var controller = new GameObject("Stage_controller").AddComponent(controllerType);
        var timer = Fill(Add<TimeCounter>("TC"));
        // One nitro bar, shared by the nos script of every car.
        var nitroBar = Add<Image>("nos_img");
        Set(controller, "rcc", rcc);
        Set(controller, "TC", timer);
        Set(controller, "cars", Objects("cars", 7, (car, i) =>
        {
            car.SetActive(false);
            car.tag = "Player";
            car.AddComponent<CarDetails>().TC = timer;
            car.AddComponent<FinishTimeCalculator>().TC = timer;
            car.AddComponent<nos>().nos_img = nitroBar;
            car.AddComponent<RCC_CarControllerV3>();
            car.AddComponent<AudioSource>();
        }));
        Set(controller, "levels", Objects("levels", 5, (level, i) => Level(level, timer)));
        Set(controller, "car_pos", new CarDetails[5]);
        Set(controller, "name", Rows("name", i => ""));
        Set(controller, "time", Rows("time", i => ""));
        Set(controller, "pos", Rows("pos", i => (i + 1).ToString()));
        Set(controller, "countdown_num", Enumerable.Range(0, 3).Select(i => new Sprite { name = "countdown_num" + i }).ToArray());
        // Runs after the Set calls, so those fields are already non-null and kept; only the
        // remaining object fields get new objects, and the listed ones start inactive.
        Fill(controller, "completedlg", "pausedlg", "loading", "countdownimg", "rateusdlg", "feedback", "ratingdlg");
        new GameObject("nosfull").tag = "nosfull";
        new GameObject("onehalf").tag = "onehalf";
    }

    /// <summary>Child 0 the rivals, child 1 the checkpoint chain, child 2 the lap count.</summary>
    static void Level(GameObject level, TimeCounter timer)
    {
        // Each level starts inactive and has four rivals, all timed by the shared TimeCounter.
        level.SetActive(false);
        level.AddComponent<AnalyticsTracker>();
        var rivals = Child("rivals", level);
        for (int i = 1; i <= 4; i++)
        {
            var rival = Child("rival" + i, rivals);
            rival.AddComponent<CarDetails>().TC = timer;
            rival.AddComponent<RCC_CarControllerV3>();
        }
        var checkpoints = Child("checkpoints", level);
        checkpoint previous = null;
        // With Laps 2 this makes checkpoint1 (lap_no 1, the only one active), checkpoint2 (lap_no
        // 2) and finishpoint (lap_no 3), each linked to the next through next_check_point.
        for (int lap = 1; lap <= Laps + 1; lap++)
        {
            var point = Child(lap > Laps ? "finishpoint" : "checkpoint" + lap, checkpoints).AddComponent<checkpoint>();
            point.lap_no = lap;
            point.gameObject.SetActive(lap == 1);
            if (previous != null)
            {
                previous.next_check_point = point.gameObject;
            }
            previous = point;
        }
        Child("laps", level).AddComponent<Text>().text = Laps.ToString();
    }

    /// <summary>Stage or level buttons: child 0 the label, child 1 the lock overlay.</summary>
    static GameObject[] Choices(string name, int count) => Objects(name, count, (choice, i) =>
    {
        choice.AddComponent<Button>();
        // Child order is creation order, so the label is child 0 and the lock overlay is child 1,
        // the index level_manager reads.
        Child("label", choice).AddComponent<Text>().text = (i + 1).ToString();
        Child("lock", choice).AddComponent<Image>();
    });

    static GameObject[] Rims(string name) => Objects(name, 3, (rim, i) => rim.SetActive(i == 0));

    static Text[] Rows(string name, Func<int, string> text) => All<Text>(Objects(name, 5, (row, i) =>
    {
        row.SetActive(false);
        row.AddComponent<Text>().text = text(i);
    }));

    /// <summary>Points each unset object field of the script at a new object named after it.</summary>
    static T Fill<T>(T script, params string[] hidden) where T : Component
    {
        // Takes public instance fields, inherited ones included. A GameObject field gets a bare
        // object, and a Component field gets an object holding that component: an Image field
        // loadingimg gets object loadingimg with an Image.
        foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            bool isObject = field.FieldType == typeof(GameObject);
            // Skips fields already set and any whose type is neither GameObject nor a Component,
            // such as arrays and numbers; && binds tighter than ||.
            if (field.GetValue(script) != null || !isObject && !typeof(Component).IsAssignableFrom(field.FieldType))
            {
                continue;
            }
            var target = new GameObject(field.Name);
            field.SetValue(script, isObject ? target : target.AddComponent(field.FieldType));
            target.SetActive(!hidden.Contains(field.Name));
        }
        return script;
    }

    static void Set(object script, string field, object value) => script.GetType().GetField(field).SetValue(script, value);

    static T Add<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

    static GameObject Child(string name, GameObject parent)
    {
        var child = new GameObject(name);
        // The Transform parent setter records the child in its parent's list, which fixes the
        // GetChild order.
        child.transform.parent = parent.transform;
        return child;
    }

    /// <summary>
    /// Names run from name0, so "cars" gives cars0 to cars6. Each object gets init before the next
    /// is made, and ToArray creates them all right away.
    /// </summary>
    static GameObject[] Objects(string name, int count, Action<GameObject, int> init) =>
        Enumerable.Range(0, count).Select(i =>
        {
            var o = new GameObject(name + i);
            init(o, i);
            return o;
        }).ToArray();

    static T[] All<T>(GameObject[] objects) => objects.Select(o => o.GetComponent<T>()).ToArray();
}

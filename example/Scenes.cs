// The host's part: what the Unity editor would hold for these scripts. It registers the scenes'
// builders and the prefabs (engine assets, not written as files) with the engine stand-in.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Returns the nearest directory that contains src/Resources, starting at the app's base
    /// directory and walking up through its parents.
    /// </summary>
    public static string Root()
    {
        string dir = System.AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "src", "Resources")))
        {
            dir = Path.GetDirectoryName(dir);
        }
        return dir;
    }

    public static void Register()
    {
        // dataPath is set to the src folder of that root, the same folder whose Resources
        // subfolder Root looked for.
        Application.dataPath = Path.Combine(Root(), "src");
        // The splash scene holds only a camera carrying start_scene.
        Host.RegisterScene("splash", () => new GameObject("Main Camera").AddComponent<start_scene>());
        Host.RegisterScene("main_menu", Menu);
        // Both mission scenes and level_1 share Game. Only level_1 passes true, which selects the
        // freeplay train generator.
        Host.RegisterScene("mission_1", () => Game(false));
        Host.RegisterScene("level_1", () => Game(true));
        // a mission whose first target is type 1 (take the target wagons to station 1)
        Host.RegisterScene("mission_2", () => Game(false));
        Prefabs();
    }

    /// <summary>
    /// Creates an empty named object, parented under parent when one is given and otherwise left at
    /// the scene root.
    /// </summary>
    public static GameObject Obj(string name, GameObject parent = null)
    {
        GameObject g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent.transform);
        return g;
    }

    public static T Add<T>(string name, GameObject parent = null) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// Gives each UI element an explicit RectTransform.
    /// </summary>
    static GameObject UI(string name, GameObject parent)
    {
        GameObject g = Obj(name, parent);
        g.AddComponent<RectTransform>();
        return g;
    }

    /// <summary>
    /// The sound's name, file name and clip all use the same name; the clip is loaded from
    /// Resources/sounds/&lt;name&gt;.
    /// </summary>
    static Sound MenuSound(string name, float volume, bool loop)
    {
        return new Sound { name = name, filename = name, volume = volume, pitch = 1f, loop = loop, clip = Resources.Load<AudioClip>("sounds/" + name) };
    }

    /// <summary>
    /// Builds the menu scene: a canvas that holds the saved music volume, a music volume slider
    /// under the settings panel, and the audio manager with its two sounds.
    /// </summary>
    static void Menu()
    {
        GameObject canvas = UI("Canvas", null);
        canvas.AddComponent<MenuPlayerPrefs>();
        UI("Slider_MusicVolume", UI("Panel_Settings_Menu", canvas)).AddComponent<Slider>();
        AudioManagerMenu am = Add<AudioManagerMenu>("AudioManagerMenu");
        am.sounds = new Sound[] { MenuSound("menu_music", 0.8f, true), MenuSound("menu_click", 1f, false) };
    }

    // The menu's choice for a freeplay level: it leaves these two objects for the level.
    public static Freeplay_link Freeplay(string task, int difficulty)
    {
        // Both objects are kept through scene loads, so the level built after the menu can find
        // them. Program sets time_of_day and sediment on the returned link before it loads
        // level_1.
        Freeplay_link link = Add<Freeplay_link>("Freeplay_link");
        link.task = task;
        link.difficulty = difficulty;
        link.train = "train_electro";
        Object.DontDestroyOnLoad(link.gameObject);
        Object.DontDestroyOnLoad(Add<DataPersistenceManager>("DataPersistenceManager").gameObject);
        return link;
    }

    static void Game(bool freeplay)
    {
        // controls awakes before ObjectsGenerator, as the script execution order has it
        // the inspector's time-of-day materials: a lamp lit but by day, glass opacity, windows'
        // glow, and the water prefab's material (an asset kept between scenes), which uses depth
        Add<controls>("Interface Camera").MaterialChangedByTimeofDay = new[] {
            new controls.TimeOfDayMaterial(new Material((Shader)null) { name = "lamp" }, true, 1, 0f, new Color(1f, 0.9f, 0.6f), 0),
            new controls.TimeOfDayMaterial(new Material((Shader)null) { name = "glass" }, false, 0, 1f, Color.black, 0),
            new controls.TimeOfDayMaterial(new Material((Shader)null) { name = "windows" }, false, 1, 0f, new Color(1f, 0.8f, 0.5f), 0),
            new controls.TimeOfDayMaterial(Prefab("water").GetComponent<Renderer>().sharedMaterial, false, 0, 0.8f, Color.black, 0) { usesDepth = true } };
        // This is the level's objects root, which other code finds by name. Its DisableFarObjects
        // unit is 100.
        ObjectsGenerator og = Add<ObjectsGenerator>("objects");
        og.gameObject.AddComponent<DisableFarObjects>().unit = 100f;
        og.Level_name = "level_1";
        og.Main_train_name = "train_electro";
        og.Material_sufix = "_summer";
        Add<AudioManager>("AudioManager");
        Add<Advertisment>("Advertisment");
        // The track is filled here, before the switch indicator, which reads point 8 of it.
        Track(Add<PathAnalizer>("path"));
        Camera cam = Add<Camera>("Main Camera");
        // Camera.main looks up a camera by the MainCamera tag.
        cam.tag = "MainCamera";
        cam.gameObject.AddComponent<CameraControl>();
        Add<Light>("Directional Light");
        // Parent of the blockers. Program finds it by name to list the blockers whose audio is
        // playing.
        GameObject tupiki = Obj("tupiki");
        // With the default propability of 1, the check Random.value <= 1 in Start always passes,
        // so these two blockers write blocker_id into paths 4 and 2.
        Add<Blocker>("blocker_1", tupiki).path = 4;
        Add<Blocker>("blocker_2", tupiki).path = 2;
        // Start never runs on an inactive object, so this blocker writes nothing into paths.
        Add<Blocker>("blocker_3", tupiki).gameObject.SetActive(false); // switched off: no loop
        // Four poles are made from the electric_pole prefab registered in Prefabs.
        ElectricShockGenerator poles = Add<ElectricShockGenerator>("ElectricShockGenerator");
        poles.obj = Prefab("prefab/electric_pole");
        poles.quantity = 4;
        // Freeplay uses the v2 generator, which takes one TrainToGen entry per prefab. Missions
        // use the older generator, which takes parallel arrays of prefabs and quantities.
        if (freeplay)
        {
            DummyTrainGenerator_v2 g = Add<DummyTrainGenerator_v2>("DummyTrainGenerator");
            g.trains = new DummyTrainGenerator_v2.TrainToGen[] { new DummyTrainGenerator_v2.TrainToGen { obj = Prefab("prefab/dummy_electro"), quantity = 2 }, new DummyTrainGenerator_v2.TrainToGen { obj = Prefab("prefab/dummy_diesel"), quantity = 2 } };
            // a service train too, so lower densities show it is held back
            g.service_trains = new DummyTrainGenerator_v2.TrainToGen[] { new DummyTrainGenerator_v2.TrainToGen { obj = Prefab("prefab/dummy_service"), quantity = 50 } };
            g.seed = 4; // draws a plain slot for an electric train, which must move on to power
            // Matches the 40 points that Track lays out.
            g.points_in_main_line = 40;
        }
        else
        {
            // objs and quantitys pair up by index, giving two electric and two diesel dummy
            // trains.
            DummyTrainGenerator g = Add<DummyTrainGenerator>("DummyTrainGenerator");
            g.objs = new GameObject[] { Prefab("prefab/dummy_electro"), Prefab("prefab/dummy_diesel") };
            g.quantitys = new int[] { 2, 2 };
            g.ids_black_list = new int[] { 2 };
            g.service_trains = new DummyTrainGenerator.TrainToGen[] { new DummyTrainGenerator.TrainToGen { obj = Prefab("prefab/dummy_service"), quantity = 50 } };
            g.seed = 5;
            g.points_in_main_line = 40;
            // a mission's target wagons
            GameObject wagons = Obj("target_wagons");
            Add<TrainCollisionMain>("wagon_1", wagons);
            Add<TrainCollisionMain>("wagon_2", wagons);
        }
        Obj("Positional_sound_0", Obj("Positional_sounds"));
        Obj("Main_train_sound");
        Obj("no_electricity");
        // Must run after Track, because it finds the path object and reads its points.
        SwitchIndicator();
        Obj("return_in_menu_link");
        Add<Camera>("Camera_minimap").gameObject.AddComponent<CameraMinimap>();
        Obj("minimap_target");
        Obj("minimap_freetrain_disp_target");
        Obj("minimapMainTrain");
        Add<Signal_Arrow>("arrow", Obj("display_target_arrow"));
        Obj("SETTINGS_PARENT");
        Obj("FUEL_PARENT");
        Obj("RECOVER_PARENT");
        // Canvas runs before Components, which finds Canvas, Image_BUTTON_FOCUS and Main Camera by
        // name; GameObject.Find returns null for objects not yet made.
        Canvas();
        Components();
    }

    // The small components: cars and a runner on the "path" prefab's mesh, a turret on
    // the lead car aiming at the runner, a highlight line, the FPS label, focus image and tap log.
    static void Components()
    {
        GameObject.Find("Canvas").AddComponent<FPSDisplay>();
        GameObject.Find("Image_BUTTON_FOCUS").AddComponent<FocusImageSize>();
        GameObject.Find("Main Camera").AddComponent<touch>();
        LineRenderer line = Add<LineRenderer>("path_highlight");
        // A new material for the highlight line, tinted amber at half alpha through _TintColor.
        line.sharedMaterial = new Material((Shader)null) { name = "path_highlight" };
        line.sharedMaterial.SetColor("_TintColor", new Color(1f, 0.8f, 0f, 0.5f));
        line.gameObject.AddComponent<path_highlight>();
        trainFBX runner = Add<trainFBX>("runner");
        runner.speed = 15f;
        // The lead car's collider, 3 by 4 by 14, is the same size as the wagon boxes.
        train car = Add<train>("lead_car");
        car.speed = 10f;
        car.second_axis_distance = 8f;
        car.gameObject.AddComponent<BoxCollider>().size = new Vector3(3, 4, 14);
        train follower = Add<train>("follow_car");
        // The follower is linked to the lead car through its parent field, not through the
        // transform hierarchy.
        follower.parent = car.gameObject;
        follower.first_axis_distance = 15f;
        follower.second_axis_distance = 8f;
        // The turret is a child of the lead car, raised 3 units. It aims at the runner and checks
        // the collider component added to the lead car.
        Bashnya turret = Add<Bashnya>("bashnya", car.gameObject);
        turret.transform.localPosition = new Vector3(0f, 3f, 0f);
        turret.LookTo = runner.transform;
        turret.tc_to_check = new[] { car.gameObject.AddComponent<TrainCollisionMain>() };
    }

    static void Canvas()
    {
        // Every element is made through UI, so each has a RectTransform. The Text under
        // Panel_Messages is the one that Program's Tick reads.
        GameObject canvas = UI("Canvas", null);
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<ScreenMessages>();
        UI("Banner", canvas).AddComponent<Button>();
        GameObject dialog = UI("Panel_Dialog", canvas);
        dialog.AddComponent<CanvasGroup>();
        dialog.AddComponent<BoxCollider>();
        // The dialog's buttons and texts are direct children of the panel.
        foreach (string b in new[] { "Button_1", "Button_2", "Button_Close" }) UI(b, dialog).AddComponent<Button>();
        foreach (string t in new[] { "Text_Message", "Text_btn1", "Text_btn2" }) UI(t, dialog).AddComponent<Text>();
        GameObject dialog2 = UI("Panel_Dialog_v2", canvas);
        foreach (string b in new[] { "Button_1_v2", "Button_2_v2", "Button_3_v2", "Button_Close_v2" }) UI(b, dialog2).AddComponent<Button>();
        foreach (string t in new[] { "Text_Message_v2", "Text_btn1_v2", "Text_btn2_v2", "Text_btn3_v2" }) UI(t, dialog2).AddComponent<Text>();
        UI("Panel_Minimap", canvas);
        UI("Text", UI("Panel_Messages", canvas)).AddComponent<Text>();
        UI("Panel_Save", canvas);
        UI("Panel_Progress", canvas);
        UI("Slider_Progress", canvas).AddComponent<Slider>();
        UI("Panel_transparent_interface", canvas).AddComponent<CanvasGroup>();
        UI("Panel_top_interface", canvas).AddComponent<CanvasGroup>();
        // Each slider gets a Fill Area child with a Fill image below it.
        foreach (string s in new[] { "Slider_FUEL", "Slider_RECOVER", "Slider_Speed_Shock_Time" })
        {
            GameObject slider = UI(s, canvas);
            slider.AddComponent<Slider>();
            UI("Fill", UI("Fill Area", slider)).AddComponent<Image>();
        }
        // Each name becomes an Image_ object directly under the canvas.
        foreach (string i in new[] { "SIGNAL", "OPEN_DOOR_door_1", "OPEN_DOOR_door_2", "OPEN_DOOR_lamp", "CONNECT_lamp", "DISCONNECT_lamp", "SWITCH_ROTATION", "FOLLOW_TRAIN_lamp", "HEADLIGHT_lamp", "INSIDELIGHT_lamp", "INSIDELIGHT", "ALL_POWER", "ALL_POWER_lamp", "SNOWBLADE", "SNOWBLADE_lamp", "SETTINGS_lamp", "BUTTON_FOCUS",
            "GO", "REVERSE", "STOP", "SWITCH", "HORN", "MAP", "CAMERA_v2", "CAMERA_POINT", "MAP_OFF", "MAP_OFF_lamp", "CONNECT", "DISCONNECT", "SETTINGS", "MISSION_PROGRESS",
            "OPEN_DOOR_HL", "CONNECT_HL", "DISCONNECT_HL", "GO_HL", "REVERSE_HL", "STOP_HL", "SWITCH_HL", "SWITCH_ROTATION_HL", "TARGET_HL", "CAMERA_HL", "HORN_HL", "MAP_HL", "CRANE_HL", "SETTINGS_HL", "ALL_POWER_HL", "SNOWBLADE_HL" })
        {
            UI("Image_" + i, canvas).AddComponent<Image>();
        }
        // Runs after the loop because Image_BUTTON_FOCUS exists only once the loop has made it. It
        // gets the spotlight material.
        GameObject.Find("Image_BUTTON_FOCUS").GetComponent<Image>().material = new Material((Shader)null) { name = "spotlight" };
        UI("Image_TARGET_ARROW", canvas).AddComponent<Signal_Arrow_on_screen>();
        GameObject minimap = UI("Button_Minimap", canvas);
        minimap.AddComponent<Button>();
        UI("Text", minimap).AddComponent<Text>();
        UI("Text_USE_ZOOM", canvas).AddComponent<Text>();
    }

    // A loop of 40 points: four blocks of ten; path 3 is the station path (points 12 to 17),
    // paths 1 and 2 the branches at the switch on point 8, path 4 a siding; no power on 30 to 39.
    static void Track(PathAnalizer pa)
    {
        // Each point lies on a circle of radius 50 around (60, 0, 60). Point 0 sits at (110, 0,
        // 60); point 10 has a = π/2, which gives (60, 0, 110).
        int n = 40;
        pa.points = new Vector3[n];
        pa.electricity = new float[n];
        pa.points_block = new int[n];
        pa.points_path = new int[n];
        pa.switch_point_number = new int[n];
        for (int i = 0; i < n; i++)
        {
            float a = i * 2f * Mathf.PI / n;
            pa.points[i] = new Vector3(60f + 50f * Mathf.Cos(a), 0f, 60f + 50f * Mathf.Sin(a));
            // Points 0 to 29 carry power (1) and points 30 to 39 carry none (0).
            pa.electricity[i] = i < 30 ? 1f : 0f;
            // Integer division puts points 0 to 9 in block 1 and points 30 to 39 in block 4, so
            // block 0 stays unused as the none index.
            pa.points_block[i] = 1 + i / 10;
            // Only points 12 to 17 lie on a path (path 3); every other point has path 0, meaning
            // none.
            pa.points_path[i] = i >= 12 && i <= 17 ? 3 : 0;
            pa.switch_point_number[i] = i;
        }
        // Five entries cover indexes 0 to 4, each starting at -1, meaning free.
        pa.blocks = new int[] { -1, -1, -1, -1, -1 };
        pa.blocks_reserve = new int[] { -1, -1, -1, -1, -1 };
        pa.paths = new int[] { -1, -1, -1, -1, -1 };
        pa.paths_reserve = new int[] { -1, -1, -1, -1, -1 };
        // Path 3 belongs to station 1 and path 4 to station 0. station_types makes station 0 type
        // 3, a siding, and station 1 type 0.
        pa.paths_station = new int[] { -1, -1, -1, 1, 0 };
        pa.station_types = new int[] { 3, 0 };
        // Blocker writes this id into paths, and checkoccupation_and_reservation_2 then reports
        // such a path as 2.
        pa.blocker_id = 9999;
        // branch, forward paths, turn paths, extra turn path, power flag
        pa.switches = new int[] { 0, 1, 3, 2, 4, -1, 0, 1, 1, 3, 2, 4, -1, 4 };
        // switches holds two entries of seven ints (14 / 7 = 2). switch_info starts as a copy of
        // the first entry, and switch_detect_shift moves it cyclically between the two.
        pa.switch_info = new int[] { 0, 1, 3, 2, 4, -1, 0 };
    }

    // The indicator of the main train's next switch; its trigger lies on the switch at point 8.
    static void SwitchIndicator()
    {
        // A 4 by 4 by 4 trigger box placed at point 8, where a = 8 · 2π / 40 = 72°, which puts it
        // at about (75.45, 0, 107.55).
        GameObject g = Box("switch_indicator", null, new Vector3(4, 4, 4), true);
        g.transform.position = GameObject.Find("path").GetComponent<PathAnalizer>().points[8];
        // forward is made before turn, so Program reads them as children 0 and 1 of branches.
        GameObject branches = Obj("branches", g);
        foreach (string b in new[] { "forward", "turn" }) Obj(b, branches).AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
        switch_detect sd = g.AddComponent<switch_detect>();
        // Lit names a light by matching its colour against these fields, so each colour needs a
        // value of its own.
        sd.color_red_on = new Color(1f, 0f, 0f);
        sd.color_yellow_on = new Color(1f, 0.8f, 0f);
        sd.color_green_on = new Color(0f, 1f, 0f);
        sd.color_red_on_dark = new Color(0.4f, 0f, 0f);
        sd.color_yellow_on_dark = new Color(0.4f, 0.3f, 0f);
        sd.color_green_on_dark = new Color(0f, 0.4f, 0f);
        sd.color_red_blocked = new Color(0.5f, 0f, 0.5f);
    }

    // A light's colour as a script set it in its renderer's property block, named by the
    // script's own colour field that holds it ("red_on", "green_on_dark"...).
    public static string Lit(MonoBehaviour m, Component c)
    {
        // Reads _Color from the renderer's property block, then returns the name of the first
        // public field on m whose value equals it, with the six-letter "color_" prefix cut off.
        // For example, (0, 1, 0) on a semaphore matches color_green_on and gives "green_on"; no
        // match gives "unlit".
        MaterialPropertyBlock b = new MaterialPropertyBlock();
        c.GetComponent<Renderer>().GetPropertyBlock(b);
        Color col = b.GetColor("_Color");
        return m.GetType().GetFields().FirstOrDefault(f => col.Equals(f.GetValue(m)))?.Name.Substring(6) ?? "unlit";
    }

    /// <summary>
    /// The paths match those passed to Host.RegisterPrefab in Prefabs, such as
    /// prefab/dummy_electro.
    /// </summary>
    static GameObject Prefab(string path)
    {
        return Resources.Load<GameObject>(path);
    }

    /// <summary>
    /// Adds a renderer and a box collider of the given size, made a trigger when asked.
    /// </summary>
    static GameObject Box(string name, GameObject parent, Vector3 size, bool trigger = false)
    {
        GameObject g = Obj(name, parent);
        g.AddComponent<MeshRenderer>();
        BoxCollider c = g.AddComponent<BoxCollider>();
        c.size = size;
        c.isTrigger = trigger;
        return g;
    }

    /// <summary>
    /// Builds each prefab's template object and registers it under the path that Prefab loads it
    /// by.
    /// </summary>
    static void Prefabs()
    {
        // the player's train: a locomotive and two wagons
        GameObject train = Obj("train_electro");
        // The player's train carries both MainTrain and FreeTrain, with a 4 by 4 by 20 collider.
        MainTrain mt = train.AddComponent<MainTrain>();
        train.AddComponent<FreeTrain>();
        train.AddComponent<BoxCollider>().size = new Vector3(4, 4, 20);
        mt.engine_sound = "engine_electro";
        mt.svistok_sound = "svistok";
        mt.tifon_sound = "tifon";
        mt.is_electric = true;
        mt.train_id = 1;
        mt.wagon = new GameObject[] { Box("wagon_0", train, new Vector3(3, 4, 14)), Box("wagon_1", train, new Vector3(3, 4, 14)) };
        mt.wagon[0].AddComponent<TrainCollisionMain>();
        mt.wagon[1].AddComponent<TrainCollisionMain>();
        // the wagons stand behind the locomotive, so a pole under it meets its collider alone
        mt.wagon[0].transform.localPosition = new Vector3(0, 0, -18);
        // The locomotive's half-length is 10 and a wagon's is 7. Wagon 0 at -18 therefore leaves a
        // gap of 1 behind the locomotive, and wagon 1 at -34 leaves a gap of 2 behind wagon 0.
        mt.wagon[1].transform.localPosition = new Vector3(0, 0, -34);
        // Matches the two wagons in wagon.
        mt.Real_wagon_count = 2;
        Host.RegisterPrefab("train_electro", train);

        // The three AI prefabs share the same sounds and have three cars each; only dummy_electro
        // is electric.
        foreach (string name in new[] { "dummy_electro", "dummy_diesel", "dummy_service" })
        {
            GameObject d = Obj(name);
            DummyTrain dt = d.AddComponent<DummyTrain>();
            dt.engine_sound = "engine_dummy";
            dt.svistok_sound = "svistok_steam";
            dt.tifon_sound = "tifon";
            dt.is_electric = name == "dummy_electro";
            for (int i = 0; i < 3; i++) Box("car_" + i, d, new Vector3(3, 4, 14));
            Host.RegisterPrefab("prefab/" + name, d);
        }

        foreach (string name in new[] { "tree_pine", "house", "station_trans", "fence_dop", "braker", "Fonar_1" })
        {
            GameObject s = Obj(name);
            // tree_pine's mesh gets a material named trees; every other prefab's material takes
            // the prefab's own name.
            Obj("mesh", s).AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { name = name == "tree_pine" ? "trees" : name };
            if (name == "braker") s.AddComponent<braker>();
            if (name == "Fonar_1") Add<Light>("Light", s);
            Host.RegisterPrefab(name, s);
        }

        // The semaphore's light child holds the renderer that Lit reads. The _r variant is marked
        // realistic, and the green, yellow and red heights are 1, 2 and 3.
        foreach (string name in new[] { "semaphore_lights", "semaphore_lights_r" })
        {
            GameObject s = Obj(name);
            GameObject head = Obj("head", s);
            head.AddComponent<MeshRenderer>();
            semaphore sem = head.AddComponent<semaphore>();
            sem.light = Obj("light", head);
            sem.light.AddComponent<MeshRenderer>();
            sem.color_red_on = new Color(1f, 0f, 0f);
            sem.color_yellow_on = new Color(1f, 0.8f, 0f);
            sem.color_green_on = new Color(0f, 1f, 0f);
            sem.isRealistic = name == "semaphore_lights_r";
            sem.greenYPos = 1f;
            sem.yellowYPos = 2f;
            sem.redYPos = 3f;
            Host.RegisterPrefab(name, s);
        }
        foreach (string name in new[] { "semaphore_stolb", "semaphore_stolb_r" })
        {
            GameObject s = Obj(name);
            Obj("mesh", s).AddComponent<MeshRenderer>();
            Host.RegisterPrefab(name, s);
        }

        GameObject water = Obj("water");
        water.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { name = "water" };
        Host.RegisterPrefab("water", water);
        foreach (string cell in new[] { "0x0", "1x0", "1x1" })
        {
            // Terrain tiles for three cells, registered as terrain/level_1/terrain0x0 and so on.
            GameObject tile = Obj("terrain" + cell);
            tile.AddComponent<MeshRenderer>();
            Host.RegisterPrefab("terrain/level_1/terrain" + cell, tile);
        }
        // an electric pole: the animated sprite, and the model shown instead of it for Is_Chinese
        GameObject pole = Obj("electric_pole");
        pole.AddComponent<ElectricShock>();
        // The pole's trigger zone is 2 wide, 8 high and 2 deep.
        BoxCollider zone = pole.AddComponent<BoxCollider>();
        zone.size = new Vector3(2, 8, 2);
        zone.isTrigger = true;
        Obj("sprite", pole).AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { name = "electric_shock" };
        Obj("model", pole).AddComponent<MeshRenderer>();
        Host.RegisterPrefab("prefab/electric_pole", pole);
        Host.RegisterPrefab("level_1_scheme", Obj("level_1_scheme"));
        Host.RegisterPrefab("DepthCamera", Add<Camera>("DepthCamera").gameObject);

        // the track's line: 48 vertices round the loop of the "path" points
        Vector3[] v = new Vector3[48];
        // Traces the same circle as Track's 40 points (radius 50 around (60, 0, 60)) but with 48
        // vertices, so most vertices fall at angles between path points.
        for (int i = 0; i < v.Length; i++) v[i] = new Vector3(60f + 50f * Mathf.Cos(i * 2f * Mathf.PI / 48), 0f, 60f + 50f * Mathf.Sin(i * 2f * Mathf.PI / 48));
        Mesh mesh = new Mesh { name = "path", vertices = v };
        GameObject path = Obj("path");
        path.AddComponent<MeshFilter>().sharedMesh = mesh;
        // The path object and its default child share one mesh.
        Obj("default", path).AddComponent<MeshFilter>().sharedMesh = mesh;
        Host.RegisterPrefab("path", path);
    }
}

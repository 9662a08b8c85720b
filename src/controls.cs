/*
 * Builds the in-game control and HUD state for a level, as one part of a larger partial class.
 * Awake finds the UI, camera, minimap and helper objects by name and stores them in fields. It
 * then reads a targets text file, which comes from the freeplay settings or from the mission's
 * targets resource, and turns it into the targets array. Next it applies season, ambient light,
 * user preferences and time-of-day lighting. Start launches help coroutines that depend on the
 * mode. LoadData and SaveData exchange the current target and time of day with the save system,
 * and may restart the loops that Awake skipped for loaded games.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.Globalization;
using System.Linq;

public partial class controls : MonoBehaviour, IDataPersistence
{

    void Awake()
    {
        // CTRL keeps the first instance. A later copy destroys only this component, not its
        // GameObject, and returns before it touches any scene state.
        if (CTRL != null)
        {
            Destroy(this);
            return;
        }
        else
        {
            CTRL = this;
        }

        keyboard_input_enabled = false;
        Screen.sleepTimeout = SleepTimeout.NeverSleep; //turning off the screen sleep timer

        // Every lookup below uses GameObject.Find, which returns only active objects. Each object
        // must therefore be found here before the code further down deactivates it.
        audiomanager = GameObject.Find("AudioManager").GetComponent<AudioManager>();

        objgen = GameObject.Find("objects").GetComponent<ObjectsGenerator>();

        maincamera = GameObject.Find("Main Camera").GetComponent<Camera>();

        transparent_interface = GameObject.Find("Panel_transparent_interface").GetComponent<CanvasGroup>();
        top_interface = GameObject.Find("Panel_top_interface").GetComponent<CanvasGroup>();
        signalrect = GameObject.Find("Image_SIGNAL").GetComponent<RectTransform>();
        // The signal image's end position is 70 units above its start on the y axis. The door
        // images get end points 20 units apart in opposite x directions: door 1 moves right and
        // door 2 moves left.
        signalstartpos = signalrect.anchoredPosition;
        signalendpos = signalstartpos;
        signalendpos.y += 70;

        // This shrinks the signal image on narrower screens. For example, an aspect of 1.5 scales
        // it by 1.5 / 1.78, about 0.84. At 1.78 or wider it is left unchanged.
        if (maincamera.aspect < 1.78f)
        {
            signalrect.localScale *= maincamera.aspect / 1.78f;
        }

        door_1_image = GameObject.Find("Image_OPEN_DOOR_door_1").GetComponent<Image>();
        door_2_image = GameObject.Find("Image_OPEN_DOOR_door_2").GetComponent<Image>();
        door1rect = GameObject.Find("Image_OPEN_DOOR_door_1").GetComponent<RectTransform>();
        door2rect = GameObject.Find("Image_OPEN_DOOR_door_2").GetComponent<RectTransform>();
        door1startpos = door1rect.localPosition;
        door2startpos = door2rect.localPosition;
        door1endpos = door1startpos;
        door2endpos = door2startpos;
        door1endpos.x = door1startpos.x + 20;
        door2endpos.x = door2startpos.x - 20;


        // The status lamps keep their own RGB but start with alpha 0, so they are hidden while
        // their components stay enabled.
        door_status_lamp = GameObject.Find("Image_OPEN_DOOR_lamp").GetComponent<Image>();
        door_status_color = door_status_lamp.color;
        door_status_color.a = 0f;
        door_status_lamp.color = door_status_color;
        connect_status_lamp = GameObject.Find("Image_CONNECT_lamp").GetComponent<Image>();
        connect_status_color = connect_status_lamp.color;
        connect_status_color.a = 0f;
        connect_status_lamp.color = connect_status_color;

        // This reference is taken before the same object is deactivated further down, where
        // GameObject.Find could no longer reach it.
        switch_rotation_image = GameObject.Find("Image_SWITCH_ROTATION").GetComponent<Image>();
        disconnect_status_lamp = GameObject.Find("Image_DISCONNECT_lamp").GetComponent<Image>();
        disconnect_status_color = disconnect_status_lamp.color;
        disconnect_status_color.a = 0f;
        disconnect_status_lamp.color = connect_status_color;

        banner = GameObject.Find("Canvas").transform.Find("Banner").GetComponent<Button>();
        banner.onClick.AddListener(BannerAction);

        dialog_panel = GameObject.Find("Canvas").transform.Find("Panel_Dialog").gameObject;
        dialog_interface = GameObject.Find("Canvas").transform.Find("Panel_Dialog").GetComponent<CanvasGroup>();
        dialog_interface_box_collider = GameObject.Find("Canvas").transform.Find("Panel_Dialog").GetComponent<BoxCollider>();
        dialog_btn1 = GameObject.Find("Button_1").GetComponent<Button>();
        dialog_btn1_rect = GameObject.Find("Button_1").GetComponent<RectTransform>();
        dialog_btn2 = GameObject.Find("Button_2").GetComponent<Button>();
        dialog_text = GameObject.Find("Text_Message").GetComponent<Text>();
        dialog_btn1_text = GameObject.Find("Text_btn1").GetComponent<Text>();
        dialog_btn2_text = GameObject.Find("Text_btn2").GetComponent<Text>();
        dialog_btn_close = GameObject.Find("Button_Close").GetComponent<Button>();
        dialog_btn_close.onClick.AddListener(close_dialog_window);

        dialog_panel_v2 = GameObject.Find("Canvas").transform.Find("Panel_Dialog_v2").gameObject;
        dialog_v2_btn1 = GameObject.Find("Button_1_v2").GetComponent<Button>();
        dialog_v2_btn2 = GameObject.Find("Button_2_v2").GetComponent<Button>();
        dialog_v2_btn3 = GameObject.Find("Button_3_v2").GetComponent<Button>();
        dialog_v2_text = GameObject.Find("Text_Message_v2").GetComponent<Text>();
        dialog_v2_btn1_text = GameObject.Find("Text_btn1_v2").GetComponent<Text>();
        dialog_v2_btn2_text = GameObject.Find("Text_btn2_v2").GetComponent<Text>();
        dialog_v2_btn3_text = GameObject.Find("Text_btn3_v2").GetComponent<Text>();
        dialog_v2_btn_close = GameObject.Find("Button_Close_v2").GetComponent<Button>();
        dialog_v2_btn_close.onClick.AddListener(close_dialog_window_v2);

        dialog_panel_v2.SetActive(false);

        follow_train_lamp = GameObject.Find("Image_FOLLOW_TRAIN_lamp").GetComponent<Image>();
        follow_train_lamp.color = follow_train_status_color;

        minimapCamera = GameObject.Find("Camera_minimap");
        Minimapcamera = minimapCamera.GetComponent<Camera>();
        camMinimap = minimapCamera.GetComponent<CameraMinimap>();
        minimapTarget = GameObject.Find("minimap_target");
        minimapFreetrainDisplayTarget = GameObject.Find("minimap_freetrain_disp_target");
        minimapBackground = GameObject.Find("Canvas").transform.Find("Panel_Minimap").gameObject;
        minimapMainTrain = GameObject.Find("minimapMainTrain").gameObject;
        // The minimap scheme is a prefab loaded from Resources under the level name plus
        // "_scheme". It depends on objgen being found first.
        minimapMap = Instantiate(Resources.Load(objgen.Level_name + "_scheme")) as GameObject;
        txt_use_zoom = GameObject.Find("Text_USE_ZOOM").GetComponent<Text>();
        minimap_button = GameObject.Find("Button_Minimap").gameObject;
        minimap_button_btn = minimap_button.GetComponent<Button>();
        minimap_button_text = minimap_button.GetComponentInChildren<Text>();
        minimap_button.SetActive(false);

        headlight_lamp = GameObject.Find("Image_HEADLIGHT_lamp").GetComponent<Image>();

        insidelight_lamp = GameObject.Find("Image_INSIDELIGHT_lamp").GetComponent<Image>();

        insideLight_image = GameObject.Find("Image_INSIDELIGHT").GetComponent<Image>();

        all_power_image = GameObject.Find("Image_ALL_POWER").GetComponent<Image>();
        all_power_lamp = GameObject.Find("Image_ALL_POWER_lamp").GetComponent<Image>();

        snowplow_image = GameObject.Find("Image_SNOWBLADE").GetComponent<Image>();
        snowplow_image_lamp = GameObject.Find("Image_SNOWBLADE_lamp").GetComponent<Image>();

        settings_lamp = GameObject.Find("Image_SETTINGS_lamp").GetComponent<Image>();
        settings_lamp.gameObject.SetActive(false);
        headlight_lamp.gameObject.SetActive(false);
        insidelight_lamp.gameObject.SetActive(false);
        
        
        all_power_lamp.gameObject.SetActive(false);

        settings_parent = GameObject.Find("SETTINGS_PARENT");

        messagesPanel = GameObject.Find("Canvas").transform.Find("Panel_Messages").gameObject;
        savePanel = GameObject.Find("Canvas").transform.Find("Panel_Save").gameObject;

        
        // Once these are deactivated they cannot be found again by name. Only the references
        // already stored in fields can still reach them.
        GameObject.Find("Image_GO").SetActive(false);
        GameObject.Find("Image_REVERSE").SetActive(false);
        GameObject.Find("Image_STOP").SetActive(false);
        GameObject.Find("Image_SWITCH").SetActive(false);
        GameObject.Find("Image_HORN").SetActive(false);
        GameObject.Find("Image_MAP").SetActive(false);
        GameObject.Find("Image_CAMERA_v2").SetActive(false);
        GameObject.Find("Image_CAMERA_POINT").SetActive(false);        
        GameObject.Find("Image_MAP_OFF").SetActive(false);
        GameObject.Find("Image_MAP_OFF_lamp").SetActive(false);
        GameObject.Find("Image_CONNECT").SetActive(false);
        GameObject.Find("Image_DISCONNECT").SetActive(false);
        GameObject.Find("Image_SWITCH_ROTATION").SetActive(false);
        GameObject.Find("Image_SETTINGS").SetActive(false);
        


        minimapCamera.SetActive(false);
        minimapTarget.SetActive(false);
        minimapBackground.SetActive(false);
        minimapMainTrain.SetActive(false);
        minimapMap.SetActive(false);
        minimapFreetrainDisplayTarget.SetActive(false);
        messagesPanel.SetActive(false);
        savePanel.SetActive(false);
        returnobj = GameObject.Find("return_in_menu_link");

        fuel_slider = GameObject.Find("Slider_FUEL").GetComponent<Slider>();
        fuel_slider_image = GameObject.Find("Slider_FUEL").transform.Find("Fill Area").Find("Fill").GetComponent<Image>();
        fuel_parent = GameObject.Find("FUEL_PARENT");

        recover_slider = GameObject.Find("Slider_RECOVER").GetComponent<Slider>();
        recover_parent = GameObject.Find("RECOVER_PARENT");
        recover_parent.SetActive(false);
        speed_shock_slider = GameObject.Find("Slider_Speed_Shock_Time").GetComponent<Slider>();
        speed_shock_slider_progress_image = GameObject.Find("Slider_Speed_Shock_Time").transform.Find("Fill Area").Find("Fill").GetComponent<Image>();

        cameracontrol = GameObject.Find("Main Camera").GetComponent<CameraControl>();

        signal_arrow_on_screen = GameObject.Find("Image_TARGET_ARROW").GetComponent<Signal_Arrow_on_screen>();
        sarrow = GameObject.Find("display_target_arrow").GetComponentInChildren<Signal_Arrow>();

        //highlights
        opened_door_image_hl = GameObject.Find("Image_OPEN_DOOR_HL").GetComponent<Image>();
        connect_image_hl = GameObject.Find("Image_CONNECT_HL").GetComponent<Image>();
        disconnect_image_hl = GameObject.Find("Image_DISCONNECT_HL").GetComponent<Image>();
        go_image_hl = GameObject.Find("Image_GO_HL").GetComponent<Image>();
        reverse_image_hl = GameObject.Find("Image_REVERSE_HL").GetComponent<Image>();
        stop_image_hl = GameObject.Find("Image_STOP_HL").GetComponent<Image>();
        switch_image_hl = GameObject.Find("Image_SWITCH_HL").GetComponent<Image>();
        switch_rotation_image_hl = GameObject.Find("Image_SWITCH_ROTATION_HL").GetComponent<Image>();
        target_image_hl = GameObject.Find("Image_TARGET_HL").GetComponent<Image>();
        camera_image_hl = GameObject.Find("Image_CAMERA_HL").GetComponent<Image>();
        horn_image_hl = GameObject.Find("Image_HORN_HL").GetComponent<Image>();
        map_image_hl = GameObject.Find("Image_MAP_HL").GetComponent<Image>();
        crane_image_hl = GameObject.Find("Image_CRANE_HL").GetComponent<Image>();
        settings_image_hl = GameObject.Find("Image_SETTINGS_HL").GetComponent<Image>();
        all_power_hl = GameObject.Find("Image_ALL_POWER_HL").GetComponent<Image>();
        snowplow_hl = GameObject.Find("Image_SNOWBLADE_HL").GetComponent<Image>();

        focus_image = GameObject.Find("Image_BUTTON_FOCUS").GetComponent<Image>();


        // In scenes whose name contains "mission", the highlight images stay enabled but are fully
        // transparent (alpha 0). Elsewhere they are disabled outright. The focus image is disabled
        // in both cases.
        Full_level_name = SceneManager.GetActiveScene().name;
        if (Full_level_name.Contains("mission"))
        {
            focus_color = new Color(0.5f, 0.5f, 0.5f, 0);
            focus_image.color = focus_color;
            hl_color = new Color(1f, 1f, 1f, 0);

            opened_door_image_hl.color = hl_color;
            connect_image_hl.color = hl_color;
            disconnect_image_hl.color = hl_color;
            go_image_hl.color = hl_color;
            reverse_image_hl.color = hl_color;
            stop_image_hl.color = hl_color;
            switch_image_hl.color = hl_color;
            switch_rotation_image_hl.color = hl_color;
            target_image_hl.color = hl_color;
            camera_image_hl.color = hl_color;
            horn_image_hl.color = hl_color;
            map_image_hl.color = hl_color;
            crane_image_hl.color = hl_color;
            settings_image_hl.color = hl_color;
            all_power_hl.color = hl_color;
            snowplow_hl.color = hl_color;
        }
        else
        {     
            opened_door_image_hl.enabled = false;
            connect_image_hl.enabled = false;
            disconnect_image_hl.enabled = false;
            go_image_hl.enabled = false;
            reverse_image_hl.enabled = false;
            stop_image_hl.enabled = false;
            switch_image_hl.enabled = false;
            switch_rotation_image_hl.enabled = false;
            target_image_hl.enabled = false;
            camera_image_hl.enabled = false;
            horn_image_hl.enabled = false;
            map_image_hl.enabled = false;
            crane_image_hl.enabled = false;
            settings_image_hl.enabled = false;
            all_power_hl.enabled = false;
            snowplow_hl.enabled = false;
        }
        focus_image.enabled = false;


        // offset becomes 1 in freeplay. In that mode the first line of the targets text holds
        // start points, not a target, so the target parser skips it.
        int offset = 0;

        //freeplay
        if (GameObject.Find("Freeplay_link"))
        {
            // Moving the link objects into the active scene makes them belong to it. They are then
            // unloaded together with the scene.
            SceneManager.MoveGameObjectToScene(GameObject.Find("Freeplay_link"), SceneManager.GetActiveScene());
            SceneManager.MoveGameObjectToScene(GameObject.Find("DataPersistenceManager"), SceneManager.GetActiveScene());
            // A non-empty loadFromFile marks the session as loaded from a save. That flag later
            // disables the blockers and skips the random time-of-day and sediment starts.
            if (GameObject.Find("Freeplay_link").GetComponent<Freeplay_link>().loadFromFile != "")
            {
                loadedFromSave = true;
            }
            freeplay = true;
            decouple_speed_limit = 14f;
            GameObject.Find("Image_MISSION_PROGRESS").SetActive(false);

            // The level name gets the task and difficulty appended, for example a scene "S", task
            // "T" and difficulty 2 give "S_T_2". As a result, the "mission_16" check at the end
            // only matches missions.
            Full_level_name += "_" + GameObject.Find("Freeplay_link").GetComponent<Freeplay_link>().task + "_" + GameObject.Find("Freeplay_link").GetComponent<Freeplay_link>().difficulty;

            // A non-zero power type first tries a "_diesel" variant of the task file. If that
            // resource does not exist, targets_text is left untouched.
            if (GameObject.Find("Freeplay_link").GetComponent<Freeplay_link>().train_power_type != 0)
            {
                if (Resources.Load<TextAsset>("Freeplay/" + SceneManager.GetActiveScene().name + "_" + GameObject.Find("Freeplay_link").GetComponent<Freeplay_link>().task + "_diesel"))
                {
                    targets_text = Resources.Load<TextAsset>("Freeplay/" + SceneManager.GetActiveScene().name + "_" + GameObject.Find("Freeplay_link").GetComponent<Freeplay_link>().task + "_diesel").text;
                }
                
            }

            // If targets_text is still empty, as after a missing diesel file, the plain task file
            // is used instead.
            if (targets_text == "")
            {
                targets_text = Resources.Load<TextAsset>("Freeplay/" + SceneManager.GetActiveScene().name + "_" + GameObject.Find("Freeplay_link").GetComponent<Freeplay_link>().task).text;
            }

            offset = 1;

            //Free hunt
            if (GameObject.Find("Freeplay_link").GetComponent<Freeplay_link>().task.Contains("free_hunt"))
            {
                free_hunt_mode = true;
            }

            int difficulty = GameObject.Find("Freeplay_link").GetComponent<Freeplay_link>().difficulty;
            float blocker_prop = 1;
            // Difficulties 0, 1 and 2 pick the easy, medium or hard probability for the train
            // generator and for the blockers. Any other value leaves the generator untouched and
            // blocker_prop at 1.
            switch (difficulty)
            {
                case 0:
                    // The generator object carries one of two component types. A null result from
                    // GetComponent evaluates false, so in that case the v2 component is used.
                    if (GameObject.Find("DummyTrainGenerator").GetComponent<DummyTrainGenerator>())
                    {
                        GameObject.Find("DummyTrainGenerator").GetComponent<DummyTrainGenerator>().propability = difficulty_train_prop_easy;
                    }
                    else
                    {
                        GameObject.Find("DummyTrainGenerator").GetComponent<DummyTrainGenerator_v2>().propability = difficulty_train_prop_easy;
                    }
                    blocker_prop = difficulty_blocker_prop_easy;
                    break;
                case 1:
                    if (GameObject.Find("DummyTrainGenerator").GetComponent<DummyTrainGenerator>())
                    {
                        GameObject.Find("DummyTrainGenerator").GetComponent<DummyTrainGenerator>().propability = difficulty_train_prop_medium;
                    }
                    else
                    {
                        GameObject.Find("DummyTrainGenerator").GetComponent<DummyTrainGenerator_v2>().propability = difficulty_train_prop_medium;
                    }
                    blocker_prop = difficulty_blocker_prop_medium;
                    break;
                case 2:
                    if (GameObject.Find("DummyTrainGenerator").GetComponent<DummyTrainGenerator>())
                    {
                        GameObject.Find("DummyTrainGenerator").GetComponent<DummyTrainGenerator>().propability = difficulty_train_prop_hard;
                    }
                    else
                    {
                        GameObject.Find("DummyTrainGenerator").GetComponent<DummyTrainGenerator_v2>().propability = difficulty_train_prop_hard;
                    }
                    blocker_prop = difficulty_blocker_prop_hard;
                    break;
            }

            Blocker[] bl = GameObject.Find("tupiki").GetComponentsInChildren<Blocker>();
            for (int i = 0; i < bl.Length; i++)
            {
                // After a save load, every blocker gets probability 100 and is disabled. Otherwise
                // each one takes the difficulty's blocker probability.
                if (loadedFromSave)
                {
                    bl[i].propability = 100;
                    bl[i].enabled = false;
                }
                else
                {
                    bl[i].propability = blocker_prop;
                }
                
            }

            if (free_hunt_mode)
            {
                // Free hunt mode appends two target lines at the end. It also inserts two "-100"
                // lines at the start of the third line, directly after the header and the first
                // target. Two newlines are always found, because the appended text adds two. For
                // "H\nA\nB", the loop reaches index 4, giving "H\nA\n-100…\n-100…\nB…".
                targets_text += "\n11:-1:-1:none\n8:-1:-1:none";
                int insert_index = 0;
                for (int i = 0; i < 2; i++)
                {
                    insert_index = targets_text.IndexOf("\n", insert_index) + 1;
                }
                targets_text = targets_text.Insert(insert_index, "-100:-1:-1:none\n-100:-1:-1:none\n");
            }

            //Time of day
            night_mode_value = GameObject.Find("Freeplay_link").GetComponent<Freeplay_link>().time_of_day;

            //Sediments
            sediment_mode_value = GameObject.Find("Freeplay_link").GetComponent<Freeplay_link>().sediment;

        }
        else
        {
            // Missions read the whole file as targets, with no header line.
            targets_text = Resources.Load<TextAsset>("targets/"+ SceneManager.GetActiveScene().name + "_targets").text;
        }

        string[] lines = targets_text.Split('\n');

        if(offset == 1)
        {
            // In the header, every field except the last is a start point, and the last field is
            // the start increment. For example, "5:7:9:2" gives start points [5,7,9], main start
            // point 5 and increment 2.
            targets = new Targets[lines.Length-1];
            string[] first_line = lines[0].Split(':');
            int[] start_points = new int[first_line.Length - 1];
            for (int i = 0; i < start_points.Length; i++)
            {
                start_points[i] = Int32.Parse(first_line[i]);
            }
            objgen.Main_train_name = GameObject.Find("Freeplay_link").GetComponent<Freeplay_link>().train;
            objgen.Main_train_color_version = GameObject.Find("Freeplay_link").GetComponent<Freeplay_link>().train_color_version;
            objgen.Main_train_start_point = Int32.Parse(first_line[0]);
            objgen.Main_train_start_points = start_points;
            objgen.Main_train_start_increment = Int32.Parse(first_line[first_line.Length - 1]);
        }
        else
        {
            targets = new Targets[lines.Length];
        }

        if (GameObject.Find("Freeplay_link"))
        {
            // Freeplay maps the season index 0 to 3 onto a material suffix. Missions do the
            // reverse and derive the season from the suffix already set on objgen. Unmatched
            // values leave the other side unchanged.
            season = GameObject.Find("Freeplay_link").GetComponent<Freeplay_link>().season;
            switch (season)
            {
                case 0:
                    objgen.Material_sufix = "_summer";
                    break;
                case 1:
                    objgen.Material_sufix = "_autumn";
                    break;
                case 2:
                    objgen.Material_sufix = "_winter";
                    break;
                case 3:
                    objgen.Material_sufix = "_spring";
                    break;
            }
        }
        else
        {
            switch (objgen.Material_sufix)
            {
                case "_summer":
                    season = 0;
                    break;
                case "_autumn":
                    season = 1;
                    break;
                case "_winter":
                    season = 2;
                    break;
                case "_spring":
                    season = 3;
                    break;
            }
        }

        
        Color color;
        // This sets the default ambient colour, with a separate colour for winter materials.
        // SetTimeOfTheDay overwrites it whenever a time-of-day mode is active.
        ColorUtility.TryParseHtmlString("#E6F1FF", out color);
        if (objgen.Material_sufix == "_winter")
        {
            ColorUtility.TryParseHtmlString("#B2CEFF", out color);
        }
        RenderSettings.ambientLight = color;

        // Each target line is split on ':'. Fields 0 to 3 are the type, two integers and an object
        // name. Lines with 6 or more fields add radius and close strength in fields 4 and 5. Lines
        // with 5 or 7 fields carry a '|'-separated group in the last field. Lines with 4 fields
        // keep the defaults below.
        for (int i = offset; i < lines.Length; i++)
        {
            float radius = 0f;
            float strenght_close = 100;
            float strenght_open = -100f;
            float strenght_open_end = -100f;
            float min_dist_diff = 0f;

            string[] value = lines[i].Split(':');
            // Only the last field can carry the '\r' left by splitting CRLF text on '\n', so only
            // that field is trimmed.
            value[value.Length - 1] = value[value.Length - 1].Replace("\r", "");
            if(value.Length >= 6)
            {
                radius = float.Parse(value[4], CultureInfo.InvariantCulture);
                strenght_close = float.Parse(value[5], CultureInfo.InvariantCulture);
            }
            if(value.Length == 5 || value.Length == 7)
            {
                int k = 4;
                if (value.Length == 7)
                {
                    k = 6;
                }
                // Element 0 of the '|' group is not read. For "x|-40|10|3", strenght_open is -40,
                // strenght_open_end is -40 - 10 = -50, and min_dist_diff is 3.
                string[] m = value[k].Split('|');
                strenght_open = float.Parse(m[1], CultureInfo.InvariantCulture);
                strenght_open_end = strenght_open - float.Parse(m[2], CultureInfo.InvariantCulture);
                min_dist_diff = float.Parse(m[3], CultureInfo.InvariantCulture);
            }

            int type = Int32.Parse(value[0]);
            bool joint = false;

            // Type 101 is stored as type 1 with the joint flag set.
            if(type == 101)
            {
                type = 1;
                joint = true;
            }

            // GameObject.Find returns null when no active object has the given name, so a name
            // such as "none" yields a target with a null object.
            targets[i-offset] = new Targets(type, Int32.Parse(value[1]), Int32.Parse(value[2]), radius, strenght_close, GameObject.Find(value[3]), value[3], -100f, strenght_open, strenght_open_end, min_dist_diff, joint);
        }

        // Preferences must be loaded at this point. The sediment, time-of-day, depth-quality and
        // all-power checks below all read values that LoadUserPrefs sets. LoadUserPrefs itself
        // relies on freeplay already being decided.
        LoadUserPrefs();

        if(sediment_mode_value == 1 && !loadedFromSave)
        {
            StartCoroutine(SedimentControl());
        }


        // Missions take their time-of-day mode from the saved preference. Freeplay already read it
        // from the link.
        if (!freeplay)
        {
            night_mode_value = time_of_day_missions_value;
        }
        dirLight = GameObject.Find("Directional Light").GetComponent<Light>();
        if (night_mode_value > 0)
        {
            // Depth quality 1 uses the main camera's depth texture, and depth-using materials have
            // the _CUSTOM_DEPTH keyword turned off. Any other value attaches a DepthCamera prefab
            // at the camera's origin and turns the keyword on.
            if(z_depth_quality_value == 1)
            {
                maincamera.depthTextureMode = DepthTextureMode.Depth;
                for(int i = 0; i < MaterialChangedByTimeofDay.Length; i++)
                {
                    if (MaterialChangedByTimeofDay[i].usesDepth)
                    {
                        MaterialChangedByTimeofDay[i].material.DisableKeyword("_CUSTOM_DEPTH");
                    }

                }
            }
            else
            {
                GameObject depth_camera = Instantiate(Resources.Load("DepthCamera") as GameObject);
                depth_camera.transform.parent = maincamera.transform;
                depth_camera.transform.localPosition = Vector3.zero;
                depth_camera.transform.localRotation = Quaternion.identity;
                for (int i = 0; i < MaterialChangedByTimeofDay.Length; i++)
                {
                    if (MaterialChangedByTimeofDay[i].usesDepth)
                    {
                        MaterialChangedByTimeofDay[i].material.EnableKeyword("_CUSTOM_DEPTH");
                    }

                }
            }
            Color color1;
            Color color2;
            // The first constructor argument of phases 1 to 3 is lowered by 0.3. For example, 3.51
            // becomes 3.21 and 1.4 becomes 1.1. Phase 0 keeps 2.1.
            float sun_lower_by = 0.3f;
            ColorUtility.TryParseHtmlString("#FFECC9", out color1);
            ColorUtility.TryParseHtmlString("#CFD9E7", out color2);
            timeOfDaySettingsArray[0] = new TimeOfDaySettings(2.1f, color1, new Color(0.90196078f, 0.94509804f, 1.0f), color2, 0.25f);

            ColorUtility.TryParseHtmlString("#FF6500", out color1);
            ColorUtility.TryParseHtmlString("#3F4348", out color2);
            timeOfDaySettingsArray[1] = new TimeOfDaySettings(3.51f - sun_lower_by, color1, new Color(0.53333336f, 0.69411767f, 0.90588236f), color2, 0.6f);

            ColorUtility.TryParseHtmlString("#088BB4", out color1);
            ColorUtility.TryParseHtmlString("#272727", out color2);
            timeOfDaySettingsArray[2] = new TimeOfDaySettings(1.4f - sun_lower_by, color1, new Color(0.0f, 0.5647059f, 0.93333334f), color2, 1.0f);

            ColorUtility.TryParseHtmlString("#EE9218", out color1);
            ColorUtility.TryParseHtmlString("#3F4348", out color2);
            timeOfDaySettingsArray[3] = new TimeOfDaySettings(3.07f - sun_lower_by, color1, new Color(0.75686276f, 0.8156863f, 0.8980392f), color2, 0.6f);

            // The settings array and shader IDs are filled only in this branch. SetTimeOfTheDay
            // and SetMaterialsByTimeOfDay rely on it having run, with t in the range 0 to 3.
            _Opacity = Shader.PropertyToID("_Opacity");
            _Emission = Shader.PropertyToID("_Emission");

            if (night_mode_value == 3)
            {
                if (!loadedFromSave)
                {
                    // Random.Range with integer bounds excludes the upper bound, so the random
                    // start phase is 0, 1, 2 or 3.
                    timeOfDay = UnityEngine.Random.Range(0, 4);
                    StartCoroutine(TimeOfTheDayCoroutine());  //Loop    
                }            
            }
            else
            {
                // Modes 1 and 2 are used directly as the fixed phase index. Materials are switched
                // on or off to match that phase.
                timeOfDay = night_mode_value; //Set
                SetTimeOfTheDay(timeOfDay);
                SetMaterialsByTimeOfDay(timeOfDay, true);
            }
        }
        if (night_mode_value == 0)
        {
            timeOfDay = 0;
        }

        // This is deactivated only after every lookup, because GameObject.Find cannot find
        // anything beneath an inactive parent.
        GameObject.Find("SETTINGS_PARENT").SetActive(false);

        //SETTING FOR ALL POWER
        if ((Full_level_name == "mission_16") || ((mission_complete_value >= 16) && freeplay))
        {
            allowAllPower = true;
        }
    }

    void Start()
    {
        pathanalizer = GameObject.Find("path").GetComponent<PathAnalizer>();
        // This runs in Start, after every Awake has run, and reads the main train from the objects
        // generator.
        train = objgen.maintrain;
        // Missions get the auto-help coroutine plus a highlight on the target button. Free hunt
        // and other freeplay tasks each get their own help sequence. The horn help coroutine runs
        // in every mode.
        if (!freeplay)
        {
            StartCoroutine(mission_auto_help());
            StartCoroutine(Highlight_Button("target"));
        }
        else if (free_hunt_mode)
        {
            StartCoroutine(freehunt_help());
        }
        else
        {
            StartCoroutine(sequence_help());
        }
        StartCoroutine(horn_help());
    }

    void Update()
    {
        // timer accumulates the seconds elapsed since this component began updating.
        timer += Time.deltaTime;
    }

    /// <summary>
    /// The user settings behind the *_value fields; bools are stored as 0/1.
    /// </summary>
    void LoadUserPrefs()
    {
        // Each key defaults to the field's current value, so an unset preference keeps the field's
        // initial value. The two volumes default to 1.
        fxvolume_value = PlayerPrefs.GetFloat(fxvolume, 1f);
        musicvolume_value = PlayerPrefs.GetFloat(musicvolume, 1f);
        simple_terrain_shader_value = PlayerPrefs.GetInt(simple_terrain_shader, simple_terrain_shader_value ? 1 : 0) == 1;
        realistic_mode_value = PlayerPrefs.GetInt(realistic_mode, realistic_mode_value ? 1 : 0) == 1;
        use_different_wagon_color_multiplier_value = PlayerPrefs.GetInt(use_different_wagon_color_multiplier, use_different_wagon_color_multiplier_value ? 1 : 0) == 1;
        use_postprocess_value = PlayerPrefs.GetInt(use_postprocess, use_postprocess_value ? 1 : 0) == 1;
        mission_complete_value = PlayerPrefs.GetInt(mission_complete, mission_complete_value);
        time_of_day_missions_value = PlayerPrefs.GetInt(time_of_day_missions, time_of_day_missions_value);
        z_depth_quality_value = PlayerPrefs.GetInt(z_depth_quality, z_depth_quality_value);
        // Freeplay already took its sediment mode from the link, so only missions read it from
        // preferences.
        if (!freeplay)
        {
            sediment_mode_value = PlayerPrefs.GetInt(sediment_missions, sediment_mode_value);
        }
    }

    public void BannerAction()
    {
        // This hides the banner button and then asks the advertisement singleton to hide its
        // banner.
        banner.gameObject.SetActive(false);
        Advertisment.AD.HideBanner();
    }

    /// <summary>
    /// This is registered as the close button listener in Awake. It only deactivates the panel.
    /// </summary>
    public void close_dialog_window()
    {
        dialog_panel.SetActive(false);
    }

    public void close_dialog_window_v2()
    {
        dialog_panel_v2.SetActive(false);
    }

    void SetTimeOfTheDay(int t)
    {
        // This copies light intensity, light colour, ambient colour and fog colour from phase
        // entry t.
        dirLight.intensity = timeOfDaySettingsArray[t].lightIntensity;
        dirLight.color = timeOfDaySettingsArray[t].lightColor;
        RenderSettings.ambientLight = timeOfDaySettingsArray[t].environmentColor;
        RenderSettings.fogColor = timeOfDaySettingsArray[t].fogColor;
    }

    /// <summary>
    /// Opacity (paramToChangeType 0) or emission (1) scaled by the phase. With switchOnOff the
    /// lamps that switch are lit only in their phases: timeCheckType 0 all but day, 1 night only.
    /// </summary>
    void SetMaterialsByTimeOfDay(int t, bool switchOnOff)
    {
        // For example, take t = 1 with multiplier 0.6 and a switchable opacity material of value
        // 0.8. With timeCheckType 1 the condition t == 2 fails, so k is 0 and opacity becomes 0.
        // With timeCheckType 0 the condition t != 0 holds, so opacity becomes 0.48. When
        // switchOnOff is false, every material is scaled by the multiplier only.
        float mult = timeOfDaySettingsArray[t].materialOpacityMultiplier;
        foreach (TimeOfDayMaterial m in MaterialChangedByTimeofDay)
        {
            float k = mult;
            if (m.needToSwitchOnOff && switchOnOff && !(m.timeCheckType == 0 ? t != 0 : t == 2))
            {
                k = 0f;
            }
            if (m.paramToChangeType == 0)
            {
                m.material.SetFloat(_Opacity, m.Opacity * k);
            }
            else
            {
                m.material.SetColor(_Emission, m.Emission * k);
            }
        }
    }

    public void LoadData(ref GameData data)
    {
        // The saved target index is kept twice: targetNumSave keeps the loaded value, while
        // currentTarget is the live one.
        loadedVersion = data.version;
        targetNumSave = data.currentTarget;
        currentTarget = data.currentTarget;
        // The restored phase becomes the starting point of the time-of-day loop restarted below.
        timeOfDay = data.timeOfDay;
        // Awake leaves these to the save when a game is loaded.
        if (night_mode_value == 3)
        {
            StartCoroutine(TimeOfTheDayCoroutine());
        }
        if (sediment_mode_value == 1)
        {
            StartCoroutine(SedimentControl());
        }
    }

    public void SaveData(ref GameData data)
    {
        // The version written is read from the "Version" preference, not taken from loadedVersion.
        data.currentTarget = currentTarget;
        data.timeOfDay = timeOfDay;
        data.version = PlayerPrefs.GetFloat("Version");
    }
}

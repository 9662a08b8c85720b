/*
 * Loads sound definitions from a JSON resource and turns them into AudioSources for the main
 * train, music, ambient and UI. It also keeps a pool of eight 3D sources for one-shot and looping
 * effects placed in the world. Start must run its steps in order: LoadSounds fills sounds, the
 * controls and main train are found, CreateSources records the index of each named sound in the
 * int fields, and then every MainTrain and DummyTrain gets its sound indices and sources. Update
 * then sets volume and pitch every frame from speed, engine and brake state for the main train, an
 * optional secondary engine and each dummy train near the main one.
 */
using System;
using UnityEngine;
using UnityEngine.UI; //sliders

public class AudioManager : MonoBehaviour //main sound 
{
    /// <summary>
    /// Holds the first manager that ran Awake; later instances remove themselves.
    /// </summary>
    public static AudioManager AM;

    /// <summary>
    /// Size of the pool of 3D sources built in CreateSources; when all of them are busy, a
    /// positional request plays nothing.
    /// </summary>
    private int num_of_Positional_sources = 8;
    public float max_dummy_sound_distance = 300f;
    public float max_main_sound_distance = 500f;

    /// <summary>
    /// Filled only by LoadSounds in Start; every int index field below points into this array.
    /// </summary>
    [NonSerialized]
    public Sound[] sounds;


    /// <summary>
    /// Each index field holds the position in sounds of one named entry and is set in
    /// CreateSources; a name missing from the JSON leaves its field at 0, so it addresses
    /// sounds[0].
    /// </summary>
    [HideInInspector]
    public int main_engine_source;
    [HideInInspector]
    public int main_engine_source_secondary;
    [HideInInspector]
    public int main_idle_source;
    [HideInInspector]
	public int main_brake_source;
	[HideInInspector]
	public int main_noise_source;
	[HideInInspector]
	public int music;
	[HideInInspector]
	public int ambient;
    [HideInInspector]
    public int hit_hard;
    [HideInInspector]
    public int hit_soft;
    [HideInInspector]
	public int door_open;
    [HideInInspector]
    public int door_close;
    [HideInInspector]
    public int svistok;
    [HideInInspector]
    public int tifon;
    [HideInInspector]
    public int svistok_steam;
    [HideInInspector]
    public int bonus_speed_down;
    [HideInInspector]
    public int bonus_speed_up;
    [HideInInspector]
    public int wagon_hitch;
    [HideInInspector]
    public int alert_green;
    [HideInInspector]
    public int alert_yellow;
    [HideInInspector]
    public int alert_red;
    [HideInInspector]
    public int alert_opendoor;
    [HideInInspector]
    public int arrow_switch;
    [HideInInspector]
    public int side_switch;
    [HideInInspector]
    public int menu_click;
    [HideInInspector]
    public int blocker;
    [HideInInspector]
    public int objective_complete;
    [HideInInspector]
    public int mission_complete;
    [HideInInspector]
    public int mission_fail;
    [HideInInspector]
    public int switch_train;
    [HideInInspector]
    public int crane;
    [HideInInspector]
    public int repair;
    [HideInInspector]
    public int braker;
    [HideInInspector]
    public int main_rail_knock;
    [HideInInspector]
    public int rotation_switch_stop;
    [HideInInspector]
    public int rotation_switch_engine;
    [HideInInspector]
    public int thunder;
    [HideInInspector]
    public int thunder_long;
    [HideInInspector]
    public int brakedown;
    [HideInInspector]
    public int snowplow;
    [HideInInspector]
    public int snowplow_niz;
    [HideInInspector]
    public int snowplow_clean;

    /// <summary>
    /// Assigned in Start from the object named train; CreateSources reads its engine_sound, so it
    /// must be set before that call.
    /// </summary>
    public MainTrain maintrain;
    /// <summary>
    /// Maps the name of each positional sound to its index. Only positional entries are added, so a
    /// lookup by any other name throws, and a duplicate positional name makes Add throw.
    /// </summary>
    public System.Collections.Generic.Dictionary<string,int> sounddict = new System.Collections.Generic.Dictionary<string, int>();

    DummyTrain[] dummytrains;
    /// <summary>
    /// Per-dummy sources, each index matching dummytrains; built in Start by set_to_dummy.
    /// </summary>
    AudioSource[] DummyEngineSourse;
    AudioSource[] DummyBrakeSourse;
    AudioSource[] DummyKnockSource;
    AudioSource[] Positional_Sound;
    /// <summary>
    /// UI_Sound is 2D and pauses with the listener; UI_Sound_Unpaused also ignores listener pause,
    /// so it is heard while AudioListener.pause is set.
    /// </summary>
    AudioSource UI_Sound;
    AudioSource UI_Sound_Unpaused;
    /// <summary>
    /// Last-seen near_main_status and engine_force_mult for each dummy; Update compares against
    /// them so sources start or stop only on a change. Dummy_engine_force_mult_last starts at 0, so
    /// the first nonzero force counts as a change.
    /// </summary>
    bool[] near_main_status_last;
    float[] Dummy_engine_force_mult_last;
    /// <summary>
    /// Last brake_force_mult that started or stopped the main brake sound; starts at 0.
    /// </summary>
    float brake_force_mult_last;
    /// <summary>
    /// Current level of the snowplow_clean fade, written every frame by PlaySnowplowClean and left
    /// at 0 when it ends.
    /// </summary>
    public float snowplowVolume;
    /// <summary>
    /// Needs sounds loaded and maintrain set. The global FX volume comes from controls before any
    /// source is made.
    /// </summary>
    void CreateSources()
    {
        AudioListener.volume = GameObject.Find("Interface Camera").GetComponent<controls>().fxvolume_value;
        Positional_Sound = new AudioSource[num_of_Positional_sources];
        // The first pool source goes on the existing Positional_sound_0 object; the rest are
        // clones of that object, so they copy its new AudioSource, share its parent and are named
        // _1 to _7.
        for (int i = 0;i < num_of_Positional_sources;i++)
        {
            if (i == 0)
            {
                Positional_Sound[i] = GameObject.Find("Positional_sound_0").AddComponent<AudioSource>();
            }
            else
            {
                Positional_Sound[i] = Instantiate(Positional_Sound[0].gameObject).GetComponent<AudioSource>();
                Positional_Sound[i].transform.parent = Positional_Sound[0].transform.parent;
                Positional_Sound[i].gameObject.name = "Positional_sound_" + i.ToString();
            }
            // Pool sources are fully 3D with a linear fade to silence at 500 units; each play call
            // overrides maxDistance.
            Positional_Sound[i].spatialBlend = 1;
            Positional_Sound[i].maxDistance = 500;
            Positional_Sound[i].rolloffMode = AudioRolloffMode.Linear;
            Positional_Sound[i].loop = false;
            Positional_Sound[i].playOnAwake = false;
        }
        UI_Sound = gameObject.AddComponent<AudioSource>();
        UI_Sound.spatialBlend = 0;
        UI_Sound.loop = false;
        UI_Sound.playOnAwake = false;

        UI_Sound_Unpaused = gameObject.AddComponent<AudioSource>();
        UI_Sound_Unpaused.spatialBlend = 0;
        UI_Sound_Unpaused.loop = false;
        UI_Sound_Unpaused.playOnAwake = false;
        UI_Sound_Unpaused.ignoreListenerPause = true;

        // Each entry is routed by Set_To_Gameobject. Cases that continue get no source of their
        // own here: dummy sources come from set_to_dummy, the blocker source from set_to_blockers,
        // and UI and positional clips play through the shared sources. They skip the name switch
        // and the parameter copy below; cases that break reach both.
        for (int i = 0; i < sounds.Length; i++)
        {
            Sound s = sounds[i];
            switch (s.Set_To_Gameobject)
            {
                case "dummy":
                    continue;
                case "main":
                    // Only the entry whose name equals the main train's engine_sound gets a
                    // source; other main entries keep none, and the parameter copy skips them.
                    if (maintrain.engine_sound == s.name)
                    {
                        s.source = GameObject.Find("Main_train_sound").AddComponent<AudioSource>();
                        main_engine_source = i;
                    }
                    break;
                case "main_idle":
                    // All main_* sources sit on the one Main_train_sound object, so they share its
                    // position.
                    s.source = GameObject.Find("Main_train_sound").AddComponent<AudioSource>();
                    main_idle_source = i;
                    break;
                case "main_brake":
                    s.source = GameObject.Find("Main_train_sound").AddComponent<AudioSource>();
                    main_brake_source = i;
                    break;
                case "main_noise":
                    s.source = GameObject.Find("Main_train_sound").AddComponent<AudioSource>();
                    main_noise_source = i;
                    break;
                case "main_rail_knock":
                    s.source = GameObject.Find("Main_train_sound").AddComponent<AudioSource>();
                    main_rail_knock = i;
                    break;
                case "main_secondary_engine":
                    s.source = GameObject.Find("Main_train_sound").AddComponent<AudioSource>();
                    main_engine_source_secondary = i;
                    break;
                case "blocker":
                    blocker = i;
                    continue;
                // UI entries only record their index. bonus_speed_down is also matched in the
                // positional list, so whichever entry appears later in the JSON sets the field.
                case "UI":
                    switch (s.name)
                    {
                        case "alert_green":
                            alert_green = i;
                            break;
                        case "alert_yellow":
                            alert_yellow = i;
                            break;
                        case "alert_red":
                            alert_red = i;
                            break;
                        case "alert_opendoor":
                            alert_opendoor = i;
                            break;
                        case "bonus_speed_down":
                            bonus_speed_down = i;
                            break;
                        case "arrow_switch":
                            arrow_switch = i;
                            break;
                        case "side_switch":
                            side_switch = i;
                            break;
                        case "menu_click":
                            menu_click = i;
                            break;
                        case "objective_complete":
                            objective_complete = i;
                            break;
                        case "mission_complete":
                            mission_complete = i;
                            break;
                        case "mission_fail":
                            mission_fail = i;
                            break;
                        case "switch_train":
                            switch_train = i;
                            break;
                    }
                    continue;
                case "positional":
                    // Every positional entry is added to sounddict, including names not matched
                    // below.
                    sounddict.Add(s.name, i);
                    switch (s.name)
                    {
                        case "hit_hard":
                            hit_hard = i;
                            break;
                        case "hit_soft":
                            hit_soft = i;
                            break;
                        case "door_open":
                            door_open = i;
                            break;
                        case "door_close":
                            door_close = i;
                            break;
                        case "bonus_speed_down":
                            bonus_speed_down = i;
                            break;
                        case "bonus_speed_up":
                            bonus_speed_up = i;
                            break;
                        case "wagon_hitch":
                            wagon_hitch = i;
                            break;
                        case "svistok":
                            svistok = i;
                            break;
                        case "tifon":
                            tifon = i;
                            break;
                        case "svistok_steam":
                            svistok_steam = i;
                            break;
                        case "train_crane":
                            crane = i;
                            break;
                        case "train_repair":
                            repair = i;
                            break;
                        case "braker":
                            braker = i;
                            break;
                        case "rotation_switch_stop":
                            rotation_switch_stop = i;
                            break;
                        case "rotation_switch_engine":
                            rotation_switch_engine = i;
                            break;
                        case "thunder":
                            thunder = i;
                            break;
                        case "thunder_long":
                            thunder_long = i;
                            break;
                        case "brakedown":
                            brakedown = i;
                            break;
                        case "snowplow_clean":
                            snowplow_clean = i;
                            break;
                        case "snowplow":
                            snowplow = i;
                            break;
                        case "snowplow_niz":
                            snowplow_niz = i;
                            break;
                    }
                    continue;
                default:
                    // Any other group gets a source on the manager's own GameObject.
                    s.source = gameObject.AddComponent<AudioSource>();
                    break;
            }
            switch (s.name)
            {
                // Music volume is pre-scaled by the music slider value (base 0.8, slider 0.5 gives
                // 0.4). It ignores both listener pause and listener volume, so the FX setting and
                // the pause set in Start do not affect it, and the parameter copy below skips
                // volume for it to keep that scaling.
                case "main_music":
                    s.source.volume = s.volume * GameObject.Find("Interface Camera").GetComponent<controls>().musicvolume_value;
                    s.source.ignoreListenerPause = true;
                    s.source.ignoreListenerVolume = true;
                    music = i;
                    break;
                case "ambient":
                    ambient = i;
                    break;
            }

            //SET SOUND PARAMETERS FROM JSON
            if (s.source)
            {
                s.source.clip = s.clip;
                if (s.name != "main_music") s.source.volume = s.volume;
                s.source.pitch = s.pitch;
                s.source.loop = s.loop;
                s.source.playOnAwake = s.play_on_awake;
                s.source.spatialBlend = s.spatial_blend;
                s.source.maxDistance = s.maxDistance;
                // Rolloff is always linear, whatever the JSON holds.
                s.source.rolloffMode = AudioRolloffMode.Linear;
            }
        }
       

        


    }
    /// <summary>
    /// Linear search that returns the first index whose name matches, or -1 when none does.
    /// </summary>
    public int find_sound_num(string name)
    {
        for (int i = 0; i < sounds.Length; i++)
        {
            if (sounds[i].name == name) return i;
        }
        return -1;
    }
 

    /// <summary>
    /// Adds a source for the first sound called name onto the middle child of dummy (with 5
    /// children, 5/2 gives index 2), so dummy needs at least one child and name must exist in
    /// sounds. Each call overwrites that Sound's source, so sounds keeps only the last dummy's
    /// source and callers must keep the returned one.
    /// </summary>
    public AudioSource set_to_dummy(GameObject dummy, string name)
    {
        Sound s = Array.Find(sounds, sound => sound.name == name);

        int count = dummy.transform.childCount;
        s.source = dummy.transform.GetChild(count/2).gameObject.AddComponent<AudioSource>();
        s.source.clip = s.clip;
        s.source.volume = s.volume;
        s.source.pitch = s.pitch;
        s.source.loop = s.loop;
        s.source.playOnAwake = s.play_on_awake;
        s.source.spatialBlend = s.spatial_blend;
        s.source.maxDistance = s.maxDistance;
        s.source.rolloffMode = AudioRolloffMode.Linear;
        return s.source;
    }
    /// <summary>
    /// Gives every active child of the tupiki object its own blocker source at a tenth of the JSON
    /// volume, starts it and hands it to that child's Blocker component; inactive children get
    /// nothing. As in set_to_dummy, sounds[blocker].source ends up as the last source made.
    /// </summary>
    void set_to_blockers()
    {
        if (GameObject.Find("tupiki"))
        {
            for (int i = 0; i < GameObject.Find("tupiki").transform.childCount; i++)
            {
                Sound s = sounds[blocker];
                if (GameObject.Find("tupiki").transform.GetChild(i).gameObject.activeSelf)
                {
                    s.source = GameObject.Find("tupiki").transform.GetChild(i).gameObject.AddComponent<AudioSource>();
                    s.source.clip = s.clip;
                    s.source.volume = s.volume * 0.1f;
                    s.source.pitch = s.pitch;
                    s.source.loop = s.loop;
                    s.source.playOnAwake = s.play_on_awake;
                    s.source.spatialBlend = s.spatial_blend;
                    s.source.maxDistance = s.maxDistance;
                    s.source.rolloffMode = AudioRolloffMode.Linear;
                    s.source.Play();
                    GameObject.Find("tupiki").transform.GetChild(i).gameObject.GetComponent<Blocker>().audiosource = s.source;
                }

            }
        }
        

    }

    /// <summary>
    /// Play and Stop act on the entry's own source, so they need an entry that got one in
    /// CreateSources, such as music, ambient, main_* or default-group entries.
    /// </summary>
    public void Play(int num)
    {
        sounds[num].source.Play();
    }
    public void Stop(int num)
    {
        sounds[num].source.Stop();
    }

    /// <summary>
    /// Plays a one-shot on the first free pool source and attaches that source to gameobject so the
    /// sound follows it. A call within 0.3 of the last accepted call by ctrl.timer is dropped, and
    /// timer_last is shared with Play_Positional_Sound, so either method can suppress the other
    /// briefly. ctrl is set in Start, so this needs Start to have run.
    /// </summary>
    public void Play_Positional_Sound_Parented(int num, GameObject gameobject, float distance, float volume)
    {
        if (Mathf.Abs(timer_last - ctrl.timer) < 0.3f)
        {
            return;
        }
        else
        {
            timer_last = ctrl.timer;
        }

        for (int i = 0; i < num_of_Positional_sources; i++)
        {
            if (!Positional_Sound[i].isPlaying)
            {
                Positional_Sound[i].gameObject.transform.position = gameobject.transform.position;
                // The source stays parented to this object until a later call reuses it.
                Positional_Sound[i].gameObject.transform.parent = gameobject.transform;
                Positional_Sound[i].maxDistance = distance;
                Positional_Sound[i].volume = volume;
                Positional_Sound[i].PlayOneShot(sounds[num].clip);
                return;
            }

        }
    }
    /// <summary>
    /// Takes a free pool source without the timer check and loads the clip and loop flag at volume
    /// 0. Playback starts only through the coroutines for rotation_switch_engine or snowplow_clean;
    /// for any other num the source is set up but stays silent and free.
    /// </summary>
    public void Play_Positional_Sound_Parented_by_Type(int num, GameObject gameobject, float distance, float volume)
    {
        for (int i = 0; i < num_of_Positional_sources; i++)
        {
            if (!Positional_Sound[i].isPlaying)
            {
                Positional_Sound[i].gameObject.transform.position = gameobject.transform.position;
                Positional_Sound[i].gameObject.transform.parent = gameobject.transform;
                Positional_Sound[i].maxDistance = distance;
                Positional_Sound[i].volume = 0f;
                Positional_Sound[i].clip = sounds[num].clip;
                Positional_Sound[i].loop = sounds[num].loop;
                if(num == rotation_switch_engine)
                {
                    StartCoroutine(PlayRotationSwitchEngine(i, volume));
                }
                if (num == snowplow_clean)
                {
                    StartCoroutine(PlaySnowplowClean(i, volume));
                }
                return;
            }

        }
    }

    /// <summary>
    /// Raises volume by 1 per second, capped at volume, while rotation_switch.RS.is_rotating holds
    /// (a cap of 0.6 is reached after 0.6 s), then stops the source once rotation ends.
    /// </summary>
    System.Collections.IEnumerator PlayRotationSwitchEngine(int source_index, float volume)
    {
        Positional_Sound[source_index].Play();
        while (rotation_switch.RS.is_rotating)
        {
            Positional_Sound[source_index].volume += Time.deltaTime;
            Positional_Sound[source_index].volume = Mathf.Clamp(Positional_Sound[source_index].volume, 0f, volume);
            yield return null;
        }
        Positional_Sound[source_index].Stop();
    }

    /// <summary>
    /// Fades from 0.05 down by 0.6 per second until the level is at or below 0.01, which takes
    /// about 0.067 s (0.04 / 0.6). volume only caps the level, so a volume below 0.05 starts the
    /// fade lower.
    /// </summary>
    System.Collections.IEnumerator PlaySnowplowClean(int source_index, float volume)
    {
        Positional_Sound[source_index].Play();

        snowplowVolume = 0.05f;
        while (snowplowVolume > 0.01f)
        {

            snowplowVolume -= Time.deltaTime*0.6f;
            snowplowVolume = Mathf.Clamp(snowplowVolume, 0f, volume);
            Positional_Sound[source_index].volume = snowplowVolume;
            yield return null;
        }
        snowplowVolume = 0f;
        Positional_Sound[source_index].Stop();
    }

    controls ctrl;
    float timer_last;
    /// <summary>
    /// Uses the same pool search as the parented version, but the source is detached and placed at
    /// pos, with a 0.1 window on the shared timer_last.
    /// </summary>
    public void Play_Positional_Sound(int num, Vector3 pos, float distance, float volume)
    {

        if (Mathf.Abs(timer_last - ctrl.timer) < 0.1f)
        {
            return;
        }
        else
        {
            timer_last = ctrl.timer;
        }

        for (int i = 0; i < num_of_Positional_sources; i++)
        {
            if (!Positional_Sound[i].isPlaying)
            {
                Positional_Sound[i].gameObject.transform.parent = null;
                Positional_Sound[i].gameObject.transform.position = pos;
                Positional_Sound[i].maxDistance = distance;
                Positional_Sound[i].volume = volume;
                Positional_Sound[i].PlayOneShot(sounds[num].clip);
                return;
            }
            
        }
    }
    /// <summary>
    /// volumescale multiplies the source's own volume for this shot only.
    /// </summary>
    public void Play_UI_Sound(int num, float volumescale)
    {
        UI_Sound.PlayOneShot(sounds[num].clip, volumescale);
    }
    /// <summary>
    /// Plays through the source that ignores listener pause, so the sound is heard while the game
    /// is paused.
    /// </summary>
    public void Play_UI_Sound_Unpaused(int num)
    {
        UI_Sound_Unpaused.PlayOneShot(sounds[num].clip);
    }
    /// <summary>
    /// Swaps the engine clip to maintrain.engine, the index set in Start from engine_sound, and
    /// restarts playback; the source keeps its current volume.
    /// </summary>
    public void Smitch_Main_Train_Sound()
    {
        sounds[main_engine_source].source.Stop();
        sounds[main_engine_source].source.clip = sounds[maintrain.engine].clip;
        sounds[main_engine_source].source.Play();
    }
    /// <summary>
    /// Starts another engine clip on the secondary source from silence; Update ramps it up while
    /// ctrl.soundSecondaryEngineIndex is not -1.
    /// </summary>
    public void Smitch_Main_Train_Sound_Secondary(int engine)
    {
        sounds[main_engine_source_secondary].source.volume = 0f;
        sounds[main_engine_source_secondary].source.Stop();
        sounds[main_engine_source_secondary].source.clip = sounds[engine].clip;
        sounds[main_engine_source_secondary].source.Play();
    }
    /// <summary>
    /// Setting volume to 0 makes a later start ramp up from silence.
    /// </summary>
    public void Stop_Main_Train_Sound_Secondary()
    {
        sounds[main_engine_source_secondary].source.volume = 0f;
        sounds[main_engine_source_secondary].source.Stop();
    }

    void Awake()
    {
        // A second manager destroys itself; AM keeps the first one.
        if (AM != null)
        {
            Destroy(this);
        }
        else
        {
            AM = this;
        }


    }

    void OnDestroy()
    {
        // Clears the static reference only when the registered manager goes.
        if (AM == this)
        {
            AM = null;
        }
    }

    /// <summary>
    /// Reads the Sounds text asset from Resources, parses it with JsonHelper into sounds, then
    /// loads each clip from Resources/sounds by filename; a file that doesn't load leaves clip null
    /// because of the as cast.
    /// </summary>
    private void LoadSounds()
    {
        string jsonFile = ((TextAsset)Resources.Load("Sounds")).text;

        sounds = JsonHelper.FromJson<Sound>(jsonFile);
        for (int i = 0; i < sounds.Length; i++)
        {
            sounds[i].clip = Resources.Load("sounds/" + sounds[i].filename) as AudioClip;
        }
    }
    void Start()
    {
        LoadSounds();
        ctrl = GameObject.Find("Interface Camera").GetComponent<controls>();
        maintrain = GameObject.Find("train").GetComponent<MainTrain>();

        CreateSources();
      
        // Every MainTrain in the scene gets its engine index by name and its svistok and tifon
        // indices from sounddict, so those names must be positional entries.
        MainTrain[] maintrains = FindObjectsOfType<MainTrain>();
        for(int i = 0;i< maintrains.Length;i++)
        {
            maintrains[i].engine = find_sound_num(maintrains[i].engine_sound);
            maintrains[i].svistok = sounddict[maintrains[i].svistok_sound];
            maintrains[i].tifon = sounddict[maintrains[i].tifon_sound];
        }
        
        // Pauses all listener-bound audio; music and UI_Sound_Unpaused ignore the pause and keep
        // playing.
        AudioListener.pause = true;

        dummytrains = FindObjectsOfType<DummyTrain>();

        // These per-dummy arrays share their indexes with dummytrains.
        DummyEngineSourse = new AudioSource[dummytrains.Length];
        DummyBrakeSourse = new AudioSource[dummytrains.Length];
        DummyKnockSource = new AudioSource[dummytrains.Length];
        near_main_status_last = new bool[dummytrains.Length];
        Dummy_engine_force_mult_last = new float[dummytrains.Length];
        for (int i = 0; i < dummytrains.Length; i++)
        {
            dummytrains[i].svistok = sounddict[dummytrains[i].svistok_sound];
            dummytrains[i].tifon = sounddict[dummytrains[i].tifon_sound];

            near_main_status_last[i] = dummytrains[i].near_main_status;

            // Engine and knock sources start silent and play now only if the dummy is already near
            // the main train; the brake source is left stopped for Update to start.
            DummyEngineSourse[i] = set_to_dummy(dummytrains[i].gameObject, dummytrains[i].engine_sound);
            DummyEngineSourse[i].volume = 0;
            DummyKnockSource[i] = set_to_dummy(dummytrains[i].gameObject, "rail_knock_dummy");
            DummyKnockSource[i].volume = 0;
            if (near_main_status_last[i])
            {
                DummyEngineSourse[i].Play();
                DummyKnockSource[i].Play();
            }
            DummyBrakeSourse[i] = set_to_dummy(dummytrains[i].gameObject, "dummybrake");
            DummyBrakeSourse[i].volume = 0;
            
        }
        // Needs the blocker index set by CreateSources.
        set_to_blockers();


        // Music plays only if the music slider is above 0.05; ambient always starts.
        if (GameObject.Find("Interface Camera").GetComponent<controls>().musicvolume_value > 0.05f) Play(music);
        Play(ambient);

        
        // Engine, idle, noise and rail knock loop from the start, with engine, noise and knock at
        // volume 0 so Update can fade them in; the brake source is started only by Update when
        // brake_force_mult changes.
        sounds[main_engine_source].source.Play();
        sounds[main_engine_source].source.volume = 0;
        sounds[main_idle_source].source.Play();
        sounds[main_noise_source].source.Play();
        sounds[main_noise_source].source.volume = 0;
        sounds[main_brake_source].source.volume = 0;
        sounds[main_rail_knock].source.Play();
        sounds[main_rail_knock].source.volume = 0;
    }

   
    void Update()
    {
        // Engine volume moves up by deltaTime each frame while engine force times power is
        // positive and down otherwise; AudioSource clamps volume to 0..1, so a full fade takes
        // about one second. Pitch follows speed as a fraction of max speed.
        sounds[main_engine_source].source.volume += maintrain.engine_force_mult * maintrain.power_mult > 0 ? Time.deltaTime : -Time.deltaTime;
        sounds[main_engine_source].source.pitch = Mathf.Lerp(maintrain.enginePitchMin, maintrain.enginePitchMax, maintrain.speed * maintrain.max_speed_invert);

        // Idle fades out linearly with speed and is silent from speed 10 (speed 4 gives 0.6);
        // noise reaches full volume at speed 100.
        sounds[main_idle_source].source.volume = Mathf.Lerp(1f, 0, maintrain.speed * 0.1f);

        sounds[main_noise_source].source.volume = Mathf.Lerp(0f, 1f, maintrain.speed * 0.01f);
        
        sounds[main_brake_source].source.volume += maintrain.brake_force_mult > 0 ? Time.deltaTime : -Time.deltaTime;

        // Knock reaches full volume by speed 10 and is then damped as speed grows. At speed 50 the
        // volume is 1 × Lerp(1, 0.2, 0.35) = 0.72 and the pitch is 0.3 + 1.9 × 0.35 = 0.965; both
        // curves stop changing near speed 143.
        sounds[main_rail_knock].source.volume = Mathf.Lerp(0f, 1f, maintrain.speed * 0.1f)*Mathf.Lerp(1f,0.2f,maintrain.speed*0.007f);
        sounds[main_rail_knock].source.pitch = Mathf.Lerp(0.3f, 2.2f, maintrain.speed * 0.007f);

        // During a crash brake most sources lose 2 per second, outpacing the 1 per second ramps
        // above, and knock is cut to 40% every frame.
        if (maintrain.crash_brake_force > 0)
        {
            
            sounds[main_engine_source].source.volume -= 2f * Time.deltaTime;
            sounds[main_idle_source].source.volume -= 2f * Time.deltaTime;
            sounds[main_noise_source].source.volume -= 2f * Time.deltaTime;
            sounds[main_brake_source].source.volume -= 2f * Time.deltaTime;
            sounds[main_engine_source_secondary].source.volume -= 2f * Time.deltaTime;
            sounds[main_rail_knock].source.volume *= 0.4f;
        }
        // The brake clip starts or stops only when brake_force_mult has moved more than 0.8 from
        // the value last acted on, so small changes do not retrigger it.
        if(Mathf.Abs(brake_force_mult_last - maintrain.brake_force_mult) > 0.8f)
        {
            brake_force_mult_last = maintrain.brake_force_mult;
            if (brake_force_mult_last > 0)
            {
                sounds[main_brake_source].source.Play();
            }
            else
            {
                sounds[main_brake_source].source.Stop();
            }
        }
        // Below speed 10 the brake volume is scaled by speed/10 every frame (speed 5 halves it
        // each frame), so it dies out as the train stops.
        if (maintrain.speed < 10f)
        {
            sounds[main_brake_source].source.volume *= maintrain.speed * 0.1f;
        }
        // -1 means no secondary engine. Otherwise the chosen train in
        // ctrl.mainTrainsInCurrentTrain drives the secondary source the same way as the main
        // engine, but its pitch uses the main train's speed.
        if(ctrl.soundSecondaryEngineIndex != -1)
        {
            sounds[main_engine_source_secondary].source.volume += ctrl.mainTrainsInCurrentTrain[ctrl.soundSecondaryEngineIndex].engine_force_mult * ctrl.mainTrainsInCurrentTrain[ctrl.soundSecondaryEngineIndex].power_mult > 0 ? Time.deltaTime : -Time.deltaTime;
            sounds[main_engine_source_secondary].source.pitch = Mathf.Lerp(ctrl.mainTrainsInCurrentTrain[ctrl.soundSecondaryEngineIndex].enginePitchMin, ctrl.mainTrainsInCurrentTrain[ctrl.soundSecondaryEngineIndex].enginePitchMax, maintrain.speed * ctrl.mainTrainsInCurrentTrain[ctrl.soundSecondaryEngineIndex].max_speed_invert);
        }

        


            // For each dummy, a change in near_main_status either starts the engine or brake
            // source (chosen by engine force) together with knock, or stops all three; disabled
            // sources are not started.
            for (int i = 0; i < dummytrains.Length; i++)
        {
            if(near_main_status_last[i] != dummytrains[i].near_main_status)
            {
                near_main_status_last[i] = dummytrains[i].near_main_status;
                if (near_main_status_last[i])
                {
                    if (dummytrains[i].engine_force_mult > 0)
                    {
                        if (DummyEngineSourse[i].enabled) DummyEngineSourse[i].Play();
                    }
                    else
                    {
                        if (DummyBrakeSourse[i].enabled) DummyBrakeSourse[i].Play();
                    }
                    DummyKnockSource[i].Play();
                }
                else
                {
                    DummyEngineSourse[i].Stop();
                    DummyBrakeSourse[i].Stop();
                    DummyKnockSource[i].Stop();
                }
            }
            // While the dummy is near, a change in engine_force_mult swaps between the engine and
            // brake sources.
            if (dummytrains[i].near_main_status) 
            {
                if (Dummy_engine_force_mult_last[i] != dummytrains[i].engine_force_mult)
                {
                    Dummy_engine_force_mult_last[i] = dummytrains[i].engine_force_mult;
                    if(Dummy_engine_force_mult_last[i] > 0)
                    {
                        if (DummyEngineSourse[i].enabled)DummyEngineSourse[i].Play();
                        DummyBrakeSourse[i].Stop();
                    }
                    else
                    {
                        DummyEngineSourse[i].Stop();
                        if (DummyBrakeSourse[i].enabled) DummyBrakeSourse[i].Play();
                    }
                }

                // Knock uses the same speed curve as the main train and stops at speed 0.1 or
                // below.
                if (dummytrains[i].speed > 0.1f)
                {
                    DummyKnockSource[i].volume = Mathf.Lerp(0f, 1f, dummytrains[i].speed * 0.1f) * Mathf.Lerp(1f, 0.2f, dummytrains[i].speed * 0.007f);
                    DummyKnockSource[i].pitch = Mathf.Lerp(0.3f, 2.2f, dummytrains[i].speed * 0.007f);
                    if (!DummyKnockSource[i].isPlaying) DummyKnockSource[i].Play();
                }
                else if (DummyKnockSource[i].isPlaying)
                {
                    DummyKnockSource[i].Stop();
                }
                // Engine and brake volumes move in opposite directions by deltaTime, so one fades
                // in as the other fades out.
                DummyEngineSourse[i].volume += dummytrains[i].engine_force_mult *dummytrains[i].power_mult > 0 ? Time.deltaTime : -Time.deltaTime;
                DummyBrakeSourse[i].volume -= dummytrains[i].engine_force_mult * dummytrains[i].power_mult > 0 ? Time.deltaTime : -Time.deltaTime;

                if (dummytrains[i].speed < 10f)
                {
                    DummyBrakeSourse[i].volume *= dummytrains[i].speed * 0.1f;
                }

                if (dummytrains[i].crash_brake_force > 0)
                {
                    DummyEngineSourse[i].volume -= 2f * Time.deltaTime;
                    DummyBrakeSourse[i].volume -= 2f * Time.deltaTime;
                    DummyKnockSource[i].volume *= 0.4f;
                }
            }
        }
    }
}

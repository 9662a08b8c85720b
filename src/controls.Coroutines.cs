/*
 * Runs the hint and timed-effect coroutines of the controls class, and declares its settings,
 * colors, UI references and state fields. mission_auto_help checks once a second whether
 * currentTarget has changed. For each target type it queues localized hints through
 * ScreenMessages, based on train speed, door state and PathAnalizer station checks. It starts
 * check_last_wagon_in_target and use_map_shower, which report back through the
 * last_wagon_in_target and use_map_showed fields. TimeOfTheDayCoroutine cycles timeOfDay through
 * four phases, SedimentControl plays random thunder, and Highlight_Button animates a focus ring
 * for three seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using Newtonsoft.Json;

public partial class controls : MonoBehaviour, IDataPersistence {

	int cameranumber = 3;
	int camerapointnumber = 3;
	
	[HideInInspector]
	public int score_positive_shock = 10;
	[HideInInspector]
	public int score_negative_shock = -10;
	/// <summary>
	/// Signed point amounts for scored events; the negative values here are penalties.
	/// </summary>
	int score_free_train_connect = 100;
	int score_free_train_transportation = 200;
	int score_passenger_transportation = 200;
	int score_open_door_penalty = -50;
	int score_crazy_train_stop = 400;
	int score_horn = 30;
	int score_recovery = 200;
	int score_repair = 100;

	float timeMult = 1f;

	/// <summary>
	/// Sized 60 at construction: static initializers run before instance ones, so Max_wagon_count
	/// is already set even though it is declared below.
	/// </summary>
	public MainTrain[] mainTrainsInCurrentTrain = new MainTrain[Max_wagon_count];
	public int soundSecondaryEngineIndex = -1;

    public static int Max_wagon_count = 60;

	float reversed_last_time = -1f;

    /// <summary>
    /// Cached waits, reused on every yield so that each loop pass does not allocate a new
    /// WaitForSeconds. The 5.1 s wait is just over the duration of 5 passed with the hints that
    /// come before it.
    /// </summary>
    private WaitForSeconds delay_5sec = new WaitForSeconds(5.1f);
    private WaitForSeconds delay = new WaitForSeconds(2f);
	private WaitForSeconds time_check_delay = new WaitForSeconds(1f);
	private WaitForSeconds check_open_door_delay = new WaitForSeconds(2f);
	private WaitForSeconds fuel_check_delay = new WaitForSeconds(1f);
	private WaitForSeconds speed_check_delay = new WaitForSeconds(0.5f);

	private float difficulty_train_prop_easy = 0.5f;
	private float difficulty_train_prop_medium = 0.75f;
	private float difficulty_train_prop_hard = 1f;

	private float difficulty_blocker_prop_easy = 0.2f;
	private float difficulty_blocker_prop_medium = 0.5f;
	private float difficulty_blocker_prop_hard = 1f;

	/// <summary>
	/// Mission hint loop that runs forever, one pass per second. Each target gets its first hints
	/// when the change of currentTarget is seen. Follow-up hints come later, once the train meets
	/// the conditions they wait for.
	/// </summary>
	IEnumerator mission_auto_help ()
    {
		int last_target = -1;
		int target_1_station_message = -1;
		int target_0_station_message = -1;
		bool stop_last_wagons_showed = false;

		// Decides whether the click-to-choose decoupling hint follows the disconnect hint when a
		// target begins; level mission_10 turns it off.
		bool mission_with_disconnect_wagon_choose = true;

		if (Full_level_name == "mission_10")
        {
			mission_with_disconnect_wagon_choose = false;
		}

		while (true)
		{
			// A new target resets every per-target flag, including the shared
			// last_wagon_in_target, before the new check coroutine below starts setting it again.
			if (last_target != currentTarget)
			{
				last_target = currentTarget;
				target_1_station_message = -1;
				target_0_station_message = -1;
				stop_last_wagons_showed = false;
				last_wagon_in_target = false;

				// For type 0 with a negative timeLimit, target_0_station_message 0 means the
				// open-door follow-up still waits for the train to stop at the right station; 1
				// means it was shown.
				if ((targets[currentTarget].type == 0) && (targets[currentTarget].timeLimit < 0))
				{
					target_0_station_message = 0;
					if (pathanalizer.check_train_is_on_station() && pathanalizer.check_train_is_near_right_station(targets[currentTarget].station, targets[currentTarget].path))
					{
						ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["message_opendoor"], 0, 4f);
					}
					else
					{
						// Off the right station with the doors open, the close-door hint is queued
						// before the go-to-target hint.
						if (train.doors_status)
						{
							ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["message_closedoor"], 0, 4f);
						}
						if (pathanalizer.get_station_type_by_target_num(currentTarget) == 3)
						{
							ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["message_gototargetsiding"], 0, 5);
						}
						else
						{
							ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["message_gototargetstation"], 0, 5);
						}
					}
				}

				if (targets[currentTarget].type == 2)
				{
					ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["message_connecttargetwagons"], 0, 5);
				}

				// For type 1, target_1_station_message stays 0 while the wagons are not yet on the
				// target station. It becomes 1 once the disconnect hint is shown, so each target
				// gives that hint once.
				if (targets[currentTarget].type == 1)
				{
					// Started by name. It polls once a second and sets last_wagon_in_target, which
					// the stop hint further down reads.
					StartCoroutine("check_last_wagon_in_target");

					if (!pathanalizer.check_wagons_of_maintrain_is_on_station(currentTarget))
					{
						if (train.doors_status)
						{
							ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["message_closedoor"], 0, 4f);
						}
						target_1_station_message = 0;
						if (pathanalizer.get_station_type_by_target_num(currentTarget) == 3)
						{
							ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["message_gototargetsiding"], 0, 5);
						}
						else
						{
							ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["message_gototargetstation"], 0, 5);
						}
					}
					else
					{
						target_1_station_message = 1;
						// Wagon count before the wait. If it is unchanged 5.1 s later, the player
						// has not decoupled yet and the click hint follows. Example: 8 wagons
						// before and 8 after shows it; 5 after does not.
						int Real_wagon_count_last = train.Real_wagon_count;
						// Equal lengths of wagons_tc and wagons_tc_full select the all-wagons
						// hint; a shorter wagons_tc selects the highlighted-wagons hint.
						if (targets[currentTarget].wagons_tc.Length == targets[currentTarget].wagons_tc_full.Length)
						{
							ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["message_disconnectallwagons"], 0, 5);
							// Yielding here pauses the whole loop, so no other check runs during
							// these 5.1 s.
							yield return delay_5sec;
							if ((mission_with_disconnect_wagon_choose) && (Real_wagon_count_last == train.Real_wagon_count))
                            {
								ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["message_choosedisconnectpointbyclick"], 0, 5);
							}
						}
						else
						{
							ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["message_disconnectwagonshighlighted"], 0, 5);
							yield return delay_5sec;
							if ((mission_with_disconnect_wagon_choose) && (Real_wagon_count_last == train.Real_wagon_count))
							{
								ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["message_choosedisconnectpointbyclick"], 0, 5);
							}
						}
					}
				}

				// use_map_shower sets use_map_showed as soon as it starts, so a second target
				// change during its 5 s wait does not start another one.
				if (!use_map_showed)
				{
					StartCoroutine("use_map_shower");
				}

				if (targets[currentTarget].type == 5)
				{
					ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["message_movelocomotive"], 0, 5);
				}

				// Type 6 reads wagons_tc[0], so such targets need at least one entry.
				// collision_type 1 gives the click-the-train hints, with the map variant when
				// station is 2; any other value gives the change-locomotive pair.
				if (targets[currentTarget].type == 6)
				{
					if (targets[currentTarget].wagons_tc[0].collision_type == 1)
					{
						if (targets[currentTarget].station == 2)
						{
							ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["message_clicktrainmap"], 0, 5);
						}
						else
						{
							ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["message_clicktrain"], 0, 5);
						}
					}
					else
					{
						ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["message_changemainlocomotive"], 0, 5);
						ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["message_clicktrainlong"], 0, 5);
					}
				}
			}

			// Follow-up for type 0. It is shown once the train is below 0.1 speed with doors
			// closed at the right station; state 1 then stops it repeating.
			if ((targets[currentTarget].type == 0) && (targets[currentTarget].timeLimit < 0) && (target_0_station_message == 0))
			{
				if ((train.speed < 0.1f) && (!train.doors_status) && pathanalizer.check_train_is_on_station() && pathanalizer.check_train_is_near_right_station(targets[currentTarget].station, targets[currentTarget].path))
				{
					ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["message_opendoor"], 0, 4f);
					target_0_station_message = 1;
				}
			}

			if (targets[currentTarget].type == 1)
			{
                if (!stop_last_wagons_showed)
                {
					// Shown once per target, when the signal arrow distance drops under 0.8 and
					// all wagons are already on the target.
					if ((signal_arrow_on_screen.target_dist < 0.8f) && last_wagon_in_target)
                    {
						ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["message_stop_last_wagons"], 0, 5);
						stop_last_wagons_showed = true;
					}
				}


				if (target_1_station_message == 0)
				{
					// Same disconnect hint as at target start, for trains that arrive later. It
					// needs speed under 0.1, and here the click hint does not depend on
					// mission_with_disconnect_wagon_choose.
					if ((train.speed < 0.1f) && pathanalizer.check_wagons_of_maintrain_is_on_station(currentTarget))
					{
						target_1_station_message = 1;
						int Real_wagon_count_last = train.Real_wagon_count;
						if (targets[currentTarget].wagons_tc.Length == targets[currentTarget].wagons_tc_full.Length)
						{
							ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["message_disconnectallwagons"], 0, 5);
							yield return delay_5sec;
							if ( Real_wagon_count_last == train.Real_wagon_count)
							{
								ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["message_choosedisconnectpointbyclick"], 0, 5);
							}
						}
						else
						{
							ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["message_disconnectwagonshighlighted"], 0, 5);
							yield return delay_5sec;
							if ( Real_wagon_count_last == train.Real_wagon_count)
							{
								ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["message_choosedisconnectpointbyclick"], 0, 5);
							}
						}
					}
				}
			}

			// One pass per second; any 5.1 s wait earlier in this pass adds to it.
			yield return time_check_delay;
		}
	}

	string Full_level_name = "";
	string check_train_name = "";

	bool first_play = true;

	/// <summary>
	/// A single hint shown 1 s after start, skipped for sessions loaded from a save.
	/// </summary>
	IEnumerator freehunt_help ()
    {
		if (loadedFromSave)
		{
			yield break;
		}

		yield return new WaitForSeconds(1f);
		ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["message_freehunt"], 0, 5);
	}

	IEnumerator mission_test_train_help()
	{
		yield break;
	}

	/// <summary>
	/// Two timed intro hints, skipped after loading a save. The target-wagons hint appears at 1 s
	/// with duration 5, and the map hint follows at 7 s, after the first has had its 5 s.
	/// </summary>
	IEnumerator sequence_help ()
    {
		if (loadedFromSave)
		{
			yield break;
		}
		string h = "";
		yield return new WaitForSeconds(1f);
		ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["message_gototargetwagons"], 0, 5);

		yield return new WaitForSeconds(6f);
		// Appends the localized press word and the key letter in guillemets to the map hint.
		h = " (" + LocalDictionary.dictionary["message_press"] + " «B»)";
		ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["message_usemap"] + h, 0, 5);
	}

	/// <summary>
	/// Checks every 2 s after a first 2 s wait. The first check with speed under 5 shows the hint
	/// and ends the loop, because horn_helper returns true.
	/// </summary>
	IEnumerator horn_help ()
    {
		bool message_displayed = false;
		yield return delay;
		 while (!message_displayed)
		{
			if (train.speed < 5f)
			{
				message_displayed = horn_helper();
			}
			yield return delay;
		}
	}

	bool horn_helper ()
	{
		ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["message_usehorn"], 0, 5);
		return true;
	}

	/// <summary>
	/// Once a second, until every wagon of the main train stands on the current target's path.
	/// </summary>
	IEnumerator check_last_wagon_in_target ()
	{
		while (!last_wagon_in_target)
		{
			// Writes the shared flag read by mission_auto_help. The loop ends on the first true
			// result and is started again for each new type 1 target.
			last_wagon_in_target = pathanalizer.check_wagons_of_maintrain_is_on_station(currentTarget);
			yield return time_check_delay;
		}
	}

	IEnumerator use_map_shower ()
	{
		use_map_showed = true;
		yield return new WaitForSeconds(5f);
		ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["message_usemap"], 0, 5);
	}

	/// <summary>
	/// Applies the current phase, then moves to the next one after its length: day and night last
	/// 1/dayNightDuration s, sunset and sunrise 1/sunriseSunsetDuration s.
	/// </summary>
	IEnumerator TimeOfTheDayCoroutine ()
	{
		while (true)
		{
			SetTimeOfTheDay(timeOfDay);
			SetMaterialsByTimeOfDay(timeOfDay, true);
			// Even phases wait 1/(1/360) = 360 s and odd phases 1/(1/180) = 180 s, so one full
			// cycle of 0, 1, 2, 3 and back to 0 lasts 1080 s.
			yield return new WaitForSeconds(timeOfDay % 2 == 0 ? 1f / dayNightDuration : 1f / sunriseSunsetDuration);
			// Wraps 3 back to 0, keeping timeOfDay between 0 and 3.
			timeOfDay = (timeOfDay + 1) % 4;
		}
	}

	/// <summary>
	/// Thunder every 20 to 60 s while sediments are on; none in winter.
	/// </summary>
	IEnumerator SedimentControl ()
	{
		while (true)
		{
			// The wait comes before each sound, so the first thunder plays 20 to 60 s after the
			// coroutine starts.
			yield return new WaitForSeconds(Random.Range(20f, 60f));
			if (season != 2)
			{
				// Random.Range(0, 2) on ints excludes 2, so each of the two thunder clips has even
				// odds; the sound plays at the main camera's position.
				audiomanager.Play_Positional_Sound(Random.Range(0, 2) == 0 ? audiomanager.thunder : audiomanager.thunder_long, maincamera.transform.position, audiomanager.max_main_sound_distance, 1f);
			}
		}
	}

	int targetNumSave = -1;

	string targets_text = "";

	string antialiasing = "AntiAliasing";
	string shadowquality = "ShadowQuality";
	string fxvolume = "FXVolume";
	string musicvolume = "MusicVolume";
	string cameraangle = "CameraAngle";
	string simple_terrain_shader = "Simple_Terrain_Shader";
	string realistic_mode = "Realistic_Mode";
	string use_different_wagon_color_multiplier = "Wagon_Color_Variation";
	string use_postprocess = "Post_Process";
	string available_points = "Available_Points";
	string mission_complete = "MissionComplete";
	string time_of_day_missions = "Missions_Time_Of_Day";
	string sediment_missions = "Missions_Sediment";
	string z_depth_quality = "Z_Depth_Quality";

	IEnumerator Highlight_Button (string type)
	{
		// Any type other than "target" returns here at once, so only that type reaches the
		// animation.
		if (type != "target")
		{
			yield break;
		}

		// Set for buttons inside the settings panel; closing that panel ends the animation early.
		bool button_from_setings = false;

		switch (type)
		{
			case "accelerate":

				cur_image_hl = go_image_hl;

				break;

			case "open_door":

				cur_image_hl = opened_door_image_hl;

				break;

			case "connect":

				cur_image_hl = connect_image_hl;

				break;

			case "disconnect":

				cur_image_hl = disconnect_image_hl;

				break;

			case "reverse":

				cur_image_hl = reverse_image_hl;

				break;

			case "stop":

				cur_image_hl = stop_image_hl;

				break;

			case "switch_switch":

				cur_image_hl = switch_image_hl;

				break;

			case "switch_rotation_switch":

				cur_image_hl = switch_rotation_image_hl;

				break;

			case "target":

				cur_image_hl = target_image_hl;

				break;

			case "camera":

				cur_image_hl = camera_image_hl;

				break;

			case "horn":

				cur_image_hl = horn_image_hl;

				break;

			case "map":

				cur_image_hl = map_image_hl;

				break;

			case "crane":
				cur_image_hl = crane_image_hl;

				break;

			case "settings":

				cur_image_hl = settings_image_hl;

				break;

			case "allpower":

				cur_image_hl = all_power_hl;
				button_from_setings = true;

				break;

			case "snowplow":
				cur_image_hl = snowplow_hl;
				button_from_setings = true;

				break;
		}

		focus_image.enabled = true;
		// Centers the focus ring on the chosen button's local position.
		focus_image.rectTransform.localPosition = cur_image_hl.rectTransform.localPosition;

		focus_color.a = 0;
		hl_color.a = 0;

		float anim = 0;

		while (anim < 3)
		{
			anim += Time.deltaTime;

			if (button_from_setings && (!settings_parent.activeSelf))
			{
				anim = 3f;
			}

			// Mathf.Lerp clamps its factor, so the fade term stays 1 until anim reaches 2 and
			// falls to 0 at 3, while alpha rises to 0.5 by 0.5 s. Example: anim 2.5 gives 0.5 ×
			// 0.5 = 0.25.
			focus_color.a = Mathf.Clamp(anim, 0, 0.5f) * Mathf.Lerp(1, 0, anim - 2);
			focus_image.color = focus_color;
			// SmoothStep clamps as well, so the ring radius shrinks from 1 to 0.08 over the first
			// second and then stays there.
			focus_image.material.SetFloat("_Radius", Mathf.SmoothStep(1, 0.08f, anim));

			// Sawtooth blink twice per second: anim 0.75 gives 1.5 % 1 = 0.5.
			hl_color.a = (anim * 2) % 1;
			cur_image_hl.color = hl_color;

			yield return null;
		}

		// Hides the ring and clears the button tint so nothing stays lit after the loop.
		focus_image.enabled = false;
		hl_color.a = 0;
		cur_image_hl.color = hl_color;
	}

	Vector3 horn_height = new Vector3(0, 3f, 0);

	/// <summary>
	/// Color channels are floats from 0 to 1, so 200f / 255 turns a byte value into that range.
	/// </summary>
	Color positive_shock_color = new Color(0f, 200f / 255, 1f, 1f);
	Color negative_shock_color = new Color(1f, 140f / 255, 0f, 1f);

	Color fuel_normal_color = new Color(0f, 1f, 0f, 1f);
	Color fuel_warning_color = new Color(1f, 0f, 0f, 1f);
	Color fuel_refuel_color = new Color(0f, 200f / 255, 1f, 1f);

	Color transparent_color = new Color(1f, 1f, 1f, 0f);
	Color opaque_color = new Color(1f, 1f, 1f, 1f);

	Color rotation_switch_color = new Color(1f, 1f, 1f, 0f);

	Color follow_train_status_color = new Color(1f, 1f, 1f, 0f);

	Color crane_status_lamp_color = new Color(1f, 1f, 1f, 1f);
	Color messages_status_lamp_color = new Color(1f, 1f, 1f, 1f);
	Color snowplow_status_lamp_color = new Color(1f, 1f, 1f, 1f);

	int laststatus = -1;
	int laststatus_reserve = -1;
	int laststatus_switch_next_path_reserve = 1;
	int lastpoint3 = -1;
	int last_switch = -1;
	int last_block_point_to_check = -1;
	int last_switch_state = -1;

	float lastmessagetime = -100f;

	private float loadedVersion = -1f;
	
	[System.NonSerialized]
	public float decouple_speed_limit = 0.5f;

	/// <summary>
	/// Stored as reciprocals of seconds; TimeOfTheDayCoroutine waits 1 / value.
	/// </summary>
	private static float dayNightDuration = (1f / 360f);
	private static float sunriseSunsetDuration = (1f / 180f);

	/// <summary>
	/// Four entries, as many as the values timeOfDay cycles through.
	/// </summary>
	private TimeOfDaySettings[] timeOfDaySettingsArray = new TimeOfDaySettings[4];

	/// <summary>
	/// Serializable so that arrays of it can be edited in the Inspector. The constructor leaves
	/// usesDepth at its default of false.
	/// </summary>
	[System.Serializable]
	public class TimeOfDayMaterial
	{
		public Material material;
		public bool needToSwitchOnOff;
		public byte paramToChangeType;
		public float Opacity;
		public Color Emission;
		public byte timeCheckType;
		public bool usesDepth;

		public TimeOfDayMaterial(Material _material, bool _needToSwitchOnOff, byte _paramToChangeType, float _Opacity, Color _Emission, byte _timeCheckType)
		{
			material = _material;
			needToSwitchOnOff = _needToSwitchOnOff;
			paramToChangeType = _paramToChangeType;
			Opacity = _Opacity;
			Emission = _Emission;
			timeCheckType = _timeCheckType;
		}
	}

	/// <summary>
	/// Plain data for one lighting phase. It is not marked serializable, so Unity does not store it
	/// and it has to be built in code.
	/// </summary>
	public class TimeOfDaySettings
	{
		public float lightIntensity;
		public Color lightColor;
		public Color environmentColor;
		public Color fogColor;
		public float materialOpacityMultiplier;

		public TimeOfDaySettings(float _lightIntensity, Color _lightColor, Color _environmentColor, Color _fogColor, float _materialOpacityMultiplier)
		{
			lightIntensity = _lightIntensity;
			lightColor = _lightColor;
			environmentColor = _environmentColor;
			fogColor = _fogColor;
			materialOpacityMultiplier = _materialOpacityMultiplier;
		}
	}

	private float TimeOfDayLightnessMultiplier = 0.25f;

	private int timerMinutesLast = -1;
	private int timerSecondsLast = -1;
	private int scoreIntLast = -1;
	private int currentSpeedLast = -1;
	private string timerMinutesString = "00";
	private string timerSecondsString = "00";
	public bool use_different_wagon_color_multiplier_value = true;
	public bool use_postprocess_value = true;

	public static controls CTRL;
	public bool keyboard_input_enabled;
	public bool realistic_mode_value;
	public bool simple_terrain_shader_value;
	public bool loadedFromSave;
	public float fxvolume_value = 1f;
	public float musicvolume_value = 1f;
	public float timer;
	public float score;
	public int night_mode_value;
	public int timeOfDay;
	public int z_depth_quality_value;
	public Targets[] targets;
	public TimeOfDayMaterial[] MaterialChangedByTimeofDay = new TimeOfDayMaterial[0];

	bool freeplay;
	bool free_hunt_mode;
	bool allowAllPower;
	/// <summary>
	/// Shared between mission_auto_help, which resets it for each target, and
	/// check_last_wagon_in_target, which sets it.
	/// </summary>
	bool last_wagon_in_target;
	/// <summary>
	/// Set by use_map_shower so that the map hint is started only once.
	/// </summary>
	bool use_map_showed;
	int sediment_mode_value;
	int season;
	int currentTarget;
	int time_of_day_missions_value;
	int mission_complete_value;
	int _Opacity;
	int _Emission;
	PathAnalizer pathanalizer;
	MainTrain train;

	AudioManager audiomanager;
	ObjectsGenerator objgen;
	Camera maincamera;
	Camera Minimapcamera;
	CanvasGroup transparent_interface;
	CanvasGroup top_interface;
	CanvasGroup dialog_interface;
	RectTransform signalrect;
	RectTransform door1rect;
	RectTransform door2rect;
	RectTransform dialog_btn1_rect;
	Vector2 signalstartpos;
	Vector2 signalendpos;
	Vector3 door1startpos;
	Vector3 door2startpos;
	Vector3 door1endpos;
	Vector3 door2endpos;
	Image door_1_image;
	Image door_2_image;
	Image door_status_lamp;
	Image connect_status_lamp;
	Image disconnect_status_lamp;
	Image switch_rotation_image;
	Image follow_train_lamp;
	Image headlight_lamp;
	Image insidelight_lamp;
	Image insideLight_image;
	Image all_power_image;
	Image all_power_lamp;
	Image snowplow_image;
	Image snowplow_image_lamp;
	Image settings_lamp;
	Image fuel_slider_image;
	Image speed_shock_slider_progress_image;
	Image focus_image;
	Image cur_image_hl;
	Image opened_door_image_hl;
	Image connect_image_hl;
	Image disconnect_image_hl;
	Image go_image_hl;
	Image reverse_image_hl;
	Image stop_image_hl;
	Image switch_image_hl;
	Image switch_rotation_image_hl;
	Image target_image_hl;
	Image camera_image_hl;
	Image horn_image_hl;
	Image map_image_hl;
	Image crane_image_hl;
	Image settings_image_hl;
	Image all_power_hl;
	Image snowplow_hl;
	Color door_status_color;
	Color connect_status_color;
	Color disconnect_status_color;
	Color focus_color;
	Color hl_color;
	Button banner;
	Button dialog_btn1;
	Button dialog_btn2;
	Button dialog_btn_close;
	Button dialog_v2_btn1;
	Button dialog_v2_btn2;
	Button dialog_v2_btn3;
	Button dialog_v2_btn_close;
	Button minimap_button_btn;
	Text dialog_text;
	Text dialog_btn1_text;
	Text dialog_btn2_text;
	Text dialog_v2_text;
	Text dialog_v2_btn1_text;
	Text dialog_v2_btn2_text;
	Text dialog_v2_btn3_text;
	Text txt_use_zoom;
	Text minimap_button_text;
	GameObject dialog_panel;
	GameObject dialog_panel_v2;
	GameObject minimapCamera;
	GameObject minimapTarget;
	GameObject minimapFreetrainDisplayTarget;
	GameObject minimapBackground;
	GameObject minimapMainTrain;
	GameObject minimapMap;
	GameObject minimap_button;
	GameObject settings_parent;
	GameObject messagesPanel;
	GameObject savePanel;
	GameObject returnobj;
	GameObject fuel_parent;
	GameObject recover_parent;
	BoxCollider dialog_interface_box_collider;
	CameraMinimap camMinimap;
	Slider fuel_slider;
	Slider recover_slider;
	Slider speed_shock_slider;
	CameraControl cameracontrol;
	Signal_Arrow_on_screen signal_arrow_on_screen;
	Signal_Arrow sarrow;
	Light dirLight;
}

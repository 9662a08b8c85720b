/*
 * Builds a level's scene content from data files at load time. Awake registers a single instance,
 * freezes time, spawns the player train from a resource and starts CreateObjs. CreateObjs reads a
 * colon-separated coordinates file from streaming assets and instantiates each prefab under a
 * grid-cell parent named "XxZ". It then sets up the seasonal terrain material, places the terrain
 * tiles and water, and starts CreateSemaphores for signals and posts. In play mode
 * CreateSemaphores then restores time, audio and input. The progress slider runs from 0 to 0.68
 * for objects, to 0.8 for terrain and to 1 for semaphores; CreateObjsEditor does a reduced,
 * synchronous pass over both files.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Globalization;
using UnityEngine.UI;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

[ExecuteInEditMode]
public class ObjectsGenerator : MonoBehaviour 
{ 
	/// <summary>
	/// Static instance registered in Awake and cleared in OnDestroy only by the instance it points
	/// to.
	/// </summary>
	public static ObjectsGenerator OG;
	public string Main_train_name;
	public int Main_train_color_version;
	public int Main_train_start_point;
	public int Main_train_start_increment;
	/// <summary>
	/// Awake sets this to -1 when realistic mode is off.
	/// </summary>
	public float Yellow_speed_limit = 33f;
	public float derail_mult = 1f;
	public string Level_name;
	/// <summary>
	/// Suffix appended to "material/trees" to pick a seasonal tree material; CreateObjs turns an
	/// empty value into "_summer" only after all objects are placed, for the terrain textures.
	/// </summary>
	public string Material_sufix;
	/// <summary>
	/// Becomes "_simple" when the simple terrain shader option is on, and is empty otherwise; it
	/// selects the MobileTerrain material variant and how many texture layers are filled.
	/// </summary>
	string Material_sufix_simple;
	GameObject mainparent;
	float progress;
	Slider slider;
	GameObject panel;
	public bool generate_objects_in_editor;
	public bool delete_objects_in_editor;
	public MainTrain maintrain;
	AudioListener audiolistener;
	/// <summary>
	/// Assigned to maintrain.start_points as the same array object, since arrays are reference
	/// types.
	/// </summary>
	public int[] Main_train_start_points = new int[1];
	void OnDestroy()
	{
		if (OG == this) OG = null;	
	}
	/// <summary>
	/// Per-level texture names (resolved under "textures/") and tile counts for each season;
	/// indices 0 to 3 feed _MainTex, _MainTexG, _MainTexB and _MainTexA, and the simple shader uses
	/// only index 0.
	/// </summary>
	[System.Serializable]public class Level_textures
	{
		public string[] summer_texture;
		public int[] summer_texture_tile;
		public string[] autumn_texture;
		public int[] autumn_texture_tile;
		public string[] winter_texture;
		public int[] winter_texture_tile;
		public string[] spring_texture;
		public int[] spring_texture_tile;
	}
	/// <summary>
	/// Root object for the "Levels" JSON, since JsonUtility needs an object at the top; entry l
	/// belongs to level l + 1.
	/// </summary>
	[System.Serializable]public class Levels_textures
	{
		public Level_textures[] level_textures;
	}

	/// <summary>
	/// Places signals and posts from the level's semaphore file into the cells built by CreateObjs,
	/// so it must run after that coroutine; in play mode it then finishes loading.
	/// </summary>
	IEnumerator CreateSemaphores()
	{
		string FilePath = Level_name + "_coords_semaphores.txt";
		string CalculatedFilePath = Path.Combine (Application.streamingAssetsPath, FilePath);
		StreamReader reader = new StreamReader(CalculatedFilePath );
		string stroka;
		stroka = reader.ReadLine ();
        // The first line holds a record count used only for the progress bar; the loop runs until
        // the end of the file regardless.
        int obj_count = int.Parse(stroka);
        int count = 0;
        stroka = reader.ReadLine ();
		string last_name = "";
		char[] razd = new char[] {':'};
		// One "path" object is looked up once and handed to every semaphore.
		GameObject path_object = GameObject.Find ("path");
		GameObject g = null;
		// Cell size read from DisableFarObjects on the objects root; it must equal the value
		// CreateObjs used, so that names resolve to the same cells.
		float unit = mainparent.GetComponent<DisableFarObjects> ().unit;
        Vector3 pos = Vector3.zero;
        Vector3 N = Vector3.zero;
		Vector3 	up = Vector3.zero;
		Vector3 scale = Vector3.zero;
        Quaternion qr = Quaternion.identity;
		while (stroka != null)
		{	
			count++;
			// Semaphores fill the bar from 0.8 to 1.0; for example, record 50 of 200 gives 0.8 +
			// 0.25 * 0.2 = 0.85.
			slider.value = 0.8f + ((float)count / (float)obj_count * 0.2f);
			string[] predlozhenie = stroka.Split (razd);
            string name = predlozhenie [0];
            // A "*" name repeats the previous record's name, so runs of one prefab store the name
            // once; a leading "*" yields an empty name.
            if (name == "*")name = last_name;
            last_name = name;
			// Fields 1-9 give position, forward and up vectors, each with X negated, which mirrors
			// the X axis; fields 10-12 are scale and are not mirrored.
			pos.Set (-float.Parse(predlozhenie [1], CultureInfo.InvariantCulture), float.Parse(predlozhenie [2], CultureInfo.InvariantCulture), float.Parse(predlozhenie [3], CultureInfo.InvariantCulture));
			N.Set (-float.Parse(predlozhenie [4], CultureInfo.InvariantCulture), float.Parse(predlozhenie [5], CultureInfo.InvariantCulture), float.Parse(predlozhenie [6], CultureInfo.InvariantCulture));
			up.Set (-float.Parse(predlozhenie [7], CultureInfo.InvariantCulture), float.Parse(predlozhenie [8], CultureInfo.InvariantCulture), float.Parse(predlozhenie [9], CultureInfo.InvariantCulture));
			scale.Set (float.Parse(predlozhenie [10], CultureInfo.InvariantCulture), float.Parse(predlozhenie [11], CultureInfo.InvariantCulture), float.Parse(predlozhenie [12], CultureInfo.InvariantCulture));
			qr = Quaternion.LookRotation (N, up);
			bool isse = false;
			// Realistic mode maps every light variant to "semaphore_lights_r", and
			// "semaphore_lights_k" is raised 1.2 units before the rename; otherwise every variant
			// becomes plain "semaphore_lights". In both cases isse marks records that carry fields
			// 13-16.
			if (name.Contains ("semaphore_lights")) {
				if (controls.CTRL.realistic_mode_value) {
					if (name == "semaphore_lights_k") pos.y += 1.2f;
					name = "semaphore_lights_r";
				} else name = "semaphore_lights";
				isse = true;
			}
			if (name == "semaphore_stolb" && controls.CTRL.realistic_mode_value) name = "semaphore_stolb_r";
			// Cell name from floored grid indices; with unit 100, x = -250 and z = 30 give
			// floor(-2.5) = -3 and floor(0.3) = 0, so "-3x0". When no such cell exists, Find
			// returns null and the object is created at scene root.
			string parentunitname = Mathf.Floor (pos.x / unit).ToString () + "x" + Mathf.Floor (pos.z / unit).ToString ();
			Transform parentunit = mainparent.transform.Find (parentunitname);
			g = Instantiate (Resources.Load (name) as GameObject, pos, qr, parentunit);
			g.name = name;
			g.transform.localScale = scale;
			if (isse) {
				// Columns 13-16 are parsed as integers into the semaphore's block, path, point and
				// increment.
				semaphore c = g.GetComponentInChildren<semaphore> ();
				c.block = int.Parse (predlozhenie [13]);
				c.path = int.Parse (predlozhenie [14]);
				c.point = int.Parse (predlozhenie [15]);
				c.increment = int.Parse (predlozhenie [16]);
				c.path_object = path_object;
			}
			g.transform.SetParent (parentunit);
			stroka = reader.ReadLine ();
            // Yielding every 100 records lets a frame render, so the slider moves during long
            // loads.
            if (count % 100 == 0) yield return null; 
		}
		reader.Close ();
		// The rest runs only in play mode: culling is turned on via this object's
		// DisableFarObjects, then the level may be restored from a save.
		if (Application.isPlaying) {
			GetComponent<DisableFarObjects> ().enabled = true;
			yield return null;
			// After a save load, two more frames pass before time is resumed.
			if (controls.CTRL.loadedFromSave) {
				DataPersistenceManager.DPM.Load ();
				yield return null;
				yield return null;
			}
			// Time must be resumed before WaitForSeconds, because that wait uses scaled time and
			// would never end while timeScale is 0, as Awake set it.
			Time.timeScale = 1f;
			yield return new WaitForSeconds (0.1f);
			if (Advertisment.AD) Advertisment.AD.HideBanner ();
			panel.SetActive (false);
			// Audio is unpaused only when the effects volume is above 0.05; input is re-enabled in
			// every case.
			if (GameObject.Find ("Interface Camera").GetComponent<controls> ().fxvolume_value > 0.05f)
				AudioListener.pause = false;
			GameObject.Find ("Interface Camera").GetComponent<controls> ().keyboard_input_enabled = true;
		}
	}
	/// <summary>
	/// Main loader. It instantiates every object record into grid cells, configures the terrain
	/// material for the season, places terrain tiles and water per cell, and finally starts
	/// CreateSemaphores.
	/// </summary>
	IEnumerator CreateObjs()
	{
		string FilePath = Level_name + "_coords.txt";
		string CalculatedFilePath = Path.Combine (Application.streamingAssetsPath, FilePath);
		StreamReader reader = new StreamReader(CalculatedFilePath );
		string stroka;
		stroka = reader.ReadLine ();
		string[] objdata = new string[2];
        int obj_count = int.Parse(stroka);
        int count = 0;
        stroka = reader.ReadLine ();
		string last_name = "";
		char[] razd = new char[] {':'};
		char[] objrazd = new char[] {'|'};
		GameObject g = null;
		float unit = mainparent.GetComponent<DisableFarObjects> ().unit;
        Vector3 pos = Vector3.zero;
        Vector3 N = Vector3.zero;
        Vector3 up = Vector3.zero;
		Vector3 scale = Vector3.zero;
        Quaternion qr = Quaternion.identity;
		// Seasonal tree material, for example "material/trees_winter", falling back to the base
		// material when no such asset loads.
		Material treesmat = Resources.Load ("material/trees" + Material_sufix, typeof (Material)) as Material;
		if (treesmat == null)
			treesmat = Resources.Load ("material/trees", typeof (Material)) as Material;
		// Shared materials are loaded once before the loop and assigned as sharedMaterial, so all
		// matching instances use the same material asset.
		Material mat = Resources.Load ("material/objects_tex_per_object", typeof (Material)) as Material;
		Material mat_trans = Resources.Load ("material/objects_tex_per_object_transparent", typeof (Material)) as Material;
		Material mat_2uv = Resources.Load ("material/objects_tex_per_object_2UV", typeof (Material)) as Material;
		Material mat_trans_2uv = Resources.Load ("material/objects_tex_per_object_transparent_2UV", typeof (Material)) as Material;
		Material mat_obj_skipped_by_z = Resources.Load ("material/objects_skipped_by_depth", typeof (Material)) as Material;
		while (stroka != null)
		{	
			count++;
			// Objects fill the bar from 0 to 0.68.
			slider.value = (float)count/(float)obj_count * 0.68f;
			string[] predlozhenie = stroka.Split (razd);
            string name = predlozhenie [0];
            if (name == "*")name = last_name;
            last_name = name;
			pos.Set (-float.Parse(predlozhenie [1], CultureInfo.InvariantCulture), float.Parse(predlozhenie [2], CultureInfo.InvariantCulture), float.Parse(predlozhenie [3], CultureInfo.InvariantCulture));
			N.Set (-float.Parse(predlozhenie [4], CultureInfo.InvariantCulture), float.Parse(predlozhenie [5], CultureInfo.InvariantCulture), float.Parse(predlozhenie [6], CultureInfo.InvariantCulture));
			up.Set (-float.Parse(predlozhenie [7], CultureInfo.InvariantCulture), float.Parse(predlozhenie [8], CultureInfo.InvariantCulture), float.Parse(predlozhenie [9], CultureInfo.InvariantCulture));
			scale.Set (float.Parse(predlozhenie [10], CultureInfo.InvariantCulture), float.Parse(predlozhenie [11], CultureInfo.InvariantCulture), float.Parse(predlozhenie [12], CultureInfo.InvariantCulture));
			qr = Quaternion.LookRotation (N, up);
			string parentunitname = Mathf.Floor (pos.x / unit).ToString () + "x" + Mathf.Floor (pos.z / unit).ToString ();
			GameObject parentunit;
			// Cells are created on demand under the objects root, so each "XxZ" name exists once
			// and later passes can find it.
			Transform pnf = mainparent.transform.Find (parentunitname);
			if (pnf)
				parentunit = pnf.gameObject;
			else {
				parentunit = new GameObject (parentunitname);
				parentunit.transform.SetParent (mainparent.transform);
			}
			bool isshow = true;
			// When the ShadowQuality pref is 0, records with an even running count are skipped.
			// The count covers all records, not just trees, so roughly half the trees are dropped
			// depending on their place in the file.
			if (name.Contains ("tree!")) {
				if (PlayerPrefs.GetInt ("ShadowQuality")==0&&count%2==0) isshow = false;
				name = name.Replace ("tree!", "");
			}
            bool twouv = false;
            bool init_obj = false;
			// Object records look like "obj!2UV!house_trans|3": the markers are stripped, and
			// splitting on '|' gives ["house_trans","3"]. Element 0 is the prefab name, and
			// element 1 is used for the shadow texture name and for braker nearpoint.
			if (name.Contains ("obj!")) {
				if (name.Contains ("2UV!")) {
					name = name.Replace ("2UV!", "");
					twouv = true;
				}
				name = name.Replace ("obj!", "");
				objdata = name.Split (objrazd);
				init_obj = true;
				name = objdata [0];
			}
			if (isshow) {
				g = Instantiate (Resources.Load (name) as GameObject, pos, qr, parentunit.transform);
				g.name = name;
				g.transform.localScale = scale;
				// The first renderer in the hierarchy is the one restyled; the tree swap applies
				// only when its material is named "trees" and a season suffix is set.
				Renderer rend = g.GetComponentInChildren<Renderer> ();
				if (rend.sharedMaterial.name == "trees" && Material_sufix != "")
					rend.sharedMaterial = treesmat;
				// Night mode 0 switches off the "Light" child; lamp, "machta" and "perehod"
				// prefabs are expected to have that child, while "depo" ones are checked first.
				if (controls.CTRL.night_mode_value == 0) {
					if (name.Contains ("Fonar") || name == "machta" || name == "perehod")
						g.transform.Find ("Light").gameObject.SetActive (false);
					if (name.Contains ("depo")) {
						Transform tf = g.transform.Find ("Light");
						if (tf)
							tf.gameObject.SetActive (false);
					}
				} else {
					// With night mode on and z depth quality 0, wire objects get the
					// depth-skipping material.
					if (controls.CTRL.z_depth_quality_value == 0) {
						if (g.name.Contains ("provod") || g.name.Contains ("elekto_rigel"))
							rend.sharedMaterial = mat_obj_skipped_by_z;
					}
				}
				// For object records, the material choice below overrides any earlier swap on the
				// same renderer: _trans with 2UV gives mat_trans_2uv, _trans alone gives
				// mat_trans, 2UV alone gives mat_2uv, and otherwise mat is used.
				if (init_obj) {
					if (name.Contains ("_trans")) {
						name = name.Replace ("_trans", "");
						if (twouv)
							rend.sharedMaterial = mat_trans_2uv;
						else rend.sharedMaterial = mat_trans;
						// Transparent objects get an opacity component that receives their spawn
						// position.
						g.AddComponent<TransparentObjectOpacity> ();
						g.GetComponent<TransparentObjectOpacity> ().pos = pos;
					} else if (twouv) rend.sharedMaterial = mat_2uv;
					else rend.sharedMaterial = mat;
					// Shadow casting starts off. The "_dop" and braker cases turn it on and set
					// nodirectcast, which suppresses the baked direct shadow texture.
					rend.shadowCastingMode = ShadowCastingMode.Off;
					bool nodirectcast = false;
					if (name.Contains ("_dop")) {
						name = name.Replace ("_dop", "");
                        nodirectcast = true;
                        rend.shadowCastingMode = ShadowCastingMode.On;
					}
					if (name.Contains ("braker")) {
						if (name.Contains ("_one_side")) {
							name = name.Replace ("_one_side", "");
						}
                        rend.shadowCastingMode = ShadowCastingMode.On;
                        nodirectcast = true;
                    }
					// The texture name is the name with the markers removed, for example
					// "house_trans_dop" becomes "house". The shadow name needs a '|' field; with
					// "|3", it becomes "house_3direct_shadow".
					g.AddComponent<TexturePerObject> ();
					g.GetComponent<TexturePerObject> ().texture_name = name;
					if (PlayerPrefs.GetInt ("ShadowQuality") != 0&&!nodirectcast)
						g.GetComponent<TexturePerObject> ().shadow_name = name + "_" + objdata[1] + "direct_shadow";
					// The exact-name test runs after "_one_side" is stripped, so one-sided brakers
					// also receive nearpoint from the '|' field.
					if (name == "braker") {
						g.GetComponent<braker> ().nearpoint = int.Parse (objdata [1]);
					}
				}
			}
			stroka = reader.ReadLine ();
            if (count % 100 == 0) yield return null; 
		}
		// Level index from the name: "level_3" gives l = 2.
		Levels_textures levels = JsonUtility.FromJson<Levels_textures> ((Resources.Load ("Levels") as TextAsset).text);
		int l = int.Parse(Level_name.Replace("level_","")) - 1;
		// An empty suffix means summer for terrain. This is set after the object loop, so the tree
		// swap above still saw it empty.
		if(Material_sufix=="")Material_sufix = "_summer";
		Material_sufix_simple = "";
		if(GameObject.Find("Interface Camera").GetComponent<controls>().simple_terrain_shader_value)
		Material_sufix_simple = "_simple";
		// mat is reused for the terrain material; the textures set below reach every tile, since
		// each tile gets it as sharedMaterial.
		mat = Resources.Load ("material/MobileTerrain" + Material_sufix_simple, typeof (Material)) as Material;
		if (Material_sufix_simple == "") {
			// The full shader takes four layers, each with a square tile scale; a tile count of 20
			// gives a scale of (20, 20). A suffix other than the four seasons leaves the textures
			// unchanged.
			switch (Material_sufix) {
				case "_summer":
					mat.SetTexture ("_MainTex", Resources.Load<Texture> ("textures/" + levels.level_textures [l].summer_texture [0]));
					Vector2 vv = new Vector2 (levels.level_textures [l].summer_texture_tile [0], levels.level_textures [l].summer_texture_tile [0]);
					mat.SetTextureScale ("_MainTex", vv);

					mat.SetTexture ("_MainTexG", Resources.Load<Texture> ("textures/" + levels.level_textures [l].summer_texture [1]));
					vv = new Vector2 (levels.level_textures [l].summer_texture_tile [1], levels.level_textures [l].summer_texture_tile [1]);
					mat.SetTextureScale ("_MainTexG", vv);

					mat.SetTexture ("_MainTexB", Resources.Load<Texture> ("textures/" + levels.level_textures [l].summer_texture [2]));
					vv = new Vector2 (levels.level_textures [l].summer_texture_tile [2], levels.level_textures [l].summer_texture_tile [2]);
					mat.SetTextureScale ("_MainTexB", vv);

					mat.SetTexture ("_MainTexA", Resources.Load<Texture> ("textures/" + levels.level_textures [l].summer_texture [3]));
					vv = new Vector2 (levels.level_textures [l].summer_texture_tile [3], levels.level_textures [l].summer_texture_tile [3]);
					mat.SetTextureScale ("_MainTexA", vv);
					break;
				case "_autumn":
					mat.SetTexture ("_MainTex", Resources.Load<Texture> ("textures/" + levels.level_textures [l].autumn_texture [0]));
					vv = new Vector2 (levels.level_textures [l].autumn_texture_tile [0], levels.level_textures [l].autumn_texture_tile [0]);
					mat.SetTextureScale ("_MainTex", vv);

					mat.SetTexture ("_MainTexG", Resources.Load<Texture> ("textures/" + levels.level_textures [l].autumn_texture [1]));
					vv = new Vector2 (levels.level_textures [l].autumn_texture_tile [1], levels.level_textures [l].autumn_texture_tile [1]);
					mat.SetTextureScale ("_MainTexG", vv);

					mat.SetTexture ("_MainTexB", Resources.Load<Texture> ("textures/" + levels.level_textures [l].autumn_texture [2]));
					vv = new Vector2 (levels.level_textures [l].autumn_texture_tile [2], levels.level_textures [l].autumn_texture_tile [2]);
					mat.SetTextureScale ("_MainTexB", vv);

					mat.SetTexture ("_MainTexA", Resources.Load<Texture> ("textures/" + levels.level_textures [l].autumn_texture [3]));
					vv = new Vector2 (levels.level_textures [l].autumn_texture_tile [3], levels.level_textures [l].autumn_texture_tile [3]);
					mat.SetTextureScale ("_MainTexA", vv);
					break;
				case "_winter":
					mat.SetTexture ("_MainTex", Resources.Load<Texture> ("textures/" + levels.level_textures [l].winter_texture [0]));
					vv = new Vector2 (levels.level_textures [l].winter_texture_tile [0], levels.level_textures [l].winter_texture_tile [0]);
					mat.SetTextureScale ("_MainTex", vv);

					mat.SetTexture ("_MainTexG", Resources.Load<Texture> ("textures/" + levels.level_textures [l].winter_texture [1]));
					vv = new Vector2 (levels.level_textures [l].winter_texture_tile [1], levels.level_textures [l].winter_texture_tile [1]);
					mat.SetTextureScale ("_MainTexG", vv);

					mat.SetTexture ("_MainTexB", Resources.Load<Texture> ("textures/" + levels.level_textures [l].winter_texture [2]));
					vv = new Vector2 (levels.level_textures [l].winter_texture_tile [2], levels.level_textures [l].winter_texture_tile [2]);
					mat.SetTextureScale ("_MainTexB", vv);

					mat.SetTexture ("_MainTexA", Resources.Load<Texture> ("textures/" + levels.level_textures [l].winter_texture [3]));
					vv = new Vector2 (levels.level_textures [l].winter_texture_tile [3], levels.level_textures [l].winter_texture_tile [3]);
					mat.SetTextureScale ("_MainTexA", vv);
					break;
				case "_spring":
					mat.SetTexture ("_MainTex", Resources.Load<Texture> ("textures/" + levels.level_textures [l].spring_texture [0]));
					vv = new Vector2 (levels.level_textures [l].spring_texture_tile [0], levels.level_textures [l].spring_texture_tile [0]);
					mat.SetTextureScale ("_MainTex", vv);

					mat.SetTexture ("_MainTexG", Resources.Load<Texture> ("textures/" + levels.level_textures [l].spring_texture [1]));
					vv = new Vector2 (levels.level_textures [l].spring_texture_tile [1], levels.level_textures [l].spring_texture_tile [1]);
					mat.SetTextureScale ("_MainTexG", vv);

					mat.SetTexture ("_MainTexB", Resources.Load<Texture> ("textures/" + levels.level_textures [l].spring_texture [2]));
					vv = new Vector2 (levels.level_textures [l].spring_texture_tile [2], levels.level_textures [l].spring_texture_tile [2]);
					mat.SetTextureScale ("_MainTexB", vv);

					mat.SetTexture ("_MainTexA", Resources.Load<Texture> ("textures/" + levels.level_textures [l].spring_texture [3]));
					vv = new Vector2 (levels.level_textures [l].spring_texture_tile [3], levels.level_textures [l].spring_texture_tile [3]);
					mat.SetTextureScale ("_MainTexA", vv);
					break;
			}
		} else {
		// The simple shader takes only layer 0 and its tile count.
		switch (Material_sufix) {
			case "_summer":
				mat.SetTexture ("_MainTex", Resources.Load<Texture> ("textures/" + levels.level_textures [l].summer_texture [0]));
				Vector2 v = new Vector2 (levels.level_textures [l].summer_texture_tile [0], levels.level_textures [l].summer_texture_tile [0]);
				mat.SetTextureScale ("_MainTex", v);
				break;
			case "_autumn":
					mat.SetTexture ("_MainTex", Resources.Load<Texture> ("textures/" + levels.level_textures [l].autumn_texture [0]));
					v = new Vector2 (levels.level_textures [l].autumn_texture_tile [0], levels.level_textures [l].autumn_texture_tile [0]);
				mat.SetTextureScale ("_MainTex", v);
				break;
			case "_winter":
					mat.SetTexture ("_MainTex", Resources.Load<Texture> ("textures/" + levels.level_textures [l].winter_texture [0]));
					v = new Vector2 (levels.level_textures [l].winter_texture_tile [0], levels.level_textures [l].winter_texture_tile [0]);
				mat.SetTextureScale ("_MainTex", v);
				break;
			case "_spring":
					mat.SetTexture ("_MainTex", Resources.Load<Texture> ("textures/" + levels.level_textures [l].spring_texture [0]));
					v = new Vector2 (levels.level_textures [l].spring_texture_tile [0], levels.level_textures [l].spring_texture_tile [0]);
				mat.SetTextureScale ("_MainTex", v);
				break;
		}
		}
		// The terrain file holds "xmin:xmax:zmin:zmax", the inclusive tile index bounds.
		stroka = Resources.Load<TextAsset>("terrain/" + Level_name + "_terrain").text;
		string[] predl = stroka.Split (razd);
		int xmin = int.Parse(predl [0]);
		int xmax = int.Parse(predl [1]);
		int zmin = int.Parse(predl [2]);
		int zmax = int.Parse(predl [3]);
		// With no water file the text stays empty, so the water lookup below finds nothing.
		stroka = "";
		TextAsset watertxt = Resources.Load<TextAsset>("terrain/" + Level_name + "_water");
		GameObject water = Resources.Load("water") as GameObject;
		if (watertxt!=null) {
			stroka = watertxt.text;
			// A Water component is added to the objects root only when the level has a water file,
			// and it is given the water prefab's material.
			mainparent.AddComponent<Water>();
			mainparent.GetComponent<Water>().mat = water.GetComponent<Renderer>().sharedMaterial;
		}
		count = 0;
		// Every index pair in the bounds is tried; pairs with no tile prefab are skipped but still
		// advance the bar.
		for (int x = xmin; x <= xmax; x++) {
			for (int z = zmin; z <= zmax; z++) {
				count++;
				// Terrain fills the bar from 0.68 to 0.8.
				slider.value = 0.68f+((float)count/(float)((zmax-zmin+1)*(xmax-xmin+1)))*0.12f;
				string name = "terrain/" + Level_name + "/terrain" + x.ToString () + "x" + z.ToString ();
				g = Resources.Load (name) as GameObject;
				string unitname;
				if (g) {
					GameObject instantiatedObject = Instantiate(g);
					instantiatedObject.name = instantiatedObject.name.Replace("(Clone)", string.Empty);
					// A clone named "terrain3x5" gives the cell name "3x5", the same format the
					// objects used, so tiles join the cells that hold those objects.
					unitname = instantiatedObject.name.Replace("terrain", string.Empty);
					GameObject parentunit;
					Transform pnf = mainparent.transform.Find (unitname);
					if (pnf)
						parentunit = pnf.gameObject;
					else {
						parentunit = new GameObject (unitname);
						parentunit.transform.SetParent (mainparent.transform);
					}
					instantiatedObject.tag = "terrain";
					instantiatedObject.transform.SetParent(parentunit.transform);
					Renderer rend = instantiatedObject.GetComponentInChildren<Renderer> ();
					rend.sharedMaterial = mat;
					rend.shadowCastingMode = ShadowCastingMode.Off;
					// Only cells that receive a terrain tile get a TileEnable component.
					parentunit.AddComponent<TileEnable> ();

					// A water entry is keyed "!x" + "x" + "z:", and the substring runs to the next
					// "\n" or the end of the text. Field 1 is the water height.
					name = "!" + x.ToString () + "x" + z.ToString () + ":";
					int ii = stroka.IndexOf (name);
					if (ii != -1) {
						int iii = stroka.IndexOf ("\n", ii);
						if (iii == -1) iii = stroka.Length;
						string[] predlozhenie = stroka.Substring (ii, iii - ii).Split (razd);
						g = Instantiate (water);
						// Water is centred in its tile; with unit 100 and x = 3, the X position is
						// 300 + 50 = 350, and the height comes from field 1.
						pos.Set (unit*x+unit*0.5f, float.Parse (predlozhenie [1], CultureInfo.InvariantCulture), unit*z+unit*0.5f);
						g.name = "water_" + name;
						g.transform.position = pos;
						g.transform.SetParent (parentunit.transform);
					}
				}
				// Yields once per row when z is a multiple of 20, so frames keep rendering during
				// the terrain pass.
				if (z%20==0) yield return null;
			}
		}
		reader.Close ();
        // Semaphores go last, after every cell exists.
        StartCoroutine(CreateSemaphores());
	}

	// Editor Functions

	void CreateObjsEditor()
	{
		// Editor pass without yields or a progress bar. From the coordinates file it places only
		// plain prefabs, skipping tree, object and "elekto" records; it then places every
		// semaphore record, configuring only exact "semaphore_lights" names.
		string FilePath = Level_name + "_coords.txt";
		StreamReader reader = new StreamReader(Application.streamingAssetsPath + "/" + FilePath );
		string stroka;
		stroka = reader.ReadLine ();
		int obj_count = int.Parse(stroka);
		string[] predlozhenie;
		int count = 0;
		stroka = reader.ReadLine ();
		string last_name = "";
		char[] razd = new char[] {':'};
		char[] objrazd = new char[] {'|'};
		GameObject particleObj = null;
		Transform pnf;
		float unit = mainparent.GetComponent<DisableFarObjects> ().unit;
        string name, parentunitname;
        Vector3 pos = Vector3.zero;
        Vector3 N = Vector3.zero;
        Vector3 up = Vector3.zero;
        Vector3 scale = Vector3.zero;
        Quaternion qr = Quaternion.identity;
		string[] objdata =  new string[2];
		bool isobject;
		while (stroka != null)
		{	
			count++;
			isobject = false;
			predlozhenie = stroka.Split (razd);
			name = predlozhenie [0];
			if (name == "*")name = last_name;
			last_name = name;
			pos.Set (-float.Parse(predlozhenie [1], CultureInfo.InvariantCulture), float.Parse(predlozhenie [2], CultureInfo.InvariantCulture), float.Parse(predlozhenie [3], CultureInfo.InvariantCulture));
			N.Set (-float.Parse(predlozhenie [4], CultureInfo.InvariantCulture), float.Parse(predlozhenie [5], CultureInfo.InvariantCulture), float.Parse(predlozhenie [6], CultureInfo.InvariantCulture));
			up.Set (-float.Parse(predlozhenie [7], CultureInfo.InvariantCulture), float.Parse(predlozhenie [8], CultureInfo.InvariantCulture), float.Parse(predlozhenie [9], CultureInfo.InvariantCulture));
			scale.Set (float.Parse(predlozhenie [10], CultureInfo.InvariantCulture), float.Parse(predlozhenie [11], CultureInfo.InvariantCulture), float.Parse(predlozhenie [12], CultureInfo.InvariantCulture));
			qr = Quaternion.LookRotation (N, up);
			parentunitname = Mathf.Floor (pos.x / unit).ToString () + "x" + Mathf.Floor (pos.z / unit).ToString ();
			GameObject parentunit ;
			pnf = mainparent.transform.Find (parentunitname);
			if (pnf)
				parentunit = pnf.gameObject;
			else {
				parentunit = new GameObject (parentunitname);
				parentunit.transform.SetParent (mainparent.transform);
			}
			// isobject collects every record kind this pass leaves out.
			if (name.Contains ("tree!")) {
				name = name.Replace ("tree!", "");
				isobject = true;
			}
			if (name.Contains ("obj!")) {
				name = name.Replace ("obj!", "");
				objdata = name.Split (objrazd);
				name = objdata [0];
				isobject = true;
			}
			if (name.Contains ("elekto")) {
				isobject = true;
			}
			if(!isobject){
				particleObj = Instantiate (Resources.Load (name) as GameObject, pos, qr, parentunit.transform);
				particleObj.name = name;
				particleObj.transform.localScale = scale;
			}
			stroka = reader.ReadLine ();
		}
		reader.Close ();
		FilePath = Level_name + "_coords_semaphores.txt";
		reader = new StreamReader(Application.streamingAssetsPath + "/" + FilePath );
		stroka = reader.ReadLine ();
		obj_count = int.Parse(stroka);
		count = 0;
		stroka = reader.ReadLine ();
		last_name = "";
		GameObject path_object = GameObject.Find ("path");
		particleObj = null;
		unit = mainparent.GetComponent<DisableFarObjects> ().unit;
		while (stroka != null)
		{	
			count++;
			predlozhenie = stroka.Split (razd);
			name = predlozhenie [0];
			if (name == "*")name = last_name;
			last_name = name;
			pos.Set (-float.Parse(predlozhenie [1], CultureInfo.InvariantCulture), float.Parse(predlozhenie [2], CultureInfo.InvariantCulture), float.Parse(predlozhenie [3], CultureInfo.InvariantCulture));
			N.Set (-float.Parse(predlozhenie [4], CultureInfo.InvariantCulture), float.Parse(predlozhenie [5], CultureInfo.InvariantCulture), float.Parse(predlozhenie [6], CultureInfo.InvariantCulture));
			up.Set (-float.Parse(predlozhenie [7], CultureInfo.InvariantCulture), float.Parse(predlozhenie [8], CultureInfo.InvariantCulture), float.Parse(predlozhenie [9], CultureInfo.InvariantCulture));
			scale.Set (float.Parse(predlozhenie [10], CultureInfo.InvariantCulture), float.Parse(predlozhenie [11], CultureInfo.InvariantCulture), float.Parse(predlozhenie [12], CultureInfo.InvariantCulture));
			qr = Quaternion.LookRotation (N, up);
			parentunitname = Mathf.Floor (pos.x / unit).ToString () + "x" + Mathf.Floor (pos.z / unit).ToString ();
			// Only existing cells are used here; a missing cell means the object is created at
			// scene root.
			Transform parentunit =  mainparent.transform.Find (parentunitname);
			particleObj = Instantiate (Resources.Load (name) as GameObject, pos, qr, parentunit);
			particleObj.name = name;
			particleObj.transform.localScale = scale;
			if (name == "semaphore_lights") {
				semaphore c = particleObj.GetComponentInChildren<semaphore> ();
				c.block = int.Parse (predlozhenie [13]);
				c.path = int.Parse (predlozhenie [14]);
				c.point = int.Parse (predlozhenie [15]);
				c.increment = int.Parse (predlozhenie [16]);
				c.path_object = path_object;
			}
			particleObj.transform.SetParent (parentunit);
			stroka = reader.ReadLine ();
		}
		reader.Close ();
	}

	/// <summary>
	/// Singleton entry point that sets up the load and starts CreateObjs.
	/// </summary>
	void Awake()
	{
		// A later instance destroys itself and loads nothing. OnDestroy of the registered one
		// clears OG, so the next Awake registers anew.
		if(OG != null) { Destroy(this); return; }
		else OG = this;
		// Turns off Unity's default logger for the whole app.
		Debug.unityLogger.logEnabled = false;
		mainparent = GameObject.Find ("objects");

		panel = GameObject.Find ("Panel_Progress");
		slider = GameObject.Find ("Slider_Progress").GetComponent<Slider>();
		slider.value = 0f;
		// Time stays frozen until CreateSemaphores resumes it in play mode; the loaders wait on
		// frames, not on scaled time, so they still run.
		Time.timeScale = 0f;
		if (!controls.CTRL.realistic_mode_value) Yellow_speed_limit = -1f;
		// The train prefab named by Main_train_name is spawned as "train" and given the color
		// version and start settings from this component.
		GameObject instantiatedObject = Instantiate(Resources.Load(Main_train_name)) as GameObject;
		instantiatedObject.name = "train";
		maintrain = instantiatedObject.GetComponent<MainTrain>();
		maintrain.texture_version = Main_train_color_version;
		maintrain.base_train = true;
		instantiatedObject.GetComponent<FreeTrain>().base_train = true;
		maintrain.start_cur = Main_train_start_point;
		maintrain.start_points = Main_train_start_points;
		maintrain.start_increment = Main_train_start_increment;
		// Loading runs as a coroutine over many frames, and CreateObjs later starts
		// CreateSemaphores itself.
		StartCoroutine (CreateObjs ());
	}
	void Update () 
	{
	}
}

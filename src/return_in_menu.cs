/*
 * Holds the name of a scene in a public field.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class return_in_menu : MonoBehaviour {

	public string scene_name;
}

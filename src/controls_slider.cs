/*
 * Holds a camera control and two slider references, with empty value-changed and Awake methods.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class controls_slider : MonoBehaviour {

	CameraControl cameracontrol;
	Slider slider_height;
	Slider slider_angle;

	void onValueChanged(float value){
		
	}

	void Awake(){

	}
}

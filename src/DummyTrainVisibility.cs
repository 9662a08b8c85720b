/*
 * Declares an empty MonoBehaviour component with no fields or behaviour.
 */
using Newtonsoft.Json;
using UnityEngine;

public class DummyTrainVisibility : MonoBehaviour
{

}

/*
 * Logs, for each touch that begins this frame, the name of the first collider hit by a ray from
 * the main camera through the touch point. Held touches and touches that hit nothing log nothing.
 */
using UnityEngine;

public class touch : MonoBehaviour
{
    void Update()

    {

        int count = Input.touchCount;

        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {



                Touch touch = Input.GetTouch(i);

               





                if (touch.phase == TouchPhase.Began)
                {

                    RaycastHit hit;

                    Ray ray = Camera.main.ScreenPointToRay(touch.position);

                    if (Physics.Raycast(ray, out hit))
                    {

                        print("User tapped on game object " + hit.collider.gameObject.name);


                    }



                }

            }

        }
    }
}

/*
 * Colours and scales the two branch indicators of a switch each frame from the PathAnalizer's
 * switch_info array and its occupation queries. Start finds the analyzer, the object generator,
 * the train id and the no_electricity marker by object name, and caches the two child renderers.
 * Update colours each branch red when the analyzer reports it taken, with a separate red when
 * blocked, yellow when its second query is true, and green otherwise. The selected branch gets
 * bright colours and the other dark ones. Update then enlarges the selected branch and toggles the
 * marker. The trigger calls switch_detect_shift when the main train's first wagon enters.
 */
using UnityEngine;

public class switch_detect : MonoBehaviour
{
    public int[] switch_info;

    int[] paths;
    int[] paths_reserve;

    public Color color_red_on;
    public Color color_green_on;
    public Color color_yellow_on;
    public Color color_red_on_dark;
    public Color color_green_on_dark;
    public Color color_yellow_on_dark;
    public Color color_red_blocked;




    Color curcolor;

   
    PathAnalizer pathanalizer;

    Vector3 disabled_scale= new Vector3(1f, 1f, 0.8f);
    Vector3 enabled_scale = new Vector3(1.2f, 1.2f, 2f);

    Transform forward_trans;
    Transform turn_trans;

    Renderer rend_forward;
    Renderer rend_turn;

    MaterialPropertyBlock propBlockForward;
    MaterialPropertyBlock propBlockTurn;
    int colorID;

    int turnOccupation;
    int Occupation;
    int train_id;

    GameObject no_electricity;

    ObjectsGenerator objgen;



    private void Start()
    {


        objgen= GameObject.Find("objects").GetComponent<ObjectsGenerator>();

        // The analyzer's array is stored by reference, so index 0 (0 selects forward, 1 selects
        // turn) and the track ids read below follow any change the analyzer makes.
        switch_info = GameObject.Find("path").GetComponent<PathAnalizer>().switch_info;
        pathanalizer = GameObject.Find("path").GetComponent<PathAnalizer>();

        paths = pathanalizer.paths;
        paths_reserve = pathanalizer.paths_reserve;

        // Child 0 must hold the forward indicator first and the turn indicator second; a different
        // hierarchy swaps them or breaks the lookups.
        forward_trans = gameObject.transform.GetChild(0).transform.GetChild(0);
        turn_trans = gameObject.transform.GetChild(0).transform.GetChild(1);

        rend_forward = gameObject.transform.GetChild(0).transform.GetChild(0).GetComponentInChildren<Renderer>();
        rend_turn = gameObject.transform.GetChild(0).transform.GetChild(1).GetComponentInChildren<Renderer>();


        propBlockForward = new MaterialPropertyBlock();

        propBlockTurn = new MaterialPropertyBlock();

        colorID = Shader.PropertyToID("_Color");

        // Starts from the renderers' current overrides, so only _Color is replaced when the blocks
        // are applied again each frame.
        rend_forward.GetPropertyBlock(propBlockForward);
        rend_turn.GetPropertyBlock(propBlockTurn);

        train_id = GameObject.Find("train").GetComponent<MainTrain>().train_id;

        no_electricity = GameObject.Find("no_electricity");

    }



    // Update is called once per frame
    void Update()
    {

        // A result of 0 leaves the forward branch out of red, any higher value makes it red, and
        // exactly 2 picks the blocked red.
        Occupation = pathanalizer.checkoccupation_and_reservation_2(switch_info[1], train_id);



        if (Occupation > 0)
        {

            // Bright colours mark the branch the switch is set to and dark ones the other branch;
            // the same split repeats for yellow and green.
            if (switch_info[0] == 0)
            {

                curcolor = color_red_on;



                if (Occupation == 2)
                {



                    curcolor = color_red_blocked;

                }


                propBlockForward.SetColor(colorID, curcolor);

            }
            else
            {

                //if dark enabled
                curcolor = color_red_on_dark;

                if (Occupation == 2)
                {


                    curcolor = color_red_blocked;

                }

                propBlockForward.SetColor(colorID, curcolor);



            }





        }

        else if (pathanalizer.checkoccupation_and_reservation(switch_info[2], train_id))
        {

            // This is reached only when the forward branch itself returned 0; yellow follows the
            // boolean check on switch_info[2].
            if (switch_info[0] == 0)
            {

                curcolor = color_yellow_on;
                propBlockForward.SetColor(colorID, curcolor);

            }
            else
            {

                //if dark enabled
                curcolor = color_yellow_on_dark;
                propBlockForward.SetColor(colorID, curcolor);

            }





        }
        else
        {

            if (switch_info[0] == 0)
            {

                curcolor = color_green_on;


                propBlockForward.SetColor(colorID, curcolor);

            }
            else
            {

                //if dark enabled
                curcolor = color_green_on_dark;


                propBlockForward.SetColor(colorID, curcolor);

            }



        }






        turnOccupation = pathanalizer.checkoccupation_and_reservation_2(switch_info[3], train_id);

        // With a 0 result, an optional path at switch_info[5] (-1 means none) is read from the raw
        // tables. With both entries at -1, -1 + -1 + 2 = 0 and the branch stays clear; with one
        // entry k and the other -1, the result is k + 1.
        if (turnOccupation == 0 && switch_info[5] != -1)
        {
            turnOccupation = paths[switch_info[5]] + paths_reserve[switch_info[5]] + 2;
        }

        if (turnOccupation > 0)
        {

            if (switch_info[0] == 1)
            {

                curcolor = color_red_on;


                // Blocked is tested as blocker_id + 1 to match the sum above. For example, a path
                // holding blocker_id with no reservation gives blocker_id - 1 + 2.
                if (turnOccupation == pathanalizer.blocker_id + 1)
                {



                    curcolor = color_red_blocked;

                }


                propBlockTurn.SetColor(colorID, curcolor);

            }
            else
            {

                //if dark enabled
                curcolor = color_red_on_dark;

                if (turnOccupation == pathanalizer.blocker_id + 1)
                {


                    curcolor = color_red_blocked;

                }

                propBlockTurn.SetColor(colorID, curcolor);



            }





        }

        else if (pathanalizer.checkoccupation_and_reservation(switch_info[4], train_id))
        {

            if (switch_info[0] == 1)
            {

                curcolor = color_yellow_on;
                propBlockTurn.SetColor(colorID, curcolor);

            }
            else
            {

                //if dark enabled
                curcolor = color_yellow_on_dark;
                propBlockTurn.SetColor(colorID, curcolor);

            }





        }
        else
        {

            if (switch_info[0] == 1)
            {

                curcolor = color_green_on;

                propBlockTurn.SetColor(colorID, curcolor);

            }
            else
            {

                //if dark enabled
                curcolor = color_green_on_dark;

                propBlockTurn.SetColor(colorID, curcolor);

            }

           
            
        }

        rend_forward.SetPropertyBlock(propBlockForward);
        rend_turn.SetPropertyBlock(propBlockTurn);

        // The selected branch is scaled up and placed in render queue 3000, so it draws after the
        // other branch at 2500.
        if (switch_info[0] == 0)
        {
            turn_trans.localScale = disabled_scale;
            forward_trans.localScale = enabled_scale;
            rend_turn.material.renderQueue = 2500;
            rend_forward.material.renderQueue = 3000;

            // The marker shows only for an electric main train, when switch_info[6] is 4 with
            // forward selected or 3 with turn selected.
            if (switch_info[6] == 4 && objgen.maintrain.is_electric)
            {

                no_electricity.SetActive(true);

            }
            else no_electricity.SetActive(false);


        }
        else
        {

            turn_trans.localScale = enabled_scale;
            forward_trans.localScale = disabled_scale;
            rend_turn.material.renderQueue = 3000;
            rend_forward.material.renderQueue = 2500;

            if (switch_info[6] == 3 && objgen.maintrain.is_electric)
            {

                no_electricity.SetActive(true);

            }
            else no_electricity.SetActive(false);
        }



        



    }







    private void OnTriggerEnter(Collider other)
    {


        // Only the main train's first wagon counts, compared by instance id.
        if (other.gameObject.GetInstanceID() == objgen.maintrain.wagon[0].gameObject.GetInstanceID()) {

            pathanalizer.switch_detect_shift();



        }

        

    }
}

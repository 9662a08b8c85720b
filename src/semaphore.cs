/*
 * Drives a signal light from a PathAnalizer's block and path occupancy tables. Start caches those
 * shared arrays and finds the block and path of the point before this signal. While the light is
 * visible, the check_status coroutine polls the tables every 0.3 s. It decides between red and
 * green only when a sum has changed, and turns green into yellow when the analyzer reports the
 * next block taken. It then writes the colour, and in realistic mode the lamp height, to the light
 * renderer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class semaphore : MonoBehaviour
{

    public int point;
    public int increment;

    public int block;
    public int prev_block;

    public int path;
    public int prev_path;

    public int status;
    public int status_reserve;
    public int prestatus;




    public bool next_block_status;

    public bool semaphore_is_green;
    public bool status_changed;

    public GameObject path_object;

    int laststatus = -1;
    int laststatus_reserve = -1;
    int lastprestatus;
    bool last_next_block_status;

    public GameObject light;
    public Color color_red_on;
    public Color color_green_on;
    public Color color_yellow_on;
    Color curcolor;

    MaterialPropertyBlock propBlock;

    int colorID;
    int cur_train_id;


    Renderer rend_light;

    int[] blocks;
    int[] blocks_reserve;
    int[] paths;
    int[] paths_reserve;

    PathAnalizer pathanalizer;

    WaitForSeconds delay = new WaitForSeconds(0.3f);

    public bool isRealistic = false;

    public float greenYPos;
    public float yellowYPos;
    public float redYPos;
    Vector3 lightPos;

    private void Start()
    {

        pathanalizer = path_object.GetComponent<PathAnalizer>();
        // The arrays are held by reference, so later changes the analyzer makes to their elements
        // are seen on every pass without fetching them again.
        blocks = path_object.GetComponent<PathAnalizer>().blocks;
        blocks_reserve = path_object.GetComponent<PathAnalizer>().blocks_reserve;
        paths = path_object.GetComponent<PathAnalizer>().paths;
        paths_reserve = path_object.GetComponent<PathAnalizer>().paths_reserve;



        rend_light = light.GetComponent<Renderer>();


        propBlock = new MaterialPropertyBlock();

        colorID = Shader.PropertyToID("_Color");

        rend_light.GetPropertyBlock(propBlock);

        // This is the point before this one in the direction given by increment. Its block and
        // path feed prestatus on each pass and are compared with the reservation holder.
        int prev_point = pathanalizer.get_prev_point(point, increment);

        prev_block = pathanalizer.points_block[prev_point];
        prev_path = pathanalizer.points_path[prev_point];

        lightPos = light.transform.localPosition;

    }













    public IEnumerator check_status()
    {




        while (true)
        {





            status = blocks[block] + paths[path];
            status_reserve = blocks_reserve[block] + paths_reserve[path];
            prestatus = blocks[prev_block] + paths[prev_path];

            status_changed = false;

            // Red, green and the stored train id are recomputed only when one of the three sums
            // differs from the last pass; otherwise curcolor keeps its earlier value.
            if (laststatus != status || status_reserve != laststatus_reserve || prestatus != lastprestatus)
            {

                cur_train_id = 7777777;

                // Both entries at -1 sum to -2, and any entry above -1 lifts the sum higher, so
                // the light starts from red.
                if (status > -2 || status_reserve > -2)
                {

                    curcolor = color_red_on;

                    semaphore_is_green = false;

                    if (blocks_reserve[block] > -1)
                    {

                        cur_train_id = blocks_reserve[block];

                        // The light turns green only when the train holding this block's
                        // reservation is the one found in the block or path before the signal. The
                        // path reservation is consulted only when the block has none.
                        if (blocks_reserve[block] == blocks[prev_block] || blocks_reserve[block] == paths[prev_path])
                        {


                            curcolor = color_green_on;
                            semaphore_is_green = true;
                        }
                    }
                    else if (paths_reserve[path] > -1)
                    {

                        cur_train_id = paths_reserve[path];

                        if (paths_reserve[path] == blocks[prev_block] || paths_reserve[path] == paths[prev_path])
                        {

                            curcolor = color_green_on;
                            semaphore_is_green = true;
                        }
                    }

                }
                else
                {

                    curcolor = color_green_on;
                    semaphore_is_green = true;

                    last_next_block_status = false;

                }

                laststatus = status;
                laststatus_reserve = status_reserve;
                lastprestatus = prestatus;


                status_changed = true;



            }


            next_block_status = pathanalizer.checkoccupation_and_reservationnext(point, increment, cur_train_id);




            if (semaphore_is_green)
            {

                // Yellow and green are swapped only when the next-block result flips or the colour
                // was just decided again.
                if (last_next_block_status != next_block_status || status_changed)
                {

                    if (next_block_status)
                    {


                        curcolor = color_yellow_on;
                    }
                    else curcolor = color_green_on;


                    last_next_block_status = next_block_status;

                }


            }




            if (isRealistic) {

                // Colours are told apart by their green channel alone; if green and red share that
                // value, the green height wins.
                if (curcolor.g == color_green_on.g)
                {
                    lightPos.y = greenYPos;
                

                }
                else if (curcolor.g == color_red_on.g)
                {
                    lightPos.y = redYPos;



                }
                else {
                    lightPos.y = yellowYPos;



                }

                
                light.transform.localPosition = lightPos;




            }

            propBlock.SetColor(colorID, curcolor);

            
            rend_light.SetPropertyBlock(propBlock);






            yield return delay;

        }
    }





    /// <summary>
    /// Polling runs only while the light is visible. Stopping keeps the last-seen sums, so after a
    /// restart the colour is decided again only if they changed in the meantime.
    /// </summary>
    private void OnBecameVisible()
    {
        StartCoroutine("check_status");
    }

    private void OnBecameInvisible()
    {
        StopCoroutine("check_status");
    }





}

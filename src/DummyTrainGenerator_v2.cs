/*
 * Spawns the dummy trains for play mode and matches electric trains to electrified track. Awake
 * counts electric and non-electric trains by their DummyTrain flag. It then grows the slot count
 * until enough evenly spaced path points lie on and off the wire, and seeds a placement where
 * electric trains take only electrified slots and the others prefer unelectrified ones. Empty
 * slots are skipped when spawning, which either restores saved trains via LoadTrainsFromSave or
 * rolls each filled slot against propability. CreateObjsEditor repeats the sizing and marks the
 * slots with cubes.
 */
using Newtonsoft.Json;
using UnityEngine;

[ExecuteInEditMode]
public class DummyTrainGenerator_v2 : MonoBehaviour
{
    [System.Serializable]
    public class TrainToGen
    {
        public GameObject obj;
        public int quantity;
    }

    /// <summary>
    /// Share of non-electric trains that may sit on electrified slots. The sizing loop reserves
    /// that many extra electrified slots and asks for unelectrified slots only for the rest.
    /// </summary>
    public float not_electric_on_electric_path = 0.3f;
    /// <summary>
    /// Scales how many slots the sizing loop adds each time a count falls short.
    /// </summary>
    public float quantity_mult = 1.0f;
    public float propability = 1.0f;

    public int[] ids_black_list = new int[0];
    public TrainToGen[] trains;
    public TrainToGen[] service_trains;

    GameObject newobj;

    PathAnalizer pathanalizer;

    int quantity;
    int quantity_of_electric;
    int quantity_of_not_electric;
    int quantity_of_electric_on_path;
    int quantity_of_not_electric_on_path;


    public int seed;
    public int points_in_main_line;

    int step;

    public bool generate_objects_in_editor;
    public bool delete_objects_in_editor;

    bool dont_create_by_id(int train_id)
    {
        for (int i = 0; i < ids_black_list.Length; i++)
        {
            if (train_id == ids_black_list[i])
                return true;
        }
        return false;
    }

    void Awake()
    {
        // [ExecuteInEditMode] runs Awake in the editor too; trains are made only in play mode.
        if (!Application.isPlaying)
            return;
        pathanalizer = GameObject.Find("path").GetComponent<PathAnalizer>();

        quantity = 0;

        for (int i = 0; i < trains.Length; i++)
        {
            quantity += trains[i].quantity;
            if (trains[i].obj.GetComponent<DummyTrain>().is_electric)
                quantity_of_electric += trains[i].quantity;
            else
                quantity_of_not_electric += trains[i].quantity;
        }

        Random.seed = seed;
        bool increase_quantity = true;
        // Grows quantity until the spaced points hold enough slots of each kind. Electrified slots
        // must reach electric + non-electric·ratio, and other slots must reach non-electric·(1 −
        // ratio). Example: 10 electric, 10 other, ratio 0.3 and mult 1 give 20 slots needing 13
        // and 7. If 12 fall on the wire, quantity grows by (int)(13 − 12) + 1 = 2 to 22, step is
        // recomputed and the count repeats.
        while (increase_quantity)
        {
            step = points_in_main_line / quantity;

            quantity_of_electric_on_path = 0;
            quantity_of_not_electric_on_path = 0;
            for (int i = 0; i < quantity; i++)
            {
                // A point counts as electrified above 0.5; placement below uses the same
                // threshold.
                if (pathanalizer.electricity[i * step] > 0.5f)
                    quantity_of_electric_on_path++;
                else
                    quantity_of_not_electric_on_path++;
            }

            increase_quantity = false;

            if (quantity_of_electric_on_path < quantity_of_electric + quantity_of_not_electric * not_electric_on_electric_path)
            {
                quantity += (int)((quantity_of_electric + quantity_of_not_electric * not_electric_on_electric_path) * quantity_mult - quantity_of_electric_on_path) + 1;
                increase_quantity = true;
            }
            if (quantity_of_not_electric_on_path < quantity_of_not_electric * (1.0f - not_electric_on_electric_path))
            {
                quantity += (int)(quantity_of_not_electric * (1.0f - not_electric_on_electric_path) * quantity_mult - quantity_of_not_electric_on_path) + 1;
                increase_quantity = true;
            }
        }

        // Slots stay -1 when no train takes them, since quantity can exceed the number of trains.
        int[] created = new int[quantity];

        for (int i = 0; i < quantity; i++)
        {
            created[i] = -1;
        }

        bool check_position = false;

        for (int i = 0; i < trains.Length; i++)
        {
            bool electric = trains[i].obj.GetComponent<DummyTrain>().is_electric;
            for (int j = 0; j < trains[i].quantity; j++)
            {
                // The integer Range excludes its upper bound, so first picks fall in 0 to quantity
                // − 2.
                int rl = Random.Range(0, quantity - 1);

                if (electric)
                {
                    // Electric trains probe forward, wrapping to 0, to a free electrified slot.
                    // This loop has no step limit and ends only when such a slot turns up.
                    while (created[rl] != -1 || pathanalizer.electricity[rl * step] < 0.5f)
                    {
                        rl++;
                        if (rl > quantity - 1)
                            rl = 0;
                    }
                    created[rl] = i;
                }
                else
                {
                    // Non-electric trains look for a free unelectrified slot. After more than
                    // quantity steps without one, check_position switches on and stays on. From
                    // then, this train and every later non-electric train take the next free slot
                    // of any kind.
                    int counter = 0;
                    if (!check_position)
                    {
                        while (created[rl] != -1 || pathanalizer.electricity[rl * step] > 0.5f)
                        {
                            counter++;
                            if (counter > quantity)
                            {
                                check_position = true; //зашёл сюда, значит знает, что поездов мало, теперь новый способ распределения
                                break;
                            }
                            rl++;
                            if (rl > quantity - 1)
                                rl = 0;
                        }
                    }
                    if (check_position)
                    {
                        //без учёта электрического преимущества
                        while (created[rl] != -1)
                        {
                            rl++;
                            if (rl > quantity - 1)
                                rl = 0;
                        }
                    }
                    created[rl] = i;
                }
            }
        }
        if (LoadTrainsFromSave())
            return;
        // Difficulty 0, 1 or 2 sets the spawn chance to 0.05, 0.5 or 1; other values keep the
        // inspector value.
        if (GameObject.Find("Freeplay_link"))
        {
            float easy = 0.05f, medium = 0.5f, hard = 1.0f;
            int difficulty = GameObject.Find("Freeplay_link").GetComponent<Freeplay_link>().difficulty;
            if (difficulty == 0)
                propability = easy;
            else if (difficulty == 1)
                propability = medium;
            else if (difficulty == 2)
                propability = hard;
        }

        // Reseeding from the clock after the seeded placement keeps the slot layout repeatable,
        // while the spawn rolls differ each run.
        Random.InitState(System.Environment.TickCount);

        // i_without_nulls counts only filled slots, so ids and the black list run 1, 2, 3… with no
        // gaps from empty slots. start_cur still uses the slot index, so the spacing is kept.
        for (int i = 0, i_without_nulls = 0; i < quantity; i++)
        {
            if (created[i] != -1)
            {
                i_without_nulls++;
                if (Random.value <= propability && !dont_create_by_id(i_without_nulls))
                {
                    bool norm = true;
                    // Only the first service entry is used, and only above a 0.9 chance. Its
                    // quantity is a percent chance that drops by one per service train made: 3, 2,
                    // 1, then none.
                    if (service_trains != null && propability > 0.9f)
                    {
                        if (service_trains.Length != 0 && UnityEngine.Random.Range(0.0f, 100.0f) < service_trains[0].quantity)
                        {
                            newobj = Instantiate(service_trains[0].obj, new Vector3(0, 0, 0), Quaternion.identity);
                            newobj.GetComponent<DummyTrain>().sourceName = service_trains[0].obj.name;
                            service_trains[0].quantity--;
                            norm = false;
                        }
                    }
                    if (norm)
                    {
                        newobj = Instantiate(trains[created[i]].obj, new Vector3(0, 0, 0), Quaternion.identity);
                        newobj.GetComponent<DummyTrain>().sourceName = trains[created[i]].obj.name;
                    }
                    newobj.GetComponent<DummyTrain>().start_cur = i * step;
                    newobj.GetComponent<DummyTrain>().train_id = i_without_nulls;
                    newobj.name += "_" + i_without_nulls.ToString();
                }
            }
        }
    }
    /// <summary>
    /// Returns false unless Freeplay_link exists with a loadFromFile other than the empty string.
    /// In that case it instantiates each saved train from Resources/prefab by sourceName, restores
    /// its start point, id and seed, names it by its save key and returns true.
    /// </summary>
    bool LoadTrainsFromSave()
    {
        if (GameObject.Find("Freeplay_link") && GameObject.Find("Freeplay_link").GetComponent<Freeplay_link>().loadFromFile != "")
        {
            var data = DataPersistenceManager.DPM.GetData();

            foreach(var d in data.DummyTrains)
            {
                newobj = Instantiate(Resources.Load("prefab/" + d.Value.sourceName) as GameObject, new Vector3(0, 0, 0), Quaternion.identity);
                newobj.GetComponent<DummyTrain>().start_cur = d.Value.start_cur;
                newobj.GetComponent<DummyTrain>().train_id = d.Value.train_id;
                newobj.GetComponent<DummyTrain>().seed = d.Value.seed;
                newobj.GetComponent<DummyTrain>().sourceName = d.Value.sourceName;
                newobj.name = d.Key;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Repeats Awake's slot sizing without the seed, then puts a 5-unit child cube at each slot's
    /// path point.
    /// </summary>
    void CreateObjsEditor()
    {
        quantity = 0;

        for (int i = 0; i < trains.Length; i++)
        {
            quantity += trains[i].quantity;
            if (trains[i].obj.GetComponent<DummyTrain>().is_electric)
                quantity_of_electric += trains[i].quantity;
            else
                quantity_of_not_electric += trains[i].quantity;
        }
        
        bool increase_quantity = true;
        while (increase_quantity)
        {
            step = points_in_main_line / quantity;

            quantity_of_electric_on_path = 0;
            quantity_of_not_electric_on_path = 0;
            for (int i = 0; i < quantity; i++)
            {
                if (pathanalizer.electricity[i * step] > 0.5f)
                    quantity_of_electric_on_path++;
                else
                    quantity_of_not_electric_on_path++;
            }

            increase_quantity = false;

            if (quantity_of_electric_on_path < quantity_of_electric + quantity_of_not_electric * not_electric_on_electric_path)
            {
                quantity += (int)((quantity_of_electric + quantity_of_not_electric * not_electric_on_electric_path) * quantity_mult - quantity_of_electric_on_path) + 1;
                increase_quantity = true;
            }
            if (quantity_of_not_electric_on_path < quantity_of_not_electric * (1.0f - not_electric_on_electric_path))
            {
                quantity += (int)(quantity_of_not_electric * (1.0f - not_electric_on_electric_path) * quantity_mult - quantity_of_not_electric_on_path) + 1;
                increase_quantity = true;
            }
        }

        Random.seed = seed;
        step = points_in_main_line / quantity;
        for (int i = 0; i < quantity; i++)
        {
            GameObject obj = GameObject.CreatePrimitive(PrimitiveType.Cube);
            obj.transform.SetParent(transform);
            obj.transform.position = GameObject.Find("path").GetComponent<PathAnalizer>().points[i * step];
            obj.transform.localScale = new Vector3(5, 5, 5);
        }
    }

    void Update()
    {
    }



}

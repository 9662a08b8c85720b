/*
 * Spawns the dummy trains for play mode, with one slot per counted train, spaced evenly along the
 * main line. Awake fills a slot table with prefab indices in an order fixed by seed. It then
 * either rebuilds saved trains through LoadTrainsFromSave, or reseeds from the clock and spawns
 * each slot with chance propability. The newobj field is shared scratch for the object being set
 * up. CreateObjsEditor marks the same spaced points with cubes.
 */
using Newtonsoft.Json;
using UnityEngine;

[ExecuteInEditMode]
public class DummyTrainGenerator : MonoBehaviour
{
    [System.Serializable]
    public class TrainToGen
    {
        public GameObject obj;
        public int quantity;
    }

    /// <summary>
    /// Chance per slot that a train is spawned. In Awake, freeplay difficulty 0, 1 or 2 overwrites
    /// it.
    /// </summary>
    public float propability = 1.0f;

    public GameObject[] objs;
    public TrainToGen[] service_trains;


    GameObject newobj;

    public int[] quantitys;
    public int[] ids_black_list = new int[0];
    int quantity;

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
        quantity = 0;

        for (int i = 0; i < quantitys.Length; i++)
        {
            quantity += quantitys[i];
        }

        Random.seed = seed;

        // This is integer division: 1000 points and 7 slots give step 142, so slot i sits at point
        // 142·i and the last 6 points get no slot.
        step = points_in_main_line / quantity;
        int[] created = new int[quantity];

        for (int i = 0; i < quantity; i++)
        {
            created[i] = -1;
        }

        for (int i = 0; i < quantitys.Length; i++)
        {
            for (int j = 0; j < quantitys[i]; j++)
            {
                // The integer Range excludes its upper bound, so picks fall in 0 to quantity − 2.
                // A taken slot makes the code probe forward, wrapping to 0. As many trains are
                // placed as there are slots, so a free one always remains while placing.
                int rl = Random.Range(0, quantity - 1);
                if (created[rl] == -1)
                {
                    created[rl] = i;
                }
                else
                {
                    int k = rl;
                    while (created[k] != -1)
                    {
                        k++;
                        if (k > quantity - 1)
                        {
                            k = 0;
                        }
                    }
                    created[k] = i;
                }
            }
        }
        if (LoadTrainsFromSave())
            return;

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
        Random.InitState(System.Environment.TickCount);
        
        for (int i = 0; i < quantity; i++)
        {
            if (Random.value <= propability && !dont_create_by_id(i + 1))
            {
                bool norm = true;
                // Only the first service entry is used. Its quantity is a percent chance that
                // drops by one with each service train made: 3 gives 3%, then 2%, then 1%, and
                // none after that.
                if (service_trains != null && propability > 0.9f)
                {
                    if (service_trains.Length != 0 && Random.Range(0.0f, 100.0f) < service_trains[0].quantity)
                    {
                        newobj = Instantiate(service_trains[0].obj, new Vector3(0, 0, 0), Quaternion.identity);
                        newobj.GetComponent<DummyTrain>().sourceName = service_trains[0].obj.name;
                        service_trains[0].quantity--;
                        norm = false;
                    }
                }
                if (norm)
                {
                    newobj = Instantiate(objs[created[i]], new Vector3(0, 0, 0), Quaternion.identity);
                    newobj.GetComponent<DummyTrain>().sourceName = objs[created[i]].name;
                }
                // Train i starts at path point i·step and gets id i + 1, so ids follow slot order
                // and skipped slots leave gaps.
                newobj.GetComponent<DummyTrain>().start_cur = i * step;
                newobj.GetComponent<DummyTrain>().train_id = i + 1;
                newobj.name += "_" + (i + 1).ToString();
            }
        }
    }

    /// <summary>
    /// When Freeplay_link's loadFromFile is not the empty string, this restores each saved train's
    /// prefab, start point, id, seed and name, and returns true. Otherwise it returns false and
    /// Awake spawns randomly.
    /// </summary>
    bool LoadTrainsFromSave()
    {
        if (GameObject.Find("Freeplay_link") && GameObject.Find("Freeplay_link").GetComponent<Freeplay_link>().loadFromFile != "")
        {
            var data = DataPersistenceManager.DPM.GetData();

            foreach (var d in data.DummyTrains)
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

    void CreateObjsEditor()
    {
        quantity = 0;

        for (int i = 0; i < quantitys.Length; i++)
        {
            quantity += quantitys[i];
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

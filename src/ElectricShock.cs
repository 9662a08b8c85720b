/*
 * Drives a charged pole effect that shocks a MainTrain entering its trigger while charged. It
 * periodically rerolls a charge state that colours its sprite and shows or hides it, and animates
 * the sprite as a flipbook facing the camera. Start picks which child renders, draws the first
 * state and starts change_type, which waits a random 0–4 s and then rerolls every 7 s.
 */
using System.Collections;
using UnityEngine;

public class ElectricShock : MonoBehaviour
{
    public float tileX = 4f;
    public float tileY = 4f;
    public float fps = 30;

    public float red_prob = 40; //вероятность получить красный статус
    public float blue_prob = 60; //вероятность получить синий статус

    WaitForSeconds delay = new WaitForSeconds(7);

    Color color_red = new Color(255.0f / 255.0f, 103.0f / 255.0f, 0.0f / 255.0f, 255.0f / 255.0f); //оранжевый
    Color color_blue = new Color(0.0f / 255.0f, 103.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f); //синий

    int index;
    int uindex;
    int vindex;

    Vector2 size;
    Vector2 offset;

    Transform spritetransform;

    MainTrain mt;

    int type; //тип картинки: чем заряжен столб (1 = синий, -1 = красный, 0 = обычный серый)
    int lasttype; //нужно, чтобы лишний раз не присваивать материал

    WaitForSeconds rnddelay;

    Color curcolor;

    MaterialPropertyBlock propBlock;
    int colorID;

    Renderer rend;

    float time;

    Camera camera;

    /// <summary>
    /// Rolls 0–99. Above blue_prob gives blue, below red_prob gives orange, and red wins if the
    /// ranges overlap. Anything between hides the sprite: with 60 and 40 that is 39, 40 and 21
    /// values. The property block is rewritten only when the type changes.
    /// </summary>
    public void gettype()
    {
        int rnd = Random.Range(0, 100);
        lasttype = type;
        type = 0;
        curcolor = Color.grey;
        rend.enabled = false;
        if (rnd > blue_prob)
        {
            type = 1;
            curcolor = color_blue;
            rend.enabled = true;
        }
        if (rnd < red_prob)
        {
            type = -1;
            curcolor = color_red;
            rend.enabled = true;
        }

        if (lasttype != type)
        {
            propBlock.SetColor(colorID, curcolor);
            rend.SetPropertyBlock(propBlock);
        }
    }

    void Start()
    {
        camera = Camera.main;
        rnddelay = new WaitForSeconds(Random.Range(0f, 4f));
        // With Is_Chinese set, child 1 renders and this component is disabled, so Update does no
        // animation. Otherwise child 0 is the animated, camera-facing sprite and child 1 is
        // hidden.
        if (Advertisment.AD != null)
        {
            if (Advertisment.AD.Is_Chinese)
            {
                rend = transform.GetChild(1).GetComponent<Renderer>();
                transform.GetChild(0).gameObject.SetActive(false);
                enabled = false;
            }
            else
            {
                rend = transform.GetChild(0).GetComponent<Renderer>();
                spritetransform = transform.GetChild(0).GetComponent<Transform>();
                transform.GetChild(1).gameObject.SetActive(false);
            }
        }
        else
        {
            rend = transform.GetChild(0).GetComponent<Renderer>();
            spritetransform = transform.GetChild(0).GetComponent<Transform>();
            transform.GetChild(1).gameObject.SetActive(false);
        }
        propBlock = new MaterialPropertyBlock();
        colorID = Shader.PropertyToID("_TintColor");
        rend.GetPropertyBlock(propBlock);
        gettype();
        // Written again here because gettype skips the write when the first roll gives grey, the
        // starting type.
        propBlock.SetColor(colorID, curcolor);
        rend.SetPropertyBlock(propBlock);
        size = new Vector2(1 / tileX, 1 / tileY);
        StartCoroutine("change_type");
    }

    private void OnTriggerEnter(Collider other)
    {
        if (type != 0)
        {
            mt = other.GetComponentInParent<MainTrain>();
            if (mt)
            {
                mt.start_train_shock(type);
            }
        }
    }
    IEnumerator change_type()
    {
        yield return rnddelay;
        while (true)
        {
            gettype();
            yield return delay;
        }
    }
    private void Update()
    {
        if (rend.isVisible) //если объект рендерится, то меняем текстуру
        {
            time += Time.deltaTime;
            // The frame index cycles through the tileX·tileY grid row by row from the top. With
            // 4×4 at 30 fps, 0.2 s gives frame 6, which is column 2, row 1 and offset (0.5, 0.5).
            index = (int)(time * fps);
            index = (int)(index % (tileX * tileY));

            uindex = (int)(index % tileX);
            vindex = (int)(index / tileX);

            offset = new Vector2(uindex * size.x, 1 - size.y - vindex * size.y);

            // sharedMaterial changes the material for every renderer using it, not just this one.
            rend.sharedMaterial.SetTextureOffset("_MainTex", offset);
            rend.sharedMaterial.SetTextureScale("_MainTex", size);
            spritetransform.forward = camera.transform.forward;
        }
    }
}

/*
 * Empty lifecycle hooks plus a routine that spawns one test prefab copy per loaded car sprite at
 * the world origin.
 */
using UnityEngine;

public class OptimizeTest : MonoBehaviour
{
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    void TestAuto()
    {
        for (int i = 1; i <= 4; i++)
        {
            for (int j = 1; j <= 30; j++)
            {
                string num = j.ToString();
                // Pads single digits, so j = 7 builds a path ending auto_0_07.
                if (j < 10)
                {
                    num = "0" + num;
                }
                // i = 1..4 gives folders 11 to 14; with 30 frames each, 120 objects spawn, all
                // stacked at the origin.
                int auto_id = 10 + i;
                Sprite autoSprite = Resources.Load<Sprite>("Res/AutomobileSprite/" + auto_id + "/" + 0 + "/auto_" + 0 + "_" + num);
                GameObject pref = Resources.Load("Prefabs/test_auto") as GameObject;
                GameObject auto = Object.Instantiate(pref) as GameObject;
                auto.GetComponent<SpriteRenderer>().sprite = autoSprite;
                Vector3 pos = Vector3.zero;
                auto.transform.position = pos;
            }
        }
    }
}

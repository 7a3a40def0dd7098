using UnityEngine;
using UnityEngine.UI;

public class PLaneTrigger : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Unity calls this when another 2D collider enters this trigger; it only logs.
    /// </summary>
    void OnTriggerEnter2D (Collider2D collision)
    {
        Debug.Log("11111111111111111");
    }
}

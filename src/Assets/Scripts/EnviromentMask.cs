using UnityEngine;

/// <summary>
/// Holds a sprite mask, a renderer and two colours set from the Inspector.
/// </summary>
public class EnviromentMask : MonoBehaviour
{
    public SpriteMask _sm;
    public SpriteRenderer _srEnviromnet;
    public Color _colorBlack;
    public Color _colorEnviroment;
// Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}

using UnityEngine;

public class PreVerticalGroup : PreGroupBase
{
    /// <summary>
    /// Set by whoever builds the group. This class never reads it.
    /// </summary>
    public int groupID { get; set;  }

    // Use this for initialization
    new public void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    void Update()
    {

    }
}

/*
 * Stores the latest instance in a static field and writes the given planet and track ids into a UI
 * text label for debugging.
 */
using UnityEngine;
using UnityEngine.UI;
public class DebugInfo : MonoBehaviour
{
    public static DebugInfo s_Instance;
    public Text _txtPlanetAndDistrictId = null;
    private void Awake()
    {
        s_Instance = this;
    }

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetPlanetAndDistrict(int nPlanetId, int nDistrictId)
    {
        _txtPlanetAndDistrictId.text = "星球:" + nPlanetId + ",赛道:" + nDistrictId;
    }
}

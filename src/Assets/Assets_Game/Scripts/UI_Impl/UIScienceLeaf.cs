/*
 * One leaf button in the science tree UI, wrapping a ScienceLeaf given through Setleaf. A click
 * passes this leaf to the tree main UI's ProcessLeaf. UpdateInfo colours it by its locked state
 * and reports it to the tree main UI as upgradable when its previous leaf is unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScienceLeaf : MonoBehaviour {

    private ScienceLeaf m_Leaf;

    public Image _imgMain;
    public Button _btn;

    void Awake()
    {

    }

    public UIScienceTreeMain GetScienceTreeMain()
    {
        return UIManager.GetInstance().GetUI(UIManager.eUIId.science_tree_main) as UIScienceTreeMain;
    }

    // Use this for initialization
    void Start () {
        // The click listener is attached in Start, so clicks only reach ProcessLeaf once Start has
        // run.
        this._btn.onClick.AddListener(() =>
        {
            this.OnClickMe();
        });
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Setleaf(ScienceLeaf leaf)
    {
        this.m_Leaf = leaf;
    }

    public ScienceLeaf Getleaf()
    {
        return this.m_Leaf;
    }

    public void OnClickMe()
    {
        this.GetScienceTreeMain().ProcessLeaf(this);
    }

    /// <summary>
    /// Needs Setleaf first, since it reads m_Leaf. It returns early with an error log if the tree
    /// main UI is not registered.
    /// </summary>
    public void UpdateInfo()
    {
        if(this.GetScienceTreeMain() == null)
        {
            Debug.LogError("error: GetScienceTreeMain() == null");
            return;
        }

        this.SetLocked(this.m_Leaf.GetLocked());

        // 判断当前的树的状态是可以买下的。
        if (!this.m_Leaf.IsPrevLeafLocked())
        {
            // A leaf whose previous leaf is unlocked is reported as upgradable, even if this leaf
            // itself is still locked.
            this.GetScienceTreeMain().SetThisLeafCurCanUpgrade(this);
        }
    }

    public void SetLocked(bool bLocked)
    {
        // A leaf without a main image is left as it is.
        if(this._imgMain == null)
        {
            return;
        }


        if (bLocked)
        {
            // The locked colour comes from the tree main UI, so every leaf shares one setting.
            this._imgMain.color = this.GetScienceTreeMain().m_colorLeafLocked;
        }
        else
        {
            this._imgMain.color = Color.white;
        }
    }

    public int GetLinkIndex()
    {
        return this.m_Leaf.GetLinkIndex();
    }

    public Sprite GetAvatar()
    {
        return this._imgMain.sprite;
    }

    public void SetAvatar(Sprite spr)
    {
        this._imgMain.sprite = spr;
    }
    
}

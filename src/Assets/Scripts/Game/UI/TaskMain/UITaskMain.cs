/*
 * Full-screen task panel. Start fits the layout to the screen, sets the title and fills the list
 * if the panel is already visible, while OpenTaskMain shows the panel on top and refreshes it.
 * UpdateTaskList keeps one UITaskCounter per configured task under the scroll content and rebuilds
 * the set when there are too few children. It then pairs counters with tasks in the order
 * Configures.task enumerates them.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITaskMain : UIBase {
    public GameObject _svContent;
    public GameObject _objGroupTop;
    public GameObject _objGroupScrollView;
    public Text _txtMainTitle;
    void Start () {
        MatchScreen();

        _txtMainTitle.text = Configures.GetInfo((int)ErrorDefine.MainCaption_lang);

        MainLoop();
    }
	
	void Update () {
		
	}

    public void MainLoop()
    {
        if (!IsVisible())
        {
            return;
        }
        UpdateTaskList();
    }

    public void OpenTaskMain()
    {
        SetVisible(true,false);
        SetAsLastSibling();
        UpdateTaskList();
    }

    public void UpdateTaskList()
    {
        // childCount counts every child, hidden ones included, so the set is rebuilt only when it
        // is smaller than the task table.
        if (_svContent.transform.childCount< Configures.task.Count)
        {
            RemoveAllCounter();

            for (int i = 0; i < Configures.task.Count; i++)
            {
                var counter = ResourceManager.GetInstance().NewTaskCounter();
                AddCounterToList(counter);
            }

        }

        // Inactive counters are included because received tasks deactivate their rows, and those
        // rows must still be paired in order.
        UITaskCounter[] allCounter = _svContent.transform.GetComponentsInChildren<UITaskCounter>(true);
        int i_assign = 0;
        foreach (var item in Configures.task)
        {
            if (allCounter == null || i_assign >= allCounter.Length )
            {
                Debug.LogError("error!");
                break;
            }
            UITaskCounter cur = allCounter[i_assign++];

            TaskInfo modelInfo = Models.GetInstance().GetUserInfo().GetTask(item.Key, SystemTime.GetInstance().GetTimestamp());
            cur.SetInfo(modelInfo, item.Value);
        }
    }

    public void OnClickButton_Close()
    {
        SetVisible(false,true);
    }

    public void RemoveAllCounter()
    {
        // Without the includeInactive argument, this finds only active counters.
        UITaskCounter[] all = _svContent.GetComponentsInChildren<UITaskCounter>();
        for (int i = 0; i < all.Length; i++)
        {
            ResourceManager.GetInstance().DeleteTaskCounter(all[i]);
        }
    }

    
    public void AddCounterToList(UITaskCounter counter)
    {
        UIManager.GetInstance().SetParent(counter.gameObject, _svContent);
    }
    

    public void MatchScreen()
    {
        var sizeDelta = _objGroupTop.transform.GetComponent<RectTransform>().sizeDelta;
        float height = sizeDelta.y;
        // The scroll view takes the remaining height: a design height of 1334 and a top group of
        // 200 leave 1134.
        _objGroupScrollView.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(ScreenDesignWidth, GetDesignMatchHeight() - height);

        MatchScreenTop(_objGroupTop);
        MatchScreenBottom(_objGroupScrollView);
    }

}

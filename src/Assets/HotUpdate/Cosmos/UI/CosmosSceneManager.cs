using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CosmosSceneManager : MonoBehaviour
{
    public UILoading _uiLoading;

    // Start is called before the first frame update
    void Start()
    {
        LoadScene("MainScene");

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Loads the scene asynchronously and feeds its progress to the loading UI.
    /// </summary>
    public void LoadScene(string szSceneName)
    {
        StartCoroutine(AsyncLoadScene(szSceneName));
    }

    IEnumerator AsyncLoadScene(string szSceneName)
    {
        // Waits one frame end so the loading UI renders before the load starts.
        yield return new WaitForEndOfFrame();

        AsyncOperation operation = SceneManager.LoadSceneAsync(szSceneName);

        while (!operation.isDone)//判断异步任务是否完成
        {
            // Unity reports up to 0.9 while loading, so the bar may not reach 1.
            _uiLoading.SetPercent(operation.progress);
            yield return null; //直接挂起
        }
    }
}

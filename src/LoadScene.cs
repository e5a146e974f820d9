/*
 * Initialises the ads manager, then loads the named scene in the background and holds its
 * activation until AllowSceneActivation is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour
{
    private AsyncOperation op;

    public string GameSceneName;

    // Start is called before the first frame update
    void Start()
    {
        Singleton<ADSManager>.instance.InitADSManager();
        op = SceneManager.LoadSceneAsync(GameSceneName);
        op.allowSceneActivation = false;
    }

    public void AllowSceneActivation()
    {
        op.allowSceneActivation = true;
    }
}

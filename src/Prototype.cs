/*
 * Test harness that clears drawn lines and reloads the active scene whenever GameController raises
 * retry or next, so both events restart the same scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Prototype : MonoBehaviour
{

    protected void Start()
    {
        MonoSingleton<GameController>.Instance.retry.AddListener(OnButtonRetry);
        MonoSingleton<GameController>.Instance.next.AddListener(OnButtonRetry);
    }

    public void OnButtonRetry()
    {
        MonoSingleton<DrawController>.Instance.ClearLines();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}

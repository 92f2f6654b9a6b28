using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads a scene by name next to the open ones (additively); completes once the scene is loaded.
/// </summary>
public class LoadSceneJob : LoadJobBase
{
    private AsyncOperation operation;

    public LoadSceneJob(string scene_name)
    {
        SceneName = scene_name;
    }

    public string SceneName { get; private set; }

    protected override void OnExecute()
    {
        operation = SceneManager.LoadSceneAsync(SceneName, LoadSceneMode.Additive);
    }

    protected override void OnUpdate()
    {
        if (operation == null || operation.isDone)
        {
            Complete();
            return;
        }

        Progress = operation.progress;
    }
}

/*
 * Scene-switch action: it finishes itself at once, then asks the SceneLoader to load sceneName;
 * once loading completes, it stops the cutscene ActionManager and unloads every location bundle.
 */
using UnityEngine;
using XMLScriptableObjectTools;

public class LoadSceneAction : ScActionBase
{
    public string sceneName;

    public override void Start()
    {
        base.Start();
        Finish();
        LoadScene();
    }

    public override void ForceFinish()
    {
        base.ForceFinish();
    }

    public void LoadScene()
    {
        MonoSingleton<SceneLoader>.Instance.Load(sceneName, delegate
        {
            MonoSingleton<Assets.Scripts.Cutscene.ActionManager>.Instance.Stop(true);
            MonoSingleton<GameController>.Instance.Locations.UnloadAllLocationBundles();
        });
    }
}

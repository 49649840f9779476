/*
 * Developer buttons that either complete a match-3 level with fixed arguments or take away a
 * heart, then load scene 1 in both cases.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TestMatch3Progres : MonoBehaviour
{
    public void CompleteLevelMatch3()
    {
        MonoSingleton<GameController>.Instance.CompleteMatch3Level(1, 50, false);
        SceneManager.LoadScene(1);
    }

    public void FailLevelMatch3()
    {
        MonoSingleton<GameController>.Instance.TrySubstractHeart(string.Empty);
        SceneManager.LoadScene(1);
    }
}

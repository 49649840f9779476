/*
 * Holds the fields for a tournament result window with success, reward and failure parts, and
 * swaps in a background spawned from the tournaments bundle under _rootForTopBG.
 */
using TMPro;
using UnityEngine;

public class UITournamentResultPopup : UIBaseWindow
{
    [SerializeField] 
    private RectTransform _rootForTopBG;
    
    [SerializeField]
    private TMP_Text _titleElement;

    [SerializeField]
    private GameObject _goSuccess;

    [SerializeField]
    private TMP_Text _successTextElement;

    [SerializeField] 
    private GameObject _goReward;

    [SerializeField] 
    private UIRouletteReward _reward;

    [SerializeField] 
    private RectTransform _startAnimPoint;

    [SerializeField]
    private GameObject _goFail;

    [SerializeField]
    private TMP_Text _failTextElement;

    /// <summary>
    /// Holds the spawned background instance, not the asset.
    /// </summary>
    private GameObject _bgPrefab;

    public void SetData()
    {

    }

    private void SpawnBackground(string prefabName)
    {
        // The previous background is destroyed before loading, so a missing asset leaves no
        // background shown.
        if (_bgPrefab != null)
        {
            Destroy(_bgPrefab);
        }

        var bgPrefab =
            MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>("tournaments", prefabName);
        
        if (bgPrefab != null)
        {
           _bgPrefab = Instantiate(bgPrefab, _rootForTopBG, false);
        }
    }
}

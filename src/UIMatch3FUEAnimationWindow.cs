/*
 * Shows tutorial animations for the mechanics found on the current level's field.
 * ReadLevelMechanics collects mechanic names from the field data, and GetAnimsToSpawn picks every
 * prefab that names any of them. SpawnFues places up to four of these inside background cells of
 * the grid. SetWindowSize then shrinks the window when only one or two cells are filled. The
 * original size is captured on open and restored when the window reaches Closed; input stays
 * locked while it is open.
 */
using Match3Engine;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIMatch3FUEAnimationWindow : UIBaseWindow
{
    List<string> CurrentlevelMechanics = new List<string>();

    public GridLayoutGroup grid;
    public RectTransform windowRect;
	public RectTransform fueAnimElementBG;
	public float scaleCoef;
    public Vector3 fixedPosition;
    /// <summary>
    /// Prefabs are checked in list order; each one lists the mechanic names it teaches.
    /// </summary>
    public List<Match3FUEAnimElement> anims;

    /// <summary>
    /// Counts spawned cells for SetWindowSize; DeSpawnFues resets it to zero.
    /// </summary>
    int _gridChildsCount;
    Vector2 _originSize;

    protected override void CreateWindow()
    {
        base.CreateWindow();
        ReadLevelMechanics();
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
		ControlAssistant.LockInput();
        _originSize = windowRect.sizeDelta;

        ReadLevelMechanics();
        SpawnFues();
        SetWindowSize();
    }

    public override void CloseWindow()
    {
        base.CloseWindow();

		ControlAssistant.UnlockInput();
        DeSpawnFues();
    }

    public override void OnWindowStateChanged()
    {
        base.OnWindowStateChanged();
        if (CurrentState == WindowState.Closed)
        {
            windowRect.sizeDelta = _originSize;
        }
    }

    /// <summary>
    /// Re-reads the field so the count fits the current level. Unlike SpawnFues, this count is not
    /// capped at four.
    /// </summary>
    public int GetLevelMechanicsCountToShow()
    {
        ReadLevelMechanics();
        return GetAnimsToSpawn().Count;
    }

    private void ReadLevelMechanics()
    {
        MechanicsCollector fc = new MechanicsCollector();
        fc.CollectMechanics(LevelLoadController.currFieldData);
        CurrentlevelMechanics = fc.GetMechanics();

        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.Log(fc.MechanicsToString());
        }
    }

    private List<Match3FUEAnimElement> GetAnimsToSpawn()
    {
        List<Match3FUEAnimElement> ret = new List<Match3FUEAnimElement>();
        for(int j = 0; j < anims.Count; ++j)
        {
            for(int i = 0; i < CurrentlevelMechanics.Count; ++i)
            {
                // The break adds each prefab at most once, even if it matches several mechanics.
                if (anims[j].mechanicNames.Contains(CurrentlevelMechanics[i]))
                {
                    ret.Add(anims[j]);
                    break;
                }
            }
        }
        return ret;
    }

    private void SpawnFues()
    {
		var fues = GetAnimsToSpawn();
		Transform gridTransform = grid.transform;
        // If six animations match, only the first four in anims order are shown.
        int count = Mathf.Clamp(fues.Count, 0, 4);
        for (int i = 0; i < count; ++i)
        {
			var newFueBg = Instantiate(fueAnimElementBG, gridTransform, false);
			var newFue = Instantiate(fues[i], newFueBg, false);
			newFue.parentObj = newFueBg;
			newFue.scaleToSet = scaleCoef;
			newFue.fixedPosition = fixedPosition;
			newFue.canSpamAdditional = true;
			newFue.transform.localScale = new Vector3(scaleCoef, scaleCoef, scaleCoef);
			newFue.transform.localPosition = fixedPosition;
            _gridChildsCount += 1;
		}
    }

	private void DeSpawnFues()
	{
		var childs = grid.transform.GetEnumerator();
        while (childs.MoveNext())
		{
			Transform child = (Transform)childs.Current;
			Destroy(child.gameObject);
		}
        _gridChildsCount = 0;
	}

	private void SetWindowSize()
    {
        if(_gridChildsCount == 1)
        {
            // With one cell, the window loses a full cell in width and height. Two cells fill one
            // row, so only a cell's height is removed. Three or four cells leave the size
            // unchanged.
            windowRect.sizeDelta -= grid.cellSize;
        }
        else if(_gridChildsCount == 2)
        {
            windowRect.sizeDelta -= new Vector2(0, grid.cellSize.y);
        }
    }
}

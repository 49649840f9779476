/*
 * Shows the in-level HUD panel. It displays the level number (plain, as n/m, as the infinity icon
 * or blank), the moves or time-left counter and tournament points. It also shows one collect-goal
 * slot per chip id. Slots are created from a template under CollectSlotsContainer and looked up by
 * chip id as goals progress.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UILevelProgressPanel : MonoBehaviour
{
    public TMP_Text LevelNumLabel;
	public TMP_Text MovesCountLabel;
	public TMP_Text TimeLeftLabel;
	public TextMeshProUGUI TournamentPoints;

	public GameObject infinityIcon;

	public Transform CollectSlotsContainer;
	public RectTransform movesCountRoot;
	public ParticleSystem particle;

	public GameObject CollectSlotTemplate;

	/// <summary>
	/// Maps chip id to slot. AddSlot uses Dictionary.Add, so a repeated id throws; a level's goals
	/// can be added again only after ClearSlots.
	/// </summary>
	Dictionary<int, UICollectTaskInfo> _slots = new Dictionary<int, UICollectTaskInfo>();

	public void SetLevelNum(int levelNum)
	{
		infinityIcon.SetActive(false);
		LevelNumLabel.text = levelNum.ToString();
	}

	/// <summary>
	/// In infinity mode
	/// </summary>
	public void SetInfLevelNum()
	{
		LevelNumLabel.text = string.Empty;
		infinityIcon.SetActive(true);
	}

	/// <summary>
	/// In normal mode two and more(seq)
	/// </summary>
	public void SetNoLevelNum()
	{
		LevelNumLabel.text = string.Empty;
		infinityIcon.SetActive(false);
	}

	/// <summary>
	/// In sequence mode
	/// </summary>
	public void SetSeqLevelNum(int levelNum, int levelCount)
	{
		LevelNumLabel.text = string.Format("{0}/{1}", levelNum, levelCount);
	}

	public void SetMovesCount(int count)
	{
		MovesCountLabel.text = count.ToString();
	}

	public void SetTPointsCount(int count)
	{
		TournamentPoints.text = GetTextFormat(count);
	}

	private string GetTextFormat(int value)
	{
		// Pads to six digits, so 42 becomes 000042; longer values print in full.
		return string.Format("{0:000000}", value);
	}

	public void SetTimeLeft(float time)
	{
		// Negative time is shown as 00:00.
		TimeLeftLabel.text = ToTimerFormat(Mathf.Max(0.0f, time));
	}

	public void SetTimeLimitMode(bool enabled)
	{
		// Time-limit levels hide the moves counter's parent and show the timer's parent; otherwise
		// the reverse.
		MovesCountLabel.transform.parent.gameObject.SetActive(!enabled);
		TimeLeftLabel.transform.parent.gameObject.SetActive(enabled);
	}

	public void ClearSlots()
	{
		// With more than one slot, each slot plays its destroy animation; a single slot is
		// destroyed at once. The dictionary is emptied either way.
		if(_slots.Count > 1)
		{
			foreach(var item in _slots)
			{
				item.Value.DestroyWithAnim();
			}
		}
		else
		{
			foreach (var item in _slots)
			{
				Destroy(item.Value.gameObject);
			}
		}
		_slots.Clear();
	}

	public UICollectTaskInfo AddSlot(int chipId)
	{
		var obj = Instantiate(CollectSlotTemplate, CollectSlotsContainer, false);
		var taskInfo = obj.GetComponent<UICollectTaskInfo>();
		taskInfo.SetIcon(chipId);
		_slots.Add(chipId, taskInfo);

		return taskInfo;
	}

	public UICollectTaskInfo GetSlot(int id)
	{
		UICollectTaskInfo ucti;
		if (_slots.Count <= 0)
			return null;

		if (_slots.TryGetValue(id, out ucti) == true)
			return ucti;
		else
			return null;
	}

	/// <summary>
	/// Formats seconds as mm:ss with zero padding and drops fractions. For example, 125.7 gives 2
	/// minutes and 5 seconds, so 02:05; 6000 gives 100:00.
	/// </summary>
	private string ToTimerFormat(float t)
	{
		string resStr = string.Empty;

		int minutes = Mathf.FloorToInt(t / 60.0f);
		int seconds = Mathf.FloorToInt(t - minutes * 60f);

		resStr += minutes.ToString();
		if (resStr.Length < 2)
		{
			resStr = "0" + resStr;
		}

		resStr += ":";

		if (seconds.ToString().Length < 2)
		{
			resStr += "0";
		}
		resStr += seconds.ToString();

		return resStr;
	}
}

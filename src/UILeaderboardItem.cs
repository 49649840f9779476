/*
 * Fills one leaderboard row with score, name ("--" when empty), a medal or rank number, and a
 * background chosen by rank. It also shows a reward icon looked up in the given tournament, and an
 * avatar that is replaced asynchronously when a social account id is present. The shown reward is
 * kept so its button can open a detail popup.
 */
using System;
using M3Tournaments;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Medal sprites for one tournament type, with index 0 belonging to rank 1.
/// </summary>
[System.Serializable]
public class LeaderboardIcons
{
	public M3TournamentType type;
	public Sprite[] sprites;
}

public class UILeaderboardItem : UIBaseLeaderboardElement
{
	[SerializeField]
	TextMeshProUGUI _scoreText;

	[SerializeField]
	TextMeshProUGUI _itemPosition;

	[SerializeField]
	TextMeshProUGUI _playerName;

	[SerializeField]
	Image _rewardImage;

	[SerializeField]
	Image _avatar;

	[SerializeField]
	Image _bg;

	[SerializeField]
	Sprite[] _bgSprites;

	[SerializeField]
	Image _iconImage;

	[SerializeField]
	LeaderboardIcons[] _icons;

	[SerializeField]
	Sprite _defaultAvatar;

	M3TournamentReward _m3r;

	public override void SetUIItemData(M3TournamentLeaderboardDTO itemDTO, M3Tournament m3t = null)
	{
		_scoreText.text = itemDTO.score.ToString();
		string name = itemDTO.name == null ? null : itemDTO.name.ToString();
		if (String.IsNullOrEmpty(name))
		{
			_playerName.text = "--";
		}
		else
		{
			_playerName.text = name;
		}

		UpdateRank(itemDTO, m3t);
		UpdateBg(itemDTO);
		UpdateRewardSprite(itemDTO, m3t);

		LoadPlayerIcon(itemDTO);
	}

	public void OnRewardButtonClick(RectTransform butRect)
	{
		var popup = UIMainController.Instance.GetWindow<DetailRewardPopUp>("DetailRewardPopUp");
		popup.SetData(_m3r, butRect);
		popup.OpenWindow();
	}

	void UpdateBg(M3TournamentLeaderboardDTO itemDTO)
	{
		// Clamped so ranks past the sprite count reuse the last background: with 3 sprites, rank 1
		// uses index 0 and rank 8 uses index 2.
		_bg.sprite = _bgSprites[Mathf.Clamp(itemDTO.rank - 1, 0, _bgSprites.Length - 1)];
	}

	void UpdateRank(M3TournamentLeaderboardDTO itemDTO, M3Tournament m3t)
	{
		// Without a tournament, the Day icons are used.
		M3TournamentType type = m3t == null ? M3TournamentType.Day : m3t.Type;

		LeaderboardIcons icons = null;
		for (int i = 0; i < _icons.Length; i++)
		{
			if (_icons[i].type == type)
			{
				icons = _icons[i];
				break;
			}
		}

		// Ranks from 1 up to the medal count show a medal, so with 3 medals rank 4 shows "4".
		if (icons != null && itemDTO.rank <= icons.sprites.Length)
		{
			_itemPosition.gameObject.SetActive(false);
			_iconImage.gameObject.SetActive(true);

			_iconImage.sprite = icons.sprites[itemDTO.rank - 1];
		}
		else
		{
			_itemPosition.gameObject.SetActive(true);
			_itemPosition.text = itemDTO.rank.ToString();

			_iconImage.gameObject.SetActive(false);
		}
	}

	void UpdateRewardSprite(M3TournamentLeaderboardDTO itemDTO, M3Tournament m3t)
	{
		if (_rewardImage == null) return;

		if (m3t == null)
		{
			_rewardImage.enabled = false;
			return;
		}

		// Kept for OnRewardButtonClick. It keeps its earlier value when m3t is null or the image
		// is missing.
		_m3r = m3t.GetM3Reward(itemDTO.rank);

		// Consolation awards get no icon.
		if (_m3r == null || _m3r.consolationAward)
		{
			_rewardImage.enabled = false;
			return;
		}

		_rewardImage.enabled = true;

		_rewardImage.sprite = _m3r.GetIcon();
	}

	void LoadPlayerIcon(M3TournamentLeaderboardDTO itemDTO)
	{
		_avatar.enabled = true;

		// Try to get avatar from FB
		if (!string.IsNullOrEmpty(itemDTO.fb))
		{
			LoadImageFromFBAccount(itemDTO.fb, itemDTO.id.ToString());
		}
		else // Use default avatar
		{
			_avatar.sprite = _defaultAvatar;
		}
	}

	void LoadImageFromFBAccount(string fbId, string id)
	{
		MonoSingleton<SocialController>.Instance.FriendsPlatform.GetUserImage(fbId, id, OnFBImageLoaded);
	}

	/// <summary>
	/// Runs when the picture arrives. A null or destroyed texture leaves the current sprite in
	/// place.
	/// </summary>
	void OnFBImageLoaded(string id, Texture2D tex2D)
	{
		if (tex2D)
		{
			_avatar.sprite = Sprite.Create(tex2D, new Rect(0.0f, 0.0f, tex2D.width, tex2D.height), Vector2.zero);
		}
	}
}

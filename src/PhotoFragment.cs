/*
 * Describes one piece of a historical photo, with its grid point, size, rotation and unlock flag,
 * and loads its sprite when read.
 */
using UnityEngine;

public class PhotoFragment
{
	public int Id { get; set; }
	public string SpriteName { get; set; }
	public FragmentSize Size { get; set; }
	public int PointX { get; set; }
	public int PointY { get; set; }
	public bool Rotated { get; set; }
	public bool Unlocked { get; set; }

	public string HistoricalPhotoId { get; set; }

	public Sprite Sprite
	{
		get
		{
			// Looked up again on every read, from the folder named after the photo this fragment
			// belongs to.
			return MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>("commonresources", "HistoricalPhotos/" + HistoricalPhotoId, SpriteName, "png", true);
		}
	}
}

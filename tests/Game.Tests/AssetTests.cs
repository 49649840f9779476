/*
 * Checks prefab instances and bundles. One test points Resources at the test data, instantiates
 * Field and plays a frame. It then checks that ContentAssistant.main is that instance's component,
 * and that an item's amount change leaves the prefab in Resources untouched. The other test zips a
 * bundle folder into an archive and loads its assets by full path and by bare name.
 */
using System;
using System.IO;
using System.IO.Compression;
using Match3Engine;
using Match3Engine.NewFUE;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	public class AssetTests : Frames
	{
		private static readonly string Data = Path.Combine(AppContext.BaseDirectory, "Data");

		[Fact]
		public void PrefabFieldsPointIntoTheInstanceAndAtOtherPrefabs()
		{
			Player.SetResourcesPath(Path.Combine(Data, "Resources"));
			try
			{
				GameObject field = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Field"));
				Play(1);

				GameObject item = ContentAssistant.main.GetItem("Item");
				item.GetComponent<UISpecialOfferReward>().SetAmount(1);

				Assert.Same(field.GetComponent<ContentAssistant>(), ContentAssistant.main);
				Assert.Equal("x1", item.transform.Find("Amount/Text").GetComponent<TMP_Text>().text);
				Assert.False(item.transform.Find("Amount").gameObject.activeSelf);
				Assert.True(Resources.Load<GameObject>("Item").transform.Find("Amount").gameObject.activeSelf);
			}
			finally
			{
				// Reset in finally so a failing assertion does not leave later tests reading
				// Resources from the test data.
				Player.SetResourcesPath(null);
			}
		}

		[Fact]
		public void BundleArchiveGivesItsAssetsByNameAndByPath()
		{
			string archive = Path.Combine(DataPath, "settings");
			// CreateFromDirectory throws if a file already exists at the archive path.
			ZipFile.CreateFromDirectory(Path.Combine(Data, "Bundles", "settings"), archive);

			AssetBundle bundle = AssetBundle.LoadFromFileAsync(archive).assetBundle;

			var fue = (FUESettings)bundle.LoadAsset<ScriptableObject>("Assets/SettingsBundles/FUESettings.asset");
			Assert.Equal("swap", fue.GetFUE(1, Match3Type.Main, "").key);
			Assert.Contains("welcome", bundle.LoadAsset<TextAsset>("Assets/SettingsBundles/Mail/Mails.xml").text);
			Assert.Same(bundle.LoadAsset<TextAsset>("Assets/SettingsBundles/Mail/Mails.xml"), bundle.LoadAsset<TextAsset>("Mails"));
			Assert.NotNull(bundle.LoadAsset<GameObject>("Window").GetComponent<UISpecialOfferReward>());
			bundle.Unload(false);
			// Unity's overloaded == makes an unloaded bundle equal null while the reference is
			// still set, so Assert.Null would not see it.
			Assert.True(bundle == null);
		}
	}
}

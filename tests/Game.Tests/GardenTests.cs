/*
 * Each test starts the game through the inherited Started base, drives the garden as a player or a
 * quest would, and asserts on what GameController and the other singletons expose. Input goes
 * through Program.Run commands such as tap, hold, drag and wait, while cutscene steps are built
 * and started directly by the Action helper. Many tests save with StorageController.SaveAll and
 * call Start again, so the state checked is the one read back on the next start rather than the
 * one in memory. Waits use PlayUntil, which steps frames until its condition holds and fails the
 * test if it never does.
 */
using System;
using System.Linq;
using Assets.Scripts.Quests;
using UnityEngine;
using XMLScriptableObjectTools;
using Xunit;

namespace Game.Tests
{
	// The garden's jobs, each from the start as the host plays it.
	public class GardenTests : Started
	{
		// The program started, played until the garden's locations are in and the server's time is known.
		private void Start()
		{
			// The base start runs first; the wait then holds play until the locations are applied
			// and the game server reports its time as Reliable, so a test begins only once both
			// are ready.
			base.Start();
			PlayUntil(() => GameController.Instance.Locations.IsApplied && GameServer.Instance.GetServerTime().status == GameServerTimerStatus.Reliable);
		}

		// A player who has won its first level, to whom the daily challenges open, started again.
		private void StartPastTheFirstLevel()
		{
			Start();
			// The second Start runs the whole start again with the first level already won in
			// progress.
			GameController.Instance.CompleteMatch3Level(0, 0);
			Start();
		}

		// The second chapter's garden, in location 2, whose bundles hold the animals: the training ended, and the
		// first chapter's last day, whose gate quest hands the chapter on.
		private void StartInTheSecondChapter()
		{
			Start();
			QuestSystem.Instance.NextChapter();
			QuestSystem.Instance.GetCurrentChapter().NextDay();
			// The quest is fetched by name from QuestSystem and completed directly, without its
			// cutscene being played.
			QuestSystem.Instance.GetQuestByName("Chapter1_Day2_Quest1").Complete();
		}

		// A step of a quest's cutscene, as the first quest of the story runs it.
		private static T Action<T>(Action<T> set) where T : ScActionBase
		{
			// The action is a ScriptableObject, so it is made with CreateInstance; its parent
			// quest is the first value of AllQuests, in that dictionary's enumeration order.
			var action = ScriptableObject.CreateInstance<T>();
			action.ParentQuest = QuestSystem.Instance.AllQuests.Values.First();
			set(action);
			// The callback fills the action's fields before Start, so Start sees the names and ids
			// each test chooses; the returned action is not used by the tests here.
			action.Start();
			return action;
		}


		[Fact]
		public void ABuildingIsBuiltAndItsChosenSkinStaysOnTheNextStart()
		{
			Start();
			Assert.True(Shown("Locations/Gazebo/Gazebo_ruined"));

			// With ignoreQuestTimer set, the build does not wait on the quest timer: the next
			// assertion finds the built skin shown without a single frame played.
			Action<BuildingBuildAction>(a => { a.BuildingName = "Gazebo"; a.ProgressSkin = "Gazebo_built"; a.ignoreQuestTimer = true; });
			Assert.True(Shown("Locations/Gazebo/Gazebo_built"));
			Assert.False(Shown("Locations/Gazebo/Gazebo_ruined"));

			// With only BuildingName set, the customization window opens for the Gazebo; thirty
			// frames give it time to show its elements before one is tapped.
			Action<BuildingCustomizeAction>(a => a.BuildingName = "Gazebo");
			Play(30);
			// The first element clone is tapped and accepted; the assertion after thirty more
			// frames shows that this choice is the red skin.
			Program.Run("tap GameUI/Windows/CustomizeBuilding/Elements/Element(Clone)");
			Program.Run("tap GameUI/Windows/CustomizeBuilding/Accept");
			Play(30);
			Assert.True(Shown("Locations/Gazebo/Gazebo_red"));

			// No SaveAll comes before this Start, so the check is that both the red skin and the
			// Customizeable state are there after a plain restart.
			Start();
			Building gazebo = GameController.Instance.Locations.GetBuildingByName("Gazebo");
			Assert.Equal(Building.State.Customizeable, gazebo.CurrentState);
			Assert.True(Shown("Locations/Gazebo/Gazebo_red"));
			Assert.False(Shown("Locations/Gazebo/Gazebo_built"));

			// A long press on the customized building opens its customization again.
			Program.Run("hold Locations/Gazebo");
			Assert.True(Shown("GameUI/Windows/CustomizeBuilding"));
			Assert.Equal(0, _exceptions);
		}

		[Fact]
		public void ACharacterSpawnedFromTheSaveWalksBetweenTheWaypoints()
		{
			Start();
			// AIEnabled is set here; the walking checked below depends on the character moving
			// without any input.
			Action<AddCharacterAction>(a => { a.characterName = "Alice"; a.pointId = "Home"; a.AIEnabled = true; });
			// The save is written before the restart so that the next Start spawns Alice from the
			// stored data rather than from this action.
			MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.SaveAll(false);

			Start();
			var alice = GameController.Instance.Characters.GetCharacterByName("Alice");
			// Home is treated as the origin: right after the start, Alice must be within one unit
			// of Vector3.zero.
			Assert.True(Vector3.Distance(Vector3.zero, alice.transform.position) < 1f); // at Home, or just off on her way
			// The positions of every node in the first waypoint pathfinder's map are collected
			// once, and Alice's position is matched against them below.
			var nodes = PathfinderManager.Instance.waypointPathfinders[0].Map.Select(n => n.position).ToList();
			var reached = new System.Collections.Generic.HashSet<Vector3>();
			// Up to 60 rounds of 30 frames, 1800 frames in all, ending early once two nodes are
			// reached. A node counts when Alice is within 0.2 of it, the origin is left out so
			// standing at Home does not count, and the HashSet keeps a node reached twice from
			// counting twice: visits to A, A again and then B give a count of 2 and stop the loop.
			for (int i = 0; i < 60 && reached.Count < 2; i++)
			{
				Play(30);
				reached.UnionWith(nodes.Where(n => Vector3.Distance(n, alice.transform.position) < 0.2f && n != Vector3.zero));
			}
			Assert.Equal(2, reached.Count);
		}

		[Fact]
		public void ACharacterAddedByACutsceneWalksToItsGoToPoint()
		{
			Start();
			var nodes = PathfinderManager.Instance.waypointPathfinders[0].Map.Select(n => n.position).ToList();
			// She is placed on the first node of the map and sent to its last node, so both ends
			// of her walk lie on the waypoint graph.
			Action<AddCharacterWithGoToAction>(a => { a.characterName = "Alice"; a.characterPosition = nodes.First(); a.gotoPosition = nodes.Last(); });
			var alice = GameController.Instance.Characters.GetCharacterByName("Alice");
			// The test passes once she is within 0.2 of the last node before PlayUntil gives up.
			PlayUntil(() => Vector3.Distance(nodes.Last(), alice.transform.position) < 0.2f);
		}

		[Fact]
		public void ADailyChallengeIsTakenProgressedAndCompletedWithItsReward()
		{
			StartPastTheFirstLevel();
			// The challenge list fills in over frames, so play goes on until it holds exactly four
			// entries.
			PlayUntil(() => GameController.Instance.DailyChallenges.GetDailyChallenges().Count == 4);
			Assert.True(Shown("GameUI/HUD/Notifications/Layout/Challenges"));
			// Coins are read before the challenge is taken, so its reward can be checked as a
			// difference.
			int coins = GameController.Instance.GetCoins();

			Program.Run("tap GameUI/HUD/Notifications/Layout/Challenges");
			// Of the four challenges, only dc_garden is available here; the two taps after this
			// open it and press its Play.
			Assert.Equal(new[] { "dc_garden" }, GameController.Instance.DailyChallenges.GetAvailableDailyChallenges().Keys);
			Program.Run("tap DailyChallengesPopup/Challenges/Challenge(Clone)/Button");
			Program.Run("tap ChallengeProgressPopup/Play");
			DailyChallenge challenge = GameController.Instance.DailyChallenges.GetCurrentPlayingChallenge();
			Assert.Equal("dc_garden", challenge.Id);
			Assert.Equal(DailyChallengeState.Progress, challenge.CurrentState);

			// Each level of the challenge won, as the match-3 level's end hands it on.
			challenge.AddCurrentUnlockCount();
			// Two unlock counts complete this challenge: after the first it is still in Progress,
			// after the second it is Completed, which adds 150 coins and empties the available
			// list.
			Assert.Equal(DailyChallengeState.Progress, challenge.CurrentState);
			challenge.AddCurrentUnlockCount();

			Assert.Equal(DailyChallengeState.Completed, challenge.CurrentState);
			Assert.Equal(coins + 150, GameController.Instance.GetCoins());
			Assert.Empty(GameController.Instance.DailyChallenges.GetAvailableDailyChallenges());

			// Back in the garden from its level, no list read before it stands open to start the completed challenge again.
			PlayUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Match3Scene");
			// The Play tap above started the match-3 scene; once it is active, a TestMatch3Progres
			// component is added and its FailLevelMatch3 called, losing the level and heading back
			// to the garden.
			Program.Run("add TestMatch3Progres");
			Program.Run("call TestMatch3Progres FailLevelMatch3");
			PlayUntil(() => GameController.Instance.Locations.IsApplied);
			// The popup is not open, so the two taps below find nothing to press and the challenge
			// stays Completed instead of starting again.
			Assert.False(Visible("DailyChallengesPopup"));
			Program.Run("tap DailyChallengesPopup/Challenges/Challenge(Clone)/Button");
			Program.Run("tap ChallengeProgressPopup/Play");
			Assert.Equal(DailyChallengeState.Completed, challenge.CurrentState);

			// Paid once: neither the next start nor a return to the garden pays it again.
			MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.SaveAll(false);
			// After a save and restart, another lost level and 120 extra frames give any late
			// payment time to show; the coins must still be the starting count plus the single
			// 150.
			Start();
			PlayUntil(() => GameController.Instance.DailyChallenges.GetDailyChallenges().Count == 4);
			Program.Run("add TestMatch3Progres");
			Program.Run("call TestMatch3Progres FailLevelMatch3");
			PlayUntil(() => GameController.Instance.Locations.IsApplied);
			Play(120);
			Assert.Equal(coins + 150, GameController.Instance.GetCoins());
		}

		[Fact]
		public void APetIsFedUntilItGivesItsRewardAndWearsItsNewSkinOnTheNextStart()
		{
			Start();
			// Receiving the reward places the dog in the MagicBox, from which its PetAnimal is
			// read.
			new AnimalReward("Dog").ReceiveReward();
			PetAnimal dog = GameController.Instance.MagicBox.GetPetAnimalByName("Dog");
			int coins = GameController.Instance.GetCoins();

			// The first tap feeds the dog, which moves it to BetweenEating.
			Program.Run("tap GameUI/CharacterIcons/NeedEat(Clone)");
			Assert.Equal(PetAnimal.EatState.BetweenEating, dog.CurrentEatState);
			// Moving LastEatTime back by one full TimeBetweenEating makes the next feeding due at
			// once: with a gap of 600, a last meal at 1000 becomes 400, so the gap looks over
			// without being played out.
			dog.LastEatTime -= dog.TimeBetweenEating;
			PlayUntil(() => Shown("GameUI/CharacterIcons/NeedEat(Clone)"));
			// This second feeding moves the dog to GetReward, whose icon is tapped next.
			Program.Run("tap GameUI/CharacterIcons/NeedEat(Clone)");
			Assert.Equal(PetAnimal.EatState.GetReward, dog.CurrentEatState);
			Program.Run("tap GameUI/CharacterIcons/GetPetReward(Clone)");

			Assert.True(Visible("PetRewardPopup"));
			// Taking the reward opens the popup, adds 50 coins and starts the eating cycle over at
			// BetweenEating.
			Assert.Equal(coins + 50, GameController.Instance.GetCoins());
			Assert.Equal(PetAnimal.EatState.BetweenEating, dog.CurrentEatState);

			// The skin reward is saved and the game restarted, so Dog1 being shown means the skin
			// was read back from the save.
			new PetSkinReward("Dog", "Dog1").ReceiveReward();
			MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.SaveAll(false);
			Start();
			Assert.True(Shown("Dog/Dog1"));
			Assert.False(Shown("Dog/Dog0"));
		}

		[Fact]
		public void ASkinWonIsPutOnInTheWardrobe()
		{
			Start();
			Action<AddCharacterAction>(a => { a.characterName = "Alice"; a.pointId = "Home"; a.AIEnabled = true; });
			// The dress reward is given once Alice exists, then saved, so the restart loads both
			// the character and the won skin.
			new DressReward("Alice1").ReceiveReward();
			MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.SaveAll(false);
			Start();

			Program.Run("tap GameUI/HUD/MagicBoxButton");
			Assert.True(Visible("MagicBox"));
			// A tap on the won skin, among the wardrobe's skins.
			var magicBox = UIMainController.Instance.GetWindow<UIMagicBoxWindow>("MagicBox");
			// The Alice1 entry is looked up by key among the wardrobe container's items, and its
			// button is pressed by invoking its onClick event instead of a tap.
			magicBox.wardrobeContainer.GetAllItems()["Alice1"].LockedObbjectButton.onClick.Invoke();
			Program.Run("tap ChangeSkin/Accept");

			// Accepting ChangeSkin makes Alice1 her current skin and shows its object in place of
			// Alice0.
			Assert.Equal("Alice1", GameController.Instance.Characters.GetCharacterByName("Alice").GetCurrentCharacterSkin());
			Assert.True(Shown("Alice/Alice1"));
			Assert.False(Shown("Alice/Alice0"));
		}

		[Fact]
		public void APetsSkinIsChangedInTheWardrobe()
		{
			Start();
			new AnimalReward("Dog").ReceiveReward();
			new PetSkinReward("Dog", "Dog1").ReceiveReward();
			// The pet skin reward puts Dog1 on the dog at once, without a restart.
			Assert.True(Shown("Dog/Dog1"));

			Program.Run("tap GameUI/HUD/MagicBoxButton");
			Program.Run("tap MagicBox/Tabs/Pets");
			Program.Run("tap MagicBox/Pets/Elements/Pet(Clone)/SkinsButton");
			Assert.True(Visible("SkinCustomizePopUp"));
			// From Dog1, one Next followed by Apply lands on Dog0, which the assertions find both
			// as the current skin and as the object shown.
			Program.Run("tap SkinCustomizePopUp/Next");
			Program.Run("tap SkinCustomizePopUp/Apply");

			Assert.Equal("Dog0", GameController.Instance.Characters.GetCharacterByName("Dog").GetCurrentCharacterSkin());
			Assert.True(Shown("Dog/Dog0"));
			Assert.False(Shown("Dog/Dog1"));
		}

		// A pet's skin won before the pet has come to the garden is kept for it in the wardrobe.
		[Fact]
		public void APetsSkinWonBeforeThePetComesIsKeptForIt()
		{
			Start();
			// The dog is not a character yet when its skin is given.
			Assert.Null(GameController.Instance.Characters.GetCharacterByName("Dog"));
			new PetSkinReward("Dog", "Dog1").ReceiveReward();
			// The skin is still marked unlocked in the MagicBox, looked up by its id.
			Assert.True(GameController.Instance.MagicBox.GetPetSkinById("Dog1").Unlocked);
		}

		[Fact]
		public void APlantIsWateredUntilItGivesItsReward()
		{
			Start();
			// The watermelon bed comes as a building reward; after the save and restart it is read
			// from the MagicBox as a PlantElement.
			new BuildingReward("Watermelon").ReceiveReward();
			MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.SaveAll(false);
			Start();
			PlantElement watermelon = GameController.Instance.MagicBox.GetPlantElementByName("Watermelon");
			int coins = GameController.Instance.GetCoins();

			// Each pass waits for the water icon, taps it and checks that the pour count has
			// reached the pass number; lastPourTime is then moved back one interval so the next
			// pour is due without waiting. With a pourCount of 3, the counts seen are 1, 2 and 3,
			// and the reward icon is awaited after.
			for (int pour = 1; pour <= watermelon.pourCount; pour++)
			{
				PlayUntil(() => Shown("GameUI/PlantationIcons/NeedWater(Clone)"));
				Program.Run("tap GameUI/PlantationIcons/NeedWater(Clone)");
				Assert.Equal(pour, watermelon.currentPourCount);
				watermelon.lastPourTime -= watermelon.timeBetweenPour;
			}
			PlayUntil(() => Shown("GameUI/PlantationIcons/GetPlantReward(Clone)"));
			Program.Run("tap GameUI/PlantationIcons/GetPlantReward(Clone)");
			// The first reward of a plant is shown by the tutorial, which hands the tap on to the icon.
			Assert.True(Shown("GameFUE/Objects/dc_plant(Clone)/Stage0"));
			Program.Run("tap GameFUE");

			// After the tutorial tap, the reward popup is open and the coins have grown by the
			// plant's rewardCount.
			Assert.True(Visible("GardenRewardPopUp"));
			Assert.Equal(coins + watermelon.rewardCount, GameController.Instance.GetCoins());

			// The harvest collected, its popup closed: the next start pays it no more.
			Program.Run("tap GardenRewardPopUp/Continue");
			// The popup must be gone before the restart; 300 frames after it the coins are
			// unchanged, so the harvest is paid once.
			PlayUntil(() => !Visible("GardenRewardPopUp"));
			Start();
			Play(300);
			Assert.Equal(coins + watermelon.rewardCount, GameController.Instance.GetCoins());
			Assert.Equal(0, _exceptions);
		}

		[Fact]
		public void AStoryPhotoAFriendAndAPhotoFragmentUnlockedStayInTheJournal()
		{
			Start();
			JournalController journal = GameController.Instance.Journal;
			// The two cutscene actions unlock the story photo and the journal friend.
			Action<UnlockStoryPhotoAction>(a => a.photoId = "story_2");
			Action<UnlockJournalFriendAction>(a => a.friendId = "friend_1");
			// The photo level's end, as the match-3 level hands it on.
			PhotoFragment fragment = journal.GetRandomPhotoFragment();
			// The fragment drawn at random is unlocked directly in the journal.
			journal.UnlockPhotoFragment(fragment);

			Start();
			// The journal is read again from GameController after the restart, so the checks run
			// on what the new start loaded.
			journal = GameController.Instance.Journal;
			Assert.Equal(new[] { "story_2" }, journal.GetUnlockedStoryPhotos().Select(x => x.Id));
			Assert.Equal(new[] { "friend_1" }, journal.GetAllJournalFriends().Where(x => x.Unlocked).Select(x => x.Id));
			// Single also checks that exactly one historical photo exists; in it, only the
			// fragment unlocked above may be marked Unlocked.
			HistoricalPhoto photo = journal.GetAllHistoricalPhotos().Single();
			Assert.Equal(new[] { fragment.Id }, photo.fragments.Where(x => x.Unlocked).Select(x => x.Id));
			Assert.NotEqual(fragment.Id, journal.GetRandomPhotoFragment().Id);
		}

		[Fact]
		public void TheLocationsBundlesAreLoadedInTheGardenAndUnloadedForAMatch3Level()
		{
			Start();
			AssetBundlesLoader bundles = AssetBundlesLoader.Instance;
			// location_1 is loaded by the time Start returns, while location_2 may arrive later,
			// so it is waited for.
			Assert.True(bundles.IsAssetBundleLoaded("location_1"));
			PlayUntil(() => bundles.IsAssetBundleLoaded("location_2"));
			Action<BuildingBuildAction>(a => { a.BuildingName = "Gazebo"; a.ProgressSkin = "Gazebo_built"; a.ignoreQuestTimer = true; });
			// The built Gazebo shows a worker clone under its built skin.
			Assert.True(Shown("Locations/Gazebo/Gazebo_built/Worker/Worker(Clone)"));

			// Starting a match-3 level unloads both garden location bundles and leaves
			// location_all loaded.
			SceneLoader.Instance.TryStartMatch3();
			PlayUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Match3Scene");
			Assert.False(bundles.IsAssetBundleLoaded("location_1"));
			Assert.False(bundles.IsAssetBundleLoaded("location_2"));
			Assert.True(bundles.IsAssetBundleLoaded("location_all"));
		}

		[Fact]
		public void TheNextLocationsBundlesAreLoadedAndThePassedOnesUnloadedAsTheChapterEnds()
		{
			Start();
			// The training ended, in the first chapter's location.
			QuestSystem.Instance.NextChapter();
			// After the first chapter change, location_2 is loaded while location_1 is still kept.
			AssetBundlesLoader bundles = AssetBundlesLoader.Instance;
			PlayUntil(() => bundles.IsAssetBundleLoaded("location_2"));
			Assert.True(bundles.IsAssetBundleLoaded("location_1"));

			// The chapter's last day ended, as its last quest hands it on.
			QuestSystem.Instance.NextChapter();
			// The second chapter change lets location_1 go; the wait ends once it is unloaded and
			// the locations are applied.
			PlayUntil(() => GameController.Instance.Locations.IsApplied && !bundles.IsAssetBundleLoaded("location_1"));
			Assert.True(bundles.IsAssetBundleLoaded("location_2"));
			// The bundles held for the current location index are sorted before the comparison, so
			// their order does not matter.
			Assert.Equal(new[] { "location_2", "location_2_3_4_5_6_7" }, GameController.Instance.Locations.GetLoadedBundlesByLocationIndex().OrderBy(x => x));
			Assert.Equal(0, _exceptions);
		}

		[Fact]
		public void ADragAcrossTheGardenMovesTheCamera()
		{
			Start();
			Transform camera = GameController.Instance.GetMainCamera().transform;
			Program.Run("drag Locations/Gazebo Locations/WatermelonBed");
			// The last argument of the assertion below rounds both values to one decimal place, so
			// x must round to -4.0: -3.96 passes and -3.94 does not.
			Play(60);
			// The garden follows the finger: the camera goes the other way, by the distance dragged.
			Assert.Equal(-4f, camera.position.x, 1);
		}

		// The mouse wheel turned back, as the player asks the garden's camera to zoom out.
		private class WheelBack : BaseInputController
		{
			/// <summary>
			/// Returning true here makes the input report a zoom-out request each time it is read.
			/// </summary>
			public override bool ZoomOut { get { return true; } }
		}

		[Fact]
		public void TheZoomOutInputWidensTheGardensView()
		{
			Start();
			CameraController camera = GameController.Instance.GetMainCamera();
			float size = camera.MainCamera.orthographicSize;
			// The camera's input controller is swapped for a WheelBack on the camera's own object;
			// after thirty frames of zoom-out the orthographic size must be larger than before.
			camera.inputController = camera.gameObject.AddComponent<WheelBack>();
			Play(30);
			Assert.True(camera.MainCamera.orthographicSize > size);
		}

		[Fact]
		public void TheCameraMovesToABuildingItIsSentTo()
		{
			Start();
			// As a building's timed build at its end turns the camera to it.
			GameController.Instance.Locations.GetBuildingByName("Fountain").Object.AimCamera();
			// After 120 frames the camera's x must round to -4.0 at one decimal place, and no
			// "Error Wrong targetPosition" entry may appear in _log.
			Play(120);
			Assert.Equal(-4f, GameController.Instance.GetMainCamera().transform.position.x, 1);
			Assert.DoesNotContain("Error Wrong targetPosition", _log);
		}

		[Fact]
		public void PassersAndAnimalsComeAndGoThroughTheGarden()
		{
			// The second chapter is needed because its garden holds the animals.
			StartInTheSecondChapter();
			CharactersController characters = GameController.Instance.Characters;
			// The neighbor must first appear within 0.5 of the gate, then leave the garden
			// entirely, then come back, so arrival, departure and return are all checked.
			PlayUntil(() => characters.GetCharacterByName("Neighbor") != null);
			var gate = PathfinderManager.Instance.waypointPathfinders[0].GetNamedPoint("Gate");
			Assert.True(Vector3.Distance(gate, characters.GetCharacterByName("Neighbor").transform.position) < 0.5f);
			PlayUntil(() => characters.GetCharacterByName("Neighbor") == null);
			PlayUntil(() => characters.GetCharacterByName("Neighbor") != null);

			// The hedgehog counts as moving when its position after thirty frames differs from
			// where it was first found.
			PlayUntil(() => GameObject.Find("Hedgehog") != null);
			Vector3 start = GameObject.Find("Hedgehog").transform.position;
			Play(30);
			Assert.NotEqual(start, GameObject.Find("Hedgehog").transform.position);
		}

		[Fact]
		public void TheHedgehogTheBirdAndTheBatComeBackAfterALevel()
		{
			StartInTheSecondChapter();
			PlayUntil(() => GameObject.Find("Hedgehog") != null);
			// One level is played: the swap of Slot_2x0 with Slot_2x1 ends it with LevelComplete,
			// and Continue returns to the garden.
			Program.Run("tap GameUI/HUD/Match3Button");
			Program.Run("tap TasksForLevelAdvanced/Play");
			Program.Run("wait 400");
			Program.Run("drag Slots/Slot_2x0 Slots/Slot_2x1");
			PlayUntil(() => Visible("LevelComplete"));
			Program.Run("tap LevelComplete/Continue");

			// All three animals must be found again, and there must be a single AnimalsController,
			// so coming back from the level leaves no second one.
			PlayUntil(() => GameObject.Find("Hedgehog") != null && GameObject.Find("Bird") != null && GameObject.Find("Bat") != null);
			Assert.Single(UnityEngine.Object.FindObjectsOfType<AnimalsController>());
			Assert.Equal(0, _exceptions);
		}

		[Fact]
		public void APlayerOfTheTournamentsLevelJoinsThemAndItsLevelScoreRanksIt()
		{
			Start();
			// Before the first level is won the tournament button is hidden; winning, saving and
			// restarting shows it, and its tap opens TournamentStart1.
			Assert.False(Shown("GameUI/HUD/TournamentButton"));
			GameController.Instance.CompleteMatch3Level(0, 0);
			MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.SaveAll(false);
			Start();

			Program.Run("tap GameUI/HUD/TournamentButton");
			Assert.True(Visible("TournamentStart1"));

			// A level won, as the match-3 level's end hands its points on.
			GameController.Instance.M3Tournaments.PostScore(40);
			// The null-conditional keeps the wait false while the day tournament is not known yet,
			// until its score reads the 40 posted.
			M3Tournaments.M3TournamentType day = M3Tournaments.M3TournamentType.Day;
			PlayUntil(() => GameController.Instance.M3Tournaments.GetTournamentByType(day)?.Score == 40);
			// Alone with its score, the player is in position 1, and the actual score for the day
			// type is 40 as well.
			Assert.Equal(1, GameController.Instance.M3Tournaments.GetTournamentByType(day).Position);
			Assert.Equal(40, GameController.Instance.M3Tournaments.GetActualScoreByType(day));

			// With its start windows seen, the rating shows the player's row, with its place's reward, while the board is too short.
			Program.Run("tap TournamentStart1/Close");
			// Setting both FUE flags directly marks the tournament's start windows as seen, so the
			// next tap opens TournamentRating.
			Assets.Scripts.Core.StorageController.Instance.Progress.AddFUEFlags(ProgressData.FUEFlags.TournamentLevelCompleted | ProgressData.FUEFlags.TournamentStarted);
			Program.Run("tap GameUI/HUD/TournamentButton");
			PlayUntil(() => Visible("TournamentRating"));
			// The wait ends once the Reward image in the player's own row has a sprite, which may
			// be set some frames after the window shows.
			PlayUntil(() => GameObject.Find("TournamentRating/Mine/Reward").GetComponent<UnityEngine.UI.Image>().sprite != null);
		}

		[Fact]
		public void APlayerWhoDoesNotWantTheTournamentsLevelClosesItsStartWindow()
		{
			// Once the first level is won, the Match3 button opens the tournament start window
			// first.
			StartPastTheFirstLevel();
			Program.Run("tap GameUI/HUD/Match3Button");
			Assert.True(Visible("TournamentStart1"));

			Program.Run("tap TournamentStart1/Close");

			// Closing it leaves the player in the GardenScene, with no level window opened behind
			// it.
			Assert.False(Visible("TournamentStart1"));
			Assert.Equal("GardenScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			Assert.False(Visible("TasksForLevelAdvanced"));
		}

		[Fact]
		public void TheTournamentsFirstLevelWonFromItsStartWindowLetsThePlayButtonOpenLevelTwo()
		{
			StartPastTheFirstLevel();
			Program.Run("tap GameUI/HUD/Match3Button");
			// Start on the tournament window loads a level whose number must be 50001, not the
			// player's next regular level.
			Program.Run("tap TournamentStart1/Start");
			Program.Run("wait 400");
			Assert.Equal(50001, Match3Engine.LevelLoadController.LoadedLevelNum);

			// Swapping Slot_4x0 with Slot_4x1 wins that level, after which the player is back in
			// the GardenScene.
			Program.Run("drag Slots/Slot_4x0 Slots/Slot_4x1");
			PlayUntil(() => Visible("LevelComplete"));
			Program.Run("tap LevelComplete/Continue");
			PlayUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "GardenScene");
			Program.Run("tap GameUI/HUD/Match3Button");
			Program.Run("tap TasksForLevelAdvanced/Play");
			Program.Run("wait 400");

			// The regular Play now loads level 2, and GameController's match-3 level is 2 as well.
			Assert.Equal(2, Match3Engine.LevelLoadController.LoadedLevelNum);
			Assert.Equal(2, GameController.Instance.GetMatch3Level());
			Assert.Equal(0, _exceptions);
		}

		[Fact]
		public void AWonLevelsPointsReachTheDayTournament()
		{
			Start();
			// Match3Level 4 with both tournament flags set brings the player straight to this
			// test's level, with no tournament start window in the way.
			Assets.Scripts.Core.StorageController.Instance.Progress.Match3Level = 4;
			Assets.Scripts.Core.StorageController.Instance.Progress.AddFUEFlags(ProgressData.FUEFlags.TournamentLevelCompleted | ProgressData.FUEFlags.TournamentStarted);
			Program.Run("tap GameUI/HUD/Match3Button");
			Program.Run("tap TasksForLevelAdvanced/Play");
			Program.Run("wait 400");

			// The level's bomb set off by a double tap.
			Program.Run("tap Slots/Slot_2x2");
			// Two taps on the same slot set off its bomb; after the wait the session has counted 2
			// tournament points.
			Program.Run("tap Slots/Slot_2x2");
			Program.Run("wait 300");
			Assert.Equal(2, Match3Engine.SessionAssistant.logic.TournamentPoints);
			// The goals' last berries, each struck by a hammer, win the level.
			for (int i = 0; i < 6 && !Visible("LevelComplete"); i++)
			{
				// At most six rounds: each finds the first goal not yet full, gives one hammer,
				// selects it on the booster panel and taps a slot holding a chip of that goal's
				// id. Once every goal is full FirstOrDefault gives null and the round only waits.
				var goal = Match3Engine.SessionAssistant.logic.Collecting.FirstOrDefault(g => g.collectedNow < g.need);
				if (goal != null)
				{
					// The chip check uses Unity's object-to-bool conversion, which is false for a
					// slot with no chip.
					Match3Engine.Slot slot = Match3Engine.FieldAssistant.main.allSlots.First(x => x.GetChip() && x.GetChip().id == goal.id);
					GameController.Instance.AddBooster(BoosterType.Hammer, 1);
					Program.Run("tap Match3Window/HUD/BoosterPanel/Hammer");
					Program.Run("tap Slots/" + slot.name);
				}
				Program.Run("wait 200");
			}
			PlayUntil(() => Visible("LevelComplete"));

			// Points are read when the level ends; the day tournament's score must reach that
			// number, which is at least the 2 from the bomb.
			int points = Match3Engine.SessionAssistant.logic.TournamentPoints;
			M3Tournaments.M3TournamentType day = M3Tournaments.M3TournamentType.Day;
			PlayUntil(() => GameController.Instance.M3Tournaments.GetTournamentByType(day)?.Score == points);
			Assert.True(points >= 2);
			Assert.Equal(0, _exceptions);
		}

		[Fact]
		public void AnEndedTournamentGivesThePlayerItsResultAndReward()
		{
			// The server stand-in keeps what it holds in a file, so that its day can end.
			string held = System.IO.Path.Combine(DataPath, "server.json");
			// The backend listens on the port of _url and keeps its data in server.json under this
			// test's data directory.
			int port = new Uri(_url).Port;
			Backend.GameBackend.Start(port, null, held);
			Start();
			// A player past the daily challenges' tutorial, whose steps would come first in the garden's queue.
			GameController.Instance.DailyChallenges.ChangeFUEStep(DailyChallengeSystem.FUEsStep.Done);
			// The daily challenges' tutorial is set to Done and a level won before the score of 40
			// is posted and awaited.
			GameController.Instance.CompleteMatch3Level(0, 0);
			GameController.Instance.M3Tournaments.PostScore(40);
			M3Tournaments.M3TournamentType day = M3Tournaments.M3TournamentType.Day;
			PlayUntil(() => GameController.Instance.M3Tournaments.GetTournamentByType(day)?.Score == 40);
			int coins = GameController.Instance.GetCoins();

			// The backend is stopped before its file is edited, then started again on the same
			// port with the same file.
			Backend.GameBackend.Stop();
			var server = Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(held));
			// Each tournament whose Type is 0 gets its End set to sixty seconds before now, in
			// Unix seconds; the other entries are left as they were.
			foreach (var tournament in server["Tournaments"].Children<Newtonsoft.Json.Linq.JProperty>())
				if ((int)tournament.Value["Type"] == 0)
					tournament.Value["End"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60;
			System.IO.File.WriteAllText(held, server.ToString());
			Backend.GameBackend.Start(port, null, held);
			// The restarted game shows the finish popup for the ended tournament; taking its
			// reward adds 100 coins.
			Start();

			PlayUntil(() => Shown("FinishTournamentPopUp"));
			Program.Run("tap FinishTournamentPopUp/GetReward");
			PlayUntil(() => !Shown("FinishTournamentPopUp"));
			Assert.Equal(coins + 100, GameController.Instance.GetCoins());
			PlayUntil(() => Visible("TournamentReward"));
			// Once the reward window shows, 120 frames pass before Continue, and the window must
			// then be closed.
			Play(120);
			Program.Run("tap TournamentReward/Continue");
			Assert.False(Visible("TournamentReward"));
			Assert.Equal(0, _exceptions);
		}
	}
}

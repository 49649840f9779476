/*
 * Builds a match-3 board from level data and then answers queries about it during play.
 * CreateField clears the previous board and its caches, then runs a fixed chain of generators:
 * slots, then layers and blocks, then chips, then items that depend on the chips. Each generator
 * reads the level cells with the row order flipped, writes the matching flag or level into the
 * shared Field arrays, and spawns objects parented under the slots. Later generators read what
 * earlier ones wrote, especially field.blocks and field.chips. After the build, the spawn helpers
 * place new chips, locks and shells, and the slot queries pick random or neighbouring slots and
 * test whether chips can be swapped or replaced.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
	public class FieldAssistant : MonoBehaviour
	{
		/// <summary>
		/// Instance set in Awake; the static fieldWidth and fieldHeight read the field through it,
		/// so they need an awakened instance.
		/// </summary>
		public static FieldAssistant main = null;

		/// <summary>
		/// Slot objects indexed [x, y], with y counted upward from the bottom row; cells without a
		/// slot stay null.
		/// </summary>
		public Grid<Slot> slots;
		[HideInInspector]
		public Field field;

		[HideInInspector]
		public GameObject slotFolder;
		/// <summary>
		/// Distance in world units between neighbouring slot centres, on both axes; slot, wall and
		/// basket positions are all derived from it.
		/// </summary>
		public float slotOffset = 0.7f;
		public Match3Level.FieldData fieldData;

		/// <summary>
		/// Per-type registries cleared by ClearAllCasheditems at the start of every CreateField.
		/// </summary>
		public List<Chip> allChips = new List<Chip>();
		public List<Slot> allSlots = new List<Slot>();
		public List<SlotForChip> allSlotsForChip = new List<SlotForChip>();
		public List<SlotGravity> allSlotGravities = new List<SlotGravity>();
		public List<SlotGenerator> allSlotGenerators = new List<SlotGenerator>();
		/// <summary>
		/// Registry of any other component, keyed by its exact runtime type, so a subclass instance
		/// is listed under its own type and not its base.
		/// </summary>
		public Dictionary<Type, List<MonoBehaviour>> allOther = new Dictionary<Type, List<MonoBehaviour>>();
		public List<Berry> allBerries = new List<Berry>();
		public List<Bomb> allBombs = new List<Bomb>();
		public List<Rainbow> allRainbows = new List<Rainbow>();
		public List<Juice> allJuices = new List<Juice>();
		public List<Nut> allNuts = new List<Nut>();
		public List<Shovel> allShovels = new List<Shovel>();
		public List<Bubble> allBubbles = new List<Bubble>();

		/// <summary>
		/// Width of the current field, or 0 while no field has been assigned.
		/// </summary>
		public static int fieldWidth
		{
			get
			{
				if (main.field != null) return main.field.width;
				return 0;
			}
		}

		public static int fieldHeight
		{
			get
			{
				if (main.field != null) return main.field.height;
				return 0;
			}
		}

		/// <summary>
		/// Adds item to the list for its runtime type, creating that list on first use; adding the
		/// same item twice lists it twice.
		/// </summary>
		public void CacheItem(MonoBehaviour item)
		{
			Type key = item.GetType();

			if (!allOther.ContainsKey(key))
			{
				allOther.Add(key, new List<MonoBehaviour>());
			}

			allOther[key].Add(item);
		}

		/// <summary>
		/// Removes one occurrence of item from its type's list; an unknown type is ignored.
		/// </summary>
		public void RemoveCachedItem(MonoBehaviour item)
		{
			Type key = item.GetType();
			if (!allOther.ContainsKey(key)) return;

			allOther[key].Remove(item);
		}

		/// <summary>
		/// Returns the live list for type, or null when nothing of that type was ever cached;
		/// ForceCachedItemsList is the variant that never returns null.
		/// </summary>
		public List<MonoBehaviour> GetCachedItems(Type type)
		{
			if (!allOther.ContainsKey(type)) return null;

			return allOther[type];
		}

		/// <summary>
		/// Count for type, with 0 for a type that was never cached.
		/// </summary>
		public int GetCachedItemsCount(Type type)
		{
			if (!allOther.ContainsKey(type)) return 0;

			return allOther[type].Count;
		}

		/// <summary>
		/// True only when the type has a list and that list is not empty, because a list can
		/// outlive all its items after RemoveCachedItem.
		/// </summary>
		public bool HasCachedItems(Type type)
		{
			return allOther.ContainsKey(type) && allOther[type].Count > 0;
		}

		/// <summary>
		/// Returns the live list for type, creating and storing an empty one first, so callers can
		/// add to it directly.
		/// </summary>
		public List<MonoBehaviour> ForceCachedItemsList(Type type)
		{
			if (!allOther.ContainsKey(type)) allOther[type] = new List<MonoBehaviour>();

			return allOther[type];
		}

		void Awake()
		{
			main = this;
		}

		/// <summary>
		/// The generator order matters: block generators skip cells already marked in field.blocks,
		/// so earlier ones win a cell. GenerateChips must come before lizards, which read
		/// field.chips, and before moves, which read field.lockchip.
		/// </summary>
		public void CreateField(Field f, Match3Level.FieldData fd)
		{
			// Destroys the old slot root before field and fieldData are replaced.
			RemoveField();

			field = f;
			fieldData = fd;

			// Session state and the item caches are reset before anything is spawned, so no
			// generator sees entries from the previous board.
			SessionAssistant.FullReset();

			ClearAllCasheditems();

			GenerateSlots();
			GenerateWater();
			GenerateJelly();
			GeneratePhotoFragments();
			GenerateStones();
			GenerateBottles();
			GenerateRollers();
			GenerateTurtles();
			GenerateFruitsBasket();
			GenerateColorBottles();
			GenerateFruitboxes();
			GenerateGardenBoxes();
			GenerateObstacles();
			GenerateWalls();
			GenerateTransporters();
			GenerateGround();

			GenerateBubbleBottle();

			GenerateChips();


			GenerateSnails();
			GenerateMoves();
			GenerateBombcorns();
			GenerateBlocks();
			GenerateLizards();
			GenerateHoney();
			GeneratePortals();
			GenerateCollectors();


			// Lifts the slot root 10 units up once every child has been placed under it.
			slotFolder.transform.position = new Vector3(0, 10f, 0);
			// Enabled last, so the session starts only after every layer exists.
			SessionAssistant.main.enabled = true;
		}

		/// <summary>
		/// Empties every registry, including allOther, while leaving the lists themselves in place.
		/// </summary>
		private void ClearAllCasheditems()
		{
			//chips
			allChips.Clear();
			allSlots.Clear();
			allSlotsForChip.Clear();
			allSlotGravities.Clear();
			allSlotGenerators.Clear();

			allOther.Clear();

			//berries
			allBerries.Clear();

			//bombs
			allBombs.Clear();

			//rainbows
			allRainbows.Clear();

			//juice
			allJuices.Clear();

			//nuts
			allNuts.Clear();

			//shovels
			allShovels.Clear();

			//bubbles
			allBubbles.Clear();
		}

		/// <summary>
		/// Hides the field through the camera and destroys the slot root; destroying the root also
		/// removes every object parented under it.
		/// </summary>
		public void RemoveField()
		{
			MonoSingleton<FieldCamera>.Instance.HideField();

			if (slotFolder) Destroy(slotFolder);
		}

		/// <summary>
		/// Creates the slot grid and the outer borders. Level rows are stored top-down while field
		/// rows count bottom-up, so field row j reads data row height - j - 1; with height 9, j = 0
		/// reads data row 8.
		/// </summary>
		private void GenerateSlots()
		{
			slotFolder = new GameObject("Slots");
			slots = new Grid<Slot>(field.width, field.height, null);

			GameObject obj;
			Slot slot;
			Vector3 pos;

			for (int i = 0; i < field.width; i++)
			{
				for (int j = 0; j < field.height; j++)
				{
					Match3Level.CellData cellData = fieldData.GetCell(i, field.height - j - 1);
					// Water cells also count as slots, so water is drawn on a slot even where the
					// exists flag is off.
					field.slots[i, j] = cellData.exists || cellData.water;
					if (field.slots[i, j])
					{
						pos = new Vector3();
						// Centres the grid on the origin: with width 8 and offset 0.7, column 0
						// gets x = -0.7 * 3.5 = -2.45 and column 7 gets +2.45.
						pos.x = -slotOffset * (0.5f * (field.width - 1) - i);
						pos.y = -slotOffset * (0.5f * (field.height - 1) - j);
						obj = ContentAssistant.main.GetItem("SlotEmpty", pos);
						obj.name = "Slot_" + i + "x" + j;
						obj.transform.parent = slotFolder.transform;

						slot = obj.GetComponent<Slot>();
						slot.x = i;
						slot.y = j;
						slots[i, j] = slot;

						// Only birth cells keep their SlotGenerator, in auto mode; on all other
						// slots the component is destroyed.
						if (cellData.birth)
						{
							slot.GetComponent<SlotGenerator>().auto = true;
						}
						else
						{
							Destroy(slot.GetComponent<SlotGenerator>());
						}
					}
				}
			}

			// Every slot in allSlots is initialized before any border check runs, so Initialize
			// finishes for the whole grid first.
			foreach (Slot item in allSlots)
			{
				item.Initialize();
			}

			// A slot gets a FieldBorder when any direction in Utils.DirMap leads to a cell without
			// a slot, whether that cell is missing or off the grid.
			foreach (Slot item in allSlots)
			{
				bool addBorder = false;
				foreach (KeyValuePair<int, int[]> kvp in Utils.DirMap)
				{
					if (!GetSlot(item.x + kvp.Value[0], item.y + kvp.Value[1]))
					{
						addBorder = true;
						break;
					}
				}

				if (addBorder)
				{
					obj = ContentAssistant.main.GetItem("FieldBorder");
					obj.transform.position = item.transform.position;
					obj.name = "FieldBorder";
					obj.transform.SetParent(item.transform);

					FieldBorder border = obj.GetComponent<FieldBorder>();
					border.slot = item;
					border.Initialize();
				}
			}
		}

		/// <summary>
		/// Builds 2x2 baskets. A marked cell anchors a basket only when the cells below it, to its
		/// right and below-right are unmarked, so a marked 2x2 area yields one basket, anchored at
		/// its lower-left cell. The loops stop one short on both axes because the basket also
		/// covers column i + 1 and row j + 1.
		/// </summary>
		void GenerateFruitsBasket()
		{
			GameObject gameObject;
			Slot slot;
			for (int i = 0; i < field.width - 1; i++)
			{
				for (int j = 0; j < field.height - 1; j++)
				{
					Match3Level.CellData cellData = fieldData.GetCell(i, field.height - j - 1);
					if (cellData.fruitBasket)
					{
						// Data row height - j is field row j - 1, the row below, because rows are
						// flipped.
						if (fieldData.GetCell(i, field.height - j).fruitBasket || fieldData.GetCell(i + 1, field.height - j - 1).fruitBasket || fieldData.GetCell(i + 1, field.height - j).fruitBasket)
						{
							continue;
						}

						int blockID = 1;

						// An anchor cell that already holds a block is logged and skipped, and no
						// basket is built there.
						if (field.blocks[i, j] > 0)
						{
							if (blockID > 0)
							{
								Debug.LogError("[FieldAssistant.GenerateFruitbasket] Bad field data: block already exist!");
							}
							continue;
						}

						if (!field.slots[i, j])
						{
							continue;
						}

						BasketPart[] parts = new BasketPart[4];
						int k = 0;

						gameObject = ContentAssistant.main.GetItem("FruitsBasket");
						// xlen is half the slot spacing. Adding it to both x and y puts the basket
						// at the centre of the 2x2 area; with offset 0.7 the shift is 0.35 on each
						// axis.
						float xlen = (this.GetSlot(i + 1, j).transform.position.x - this.GetSlot(i, j).transform.position.x) / 2;
						gameObject.transform.position = new Vector3(this.GetSlot(i, j).transform.position.x + xlen, this.GetSlot(i, j).transform.position.y + xlen, this.GetSlot(i, j).transform.position.z);
						gameObject.name = "FruitsBasket_" + i + "x" + j;
						gameObject.transform.parent = GetSlot(i, j).transform;
						FruitsBasket fruitsBasket = gameObject.GetComponent<FruitsBasket>();

						int[] fruitsColors = null;
						// The colors field must be a comma-separated list of integers such as 1,3,
						// which becomes [1, 3]; an empty or non-numeric entry makes int.Parse
						// throw.
						String[] cellColors = fieldData.lines[field.height - j - 1].cells[i].colors.Split(',');
						fruitsColors = new int[cellColors.Length];
						for (int c = 0; c < cellColors.Length; c++)
						{
							fruitsColors[c] = int.Parse(cellColors[c]);
						}
						// The outer loop is the column, so the parts are stored as (i,j), (i,j+1),
						// (i+1,j), (i+1,j+1). All four are marked in field.blocks with level 1.
						for (int m = i; m < i + 2; m++)
						{
							for (int n = j; n < j + 2; n++)
							{
								field.blocks[m, n] = blockID;
								slot = GetSlot(m, n);
								gameObject = ContentAssistant.main.GetItem("FruitsBasketPart");
								gameObject.transform.position = slot.transform.position;
								gameObject.name = "FruitsBasketPart_" + m + "x" + n;
								gameObject.transform.parent = slot.transform;
								parts[k] = gameObject.GetComponent<BasketPart>();
								parts[k].level = blockID;
								slot.SetBlock(parts[k]);
								parts[k].slot = slot;
								parts[k].Initialize(fruitsBasket);
								slot.SetBlock(parts[k]);
								k++;
							}
						}
						BasketPart[] blockparts = new BasketPart[] { parts[0], parts[1], parts[2], parts[3] };
						fruitsBasket.Init(cellData.fruitsCount, fruitsColors, blockparts, i, j);
					}
				}
			}
		}

		/// <summary>
		/// A cell is water when it is flagged water or belongs to a stream, streamNum &gt; 0. Water
		/// pieces are collected first and initialized only after all of them are placed.
		/// </summary>
		private void GenerateWater()
		{
			GameObject obj;
			Slot slot;
			List<Water> items = new List<Water>();
			Water water;
			for (int i = 0; i < field.width; i++)
			{
				for (int j = 0; j < field.height; j++)
				{
					Match3Level.CellData cellData = fieldData.GetCell(i, field.height - j - 1);
					field.water[i, j] = cellData.water || cellData.streamNum > 0;
					if (field.slots[i, j] && field.water[i, j])
					{
						slot = GetSlot(i, j);

						obj = ContentAssistant.main.GetItem("Water");
						obj.transform.position = slot.transform.position;
						obj.name = "Water_" + i + "x" + j;
						obj.transform.parent = slot.transform;

						water = obj.GetComponent<Water>();
						water.slot = slot;
						items.Add(water);
					}
				}
			}

			foreach (Water item in items)
			{
				item.Initialize();
			}
		}

		/// <summary>
		/// The leaf value from the level is both the jelly flag and its level; 0 means no jelly.
		/// </summary>
		private void GenerateJelly()
		{
			GameObject obj;
			Slot slot;
			for (int i = 0; i < field.width; i++)
			{
				for (int j = 0; j < field.height; j++)
				{
					Match3Level.CellData cellData = fieldData.GetCell(i, field.height - j - 1);
					field.jellies[i, j] = cellData.leaf;
					if (field.slots[i, j] && field.jellies[i, j] > 0)
					{
						slot = GetSlot(i, j);

						obj = ContentAssistant.main.GetItem("Jelly");
						obj.transform.position = slot.transform.position;
						obj.name = "Jelly_" + i + "x" + j;
						obj.transform.parent = slot.transform;

						Jelly jelly = obj.GetComponent<Jelly>();
						jelly.level = field.jellies[i, j];
						jelly.slot = slot;
						slot.SetJelly(jelly);

						jelly.Initialize();
					}
				}
			}
		}

		/// <summary>
		/// A bubble bottle marks its cell in field.blocks after it is built, which stops later
		/// block generators and swaps on that cell.
		/// </summary>
		private void GenerateBubbleBottle()
		{
			for (int i = 0; i < field.width; i++)
			{
				for (int j = 0; j < field.height; j++)
				{
					Match3Level.CellData cellData = fieldData.GetCell(i, field.height - j - 1);
					if (field.slots[i, j] && cellData.bubbleBottle)
					{
						var bottle = GetNewBubbleBottle(i, j);

						bottle.Initialize();
						field.blocks[i, j] = 1;
					}
				}
			}

			// Called after each generator that changes blocks or passability, so gravity shading
			// reflects the new layout.
			SlotGravity.Reshading();
		}

		/// <summary>
		/// Places a single photo over all cells flagged photoFrag. When a GameController exists,
		/// the level's photo id is replaced by the journal's current historical photo. The photo is
		/// built only if that id appears in the journal's list and its mask sprite loads.
		/// </summary>
		private void GeneratePhotoFragments()
		{
			var slots = new List<Slot>();
			var pos1 = new Point(100, 100);
			var pos2 = new Point(0, 0);

			string photoId = null;
			if (fieldData.photoFragment != null && !string.IsNullOrEmpty(fieldData.photoFragment.photoId))
			{
				photoId = fieldData.photoFragment.photoId;
				if (MonoSingleton<GameController>.HasInstance)
					photoId = MonoSingleton<GameController>.Instance.Journal.GetCurrentHistoricalPhotoId();
			}
			
			if (fieldData.photoFragment != null && !string.IsNullOrEmpty(photoId))
			{
				for (int i = 0; i < field.width; i++)
				{
					for (int j = 0; j < field.height; j++)
					{
						Match3Level.CellData cellData = fieldData.GetCell(i, field.height - j - 1);
						if (cellData.photoFrag)
						{
							slots.Add(GetSlot(i, j));
							field.photo[i, j] = 1;

							// pos1 tracks the lowest coordinates and pos2 the highest. Starting at
							// (100,100) and (0,0), cells at x = 2 then x = 4 give pos1.X = 2
							// through the first branch and pos2.X = 4 through the else branch.
							if (i < pos1.X) pos1.X = i;
							else if (i > pos2.X) pos2.X = i;

							if (j < pos1.Y) pos1.Y = j;
							else if (j > pos2.Y) pos2.Y = j;
						}
					}
				}

				var allPhotos = new List<HistoricalPhoto>(MonoSingleton<GameController>.Instance.Journal.GetAllHistoricalPhotos());
				Sprite photoMask = null;
				if (allPhotos.Exists(x => x.Id == photoId))
				{
					photoMask = GetPhotoMask(photoId);
				}

				// On a missing mask the method logs and returns, but the cells already flagged in
				// field.photo keep their flag.
				if (photoMask == null)
				{
					Debug.LogError("Cant find photo " + photoId);
					return;
				}

				var photo = ContentAssistant.main.GetItem<Photo>("Photo");
				photo.PhotoId = photoId;
				photo.Slots = slots;
				photo.SetOffset(fieldData.photoFragment.offsetX, fieldData.photoFragment.offsetY);
				photo.SetRect(pos1, pos2);
				photo.SetSprite(photoMask);
				photo.Initialize();
			}
		}

		/// <summary>
		/// Loads the photo sprite from the commonresources bundle under HistoricalPhotos/ plus the
		/// id, passing the id, png and true to the loader.
		/// </summary>
		private Sprite GetPhotoMask(string photoId)
		{
			return MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>("commonresources", "HistoricalPhotos/" + photoId, photoId, "png", true);
		}

		/// <summary>
		/// Runs after GenerateChips, so plain blocks only take cells left free by every earlier
		/// block generator. A data block on an occupied cell is reported with its coordinates.
		/// </summary>
		private void GenerateBlocks()
		{
			GameObject obj;
			Slot slot;
			Block block = null;

			int blockID = 0;

			for (int i = 0; i < field.width; i++)
			{
				for (int j = 0; j < field.height; j++)
				{
					Match3Level.CellData cellData = fieldData.GetCell(i, field.height - j - 1);

					blockID = cellData.block;
					if (field.blocks[i, j] > 0)
					{
						if (blockID > 0)
						{
							Debug.LogError("[FieldAssistant.GenerateBlocks] Bad field data: block already exist! slot:" + i + "," + j);
						}

						continue;
					}

					field.blocks[i, j] = blockID;

					if (field.slots[i, j] && field.blocks[i, j] > 0)
					{
						slot = GetSlot(i, j);

						// A non-negative blockColor chooses the colour block, a positive width or
						// height chooses the multi-slot block, and any other case gets the plain
						// block.
						if (cellData.blockColor >= 0)
						{
							obj = ContentAssistant.main.GetItem("ColorBlock");
							obj.transform.position = slot.transform.position;
							obj.name = "ColorBlock_" + i + "x" + j;
						}
						else if (0 < cellData.width || 0 < cellData.height)
						{
							obj = ContentAssistant.main.GetItem("MultiSlotBlock");
							obj.transform.position = slot.transform.position;
							obj.name = "MultiSlotBlock_" + i + "x" + j;

							MultiBlock mb = obj.GetComponent<MultiBlock>();
							mb.width = cellData.width;
							mb.height = cellData.height;
						}
						else
						{
							obj = ContentAssistant.main.GetItem("Block");
							obj.transform.position = slot.transform.position;
							obj.name = "Block_" + i + "x" + j;
						}

						obj.transform.parent = slot.transform;

						block = obj.GetComponent<Block>();
						slot.SetBlock(block);
						block.slot = slot;
						block.level = field.blocks[i, j];
						// The colour is copied even for plain blocks, where it is negative.
						block.color = cellData.blockColor;
						block.Initialize();
					}
				}
			}

			SlotGravity.Reshading();
		}

		private void GenerateStones()
		{
			GameObject obj;
			Slot slot;
			Stone stone;

			int blockID = 0;
			for (int i = 0; i < field.width; i++)
			{
				for (int j = 0; j < field.height; j++)
				{
					Match3Level.CellData cellData = fieldData.GetCell(i, field.height - j - 1);
					// A rock cell becomes a block with level 2, and any other cell gets level 0.
					blockID = cellData.rock ? 2 : 0;
					if (field.blocks[i, j] > 0)
					{
						if (blockID > 0)
						{
							Debug.LogError("[FieldAssistant.GenerateStones] Bad field data: block already exist!");
						}

						continue;
					}

					// Writes 0 as well as positive levels, so field.blocks is filled for every
					// free cell on each pass.
					field.blocks[i, j] = blockID;

					if (field.slots[i, j] && blockID > 0)
					{
						slot = GetSlot(i, j);

						obj = ContentAssistant.main.GetItem("Stone");
						obj.transform.position = slot.transform.position;
						obj.name = "Stone_" + i + "x" + j;
						obj.transform.parent = slot.transform;

						stone = obj.GetComponent<Stone>();
						slot.SetBlock(stone);
						stone.slot = slot;
						stone.level = blockID;
						stone.Initialize();
					}
				}
			}

			SlotGravity.Reshading();
		}

		private void GenerateGardenBoxes()
		{
			GameObject obj;
			Slot slot;
			GardenBox box;

			int blockID = 0;
			for (int i = 0; i < field.width; i++)
			{
				for (int j = 0; j < field.height; j++)
				{
					Match3Level.CellData cellData = fieldData.GetCell(i, field.height - j - 1);
					blockID = cellData.gardenBox;
					if (field.blocks[i, j] > 0)
					{
						if (blockID > 0)
						{
							Debug.LogError("[FieldAssistant.GenerateGardenBoxes] Bad field data: block already exist!");
						}

						continue;
					}

					field.blocks[i, j] = blockID;

					if (field.slots[i, j] && blockID > 0)
					{
						slot = GetSlot(i, j);

						obj = ContentAssistant.main.GetItem("GardenBox");
						obj.transform.position = slot.transform.position;
						obj.name = "GardenBox_" + i + "x" + j;
						obj.transform.parent = slot.transform;

						box = obj.GetComponent<GardenBox>();
						slot.SetBlock(box);
						// Each garden box gets id 51. Its level is assigned only after Initialize
						// has run.
						box.id = 51;
						box.slot = slot;
						box.Initialize();
						box.level = blockID;
					}
				}
			}

			SlotGravity.Reshading();
		}

		private void GenerateFruitboxes()
		{
			GameObject obj;
			Slot slot;
			Fruitbox box;

			int blockID = 0;
			for (int i = 0; i < field.width; i++)
			{
				for (int j = 0; j < field.height; j++)
				{
					Match3Level.CellData cellData = fieldData.GetCell(i, field.height - j - 1);
					blockID = cellData.isFruitBox ? 1 : 0;
					if (field.blocks[i, j] > 0)
					{
						if (blockID > 0)
						{
							Debug.LogError("[FieldAssistant.GenerateFruitboxes] Bad field data: block already exist!");
						}

						continue;
					}

					field.blocks[i, j] = blockID;

					if (field.slots[i, j] && blockID > 0)
					{
						slot = GetSlot(i, j);

						obj = ContentAssistant.main.GetItem("Fruitbox");
						obj.transform.position = slot.transform.position;
						obj.name = "Fruitbox_" + i + "x" + j;
						obj.transform.parent = slot.transform;

						box = obj.GetComponent<Fruitbox>();
						slot.SetBlock(box);
						// Negative fruit values are clamped to 0 for the box id.
						box.id = Mathf.Max(0, cellData.fruit);
						box.slot = slot;
						box.Initialize();
					}
				}
			}

			SlotGravity.Reshading();
		}

		private void GenerateObstacles()
		{
			GameObject obj;
			Slot item;
			Obstacle obstacle;

			int blockID = 0;
			for (int i = 0; i < field.width; i++)
			{
				for (int j = 0; j < field.height; j++)
				{
					Match3Level.CellData cellData = fieldData.GetCell(i, field.height - j - 1);
					// Water cells become level-1 obstacle blocks, so CanMakeSwap and IsSlotLocked
					// treat them as blocked.
					blockID = cellData.water ? 1 : 0;
					if (field.blocks[i, j] > 0)
					{
						if (blockID > 0)
						{
							Debug.LogError("[FieldAssistant.GenerateObstacles] Bad field data: block already exist!");
						}

						continue;
					}

					field.blocks[i, j] = blockID;

					if (field.slots[i, j] && blockID > 0)
					{
						item = GetSlot(i, j);
						obj = ContentAssistant.main.GetItem("Obstacle");
						obj.name = "Obstacle_" + i + "x" + j;
						obstacle = obj.GetComponent<Obstacle>();

						// A cell whose whole flag is off becomes impassable and also loses
						// gravity.
						item.passable = cellData.whole;
						if (!item.passable)
						{
							item.gravity = false;
						}

						if (obstacle)
						{
							item.SetObstacle(obstacle);
						}

						obj.transform.position = item.transform.position;
						obj.transform.parent = item.transform;

						obstacle.Initialize();
					}
				}
			}

			SlotGravity.Reshading();
		}

		/// <summary>
		/// Runs after GenerateChips because a lizard hole may take its first colour from the chip
		/// generated in its cell.
		/// </summary>
		private void GenerateLizards()
		{
			GameObject obj;
			Slot item;
			LizardHole lizard;
			for (int i = 0; i < field.width; i++)
			{
				for (int j = 0; j < field.height; j++)
				{
					Match3Level.CellData cellData = fieldData.GetCell(i, field.height - j - 1);
					field.lizardHole[i, j] = cellData.lizardBirth;
					if (field.slots[i, j] && field.lizardHole[i, j])
					{
						item = GetSlot(i, j);

						obj = ContentAssistant.main.GetItem("LizardHole");
						obj.transform.position = item.transform.position;
						obj.name = "LizardHole_" + i + "x" + j;
						obj.transform.parent = item.transform;

						lizard = obj.GetComponent<LizardHole>();
						lizard.slot = item;
						lizard.color = cellData.lizardColor;
						lizard.plus = cellData.lizardExtBirth;
						if (lizard.plus)
						{
							lizard.firstColor = -1;
						}
						else
						{
							// With no fixed lizard colour and a chip id of 5 or less, that chip id
							// becomes the first colour; for example, chip 3 gives firstColor 3.
							// Extended holes and all other cases get -1.
							lizard.firstColor = (cellData.lizardColor == -1 && field.chips[i, j] <= 5) ? field.chips[i, j] : -1;
						}
						lizard.Initialize();
					}
				}
			}
		}

		private void GenerateCollectors()
		{
			GameObject obj;
			Slot slot;
			Collector collector;
			for (int i = 0; i < field.width; i++)
			{
				for (int j = 0; j < field.height; j++)
				{
					Match3Level.CellData cellData = fieldData.GetCell(i, field.height - j - 1);
					field.collectors[i, j] = cellData.isColletor ? 1 : 0;
					if (field.slots[i, j] && field.collectors[i, j] > 0)
					{
						slot = GetSlot(i, j);

						obj = ContentAssistant.main.GetItem("Collector");
						obj.transform.position = slot.transform.position;
						obj.name = "Collector_" + i + "x" + j;
						obj.transform.parent = slot.transform;

						collector = obj.GetComponent<Collector>();
						slot.SetCollector(collector);
						collector.slot = slot;

						collector.Initialize();
					}
				}
			}
		}

		/// <summary>
		/// Builds stream conveyors. Each stream cell is recorded as [stream id, order key, cel
		/// flag, x, y] and sorted by id and then by streamLenght. Runs of equal ids are grouped,
		/// and each group is linked into a ring through Prev and Next.
		/// </summary>
		private void GenerateTransporters()
		{
			Slot slot;
			List<int[]> items = new List<int[]>();
			Match3Level.CellData cellData;
			for (int i = 0; i < field.width; i++)
			{
				for (int j = 0; j < field.height; j++)
				{
					cellData = fieldData.GetCell(i, field.height - j - 1);
					if (field.slots[i, j] && cellData.streamNum > 0)
					{
						field.transporters[i, j] = cellData.streamNum;
						items.Add(new int[] { cellData.streamNum, cellData.streamLenght, cellData.streamCel ? 0 : 1, i, j });
					}
				}
			}

			if (items.Count == 0)
				return;

			// Sorting puts each stream's cells next to each other and in chain order; for example,
			// (2,1), (1,3), (1,1) sorts to (1,1), (1,3), (2,1).
			items.Sort(delegate (int[] a, int[] b) { return a[0] != b[0] ? a[0] - b[0] : a[1] - b[1]; });

			List<List<Transporter>> groups = new List<List<Transporter>>();
			List<Transporter> group = new List<Transporter>();

			for (int i = 0; i < items.Count; i++)
			{
				// A new group starts whenever the id changes, which works only because the list is
				// already sorted by id.
				if (group.Count > 0 && group[0].TransportId != items[i][0])
				{
					groups.Add(group);
					group = new List<Transporter>();
				}

				slot = GetSlot(items[i][3], items[i][4]);
				var transporter = ContentAssistant.main.GetItem<Transporter>("Transporter");
				transporter.TransportId = items[i][0];
				transporter.slot = slot;
				transporter.transform.SetParent(slot.transform, false);
				slot.SetTransporter(transporter);
				group.Add(transporter);
			}

			// The last group is never closed inside the loop, so it is added here; items is
			// non-empty at this point, so this group is too.
			groups.Add(group);

			for (int t = 0; t < groups.Count; t++)
			{
				var group2 = groups[t];

				// Closing the ring: for A, B, C the links become A to B to C and back to A, and A
				// is marked Main. A single-cell group becomes its own Prev and Next.
				group2[0].Prev = group2[group2.Count - 1];
				group2[group2.Count - 1].Next = group2[0];
				group2[0].Main = true;

				for (int j = 0; j < group2.Count; j++)
				{
					if (j > 0)
					{
						group2[j].Prev = group2[j - 1];
					}

					if (j < group2.Count - 1)
					{
						group2[j].Next = group2[j + 1];
					}
				}
			}

			// Initialize runs only after every ring is linked, so each transporter sees its final
			// neighbours.
			foreach (var group2 in groups)
			{
				foreach (var item in group2)
					item.Initialize();
			}
		}

		/// <summary>
		/// Vertical walls sit between columns i and i + 1 and are stored at wallsV[i, j].
		/// Horizontal walls sit between rows j and j + 1 and are stored at wallsH[i, j]. Either
		/// neighbour's border flag creates the wall.
		/// </summary>
		private void GenerateWalls()
		{
			int i = 0;
			int j = 0;
			GameObject obj;
			Wall wall;
			Vector3 pos;
			List<Wall> items = new List<Wall>();
			for (i = 0; i < field.width - 1; i++)
			{
				for (j = 0; j < field.height; j++)
				{
					Match3Level.CellData cellDataA = fieldData.GetCell(i, field.height - j - 1);
					Match3Level.CellData cellDataB = i + 1 > field.width - 1 ? null : fieldData.GetCell(i + 1, field.height - j - 1);
					field.wallsV[i, j] = cellDataA.borderRight || (cellDataB != null && cellDataB.borderLeft);
					if (field.wallsV[i, j])
					{
						pos = new Vector3();
						// Using width - 2 shifts x by half a slot to the gap between columns. With
						// width 8 and offset 0.7, i = 0 gives -2.1, halfway between -2.45 and
						// -1.75.
						pos.x = -slotOffset * (0.5f * (field.width - 2) - i);
						pos.y = -slotOffset * (0.5f * (field.height - 1) - j);

						obj = ContentAssistant.main.GetItem("Wall", pos);
						obj.transform.position = pos;
						obj.name = "WallV_" + i + "x" + j;
						obj.transform.parent = GetSlot(i, j).transform;

						wall = obj.GetComponent<Wall>();
						wall.x = i;
						wall.y = j;
						wall.h = false;

						items.Add(wall);
					}
				}
			}

			for (i = 0; i < field.width; i++)
			{
				for (j = 0; j < field.height - 1; j++)
				{
					Match3Level.CellData cellDataA = fieldData.GetCell(i, field.height - j - 1);
					// Field row j + 1 is data row height - j - 2, the row above in the flipped
					// data.
					Match3Level.CellData cellDataB = j + 1 > field.height - 1 ? null : fieldData.GetCell(i, field.height - (j + 1) - 1);
					field.wallsH[i, j] = cellDataA.borderUpper || (cellDataB != null && cellDataB.borderDown);
					if (field.wallsH[i, j])
					{
						pos = new Vector3();
						pos.x = -slotOffset * (0.5f * (field.width - 1) - i);
						pos.y = -slotOffset * (0.5f * (field.height - 2) - j);

						// Horizontal walls reuse the wall prefab rotated -90 degrees about z.
						obj = ContentAssistant.main.GetItem("Wall", pos, Quaternion.Euler(0, 0, -90));
						obj.name = "WallH_" + i + "x" + j;
						obj.transform.parent = GetSlot(i, j).transform;

						wall = obj.GetComponent<Wall>();
						wall.x = i;
						wall.y = j;
						wall.h = true;

						items.Add(wall);
					}
				}
			}

			// Walls are initialized only after both passes, so every wall exists before any
			// Initialize call.
			foreach (Wall item in items)
			{
				item.Initialize();
			}
		}

		private void GenerateSnails()
		{
			Snail snail;

			for (int i = 0; i < field.width; i++)
			{
				for (int j = 0; j < field.height; j++)
				{
					Match3Level.CellData cellData = fieldData.GetCell(i, field.height - j - 1);
					if (field.slots[i, j] && cellData.snail)
					{
						snail = GetNewSnail(i, j);

						snail.Initialize(cellData);
					}
				}
			}

			SlotGravity.Reshading();
		}

		private void GenerateMoves()
		{
			for (int i = 0; i < field.width; i++)
			{
				for (int j = 0; j < field.height; j++)
				{
					Match3Level.CellData cellData = fieldData.GetCell(i, field.height - j - 1);

					// Cells with free moves get a cap instead of a normal chip; GenerateChips gave
					// these cells id -1. The cell's ice value is passed as the shell power.
					if (field.slots[i, j] && cellData.countFreeMoves > 0)
					{
						GetNewCap(i, j, new Vector3(0, 2f, 0), cellData.countFreeMoves, field.lockchip[i, j], cellData.ice);
					}
				}
			}

			SlotGravity.Reshading();
		}

		private void GenerateBombcorns()
		{
			for (int i = 0; i < field.width; i++)
			{
				for (int j = 0; j < field.height; j++)
				{
					Match3Level.CellData cellData = fieldData.GetCell(i, field.height - j - 1);

					// A corn colour of 0 or more places a bombcorn; GenerateChips gave these cells
					// id -1.
					if (field.slots[i, j] && cellData.cornColor >= 0)
					{
						GetNewBombcorn(i, j, new Vector3(0, 2f, 0), cellData.cornColor);
					}
				}
			}

			SlotGravity.Reshading();
		}

		/// <summary>
		/// Two passes. The first maps every cell to a chip id in field.chips: fruit + 1, or 0 when
		/// fruit is above 11, so fruit 2 becomes 3. Later overrides win, ending with -1 for caps
		/// and corn. The second pass, after FirstChipGeneration, reads the final ids and spawns the
		/// chips.
		/// </summary>
		private void GenerateChips()
		{
			Match3Level.CellData cellData;
			int chipID;
			for (int i = 0; i < field.width; i++)
			{
				for (int j = 0; j < field.height; j++)
				{
					cellData = fieldData.GetCell(i, field.height - j - 1);
					chipID = cellData.fruit > 11 ? 0 : cellData.fruit + 1;

					// Order matters: a lizard colour set by the rule below replaces an earlier -1,
					// while the free-move and corn rules replace everything before them.
					if (cellData.block > 0 && !cellData.blockFull) chipID = -1;
					if (cellData.streamNum > 0 && !cellData.streamCel) chipID = 21;
					if (cellData.streamNum == 0 && cellData.water) chipID = -1;
					if (!string.IsNullOrEmpty(cellData.mud)) chipID = -1;
					if (cellData.lizardBirth && cellData.lizardColor >= 0) chipID = cellData.lizardColor + 1;
					if (cellData.countFreeMoves > 0) chipID = -1;
					if (cellData.cornColor >= 0) chipID = -1;
					field.chips[i, j] = chipID;
				}
			}

			field.FirstChipGeneration();

			for (int i = 0; i < field.width; i++)
			{
				for (int j = 0; j < field.height; j++)
				{
					cellData = fieldData.GetCell(i, field.height - j - 1);
					chipID = field.GetChip(i, j);
					// Negative ids mean the cell gets no chip from this method, and id 20 gets the
					// empty chip.
					if (chipID < 0) continue;
					if (chipID == 20)
					{
						GetNewEmptyChip(i, j, new Vector3(0, 2f, 0));
						continue;
					}

					// Cells with yogurt get no lock here, because GenerateHoney applies their lock
					// to the honey.
					field.lockchip[i, j] = cellData.yogurt != 0 ? 0 : cellData.locks;
					int lockPow = field.lockchip[i, j];
					int shellPow = cellData.ice;

					// Bomb powers 1-4 map to radius 0-3 and powers 6-7 to radius 4-5, while power
					// 5 makes a rainbow. The continue inside the switch skips to the next cell and
					// leaves bomb and flash mud to GenerateGround.
					if (cellData.bombPower > 0)
					{
						switch (cellData.bombPower)
						{
							case 1:
							case 2:
							case 3:
							case 4:
								if (cellData.mud == "bomb" || cellData.mud == "flash") continue;
								AddPowerup(i, j, cellData.bombPower - 1, lockPow, shellPow);
								break;

							case 5:
								// Rainbows get only the lock power; no shell is added.
								GetNewRainbow(i, j, new Vector3(0, 2f, 0), lockPow);
								break;

							case 6:
							case 7:
								if (cellData.mud == "bomb" || cellData.mud == "flash") continue;
								AddPowerup(i, j, cellData.bombPower - 2, lockPow, shellPow);
								break;
						}

						continue;
					}

					if (chipID == 8)
					{
						GetNewJuice(i, j, new Vector3(0, 2f, 0), lockPow, 0);
						continue;
					}

					if (chipID == 6)
					{
						GetNewNut(i, j, new Vector3(0, 2f, 0), lockPow, shellPow);
						continue;
					}

					// Ids 0-5 index the berry pools directly; the star flag switches to the
					// starred pool.
					if (chipID < 6)
					{
						if (cellData.star)
						{
							GetNewBerryWithStar(i, j, new Vector3(0, 2f, 0), chipID, lockPow, shellPow);
						}
						else
						{
							GetNewBerry(i, j, new Vector3(0, 2f, 0), chipID, lockPow, shellPow);
						}
						continue;
					}

					Debug.Log("No chip with id: " + chipID);
				}
			}
		}

		/// <summary>
		/// Honey is spawned without Initialize so the lock power can be set first, then every honey
		/// is initialized together.
		/// </summary>
		private void GenerateHoney()
		{
			Slot slot;
			Honey honey;
			List<Honey> items = new List<Honey>();
			for (int i = 0; i < field.width; i++)
			{
				for (int j = 0; j < field.height; j++)
				{
					Match3Level.CellData cellData = fieldData.GetCell(i, field.height - j - 1);
					field.honey[i, j] = cellData.yogurt;
					if (field.slots[i, j] && field.honey[i, j] > 0)
					{
						slot = GetSlot(i, j);

						honey = GetNewHoney(i, j, slot.transform.position, false);
						if (cellData.locks > 0)
						{
							honey.SetLockPower(cellData.locks);
						}
						items.Add(honey);
					}
				}
			}

			foreach (Honey item in items)
			{
				item.Initialize();
			}

			SlotGravity.Reshading();
		}

		/// <summary>
		/// Portals pair by opposite ids, so 3 connects to -3. A portal with no opposite keeps no
		/// connection, and an id of 0 never creates a portal.
		/// </summary>
		private void GeneratePortals()
		{
			GameObject obj;
			Slot item;
			Portal portal;
			List<Portal> items = new List<Portal>();

			for (int i = 0; i < field.width; i++)
			{
				for (int j = 0; j < field.height; j++)
				{
					Match3Level.CellData cellData = fieldData.GetCell(i, field.height - j - 1);
					field.portals[i, j] = cellData.rabbitHole;
					if (field.slots[i, j] && field.portals[i, j] != 0)
					{
						item = GetSlot(i, j);

						obj = ContentAssistant.main.GetItem("Portal");
						obj.name = "Portal_" + i + "x" + j;
						obj.transform.position = item.transform.position;
						obj.transform.SetParent(item.transform);

						portal = obj.GetComponent<Portal>();
						item.SetPortal(portal);
						portal.slot = item;
						portal.id = field.portals[i, j];

						items.Add(portal);
					}
				}
			}

			foreach (Portal source in items)
			{
				foreach (Portal target in items)
				{
					// Both ends are set in one match, so the later pass for the partner finds the
					// same pair again and sets the same links.
					if (source.id == -target.id)
					{
						source.Connected = target;
						target.Connected = source;
						break;
					}
				}
			}

			foreach (Portal p in items)
			{
				p.Initialize();
			}
		}

		/// <summary>
		/// Mud cells on non-rock slots become either a powerup or a ground chip. Bomb and flash mud
		/// creates a bomb with radius bombPower - 1 inside a power-1 soil shell. Other mud makes a
		/// ground chip, with jewels when the text contains coins and a lock when it contains block.
		/// </summary>
		private void GenerateGround()
		{
			GameObject obj;
			Slot slot;
			Ground ground;
			List<Ground> items = new List<Ground>();

			for (int i = 0; i < field.width; i++)
			{
				for (int j = 0; j < field.height; j++)
				{
					Match3Level.CellData cellData = fieldData.GetCell(i, field.height - j - 1);
					if (field.slots[i, j] && !string.IsNullOrEmpty(cellData.mud) && !cellData.rock)
					{
						bool jewel = cellData.mud.Contains("coins");
						bool block = cellData.mud.Contains("block");

						if (cellData.mud == "bomb" || cellData.mud == "flash")
						{
							Chip sc = AddPowerup(i, j, cellData.bombPower - 1, 0, 0);
							Shell shell = ContentAssistant.main.GetItem<Shell>("Soil");
							shell.SetPower(1);
							sc.SetShell(shell);
						}
						else
						{
							slot = GetSlot(i, j);

							obj = ContentAssistant.main.GetItem("Ground");
							obj.name = "Ground";
							obj.transform.position = slot.transform.position;
							obj.transform.SetParent(slot.transform);

							Chip chip = obj.GetComponent<Chip>();
							slot.SetChip(chip);
							chip.chipType = "Ground";

							ground = obj.GetComponent<Ground>();
							if (jewel) ground.SetJewels(1);
							if (block) ground.SetLockPower(1);

							items.Add(ground);
						}
					}
				}
			}

			foreach (Ground item in items)
			{
				item.Initialize();
			}
		}

		private void GenerateBottles()
		{
			GameObject obj;
			Slot slot;
			Block block;
			int blockID = 0;
			for (int i = 0; i < field.width; i++)
			{
				for (int j = 0; j < field.height; j++)
				{
					Match3Level.CellData cellData = fieldData.GetCell(i, field.height - j - 1);
					// The ladybug value is the bottle level, but only on cells with no yogurt.
					blockID = cellData.yogurt <= 0 ? cellData.ladyBug : 0;
					if (field.blocks[i, j] > 0)
					{
						if (blockID > 0)
						{
							Debug.LogError("[FieldAssistant.GenerateBottles] Bad field data: block already exist!");
						}

						continue;
					}

					field.blocks[i, j] = blockID;

					if (field.slots[i, j] && field.blocks[i, j] > 0)
					{
						slot = GetSlot(i, j);

						obj = ContentAssistant.main.GetItem("Bottle");
						obj.transform.position = slot.transform.position;
						obj.name = "Bottle_" + i + "x" + j;
						obj.transform.parent = slot.transform;

						block = obj.GetComponent<Block>();
						slot.SetBlock(block);
						block.slot = slot;
						block.level = field.blocks[i, j];
						block.Initialize();
					}
				}
			}

			SlotGravity.Reshading();
		}

		/// <summary>
		/// Turtles always set field.blocks to 1 without checking the cell first. Empty colours
		/// become -1, and -1 as the first colour means every fruit number of the level is used and
		/// the turtle is marked random.
		/// </summary>
		private void GenerateTurtles()
		{
			Slot slot;
			Turtle turtle = null;
			for (int i = 0; i < field.width; i++)
			{
				for (int j = 0; j < field.height; j++)
				{
					if (fieldData.lines[field.height - j - 1].cells[i].turtle)
					{
						turtle = ContentAssistant.main.GetItem<Turtle>("Turtle");

						int[] fruitsColors = null;
						String fruitColorCell = fieldData.lines[field.height - j - 1].cells[i].colors;
						if (string.IsNullOrEmpty(fruitColorCell))
						{
							fruitColorCell = "-1";
						}
						String[] cellColors = fruitColorCell.Split(',');
						fruitsColors = new int[cellColors.Length];
						for (int c = 0; c < cellColors.Length; c++)
						{
							// Each colour entry must be an integer, since int.Parse throws
							// otherwise.
							fruitsColors[c] = int.Parse(cellColors[c]);
						}
						if (fruitsColors[0] == -1)
						{
							fruitsColors = new int[fieldData.fruits.Length];
							for (int n = 0; n < fruitsColors.Length; n++)
							{
								fruitsColors[n] = fieldData.fruits[n].num;
								turtle.random = true;
							}
						}
						turtle.colorsID = fruitsColors;

						//view direction
						turtle.moveRight = fieldData.lines[field.height - j - 1].cells[i].moveRight;

						field.blocks[i, j] = 1;

						slot = GetSlot(i, j);
						slot.SetBlock(turtle);
						turtle.slot = slot;
						turtle.transform.SetParent(slot.transform, false);
						turtle.transform.position = slot.transform.position;

						turtle.Initialize();
					}
				}
			}

			SlotGravity.Reshading();
		}

		/// <summary>
		/// Rollers come from a separate settings list with top-down y. The angle sets the
		/// direction: 0 gives (1,0), 90 gives (0,1), 180 gives (-1,0) and 270 gives (0,-1), and any
		/// other angle gives (0,0).
		/// </summary>
		private void GenerateRollers()
		{
			Slot slot;
			Roller roller = null;
			if (fieldData.rollerSettings != null && fieldData.rollerSettings.Length > 0)
			{
				for (int i = 0; i < fieldData.rollerSettings.Length; i++)
				{
					int xpos = fieldData.rollerSettings[i].xPos;
					int ypos = field.height - fieldData.rollerSettings[i].yPos - 1;
					int angle = fieldData.rollerSettings[i].angle;

					if (field.blocks[xpos, ypos] > 0)
					{
						Debug.LogError("[FieldAssistant.GenerateRollers] Bad field data: block already exist!");
						continue;
					}

					field.blocks[xpos, ypos] = 1;

					// The prefab name is Roller followed by the colour from the settings.
					roller = ContentAssistant.main.GetItem<Roller>("Roller" + fieldData.rollerSettings[i].color);
					roller.directionX = angle == 180 ? -1 : (angle == 0 ? 1 : 0);
					roller.directionY = angle == 270 ? -1 : (angle == 90 ? 1 : 0);
					roller.charge = fieldData.rollerSettings[i].charge;

					slot = GetSlot(xpos, ypos);
					slot.SetBlock(roller);
					roller.slot = slot;
					roller.transform.SetParent(slot.transform, false);
					roller.transform.position = slot.transform.position;
					// The sprite is turned by the same angle about z.
					roller.transform.Rotate(new Vector3(0, 0, angle));

					roller.Initialize();
				}
			}

			SlotGravity.Reshading();
		}

		/// <summary>
		/// Colour bottles come from their own list with top-down y, and an occupied cell is logged
		/// and skipped. Each bottle is registered on the slot both as a block and as a colour
		/// bottle, then Initialize runs before Initialize(cbData).
		/// </summary>
		private void GenerateColorBottles()
		{
			if (fieldData.colorBottles != null && fieldData.colorBottles.Length > 0)
			{
				Slot slot;
				ColorBottle colorBottle = null;
				for (int i = 0; i < fieldData.colorBottles.Length; i++)
				{
					Match3Level.ColorBottleData cbData = fieldData.colorBottles[i];

					int xpos = cbData.xPos;
					int ypos = field.height - cbData.yPos - 1;

					if (field.blocks[xpos, ypos] > 0)
					{
						Debug.LogError("[FieldAssistant.GenerateColorBottles] Bad field data: block already exist!");
						continue;
					}

					field.blocks[xpos, ypos] = 1;

					colorBottle = ContentAssistant.main.GetItem<ColorBottle>("ColorBottle");
					slot = GetSlot(xpos, ypos);

					slot.SetBlock(colorBottle);
					slot.SetColorBottle(colorBottle);
					colorBottle.slot = slot;
					colorBottle.transform.SetParent(slot.transform, false);
					colorBottle.transform.position = slot.transform.position;
					colorBottle.Initialize();
					colorBottle.Initialize(cbData);
				}
			}

			SlotGravity.Reshading();
		}

		/// <summary>
		/// Ids below 6 give a berry, 6 a nut, 8 juice, 9 a bombcorn with a random berry colour, and
		/// 40-45 a starred berry; 43 gives starred berry 3. Any other id returns null.
		/// </summary>
		public Chip GetNewRandomChip(int x, int y, Vector3 position)
		{
			int chipID = ChipSet.GetRandomChipId();

			if (chipID < 6)
			{
				return GetNewBerry(x, y, position, chipID);
			}

			if (chipID == 6)
			{
				return GetNewNut(x, y, position);
			}

			if (chipID == 8)
			{
				return GetNewJuice(x, y, position);
			}

			if (chipID == 9)
			{
				return GetNewBombcorn(x, y, position, ChipSet.GetRandomBerryId());
			}

			if (chipID >= 40 && chipID <= 45)
			{
				return GetNewBerryWithStar(x, y, position, chipID - 40);
			}

			return null;
		}

		/// <summary>
		/// Takes the berry from the pool for id and spawns it at position. With dontSet it is not
		/// put into the slot, but the lock and shell are still applied at (x,y).
		/// </summary>
		public Chip GetNewBerry(int x, int y, Vector3 position, int id, int lockPow = 0, int shellPow = 0, bool dontSet = false)
		{
			var berry = MonoSingleton<PoolManager>.Instance.Berry_Pools[id].GetObject();
			var chip = berry.GetChip();
			berry.Spawn(null, position);
			if (!dontSet)
				GetSlot(x, y).SetChip(chip);

			SetLockAndShell(chip, x, y, lockPow, shellPow);

			return chip;
		}

		public Chip GetNewBerryWithStar(int x, int y, Vector3 position, int id, int lockPow = 0, int shellPow = 0, bool dontSet = false)
		{
			var berry = MonoSingleton<PoolManager>.Instance.BerryWS_Pools[id].GetObject();
			var chip = berry.GetChip();
			berry.Spawn(null, position);
			if (!dontSet)
				GetSlot(x, y).SetChip(chip);

			SetLockAndShell(chip, x, y, lockPow, shellPow);

			return chip;
		}

		/// <summary>
		/// Builds the empty chip from the content prefab and places it in slot (x,y), with no lock
		/// or shell.
		/// </summary>
		public Chip GetNewEmptyChip(int x, int y, Vector3 position)
		{
			var obj = ContentAssistant.main.GetItem("EmptyChip");
			obj.transform.position = position;
			obj.name = "EmptyChip";
			var chip = obj.GetComponent<Chip>();
			GetSlot(x, y).SetChip(chip);

			return chip;
		}

		public Chip GetNewJuice(int x, int y, Vector3 position, int lockPow = 0, int shellPow = 0)
		{
			var juice = MonoSingleton<PoolManager>.Instance.Juice_Pool.GetObject();
			var chip = juice.GetChip();
			juice.Spawn(null, position);
			GetSlot(x, y).SetChip(chip);

			SetLockAndShell(chip, x, y, lockPow, shellPow);

			return chip;
		}

		/// <summary>
		/// Move count is set before the chip is placed, and Initialize runs last, after the lock
		/// and shell.
		/// </summary>
		public Chip GetNewCap(int x, int y, Vector3 position, int fm, int lockPow = 0, int shellPow = 0)
		{
			var cap = MonoSingleton<PoolManager>.Instance.Cap_Pool.GetObject();
			var chip = cap.GetChip();
			cap.Spawn(null, position);
			cap.MovesCount = fm;
			GetSlot(x, y).SetChip(chip);

			SetLockAndShell(chip, x, y, lockPow, shellPow);

			cap.Initialize();

			return chip;
		}

		/// <summary>
		/// setChip false leaves the chip out of the slot, but the lock and shell are still applied.
		/// </summary>
		public Chip GetNewNut(int x, int y, Vector3 position, int lockPow = 0, int shellPow = 0, bool setChip = true)
		{
			var nut = MonoSingleton<PoolManager>.Instance.Nut_Pool.GetObject();
			var chip = nut.GetChip();
			nut.Spawn(null, position);
			if (setChip) GetSlot(x, y).SetChip(chip);

			SetLockAndShell(chip, x, y, lockPow, shellPow);

			return chip;
		}

		/// <summary>
		/// The shovel is never put into a slot; x and y only position its lock.
		/// </summary>
		public Chip GetNewShovel(int x, int y, Vector3 position, int lockPow = 0, int shellPow = 0)
		{
			var shovel = MonoSingleton<PoolManager>.Instance.Shovel_Pool.GetObject();
			var chip = shovel.GetChip();
			shovel.Spawn(null, position);

			SetLockAndShell(chip, x, y, lockPow, shellPow);

			return chip;
		}

		/// <summary>
		/// Spawns a bubble without placing it or touching x and y, and returns its Bubble
		/// component.
		/// </summary>
		public Bubble GetNewBubble(int x, int y, Vector3 position)
		{
			var bu = MonoSingleton<PoolManager>.Instance.Bubble_Pool.GetObject();
			var chip = bu.GetChip();
			bu.Spawn(null, position);

			return chip.GetComponent<Bubble>();
		}

		public Chip GetNewLizard(int x, int y, Vector3 position, int id)
		{
			var lizard = MonoSingleton<PoolManager>.Instance.Lizard_Pools[id].GetObject();
			var chip = lizard.GetChip();
			lizard.Spawn(null, position);
			GetSlot(x, y).SetChip(chip);

			return chip;
		}

		/// <summary>
		/// Spawns honey under the slot and registers it there. Pass init false to adjust it, as
		/// GenerateHoney does with the lock, before calling Initialize.
		/// </summary>
		public Honey GetNewHoney(int x, int y, Vector3 position, bool init = true)
		{
			var slot = GetSlot(x, y);
			var h = MonoSingleton<PoolManager>.Instance.Honey_Pool.GetObject()
				.Spawn(slot.transform, position);
			h.slot = slot;
			slot.SetHoney(h);

			if (init)
				h.Initialize();

			return h;
		}

		public BubbleBottle GetNewBubbleBottle(int x, int y)
		{
			var obj = ContentAssistant.main.GetItem("BubbleBottle");
			obj.name = "BubbleBottle";
			var slot = GetSlot(x, y);
			var bottle = obj.GetComponent<BubbleBottle>();
			bottle.SetSlot(slot);
			return bottle;
		}

		public Snail GetNewSnail(int x, int y)
		{
			var obj = ContentAssistant.main.GetItem("Snail");
			obj.name = "Snail";
			var slot = GetSlot(x, y);
			var snail = obj.GetComponent<Snail>();
			snail.SetSlot(slot);
			return snail;
		}

		/// <summary>
		/// Parents the lock to the slot without keeping its world position, then sets the world
		/// position explicitly, and registers it on the slot before Initialize.
		/// </summary>
		public Lock GetNewLock(int x, int y, Vector3 position, int lockPow = 1)
		{
			var slot = GetSlot(x, y);
			var gr = ContentAssistant.main.GetItem("Lock");
			gr.transform.SetParent(slot.transform, false);
			gr.transform.position = position;
			gr.name = "Lock_" + x + "x" + y;
			var loc = gr.GetComponent<Lock>();
			loc.slot = slot;
			loc.power = lockPow;
			slot.SetLock(loc);
			loc.Initialize();

			return loc;
		}

		/// <summary>
		/// Id is the bombcorn colour and is set after the chip enters the slot but before
		/// Initialize.
		/// </summary>
		public Chip GetNewBombcorn(int x, int y, Vector3 position, int id)
		{
			var slot = GetSlot(x, y);

			var b = MonoSingleton<PoolManager>.Instance.Bombcorn_Pool.GetObject();
			var chip = b.GetChip();
			b.Spawn(slot.transform, position);

			slot.SetChip(chip);
			b.Id = id;
			b.Initialize();

			return chip;
		}

		/// <summary>
		/// An out-of-range radius is clamped to 0-4; with five bomb pools, radius 5 becomes 4 and
		/// -1 becomes 0. In-range values are used unchanged.
		/// </summary>
		public Chip GetNewBombByRadius(int x, int y, Vector3 position, int radius, int lockPow = 0, int shellPow = 0)
		{
			if (radius < 0 || radius >= MonoSingleton<PoolManager>.Instance.Bomb_Pools.Count)
			{
				radius = Mathf.Clamp(radius, 0, 4);
			}

			var bomb = MonoSingleton<PoolManager>.Instance.Bomb_Pools[radius].GetObject();
			var chip = bomb.GetChip();
			bomb.Spawn(null, position);
			GetSlot(x, y).SetChip(chip);

			SetLockAndShell(chip, x, y, lockPow, shellPow);

			return chip;
		}

		public Chip GetNewRainbow(int x, int y, Vector3 position, int lockPow = 0, bool dontSet = false)
		{
			var rainbow = MonoSingleton<PoolManager>.Instance.Rainbow_Pool.GetObject();
			var chip = rainbow.GetChip();
			rainbow.Spawn(null, position);
			if (!dontSet)
				GetSlot(x, y).SetChip(chip);

			// Only a lock is added here; rainbows never get a shell.
			if (lockPow > 0)
			{
				GetNewLock(x, y, GetSlot(x, y).transform.position, lockPow);
			}

			return chip;
		}

		/// <summary>
		/// Shell power above 0 wraps the chip in ice, and lock power above 0 adds a lock on slot
		/// (x,y); zero or negative powers add nothing.
		/// </summary>
		public void SetLockAndShell(Chip chip, int x, int y, int lockPow = 0, int shellPow = 0)
		{
			if (shellPow > 0)
			{
				Shell shell = ContentAssistant.main.GetItem<Shell>("Ice");
				shell.SetPower(shellPow);
				chip.SetShell(shell);
			}

			if (lockPow > 0)
			{
				GetNewLock(x, y, GetSlot(x, y).transform.position, lockPow);
			}
		}

		/// <summary>
		/// Any chip in the slot is hidden before the bomb takes its place, using the slot's own
		/// coordinates and world position.
		/// </summary>
		public Chip AddPowerup(int x, int y, int radius, int lockPow = 0, int shellPow = 0)
		{
			var slot = GetSlot(x, y);
			if (slot.GetChip())
				slot.GetChip().HideChip();

			return GetNewBombByRadius(slot.x, slot.y, slot.transform.position, radius,
				lockPow, shellPow);
		}

		/// <summary>
		/// The coroutine runs on this component, so it waits delay seconds only while this object
		/// stays active.
		/// </summary>
		public void AddPowerupWithDelay(int x, int y, int radius, float delay)
		{
			StartCoroutine(AddPowerupWithDelayRoutine(x, y, radius, delay));
		}

		private IEnumerator AddPowerupWithDelayRoutine(int x, int y, int radius, float delay)
		{
			yield return new WaitForSeconds(delay);
			AddPowerup(x, y, radius);
		}

		public Chip ReplaceRandomChipToPowerup(int radius, Predicate<Slot> condition)
		{
			Slot slot = GetRandomSlot(null, condition);
			if (slot != null)
			{
				return AddPowerup(slot.x, slot.y, radius);
			}

			return null;
		}

		/// <summary>
		/// The condition must accept only slots holding a chip, because the chip is hidden without
		/// a null check.
		/// </summary>
		public Chip ReplaceRandomChipToRainbow(Predicate<Slot> condition)
		{
			Slot slot = GetRandomSlot(null, condition);
			if (slot != null)
			{
				slot.GetChip().HideChip();
				return GetNewRainbow(slot.x, slot.y, slot.transform.position);
			}

			return null;
		}

		/// <summary>
		/// Draws slots at random without replacement: each rejected slot is removed and count
		/// drops, so every slot is tried at most once. Returns null when none qualifies. simple is
		/// passed as the berry-only flag.
		/// </summary>
		public Slot GetRandomSlotToReplaceChip(bool simple, bool withoutTransporters = false)
		{
			int count = allSlots.Count;
			List<Slot> availableSlots = new List<Slot>(allSlots);
			Slot slot = null;
			int number = 0;

			while (count > 0)
			{
				number = UnityEngine.Random.Range(0, count);
				slot = availableSlots[number];

				if (CanReplaceChip(slot, simple, withoutTransporters))
				{
					return slot;
				}

				availableSlots.RemoveAt(number);
				count--;
			}

			return null;
		}

		/// <summary>
		/// A non-null filter narrows the candidates before the draw. The condition is required and
		/// is called on each drawn slot, with null returned when every candidate fails.
		/// </summary>
		public Slot GetRandomSlot(Predicate<Slot> filter, Predicate<Slot> condition)
		{
			List<Slot> availableSlots = null;
			if (filter != null)
			{
				Slot slot = null;
				availableSlots = new List<Slot>();
				for (int i = allSlots.Count - 1; i >= 0; i--)
				{
					slot = allSlots[i];
					if (filter(slot))
					{
						availableSlots.Add(slot);
					}
				}
			}
			else
			{
				availableSlots = new List<Slot>(allSlots);
			}

			int count = availableSlots.Count;
			Slot result = null;
			int number = 0;

			while (count > 0)
			{
				number = UnityEngine.Random.Range(0, count);
				result = availableSlots[number];

				if (condition(result))
				{
					return result;
				}

				availableSlots.RemoveAt(number);
				count--;
			}

			return null;
		}

		/// <summary>
		/// Collects up to needCount random matching slots. Returns a shorter list when matches run
		/// out and null when there are none. A needCount of 0 or less still returns one slot,
		/// because the test runs after the first add.
		/// </summary>
		public List<Slot> GetRandomSlots(Predicate<Slot> condition, int needCount)
		{
			List<Slot> availableSlots = new List<Slot>(allSlots);
			List<Slot> resultSlots = new List<Slot>();
			int count = availableSlots.Count;
			Slot result = null;
			int number = 0;
			int resultCount = 0;

			while (count > 0)
			{
				number = UnityEngine.Random.Range(0, count);
				result = availableSlots[number];

				if (condition(result))
				{
					resultSlots.Add(result);
					if (++resultCount >= needCount)
						return resultSlots;
				}

				availableSlots.RemoveAt(number);
				count--;
			}

			return resultCount > 0 ? resultSlots : null;
		}

		/// <summary>
		/// Checks the four cached neighbours in the order left, right, top, bottom and returns the
		/// first that passes.
		/// </summary>
		public Slot GetNearSlot(Slot slot, Predicate<Slot> condition)
		{
			if (slot.leftSlot != null && condition(slot.leftSlot))
			{
				return slot.leftSlot;
			}
			if (slot.rightSlot != null && condition(slot.rightSlot))
			{
				return slot.rightSlot;
			}
			if (slot.topSlot != null && condition(slot.topSlot))
			{
				return slot.topSlot;
			}
			if (slot.bottomSlot != null && condition(slot.bottomSlot))
			{
				return slot.bottomSlot;
			}

			return null;
		}

		/// <summary>
		/// Checks the eight surrounding cells through GetSlot, so missing and off-grid cells are
		/// skipped. The order is orthogonal first, then diagonals, and the first match wins.
		/// </summary>
		public Slot GetSlotAround(Slot slot, Predicate<Slot> condition)
		{
			Slot s = GetSlot(slot.x + 1, slot.y);
			if (s && condition(s))
				return s;

			s = GetSlot(slot.x - 1, slot.y);
			if (s && condition(s))
				return s;

			s = GetSlot(slot.x, slot.y + 1);
			if (s && condition(s))
				return s;

			s = GetSlot(slot.x, slot.y - 1);
			if (s && condition(s))
				return s;

			s = GetSlot(slot.x + 1, slot.y + 1);
			if (s && condition(s))
				return s;

			s = GetSlot(slot.x - 1, slot.y - 1);
			if (s && condition(s))
				return s;

			s = GetSlot(slot.x + 1, slot.y - 1);
			if (s && condition(s))
				return s;

			s = GetSlot(slot.x - 1, slot.y + 1);
			if (s && condition(s))
				return s;

			return null;
		}

		/// <summary>
		/// Runs action on every existing slot of the eight around slot, in the same order as
		/// GetSlotAround.
		/// </summary>
		public void ApplySlotsAround(Slot slot, Action<Slot> action)
		{
			Slot s = GetSlot(slot.x + 1, slot.y);
			if (s)
				action(s);

			s = GetSlot(slot.x - 1, slot.y);
			if (s)
				action(s);

			s = GetSlot(slot.x, slot.y + 1);
			if (s)
				action(s);

			s = GetSlot(slot.x, slot.y - 1);
			if (s)
				action(s);

			s = GetSlot(slot.x + 1, slot.y + 1);
			if (s)
				action(s);

			s = GetSlot(slot.x - 1, slot.y - 1);
			if (s)
				action(s);

			s = GetSlot(slot.x + 1, slot.y - 1);
			if (s)
				action(s);

			s = GetSlot(slot.x - 1, slot.y + 1);
			if (s)
				action(s);
		}

		public bool IsAnyNearSlot(Slot slot, Predicate<Slot> condition)
		{
			if (slot.leftSlot != null && condition(slot.leftSlot))
			{
				return true;
			}
			if (slot.rightSlot != null && condition(slot.rightSlot))
			{
				return true;
			}
			if (slot.topSlot != null && condition(slot.topSlot))
			{
				return true;
			}
			if (slot.bottomSlot != null && condition(slot.bottomSlot))
			{
				return true;
			}

			return false;
		}

		public bool IsAnyNearSlotHasChip(Slot slot)
		{
			if (slot.leftSlot != null && slot.leftSlot.GetChip() != null)
			{
				return true;
			}

			if (slot.rightSlot != null && slot.rightSlot.GetChip() != null)
			{
				return true;
			}

			if (slot.topSlot != null && slot.topSlot.GetChip() != null)
			{
				return true;
			}

			if (slot.bottomSlot != null && slot.bottomSlot.GetChip() != null)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Rejects a swap if either cell has no slot, a block, a lock, honey, no chip, a
		/// swap-locked chip or a locked slot. Equal chip ids are rejected unless powerup is set.
		/// The wall tests apply only to orthogonal neighbours and read the wall stored at the lower
		/// index, matching how GenerateWalls stores them.
		/// </summary>
		public bool CanMakeSwap(int fromX, int fromY, int toX, int toY, bool powerup = false)
		{
			if (!field.slots[fromX, fromY])
			{
				return false;
			}

			if (!field.slots[toX, toY])
			{
				return false;
			}

			if (field.blocks[fromX, fromY] > 0)
			{
				return false;
			}

			if (field.blocks[toX, toY] > 0)
			{
				return false;
			}

			if (!powerup && field.chips[fromX, fromY] == field.chips[toX, toY])
			{
				return false;
			}

			if (fromY == toY && Mathf.Abs(fromX - toX) == 1 && field.wallsV[Mathf.Min(fromX, toX), fromY])
			{
				return false;
			}

			if (fromX == toX && Mathf.Abs(fromY - toY) == 1 && field.wallsH[fromX, Mathf.Min(fromY, toY)])
			{
				return false;
			}

			if (field.lockchip[fromX, fromY] > 0)
			{
				return false;
			}

			if (field.lockchip[toX, toY] > 0)
			{
				return false;
			}

			if (field.honey[fromX, fromY] > 0)
			{
				return false;
			}

			if (field.honey[toX, toY] > 0)
			{
				return false;
			}

			Slot slot1 = GetSlot(fromX, fromY);
			Slot slot2 = GetSlot(toX, toY);
			Chip chip1 = slot1.GetChip();
			Chip chip2 = slot2.GetChip();
			if (chip1 == null || chip2 == null)
			{
				return false;
			}

			if (chip1.lockSwap || chip2.lockSwap)
			{
				return false;
			}

			if (slot1.locked || slot2.locked)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Field-array view of blocking: block, lock or honey levels above 0, or the slot's locked
		/// flag. Transporter cells count only when withoutTransporters is set.
		/// </summary>
		public bool IsSlotLocked(Slot slot, bool withoutTransporters = false)
		{
			if (slot.locked)
				return true;

			if (field.blocks[slot.x, slot.y] > 0)
				return true;

			if (field.lockchip[slot.x, slot.y] > 0)
				return true;

			if (field.honey[slot.x, slot.y] > 0)
				return true;

			if (withoutTransporters && field.transporters[slot.x, slot.y] > 0)
				return true;

			return false;
		}

		/// <summary>
		/// Needs a chip that is neither replace-locked nor matching; berry restricts it to chips of
		/// type Berry.
		/// </summary>
		public bool CanReplaceChip(Slot slot, bool berry = false, bool withoutTransporters = false)
		{
			if (IsSlotLocked(slot, withoutTransporters))
			{
				return false;
			}

			if (slot.GetChip() == null || slot.GetChip().lockReplace || slot.GetChip().matching)
			{
				return false;
			}

			if (berry && slot.GetChip().chipType != "Berry")
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Unlike CanReplaceChip, an empty slot passes. An occupied slot also fails if its chip is
		/// collapsing into a powerup.
		/// </summary>
		public bool CanSetChip(Slot slot, bool berry = false, bool withoutTransporters = false)
		{
			if (IsSlotLocked(slot, withoutTransporters))
			{
				return false;
			}

			if (slot.GetChip() != null)
			{
				if (slot.GetChip().lockReplace || slot.GetChip().matching || slot.GetChip().collapseToPowerup)
				{
					return false;
				}

				if (berry && slot.GetChip().chipType != "Berry")
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Like CanReplaceChip, but a swap-locked chip fails instead of a replace-locked one.
		/// </summary>
		public bool IsChipFree(Slot slot, bool berry = false, bool withoutTransporters = false)
		{
			if (IsSlotLocked(slot, withoutTransporters))
			{
				return false;
			}

			if (slot.GetChip() == null || slot.GetChip().matching || slot.GetChip().lockSwap)
			{
				return false;
			}

			if (berry && slot.GetChip().chipType != "Berry")
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// True when the slot is free, transporter cells counting as locked, and at least one
		/// orthogonal neighbour is free with a chip that is not swap-locked, not matching and not
		/// Juice.
		/// </summary>
		public bool IsRainbowCanSwap(Slot slot)
		{
			if (IsSlotLocked(slot, true))
			{
				return false;
			}

			if (slot.topSlot && !IsSlotLocked(slot.topSlot, true) && slot.topSlot.GetChip() && !slot.topSlot.GetChip().lockSwap && !slot.topSlot.GetChip().matching && slot.topSlot.GetChip().chipType != "Juice")
			{
				return true;
			}

			if (slot.bottomSlot && !IsSlotLocked(slot.bottomSlot, true) && slot.bottomSlot.GetChip() && !slot.bottomSlot.GetChip().lockSwap && !slot.bottomSlot.GetChip().matching && slot.bottomSlot.GetChip().chipType != "Juice")
			{
				return true;
			}

			if (slot.leftSlot && !IsSlotLocked(slot.leftSlot, true) && slot.leftSlot.GetChip() && !slot.leftSlot.GetChip().lockSwap && !slot.leftSlot.GetChip().matching && slot.leftSlot.GetChip().chipType != "Juice")
			{
				return true;
			}

			if (slot.rightSlot && !IsSlotLocked(slot.rightSlot, true) && slot.rightSlot.GetChip() && !slot.rightSlot.GetChip().lockSwap && !slot.rightSlot.GetChip().matching && slot.rightSlot.GetChip().chipType != "Juice")
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns a slot only when field.GetSlot reports one at (x,y); otherwise null.
		/// </summary>
		public Slot GetSlot(int x, int y)
		{
			if (field.GetSlot(x, y))
			{
				return slots[x, y];
			}

			return null;
		}

		/// <summary>
		/// Each row of map is an offset added to (x,y). The bounds test covers only (x,y) itself,
		/// so the offsets must keep indices inside the grid; cells without a slot are left out.
		/// </summary>
		public List<Slot> GetSlotsForMap(int x, int y, int[,] map)
		{
			int width = field.width;
			int height = field.height;
			int counter = map.GetLength(0);
			List<Slot> list = new List<Slot>();

			for (int i = 0; i < counter; i++)
			{
				if (x >= 0 && x < width && y >= 0 && y < height)
				{
					Slot st = slots[x + map[i, 0], y + map[i, 1]];
					if (st)
					{
						list.Add(st);
					}
				}
			}

			return list;
		}

		public bool GetWater(int x, int y)
		{
			return field.GetWater(x, y);
		}

		/// <summary>
		/// Converts side into a one-cell offset through Utils and returns that neighbour, or null
		/// where no slot exists.
		/// </summary>
		public Slot GetNearSlot(int x, int y, Side side)
		{
			int ox = Utils.SideOffsetX(side);
			int oy = Utils.SideOffsetY(side);

			return GetSlot(x + ox, y + oy);
		}
	}
}

/*
 * Keeps, for each level number, a list of LevelProgress records in a dictionary. It offers add,
 * remove and lookup on that dictionary, plus load and save entry points that swap in or hand over
 * the whole dictionary through the static ReadData and WriteData with the filepath field. The
 * nested classes form one record tree converted to and from SimpleJSON nodes: LevelData holds
 * LevelProgress entries, each holding CollectProgress entries, and each type's static serialize
 * and deserialize methods call the next type down.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class LevelStat : MonoSingleton<LevelStat>
{
	public string filepath = "levelstat.txt";

	/// <summary>
	/// Maps a level number to the records added for it, in insertion order; a missing key means
	/// nothing was added for that level or it was removed.
	/// </summary>
	private Dictionary<int, List<LevelProgress>> currData = new Dictionary<int, List<LevelProgress>>();

	public void LoadCurrent()
	{
		// Replaces the whole dictionary, so records added before loading are dropped rather than
		// merged.
		this.currData = ReadData(filepath);
	}

	public void SaveCurrent()
	{
		// WriteData is not called when no level has data.
		if (this.currData.Count > 0)
		{
			WriteData(this.currData, filepath);
		}
	}

	public void AddDataForLevel(int levelNum, LevelProgress progress)
	{
		// The first record for a level creates its list and later ones append, so identical
		// progress entries are kept as separate records.
		if (!this.currData.ContainsKey(levelNum))
		{
			this.currData.Add(levelNum, new List<LevelProgress>());
		}

		this.currData[levelNum].Add(progress);
	}

	public void RemoveDataForLevel(int levelNum)
	{
		if (this.currData.ContainsKey(levelNum))
		{
			this.currData.Remove(levelNum);
		}
	}

	/// <summary>
	/// Returns the stored list itself, so a caller that changes it changes the kept data; null, not
	/// an empty list, when the level has no entry.
	/// </summary>
	public List<LevelProgress> GetDataForLevel(int levelNum)
	{
		if (this.currData.ContainsKey(levelNum))
		{
			return this.currData[levelNum];
		}

		return null;
	}

	public static void WriteData(Dictionary<int, List<LevelProgress>> data, string filepath)
	{

	}

	public static Dictionary<int, List<LevelProgress>> ReadData(string filepath)
	{
		Dictionary<int, List<LevelProgress>> result = new Dictionary<int, List<LevelProgress>>();

		return result;
	}

	public class CollectProgress
	{
		public int id;
		public int need;
		public int collected;

		public static JSONNode SerializeToJson(CollectProgress ci)
		{
			JSONNode json = new JSONClass();
			json["id"].AsInt = ci.id;
			json["need"].AsInt = ci.need;
			json["collected"].AsInt = ci.collected;

			return json;
		}

		public static CollectProgress DeserializeFromJson(JSONNode json)
		{
			CollectProgress ci = new CollectProgress();
			ci.id = json["id"].AsInt;
			ci.need = json["need"].AsInt;
			ci.collected = json["collected"].AsInt;

			return ci;
		}
	}

	public class LevelProgress
	{
		public int moves;
		public int movesLimit;

		public CollectProgress[] collectData;

		public static JSONNode SerializeToJson(LevelProgress data)
		{
			JSONNode json = new JSONClass();
			JSONArray jsonCollect = new JSONArray();

			// Entries are written by index, so the JSON array keeps the order of collectData;
			// collectData must not be null.
			for (int i = 0; i < data.collectData.Length; i++)
			{
				jsonCollect[i] = CollectProgress.SerializeToJson(data.collectData[i]);
			}

			json["moves"].AsInt = data.moves;
			json["movesLimit"].AsInt = data.movesLimit;
			json["collectData"] = jsonCollect;

			return json;
		}

		public static LevelProgress DeserializeFromJson(JSONNode json)
		{
			// The array is sized from the JSON array's count and filled in the same order the
			// serializer wrote it.
			CollectProgress[] collect = new CollectProgress[json["collectData"].Count];	
			for (int i = 0; i < collect.Length; i++)
			{
				collect[i] = CollectProgress.DeserializeFromJson(json["collectData"][i]);
			}

			LevelProgress progress = new LevelProgress();
			progress.moves = json["moves"].AsInt;
			progress.movesLimit = json["movesLimit"].AsInt;
			progress.collectData = collect;

			return progress;
		}
	}

	public class LevelData
	{
		public int level;
		public LevelProgress[] progress;

		public static JSONNode SerializeToJson(LevelData data)
		{
			JSONNode json = new JSONClass();
			JSONArray jsonProgress = new JSONArray();

			for (int i = 0; i < data.progress.Length; i++)
			{
				jsonProgress[i] = LevelProgress.SerializeToJson(data.progress[i]);
			}

			json["level"].AsInt = data.level;
			json["progress"] = jsonProgress;

			return json;
		}

		public static LevelData DeserializeFromJson(JSONNode json)
		{
			// Mirrors the serializer: one LevelProgress per JSON array element, in array order.
			LevelProgress[] progress = new LevelProgress[json["progress"].Count];
			for (int i = 0; i < progress.Length; i++)
			{
				progress[i] = LevelProgress.DeserializeFromJson(json["progress"][i]);
			}

			LevelData data = new LevelData();
			data.level = json["level"].AsInt;
			data.progress = progress;

			return data;
		}
	}
}

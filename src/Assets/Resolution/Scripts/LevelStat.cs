/*
 * Keeps lists of LevelProgress records in memory, keyed by level number, and has three nested
 * types that convert collect counts, per-attempt progress and whole-level data to and from
 * SimpleJSON nodes. LoadCurrent replaces the dictionary with whatever ReadData returns.
 * SaveCurrent hands it to WriteData, but only when it is non-empty. AddDataForLevel,
 * RemoveDataForLevel and GetDataForLevel edit or read that same dictionary between those two
 * calls.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class LevelStat : MonoSingleton<LevelStat> {

	public string filepath = "levelstat.txt";

	/// <summary>
	/// Each level number maps to its progress entries in the order they were added; LoadCurrent
	/// swaps out the whole dictionary.
	/// </summary>
	Dictionary<int, List<LevelProgress>> currData = new Dictionary<int, List<LevelProgress>>();

	public class CollectProgress {
		public int id;
		public int need;
		public int collected;
		/// <summary>
		/// The keys "id", "need" and "collected" are shared with DeserializeFromJson, so a round
		/// trip restores all three integers.
		/// </summary>
		public static JSONNode SerializeToJson(CollectProgress ci){
			JSONClass node = new JSONClass();
			node["id"].AsInt = ci.id;
			node["need"].AsInt = ci.need;
			node["collected"].AsInt = ci.collected;
			return node;
		}
		public static CollectProgress DeserializeFromJson(JSONNode json){
			CollectProgress ci = new CollectProgress();
			ci.id = json["id"].AsInt;
			ci.need = json["need"].AsInt;
			ci.collected = json["collected"].AsInt;
			return ci;
		}
	}

	public class LevelProgress {
		public int moves;
		public int movesLimit;
		public CollectProgress[] collectData;
		/// <summary>
		/// collectData must be non-null; its entries become JSON array elements at the same
		/// indexes, and an empty array gives an empty JSON array.
		/// </summary>
		public static JSONNode SerializeToJson(LevelProgress data){
			JSONClass node = new JSONClass();
			JSONArray node_cd = new JSONArray();
			for(int i=0;i<data.collectData.Length;i++){
				node_cd[i] = CollectProgress.SerializeToJson(data.collectData[i]);
			}
			node["moves"].AsInt = data.moves;
			node["movesLimit"].AsInt = data.movesLimit;
			node["collectData"] = node_cd;
			return node;
		}
		public static LevelProgress DeserializeFromJson(JSONNode json){
			// The array is sized from the JSON array's Count, so element i of the JSON becomes
			// cd[i].
			CollectProgress[] cd = new CollectProgress[json["collectData"].Count];
			for(int i=0;i<cd.Length;i++){
				cd[i] = CollectProgress.DeserializeFromJson(json["collectData"][i]);
			}
			LevelProgress lp = new LevelProgress();
			lp.moves = json["moves"].AsInt;
			lp.movesLimit = json["movesLimit"].AsInt;
			lp.collectData = cd;
			return lp;
		}
	}

	public class LevelData {
		public int level;
		public LevelProgress[] progress;
		/// <summary>
		/// Nests LevelProgress the same way LevelProgress nests CollectProgress, keeping array
		/// order through the round trip.
		/// </summary>
		public static JSONNode SerializeToJson(LevelData data){
			JSONClass node = new JSONClass();
			JSONArray node_pr = new JSONArray();
			for(int i=0;i<data.progress.Length;i++){
				node_pr[i] = LevelProgress.SerializeToJson(data.progress[i]);
			}
			node["level"].AsInt = data.level;
			node["progress"] = node_pr;
			return node;
		}
		public static LevelData DeserializeFromJson(JSONNode json){
			LevelProgress[] lp = new LevelProgress[json["progress"].Count];
			for(int i=0;i<lp.Length;i++){
				lp[i] = LevelProgress.DeserializeFromJson(json["progress"][i]);
			}
			LevelData ld = new LevelData();
			ld.level = json["level"].AsInt;
			ld.progress = lp;
			return ld;
		}
	}

	/// <summary>
	/// Any entries added since the last load are discarded, because the dictionary is replaced
	/// rather than merged.
	/// </summary>
	public void LoadCurrent(){
		currData = ReadData (filepath);
	}

	public void SaveCurrent(){
		// An empty dictionary is never passed to WriteData, so removing every level and then
		// saving writes nothing.
		if (currData.Count <= 0) {
			return;
		}
		WriteData (currData, filepath);
	}
		
	/// <summary>
	/// Repeated calls for the same level append further entries; nothing is de-duplicated or
	/// replaced.
	/// </summary>
	public void AddDataForLevel(int levelNum, LevelProgress progress){
		if (!currData.ContainsKey (levelNum)) {
			currData.Add (levelNum, new List<LevelProgress> ());
		}
		currData [levelNum].Add (progress);
	}

	public void RemoveDataForLevel(int levelNum){
		if (currData.ContainsKey (levelNum)) {
			currData.Remove (levelNum);
		}
	}

	/// <summary>
	/// Returns the stored list itself, so the caller's changes alter currData; returns null for a
	/// level with no entries.
	/// </summary>
	public List<LevelProgress> GetDataForLevel(int levelNum){
		if (currData.ContainsKey (levelNum)) {
			return currData [levelNum];
		}
		return null;
	}

	public static void WriteData(Dictionary<int, List<LevelProgress>> data, string filepath){
	}

	public static Dictionary<int, List<LevelProgress>> ReadData(string filepath){
		Dictionary<int, List<LevelProgress>> data = new Dictionary<int, List<LevelProgress>>();
		return data;
	}

}

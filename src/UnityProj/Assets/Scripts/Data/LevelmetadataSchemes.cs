/*
 * XmlSerializer mappings for two level data files that both use a root element named root.
 * LevelsScheme nests level groups, ABGroup entries, levels and file-name variants. LevelsBalance
 * nests level groups with per-level limits and rewards. The type the caller deserializes into
 * decides which layout is read, since the root name alone does not tell them apart.
 */
using System.Collections.Generic;
using System.Xml.Serialization;


namespace Match3Level
{
	[XmlRoot("root")]
	public class LevelsScheme
	{
		/// <summary>
		/// Arrays initialised to null stay null when their wrapper element is absent from the XML.
		/// </summary>
		[XmlArray("LevelGroups")]
		[XmlArrayItem("LevelGroup")]
		public LevelSchemeGroup[] groups = null;
	}

	public class LevelSchemeGroup
	{
		/// <summary>
		/// The attribute text must match a Match3Type member name, or deserialisation fails.
		/// </summary>
		[XmlAttribute("type")]
		public Match3Engine.Match3Type type;

		[XmlAttribute("key")]
		public string key;

		[XmlArray("ABGroups")]
		[XmlArrayItem("ABGroup")]
		public ABGroup[] abGroups = null;
	}

	public class ABGroup
	{
		/// <summary>
		/// Read from the name attribute into groupId.
		/// </summary>
		[XmlAttribute("name")]
		public string groupId;

		[XmlArray("Levels")]
		[XmlArrayItem("Level")]
		public ABLevel[] levels = null;
	}

	public class ABLevel
	{
		[XmlAttribute("key")]
		public string key;

		[XmlArray("Variants")]
		[XmlArrayItem("Variant")]
		public ABLevelVariant[] variants = null;
	}

	public class ABLevelVariant
	{
		[XmlAttribute("filename")]
		public string filename;
	}

	[XmlRoot("root")]
	public class LevelsBalance
	{
		[XmlArray("LevelGroupData")]
		[XmlArrayItem("LevelGroup")]
		public LevelBalanceGroup[] groups = null;
	}

	public class LevelBalanceGroup
	{
		[XmlAttribute("type")]
		public Match3Engine.Match3Type type;

		[XmlAttribute("key")]
		public string key;

		[XmlArray("LevelData")]
		[XmlArrayItem("levelBalance")]
		public LevelBalance[] levels = null;
	}

	public class LevelBalance
	{
		/// <summary>
		/// Attributes missing from a levelBalance element keep these 0 defaults.
		/// </summary>
		[XmlAttribute("TO_LIGHTNING_ENOUGH")]
		public int toLightningEnough = 0;

		[XmlAttribute("file")]
		public string file;
		[XmlAttribute("levelReward")]
		public int levelReward = 0;
		[XmlAttribute("movesLimit")]
		public int movesLimit = 0;
		[XmlAttribute("timeLimit")]
		public int timeLimit = 0;

		[XmlArray("levelRewards")]
		[XmlArrayItem("reward")]
		public List<LevelReward> levelRewards;
	}

	[System.Serializable]
	public class LevelReward
	{
		[XmlAttribute("type")]
		public SoftCurrencyType type;
		/// <summary>
		/// Stored in the XML as the value attribute.
		/// </summary>
		[XmlAttribute("value")]
		public int count;
	}
}

/*
 * Spawns a box prefab at a set position and, when that box's SpawnBox raises OnComplete, creates
 * the named character at the same spot. Start therefore only begins the action, and the box's
 * completion ends it. ForceFinish skips the wait: it detaches the handler and creates the
 * character at once. AddCharacter ends in Finish whether or not the character was found, so
 * onFinish is raised on both paths.
 */
using System;
using UnityEngine;

public class ActionAddCharacterWithBox : Assets.Scripts.Cutscene.ActionBase
{
	public string characterPrefabName;

	public string characterName;

	public Vector3 characterPosition;

	/// <summary>
	/// A value of -1 keeps the box prefab's own rotation; the same value is later passed to the
	/// character's SetDirectionImmediate.
	/// </summary>
	public int direction;

	public string boxName;

	private SpawnBox spawnBox;

	public override void Start()
	{
		base.Start();
		this.AddBox();
	}

	public override void ForceFinish()
	{
		base.ForceFinish();
		// Unhooking first stops a later OnComplete from creating the character a second time. The
		// Unity null check also skips a box that was never spawned or has been destroyed.
		if (this.spawnBox)
		{
			this.spawnBox.OnComplete -= new Action(this.AddCharacter);
		}
		this.AddCharacter();
	}

	private void AddBox()
	{
		GameObject original = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<GameObject>("characters", "Characters", this.boxName, "prefab", true);
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(original);
		gameObject.transform.position = new Vector3(this.characterPosition.x, this.characterPosition.y, this.characterPosition.z);
		if (this.direction != -1)
		{
			gameObject.transform.rotation = Quaternion.Euler(0f, (float)MovementController.GetAngleFromDirection(this.direction), 0f);
		}
		this.spawnBox = gameObject.GetComponent<SpawnBox>();
		// The box prefab must carry a SpawnBox component, whose OnComplete now drives
		// AddCharacter.
		this.spawnBox.OnComplete += new Action(this.AddCharacter);
	}

	private void AddCharacter()
	{
		string text = this.characterPrefabName;
		// Falls back to the character name as the prefab name, so an empty prefab name with name
		// "Farmer" creates prefab "Farmer".
		if (string.IsNullOrEmpty(this.characterPrefabName))
		{
			text = this.characterName;
		}
		MonoSingleton<GameController>.Instance.CreateCharacterInScene(this.characterName, text, new Vector3(this.characterPosition.x, this.characterPosition.y, this.characterPosition.z), Vector3.zero, true);
		CharacterSystem.BaseCharacter characterByName = MonoSingleton<GameController>.Instance.GetCharacterByName(this.characterName);
		// If the lookup fails, the action still finishes so the cutscene does not wait forever.
		if (characterByName == null)
		{
			base.Finish();
			return;
		}
		MainCharacterAI characterAI = characterByName.CharacterAI;
		// Only characters with an AI are paused and told to ignore waypoints.
		if (characterAI != null)
		{
			characterAI.Pause(true);
			characterByName.MovementController.SetIgnoreWaypoints(true);
		}
		if (characterByName.MovementController)
		{
			characterByName.MovementController.SetDirectionImmediate(this.direction);
		}
		MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.AddCharactersInCache(characterByName);
		base.Finish();
	}
}

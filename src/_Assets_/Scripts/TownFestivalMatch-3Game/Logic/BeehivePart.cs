/*
 * Builds and runs a 2x2 beehive made of four locked, friable BeehivePart chips that share one
 * BeehiveFull visual. GenerateFullBeehive creates the parts, links each to the other three and
 * attaches the shared visual. Each near match raises the hive's shared counter, and a part accepts
 * it only once BeehiveFull reports it is ready. When a part is destroyed, its linked parts get the
 * same near match, or are exploded in if they refuse it. The part then clears its slot, plays
 * effects and despawns. A Lasso booster forces a near match and resets the shared count.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Match3Engine;
using Match3Engine.Creator;
using Match3Level;
using UnityEngine;
using Random = UnityEngine.Random;
using Chip = Match3Engine.Chip;

public class BeehivePart : ChipBehaviour
{
	public SpriteRenderer Sr;
	public Chip chip;
	public BeehivePart OriginBeehivePart;
	public BeehiveFull FullBeehive;
	/// <summary>
	/// Holds the other three parts of the same hive and is filled by GenerateFullBeehive; a part
	/// never lists itself.
	/// </summary>
	public List<BeehivePart> ConnectedParts = new List<BeehivePart>();

	void Awake()
	{
		if (!Sr)
			Sr = GetComponentInChildren<SpriteRenderer>();
		chip = GetComponent<Chip>();
		chip.chipType = "BeehivePart";
		chip.lockMatch = true;
		chip.lockReplace = true;
		chip.lockGravity = true;
		chip.friable = true;

			
		FieldAssistant.main.CacheItem(this);

		chip.DestroyChipAction += () =>
		{
			StartCoroutine(DestroyChipFunction());
		};

		chip.MatchNearPredicate += ChipMatchNearPredicate;
	}

	void OnDestroy()
	{
		matching = false;
		FieldAssistant.main.RemoveCachedItem(this);
	}

	public void ProcessBooster(BoosterType booster)
	{
		if (booster == BoosterType.Lasso)
		{
			chip.ProcessMatchNear(null);
			FullBeehive.ResetMatchCounting();
		}
	}

	public override Chip GetChip()
	{
		return chip;
	}

	IEnumerator DestroyChipFunction()
	{
		foreach (var b in ConnectedParts)
		{
			// Each linked part gets the chip that hit this one; a part whose near match is refused
			// is exploded in instead.
			bool hasNearMatch = b.chip.ProcessMatchNear(chip.LastNearMatchChip);
			if (!hasNearMatch)
			{
				b.chip.ProcessExplodeIn();
			}
		}
		// Detaching the shared visual from the parts keeps it in place while they despawn.
		FullBeehive.transform.SetParent(FieldAssistant.main.transform);
		FullBeehive.PlayDestroy(chip.LastNearMatchChip);
		
		if (chip.lockDestroy)
		{
			chip.destroing = false;
			yield break;
		}

		matching = true;

		yield return StartCoroutine(DestroyChipNowRoutine());

	}

	IEnumerator DestroyChipNowRoutine()
	{
		chip.animController.Play("DestroyAnim");

		if (chip.parentSlot)
		{
			chip.parentSlot.slot.SetBeehivePart(null);
		}
		
		var effect = PoolManager.Instance.BerryCrushEffect_Pools[6].GetObject()
			.Spawn(null, transform.position);

		yield return new WaitForSeconds(0.1f);

		matching = false;

		chip.ParentRemove();

		var wait_anim = new WaitWhile(() => chip.animController.isPlaying);
		yield return wait_anim;

		Despawn();
	}

	/// <summary>
	/// Every near match from any part counts toward one hive total, so destruction is allowed only
	/// after enough hits across the whole hive.
	/// </summary>
	private bool ChipMatchNearPredicate(Chip near)
	{
		FullBeehive.NearMatchesCount++;
		
		return FullBeehive.IsReadyForDestroy;
	}

	public override void OnPoolEnter()
	{
		base.OnPoolEnter();

		matching = false;
		chip.animController.Stop();

		FieldAssistant.main.allBeehiveParts.Remove(this);
	}

	public override void OnPoolExit()
	{
		base.OnPoolExit();

		chip.animController.Play("FadeInAnim");

		FieldAssistant.main.allBeehiveParts.Add(this);

		chip.lockMatch = true;
		chip.lockReplace = true;
		chip.lockGravity = true;
		chip.friable = true;
	}

	/// <summary>
	/// Covers x..x+1 and y..y+1, so a hive at (3, 5) fills (3,5), (3,6), (4,5), (4,6) in that
	/// order, and the part at (3,5) is the origin for all four.
	/// </summary>
	public static void GenerateFullBeehive(Beehive beehiveData, FieldAssistant assistant)
	{
		int xEnd = beehiveData.x + 2;
		int yEnd = beehiveData.y + 2;
		List<BeehivePart> originalParts = new List<BeehivePart>();
		for (int x = beehiveData.x; x < xEnd; x++)
		{
			for (int y = beehiveData.y; y < yEnd; y++)
			{
				var slot = assistant.GetSlot(x, y);
				var part = assistant.GetNewBeehivePart(x, y, slot.transform.position);
				slot.SetBeehivePart(part);
				originalParts.Add(part);

				part.OriginBeehivePart = originalParts[0];
			}
		}

		foreach (var part in originalParts)
		{
			part.ConnectedParts.Clear();
			foreach (var originalPart in originalParts)
			{
				if (part != originalPart)
				{
					part.ConnectedParts.Add(originalPart);
				}
			}
		}
		
		//generate start graphics for beehive
		var fullPart = PoolManager.Instance.BeehiveFull_Pool.GetObject();
		fullPart.transform.SetParent(FieldAssistant.main.transform);
		// When a CreatorFieldAssistant is present, the visual follows the origin part instead of
		// the field root.
		if (Match3Engine.Creator.CreatorFieldAssistant.main != null)
		{
			fullPart.transform.SetParent(originalParts[0].transform);
		}
		
		fullPart.transform.position = originalParts[0].transform.position;
		fullPart.Init(originalParts[0]);

		foreach (var part in originalParts)
		{
			part.FullBeehive = fullPart;
		}
	}
}

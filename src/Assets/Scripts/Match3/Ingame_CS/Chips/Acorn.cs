/*
 * Acorn chip behaviour: the chip is set up as a friable Nut that can neither match nor be
 * replaced. It is cached on the field and listed in allAcorns while out of the pool. Its destroy
 * action first tries SessionAssistant.logic.Collect. If that returns true the object is destroyed
 * outright; otherwise it plays a crush animation and goes back to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine {
public class Acorn : ChipBehaviour {

	public SpriteRenderer Sr;
	public int LockPower;
    public Chip chip;
    public Sprite[] sprites;

    private void Awake()
    {
        if (!Sr) Sr = GetComponentInChildren<SpriteRenderer>();
        chip = GetComponent<Chip>();
        chip.chipType = "Nut";
		chip.friable = true;
		chip.lockMatch = true;
		chip.lockReplace = true;

        FieldAssistant.main.CacheItem(this);
        chip.DestroyChipAction += () => StartCoroutine(DestroyChipFunction());
    }

    private void OnDestroy()
    {
        matching = false;
        FieldAssistant.main.RemoveCachedItem(this);
    }


    public override Chip GetChip() {return chip;}

   
   
    private IEnumerator DestroyChipFunction()
    {
        // A destroy-locked acorn clears its destroing flag and stays.
        if (chip.lockDestroy)
        {
            chip.destroing = false;
            yield break;
        }
        matching = true;
        var collect = SessionAssistant.logic;
        {
            var itemData = new CollectItemData
                {id = chip.id,
                    item = transform,
                    bornPos =  transform.position,
                    upScale = 0.7f
                };
        // An accepted collect destroys the GameObject instead of despawning it, so it does not
        // return to the pool.
        if (collect.Collect(itemData))
        {
            matching = false;
            chip.ParentRemove();
            Destroy(gameObject);
                AudioAssistant.Shot("AcornCrush");
                yield break;
                }
        }
            AudioAssistant.Shot("AcornCrush");
        yield return StartCoroutine(DestroyChipNowRoutine());
    }


    IEnumerator DestroyChipNowRoutine()
     {
		chip.animController.Play("DestroyAnim");

		var effect = PoolManager.Instance.BerryCrushEffect_Pools[6].GetObject().Spawn(null, transform.position);

		yield return new WaitForSeconds(0.1f);
	    // The parent slot is freed 0.1 s in while the animation keeps playing; Despawn waits for
	    // the animation to stop.
	    matching = false;
	    chip.ParentRemove();

		var wait_anim = new WaitWhile(()=> chip.animController.isPlaying);
		yield return wait_anim;
	    
	    Despawn();
    }


    public override void OnPoolEnter()
    {
        base.OnPoolEnter();	 
		matching = false;
		chip.animController.Stop();

		FieldAssistant.main.allAcorns.Remove(this);
  }


     public override void OnPoolExit()
    {
        base.OnPoolExit();

		// Pool exit restores the flags set in Awake, since a reused acorn does not run Awake
		// again.
		chip.animController.Play("FadeInAnim");
		chip.friable = true;
		chip.lockMatch = true;
		chip.lockReplace = true;

		FieldAssistant.main.allAcorns.Add(this);
    }
}
}

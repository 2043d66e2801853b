/*
 * Builds and holds the object pools that supply board pieces and visual effects from prefab
 * prototypes assigned in the inspector. The manager is a singleton, and its Init runs three steps
 * in a fixed order. First it makes sure a container transform exists. InitPools then creates one
 * UnityPool per prototype, each given a factory lambda that instantiates that prototype and
 * returns one of its components, plus the shared container. Precache then calls Cache on a chosen
 * set of those pools. Prototype lists map index for index onto the matching pool lists, so callers
 * pick a variant by its index in the inspector list.
 */
namespace Match3Engine
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Singleton MonoBehaviour that owns every pool. Other code reads the pools through the
    /// get-only public properties; the protected setters mean only this class or a subclass can
    /// replace a pool after InitPools has built it.
    /// </summary>
    public class PoolManager : MonoSingleton<PoolManager>
    {
        #region Unity Part
        /// <summary>
        /// Parent transform passed to every pool. It may be left unassigned in the inspector, in
        /// which case Init creates a child object for it before any pool is built.
        /// </summary>
        public Transform container;

        /// <summary>
        /// Prefab prototypes. Each one becomes the source of one pool's factory, and the component
        /// type each factory fetches must exist on the prefab, or GetComponent yields null for new
        /// instances.
        /// </summary>
        [Header("Prototypes:")]
        public List<GameObject> Berry_Prototypes;
        /// <summary>
        /// One bomb pool per entry. Precache calls Cache(3) on every resulting pool, so each entry
        /// here adds three cached requests at startup.
        /// </summary>
        public List<GameObject> Bomb_Prototypes;
        public List<GameObject> Toys_Prototypes;
        public List<GameObject> TimerBomb_Prototypes;
        public List<GameObject> Slice_Prototypes;

        public GameObject Rainbow_Prototype;
        public GameObject Acorn_Prototype;
        public GameObject Cap_Prototype;
        /// <summary>
        /// Indexed 0 to 5 by the same fixed six-step loop as Berry_Prototypes, so it needs at least
        /// six entries as well.
        /// </summary>
        public List<GameObject> Lizard_Prototypes;
        public GameObject Honey_Prototype;
        public GameObject Firework_Prototype;
        public GameObject CannonBomb_Prototype;

        public GameObject BeehivePart_Prototype;
        public GameObject BeehiveFull_Prototype;

        /// <summary>
        /// One berry crush pool per entry. Each of them gets Cache(15) in Precache.
        /// </summary>
        public List<GameObject> BerryCrushEffect_Prototypes;
        public List<GameObject> GrassCrushEffect_Prototypes;
        /// <summary>
        /// Precache calls Cache on the pools at indexes 0, 1, 2 and 3, so this list must hold at
        /// least four entries. With fewer, Precache throws during Init and stops before caching the
        /// cannon bomb pools.
        /// </summary>
        public List<GameObject> BombCrushEffect_Prototypes;
        public List<GameObject> BombBlotEffect_Prototypes;
        public GameObject BombAppearEffect_Prototype;
        public GameObject ComboAppearEffect_Prototype;
        public GameObject TimerBombExplosion_Prototype;
        public GameObject CannonBombBall_Prototype;
        public GameObject CannonBombBallHit_Prototype;
        public GameObject CannonBombBallUse_Prototype;

        public GameObject CiderSpawnEffect_Prototype;
        public GameObject ScarecrowSpawnEffect_Prototype;
        public GameObject TornadoSpawnEffect_Prototype;
        public GameObject CollapseIntoBooster_Prototype;
        public GameObject RainbowCrushEffect_Prototype;
        public GameObject RainbowMixCrushEffect_Prototype;
        public GameObject RainbowChipsDefeatEffect_Prototype;
        public GameObject RainbowLightning_Prototype;

        public GameObject LockCrushEffect_Prototype;
        public GameObject BlisterCrushEffect_Prototype;
        public GameObject IceCrushEffect_Prototype;
        public GameObject BlockCrushEffect_Prototype;
        /// <summary>
        /// Becomes the StoneCrushEffect_Pool list, one pool per entry in the same order.
        /// </summary>
        public List<GameObject> StoneCrushEffect_Prototypes;
        public GameObject HoneyCrushEffect_Prototype;
        public GameObject BottleCrushEffect_Prototype;
        public GameObject SoilCrushEffect_Prototype;
        public GameObject ColorBoxCrushEffect_Prototype;
        public GameObject GoodsKitBaseEffect_Prototype;
        public GameObject GoodsKitCoverEffect_Prototype;
        public GameObject FireworkCrushEffect_Prototype;
        public GameObject FireworkDebrisEffect_Prototype;

        public List<GameObject> LassoBoosterEffect_Prototypes;
        public GameObject MowingMachineBoosterEffect_Prototype;
        public GameObject BullBoosterEffect_Prototype;
        public GameObject MoleBoosterEffect_Prototype;
        public GameObject MillBoosterEffect_Prototype;

        public GameObject FinGoalChip_Prototype;
        public GameObject FlyGoalChip_Prototype;
        public GameObject FlyCoin_Prototype;
        public GameObject FlyEnergy_Prototype;
        public GameObject FlyHoney_Prototype;
        public GameObject FlyParticle_Prototype;
        public GameObject FlyCollapseToBooster_Prototype;
        public GameObject FlyLadybug_Prototype;
        public GameObject FlyBee_Prototype;

        public GameObject BombCollect_Prototype;

        public GameObject GroundCoin_Prototype;
        #endregion

        /// <summary>
        /// Always six pools after InitPools. Pool i instantiates Berry_Prototypes[i].
        /// </summary>
        public List<UnityPool<SimpleChip>> Berry_Pools { get; protected set; }
        /// <summary>
        /// Same length and order as Bomb_Prototypes, so a bomb variant is chosen by its prototype
        /// index.
        /// </summary>
        public List<UnityPool<BombBase>> Bomb_Pools { get; protected set; }
        public UnityPool<Rainbow> Rainbow_Pool { get; protected set; }
        public List<UnityPool<Toy>> Toy_Pools { get; protected set; }
        public UnityPool<Acorn> Acorn_Pool { get; protected set; }
        public UnityPool<CannonBomb> CannonBomb_Pool { get; protected set; }
        public List<UnityPool<TimerBomb>> TimerBomb_Pools { get; protected set; }
        public UnityPool<Cap> Cap_Pool { get; protected set; }
        public List<UnityPool<Lizard>> Lizard_Pools { get; protected set; }
        public UnityPool<Honey> Honey_Pool { get; protected set; }
        public UnityPool<Firework> Firework_Pool { get; protected set; }

        public UnityPool<BeehivePart> BeehivePart_Pool { get; protected set; }
        public UnityPool<BeehiveFull> BeehiveFull_Pool { get; protected set; }

        public List<UnityPool<Slice>> Slice_Pools { get; protected set; }

        public List<UnityPool<ParticleEffectBase>> BerryCrushEffect_Pools { get; protected set; }
        public List<UnityPool<ParticleEffectBase>> GrassCrushEffect_Pools { get; protected set; }
        public List<UnityPool<EffectBase>> BombCrushEffect_Pools { get; protected set; }
        public List<UnityPool<ParticleEffectBase>> BombBlotEffect_Pools { get; protected set; }

        public UnityPool<ParticleEffectBase> BombAppearEffect_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> ComboAppearEffect_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> TimerBombExplosion_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> CannonBombBall_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> CannonBombBallHit_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> CannonBombBallUse_Pool { get; protected set; }

        public UnityPool<ParticleEffectBase> CiderSpawnEffect_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> ScarecrowSpawnEffect_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> TornadoSpawnEffect_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> RainbowCrushEffect_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> RainbowMixCrushEffect_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> RainbowChipsDefeatEffect_Pool { get; protected set; }
        /// <summary>
        /// Typed to SmoothLightning rather than a particle effect, so the lightning prefab must
        /// carry that component.
        /// </summary>
        public UnityPool<SmoothLightning> RainbowLightning_Pool { get; protected set; }

        public UnityPool<ParticleEffectBase> LockCrushEffect_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> BlisterCrushEffect_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> IceCrushEffect_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> BlockCrushEffect_Pool { get; protected set; }
        /// <summary>
        /// Despite the singular name, this holds a list with one pool per
        /// StoneCrushEffect_Prototypes entry.
        /// </summary>
        public List<UnityPool<ParticleEffectBase>> StoneCrushEffect_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> HoneyCrushEffect_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> BottleCrushEffect_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> SoilCrushEffect_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> ColorBoxCrushEffect_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> GoodsKitBaseEffect_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> GoodsKitCoverEffect_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> FireworkCrushEffect_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> CollapseIntoBoosterEffect_Pool { get; protected set; }
        public UnityPool<EffectBase> FireworkDebrisEffect_Pool { get; protected set; }

        /// <summary>
        /// List of pools, one per LassoBoosterEffect_Prototypes entry, in the same order.
        /// </summary>
        public List<UnityPool<EffectBase>> LassoBoosterEffect_Pool { get; protected set; }
        public UnityPool<EffectBase> MowingMachineBoosterEffect_Pool { get; protected set; }
        public UnityPool<EffectBase> BullBoosterEffect_Pool { get; protected set; }
        public UnityPool<EffectBase> MoleBoosterEffect_Pool { get; protected set; }
        public UnityPool<EffectBase> MillBoosterEffect_Pool { get; protected set; }

        public UnityPool<ParticleEffectBase> FinGoalChip_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> FlyGoalChip_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> FlyCoin_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> FlyEnergy_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> FlyHoney_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> FlyParticle_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> FlyCollapseToBooster_Pool { get; protected set; }
        public UnityPool<EffectBase> FlyLadybug_Pool { get; protected set; }
        public UnityPool<EffectBase> FlyBee_Pool { get; protected set; }

        public UnityPool<ParticleEffectBase> BombCollect_Pool { get; protected set; }

        public UnityPool<ParticleEffectBase> GroundCoin_Pool { get; protected set; }

        /// <summary>
        /// Runs the base singleton setup first, then prepares the container before any pool is
        /// created, because every pool constructor receives container. Precache must follow
        /// InitPools because it reads the pool properties that InitPools assigns; called earlier
        /// they would still be null.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            // If we don't have cache container, create it
            if (container == null)
            {
                // Fallback container named "Pools", created only when none was assigned.
                GameObject inst = new GameObject("Pools");
                container = inst.transform;
                // Passing false keeps the new object's default local position, rotation and scale
                // relative to the manager, instead of adjusting them to preserve its world
                // placement.
                container.SetParent(transform, false);
            }

            InitPools();
            Precache();
        }

        /// <summary>
        /// Assigns every pool property. Each factory lambda reads its prototype field or list when
        /// it is invoked, not when the pool is built, because it captures the manager instance.
        /// Replacing a prototype later therefore changes what newly created instances come from. An
        /// unassigned single prototype fails only when its factory runs, since Instantiate throws
        /// on a null original.
        /// </summary>
        protected void InitPools()
        {
            Berry_Pools = new List<UnityPool<SimpleChip>>();
            Bomb_Pools = new List<UnityPool<BombBase>>();
            Lizard_Pools = new List<UnityPool<Lizard>>();
            Toy_Pools = new List<UnityPool<Toy>>();
            Slice_Pools = new List<UnityPool<Slice>>();
            TimerBomb_Pools = new List<UnityPool<TimerBomb>>();

            // The count is fixed at 6 rather than read from the prototype lists, so berry and
            // lizard pools always number six, even if the lists are shorter or longer.
            for (int i = 0; i < 6; i += 1)
            {
                // A copy is needed because the lambdas capture variables, and a for loop's counter
                // is one variable shared across iterations. Without the copy, every factory would
                // read i after the loop ends, which is 6, and each would index
                // Berry_Prototypes[6]. The name string below can use i directly because it is
                // built immediately.
                int ID = i;

                Berry_Pools.Add(new UnityPool<SimpleChip>(
                    () => {
                        // A new instance is cloned from the prototype at index ID on every factory
                        // call. If the prefab lacks a SimpleChip, the object is still created but
                        // null is returned.
                        return Instantiate(Berry_Prototypes[ID]).GetComponent<SimpleChip>();
                    },
                    container,
                    "Berry" + i
                ));

                Lizard_Pools.Add(new UnityPool<Lizard>(
                    () => {
                        return Instantiate(Lizard_Prototypes[ID]).GetComponent<Lizard>();
                    },
                    container,
                    "Lizard" + i
                ));
            }

            // Loops over the list's actual Count, unlike the fixed berry loop, so an empty list
            // yields an empty Bomb_Pools. Precache's foreach then caches nothing for bombs.
            for (int i = 0; i < Bomb_Prototypes.Count; i += 1)
            {
                int ID = i;

                // Only the bomb pools pass a fourth constructor argument, true; what it changes is
                // decided inside UnityPool.
                Bomb_Pools.Add(new UnityPool<BombBase>(
                    () => {
                        return Instantiate(Bomb_Prototypes[ID]).GetComponent<BombBase>();
                    },
                    container,
                    "Bomb_" + i,
                    true
                ));
            }

            // One toy pool per prototype; the pool name uses the index, giving "Toy0", "Toy1" and
            // so on.
            for (int i = 0; i < Toys_Prototypes.Count; i += 1)
            {
                int ID = i;

                Toy_Pools.Add(new UnityPool<Toy>(
                    () => {
                        return Instantiate(Toys_Prototypes[ID]).GetComponent<Toy>();
                    },
                    container,
                    "Toy" + i
                ));
            }

            for (int i = 0; i < TimerBomb_Prototypes.Count; i += 1)
            {
                int ID = i;

                TimerBomb_Pools.Add(new UnityPool<TimerBomb>(
                    () => {
                        return Instantiate(TimerBomb_Prototypes[ID]).GetComponent<TimerBomb>();
                    },
                    container,
                    "TimerBomb" + i
                ));
            }

            for (int i = 0; i < Slice_Prototypes.Count; i += 1)
            {
                int ID = i;

                Slice_Pools.Add(new UnityPool<Slice>(
                    () => {
                        return Instantiate(Slice_Prototypes[ID]).GetComponent<Slice>();
                    },
                    container,
                    "Slice" + i
                ));
            }

            // Single-prototype pools follow. Each factory clones one prefab field and fetches the
            // component matching the pool's type.
            Rainbow_Pool = new UnityPool<Rainbow>(
                () => {
                    return Instantiate(Rainbow_Prototype).GetComponent<Rainbow>();
                },
                container,
                "Rainbow"
            );

            Acorn_Pool = new UnityPool<Acorn>(
                () => {
                    return Instantiate(Acorn_Prototype).GetComponent<Acorn>();
                },
                container,
                "Acorn"
            );

            Honey_Pool = new UnityPool<Honey>(
                () => {
                    return Instantiate(Honey_Prototype).GetComponent<Honey>();
                },
                container,
                "Honey"
            );

            Cap_Pool = new UnityPool<Cap>(
                () => {
                    return Instantiate(Cap_Prototype).GetComponent<Cap>();
                },
                container,
                "Cap"
            );

            Firework_Pool = new UnityPool<Firework>(
                () => {
                    return Instantiate(Firework_Prototype).GetComponent<Firework>();
                },
                container,
                "Firework"
            );

            CannonBomb_Pool = new UnityPool<CannonBomb>(
                () => {
                    return Instantiate(CannonBomb_Prototype).GetComponent<CannonBomb>();
                },
                container,
                "CannonBomb"
            );          

            BeehivePart_Pool = new UnityPool<BeehivePart>(
                () => {
                    return Instantiate(BeehivePart_Prototype).GetComponent<BeehivePart>();
                },
                container,
                "BeehivePart"
            );

            BeehiveFull_Pool = new UnityPool<BeehiveFull>(
                () => {
                    return Instantiate(BeehiveFull_Prototype).GetComponent<BeehiveFull>();
                },
                container,
                "BeehiveFull"
            );

            // The effect lists must be created before the loops below call Add on them. Their
            // per-index pairing with the prototype lists relies on the loops adding in ascending
            // order.
            BerryCrushEffect_Pools = new List<UnityPool<ParticleEffectBase>>();
            GrassCrushEffect_Pools = new List<UnityPool<ParticleEffectBase>>();
            BombCrushEffect_Pools = new List<UnityPool<EffectBase>>();
            BombBlotEffect_Pools = new List<UnityPool<ParticleEffectBase>>();
            StoneCrushEffect_Pool = new List<UnityPool<ParticleEffectBase>>();

            for (int i = 0; i < BerryCrushEffect_Prototypes.Count; i += 1)
            {
                int ID = i;

                BerryCrushEffect_Pools.Add(new UnityPool<ParticleEffectBase>(
                    () => {
                        return Instantiate(BerryCrushEffect_Prototypes[ID]).GetComponent<ParticleEffectBase>();
                    },
                    container,
                    "BerryCrush" + i
                ));
            }

            for (int i = 0; i < GrassCrushEffect_Prototypes.Count; i += 1)
            {
                int ID = i;

                GrassCrushEffect_Pools.Add(new UnityPool<ParticleEffectBase>(
                    () => {
                        return Instantiate(GrassCrushEffect_Prototypes[ID]).GetComponent<ParticleEffectBase>();
                    },
                    container,
                    "GrassCrush" + i
                ));
            }

            for (int i = 0; i < BombCrushEffect_Prototypes.Count; i += 1)
            {
                int ID = i;

                BombCrushEffect_Pools.Add(new UnityPool<EffectBase>(
                    () => {
                        return Instantiate(BombCrushEffect_Prototypes[ID]).GetComponent<EffectBase>();
                    },
                    container,
                    "BombCrush" + i
                ));
            }

            // The name prefix here is "BombBlotR" followed by the index, unlike the property name,
            // which matters when searching for these pool names.
            for (int i = 0; i < BombBlotEffect_Prototypes.Count; i += 1)
            {
                int ID = i;

                BombBlotEffect_Pools.Add(new UnityPool<ParticleEffectBase>(
                    () => {
                        return Instantiate(BombBlotEffect_Prototypes[ID]).GetComponent<ParticleEffectBase>();
                    },
                    container,
                    "BombBlotR" + i
                ));
            }

            // The stone crush pools are built without a name argument, unlike the berry, grass and
            // bomb effect pools above.
            for (int i = 0; i < StoneCrushEffect_Prototypes.Count; i += 1)
            {
                int ID = i;

                StoneCrushEffect_Pool.Add(new UnityPool<ParticleEffectBase>(
                    () => {
                        return Instantiate(StoneCrushEffect_Prototypes[ID]).GetComponent<ParticleEffectBase>();
                    },
                    container
                ));
            }

            BombAppearEffect_Pool = new UnityPool<ParticleEffectBase>(
                () => {
                    return Instantiate(BombAppearEffect_Prototype).GetComponent<ParticleEffectBase>();
                },
                container,
                "BombAppear"
            );

            ComboAppearEffect_Pool = new UnityPool<ParticleEffectBase>(
                () => {
                    return Instantiate(ComboAppearEffect_Prototype).GetComponent<ParticleEffectBase>();
                },
                container,
                "ComboAppear"
            );

            RainbowCrushEffect_Pool = new UnityPool<ParticleEffectBase>(
                () => {
                    return Instantiate(RainbowCrushEffect_Prototype).GetComponent<ParticleEffectBase>();
                },
                container,
                "RainbowCrush"
            );

            RainbowMixCrushEffect_Pool = new UnityPool<ParticleEffectBase>(
                () => {
                    return Instantiate(RainbowMixCrushEffect_Prototype).GetComponent<ParticleEffectBase>();
                },
                container,
                "RainbowMixCrush"
            );

            RainbowChipsDefeatEffect_Pool = new UnityPool<ParticleEffectBase>(
                () => {
                    return Instantiate(RainbowChipsDefeatEffect_Prototype).GetComponent<ParticleEffectBase>();
                },
                container,
                "RainbowChipsDefeat"
            );

            RainbowLightning_Pool = new UnityPool<SmoothLightning>(
                () => {
                    return Instantiate(RainbowLightning_Prototype).GetComponent<SmoothLightning>();
                },
                container,
                "RainbowLightning"
            );

            // From here on, several pools are built with only a factory and the container, with no
            // name argument.
            CiderSpawnEffect_Pool = new UnityPool<ParticleEffectBase>(
                () => {
                    return Instantiate(CiderSpawnEffect_Prototype).GetComponent<ParticleEffectBase>();
                },
                container
            );

            ScarecrowSpawnEffect_Pool = new UnityPool<ParticleEffectBase>(
                () => {
                    return Instantiate(ScarecrowSpawnEffect_Prototype).GetComponent<ParticleEffectBase>();
                },
                container
            );

            TornadoSpawnEffect_Pool = new UnityPool<ParticleEffectBase>(
                () => {
                    return Instantiate(TornadoSpawnEffect_Prototype).GetComponent<ParticleEffectBase>();
                },
                container
            );

            // The property is CollapseIntoBoosterEffect_Pool but the prefab field is
            // CollapseIntoBooster_Prototype; the names differ, so search for both when tracing
            // this effect.
            CollapseIntoBoosterEffect_Pool = new UnityPool<ParticleEffectBase>(
                () => {
                    return Instantiate(CollapseIntoBooster_Prototype).GetComponent<ParticleEffectBase>();
                },
                container
            );

            TimerBombExplosion_Pool = new UnityPool<ParticleEffectBase>(
                () => {
                    return Instantiate(TimerBombExplosion_Prototype).GetComponent<ParticleEffectBase>();
                },
                container
            );

            CannonBombBall_Pool = new UnityPool<ParticleEffectBase>(
                () => {
                    return Instantiate(CannonBombBall_Prototype).GetComponent<ParticleEffectBase>();
                },
                container
            );

            CannonBombBallHit_Pool = new UnityPool<ParticleEffectBase>(
                () => {
                    return Instantiate(CannonBombBallHit_Prototype).GetComponent<ParticleEffectBase>();
                },
                container
            );

            CannonBombBallUse_Pool = new UnityPool<ParticleEffectBase>(
                () => {
                    return Instantiate(CannonBombBallUse_Prototype).GetComponent<ParticleEffectBase>();
                },
                container
            );

            LockCrushEffect_Pool = new UnityPool<ParticleEffectBase>(
                () => {
                    return Instantiate(LockCrushEffect_Prototype).GetComponent<ParticleEffectBase>();
                },
                container
            );

            BlisterCrushEffect_Pool = new UnityPool<ParticleEffectBase>(
                () => {
                    return Instantiate(BlisterCrushEffect_Prototype).GetComponent<ParticleEffectBase>();
                },
                container
            );

            IceCrushEffect_Pool = new UnityPool<ParticleEffectBase>(
                () => {
                    return Instantiate(IceCrushEffect_Prototype).GetComponent<ParticleEffectBase>();
                },
                container
            );

            // A null name is passed explicitly here and for the honey and bottle pools, where
            // neighbouring pools omit the argument entirely.
            BlockCrushEffect_Pool = new UnityPool<ParticleEffectBase>(
                () => {
                    return Instantiate(BlockCrushEffect_Prototype).GetComponent<ParticleEffectBase>();
                },
                container,
                null
            );

            HoneyCrushEffect_Pool = new UnityPool<ParticleEffectBase>(
                () => {
                    return Instantiate(HoneyCrushEffect_Prototype).GetComponent<ParticleEffectBase>();
                },
                container,
                null
            );

            BottleCrushEffect_Pool = new UnityPool<ParticleEffectBase>(
                () => {
                    return Instantiate(BottleCrushEffect_Prototype).GetComponent<ParticleEffectBase>();
                },
                container,
                null
            );

            SoilCrushEffect_Pool = new UnityPool<ParticleEffectBase>(
                () => {
                    return Instantiate(SoilCrushEffect_Prototype).GetComponent<ParticleEffectBase>();
                },
                container
            );

            ColorBoxCrushEffect_Pool = new UnityPool<ParticleEffectBase>(
                () => {
                    return Instantiate(ColorBoxCrushEffect_Prototype).GetComponent<ParticleEffectBase>();
                },
                container
            );

            GoodsKitBaseEffect_Pool = new UnityPool<ParticleEffectBase>(
                () => {
                    return Instantiate(GoodsKitBaseEffect_Prototype).GetComponent<ParticleEffectBase>();
                },
                container
            );

            GoodsKitCoverEffect_Pool = new UnityPool<ParticleEffectBase>(
                () => {
                    return Instantiate(GoodsKitCoverEffect_Prototype).GetComponent<ParticleEffectBase>();
                },
                container
            );

            FireworkCrushEffect_Pool = new UnityPool<ParticleEffectBase>(
                () => {
                    return Instantiate(FireworkCrushEffect_Prototype).GetComponent<ParticleEffectBase>();
                },
                container
            );

            // Typed to EffectBase, while the firework crush pool above uses ParticleEffectBase, so
            // the debris prefab must carry an EffectBase component.
            FireworkDebrisEffect_Pool = new UnityPool<EffectBase>(
                () => {
                    return Instantiate(FireworkDebrisEffect_Prototype).GetComponent<EffectBase>();
                },
                container
            );

            // Created separately from the other effect lists, but still before its fill loop,
            // which would otherwise call Add on null.
            LassoBoosterEffect_Pool = new List<UnityPool<EffectBase>>();

            for (int i = 0; i < LassoBoosterEffect_Prototypes.Count; i += 1)
            {
                int ID = i;

                LassoBoosterEffect_Pool.Add(new UnityPool<EffectBase>(
                    () => {
                        return Instantiate(LassoBoosterEffect_Prototypes[ID]).GetComponent<EffectBase>();
                    },
                    container
                ));
            }

            // The remaining booster effects below each use a single prototype and the EffectBase
            // type.
            MowingMachineBoosterEffect_Pool = new UnityPool<EffectBase>(
                () => {
                    return Instantiate(MowingMachineBoosterEffect_Prototype).GetComponent<EffectBase>();
                },
                container
            );  

            BullBoosterEffect_Pool = new UnityPool<EffectBase>(
                () => {
                    return Instantiate(BullBoosterEffect_Prototype).GetComponent<EffectBase>();
                },
                container
            );  

            MoleBoosterEffect_Pool = new UnityPool<EffectBase>(
                () => {
                    return Instantiate(MoleBoosterEffect_Prototype).GetComponent<EffectBase>();
                },
                container
            );  

            MillBoosterEffect_Pool = new UnityPool<EffectBase>(
                () => {
                    return Instantiate(MillBoosterEffect_Prototype).GetComponent<EffectBase>();
                },
                container
            );  

            // Pools for goal and flying pickups. Most are typed ParticleEffectBase, but the
            // ladybug and bee pools below use EffectBase.
            FinGoalChip_Pool = new UnityPool<ParticleEffectBase>(
                () => {
                    return Instantiate(FinGoalChip_Prototype).GetComponent<ParticleEffectBase>();
                },
                container,
                "FinGoalChip"
            );

            FlyGoalChip_Pool = new UnityPool<ParticleEffectBase>(
                () => {
                    return Instantiate(FlyGoalChip_Prototype).GetComponent<ParticleEffectBase>();
                },
                container,
                "FlyGoalChip"
            );

            FlyCoin_Pool = new UnityPool<ParticleEffectBase>(
                () => {
                    return Instantiate(FlyCoin_Prototype).GetComponent<ParticleEffectBase>();
                },
                container,
                "FlyCoin"
            );

            FlyEnergy_Pool = new UnityPool<ParticleEffectBase>(
                () => {
                    return Instantiate(FlyEnergy_Prototype).GetComponent<ParticleEffectBase>();
                },
                container,
                "FlyEnergy"
            );

            FlyHoney_Pool = new UnityPool<ParticleEffectBase>(
                () => {
                    return Instantiate(FlyHoney_Prototype).GetComponent<ParticleEffectBase>();
                },
                container,
                "FlyHoney"
            );

            FlyParticle_Pool = new UnityPool<ParticleEffectBase>(
                () => {
                    return Instantiate(FlyParticle_Prototype).GetComponent<ParticleEffectBase>();
                },
                container,
                "FlyParticle"
            );

            FlyCollapseToBooster_Pool = new UnityPool<ParticleEffectBase>(
                () => {
                    return Instantiate(FlyCollapseToBooster_Prototype).GetComponent<ParticleEffectBase>();
                },
                container,
                "FlyCollapseToBooster"
            );

            FlyLadybug_Pool = new UnityPool<EffectBase>(
                () => {
                    return Instantiate(FlyLadybug_Prototype).GetComponent<EffectBase>();
                },
                container,
                "FlyLadybug"
            );

            FlyBee_Pool = new UnityPool<EffectBase>(
                () => {
                    return Instantiate(FlyBee_Prototype).GetComponent<EffectBase>();
                },
                container,
                "FlyBee"
            );

            BombCollect_Pool = new UnityPool<ParticleEffectBase>(
                () => {
                    return Instantiate(BombCollect_Prototype).GetComponent<ParticleEffectBase>();
                },
                container,
                "BombCollect"
            );

            GroundCoin_Pool = new UnityPool<ParticleEffectBase>(
                () => {
                    return Instantiate(GroundCoin_Prototype).GetComponent<ParticleEffectBase>();
                },
                container,
                "GroundCoin"
            );
        }

        /// <summary>
        /// Calls Cache with a fixed count on a chosen set of pools. Every pool not named here is
        /// left to UnityPool's own handling. The calls depend on InitPools having run, and on the
        /// bomb crush list holding at least four pools.
        /// </summary>
        protected void Precache()
        {
            // Each berry crush pool gets 15. For example, with six berry crush prototypes that is
            // 6 × 15 = 90 requested in total.
            foreach (var pool in BerryCrushEffect_Pools)
            {
                pool.Cache(15);
            }

            // Three per bomb variant, for as many variants as Bomb_Prototypes holds.
            foreach (var pool in Bomb_Pools)
            {
                pool.Cache(3);
            }

            BombAppearEffect_Pool.Cache(6);
            // Fixed indexes: the first three bomb crush pools get 10 each and the fourth gets 2,
            // for 32 in total. Any pool at index 4 or above gets no Cache call. With fewer than
            // four pools, one of these lines throws, and the cannon bomb calls below never run.
            BombCrushEffect_Pools[0].Cache(10);
            BombCrushEffect_Pools[1].Cache(10);
            BombCrushEffect_Pools[2].Cache(10);
            BombCrushEffect_Pools[3].Cache(2);

            // Both cannon bomb effect pools get 15. They come last, so they are skipped if an
            // earlier line in Precache throws.
            CannonBombBall_Pool.Cache(15);
            CannonBombBallHit_Pool.Cache(15);
        }
    }
}

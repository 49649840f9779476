/*
 * Builds and holds the object pools for the match-3 board's pieces and visual effects, as one
 * shared component reached through its MonoSingleton base. Inspector-assigned prototype objects,
 * single or in lists, supply the templates, and each pool gets a factory lambda that clones its
 * prototype and returns the wanted component. Init runs the setup in a fixed order: it ensures a
 * parent container exists, then InitPools creates every pool around that container, then Precache
 * calls Cache on a subset of them. Other code reads the pools through the public properties, which
 * only this class or a subclass can assign.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    /// <summary>
    /// Every pool property has no initializer, so each one reads null until Init has run InitPools;
    /// code that reaches the singleton earlier must not rely on them.
    /// </summary>
    public class PoolManager : MonoSingleton<PoolManager>
    {
        // // // // // // //         P O O L S         // // // // // // //

        // Protected:
        public List<UnityPool<Berry>> Berry_Pools { get; protected set; }
        /// <summary>
        /// BerryWS_Pools and Bomb_Pools, like Berry_Pools, get exactly six entries in InitPools,
        /// and entry i clones prototype i of the matching list.
        /// </summary>
        public List<UnityPool<BerryWithStar>> BerryWS_Pools { get; protected set; }
        public List<UnityPool<Bomb>> Bomb_Pools { get; protected set; }
        /// <summary>
        /// Single-pool properties each hold one pool built from one prototype; unlike the
        /// list-backed ones, they are not split by index.
        /// </summary>
        public UnityPool<Rainbow> Rainbow_Pool { get; protected set; }
        public UnityPool<Bubble> Bubble_Pool { get; protected set; }
        public UnityPool<Juice> Juice_Pool { get; protected set; }
        public UnityPool<Nut> Nut_Pool { get; protected set; }
        public UnityPool<Shovel> Shovel_Pool { get; protected set; }
        public UnityPool<Cap> Cap_Pool { get; protected set; }
        /// <summary>
        /// Lizard_Pools also holds six entries, but its pools are built without the name argument
        /// that the berry and bomb pools receive.
        /// </summary>
        public List<UnityPool<Lizard>> Lizard_Pools { get; protected set; }
        public UnityPool<Honey> Honey_Pool { get; protected set; }
        public UnityPool<Bombcorn> Bombcorn_Pool { get; protected set; }
        /// <summary>
        /// These two collect pools are typed as EffectBase rather than a chip type, so their
        /// factories fetch an EffectBase component.
        /// </summary>
        public UnityPool<EffectBase> CollectChip_Pool { get; protected set; }
        public UnityPool<EffectBase> CollectRollerChip_Pool { get; protected set; }

        // Effects:
        public List<UnityPool<ParticleEffectBase>> BerryCrushEffect_Pools { get; protected set; }
        /// <summary>
        /// GrassCrushEffect_Pools ends up with only two entries, since InitPools adds one only
        /// while its loop index is below 2.
        /// </summary>
        public List<UnityPool<ParticleEffectBase>> GrassCrushEffect_Pools { get; protected set; }
        /// <summary>
        /// SwapChip and PokeChip pools sit among the effects and are typed ParticleEffectBase, even
        /// though their prototypes are listed with the chip prototypes.
        /// </summary>
        public UnityPool<ParticleEffectBase> SwapChip_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> PokeChip_Pool { get; protected set; }
        /// <summary>
        /// BombCrushEffect_Pools gets six entries, one per loop index 0 to 5 of the seven-step
        /// loop.
        /// </summary>
        public List<UnityPool<ParticleEffectBase>> BombCrushEffect_Pools { get; protected set; }
        /// <summary>
        /// BombMixCrushEffect_Pools has one entry per element of BombMixCrushEffect_Prototypes, so
        /// its size follows the inspector list.
        /// </summary>
        public List<UnityPool<ParticleEffectBase>> BombMixCrushEffect_Pools { get; protected set; }
        /// <summary>
        /// BombBlotEffect_Pools gets six entries, built under the same index guard as
        /// BombCrushEffect_Pools.
        /// </summary>
        public List<UnityPool<ParticleEffectBase>> BombBlotEffect_Pools { get; protected set; }
        public UnityPool<ParticleEffectBase> BombAppearEffect_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> RainbowCrushEffect_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> RainbowMixCrushEffect_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> RainbowChipsDefeatEffect_Pool { get; protected set; }
        /// <summary>
        /// This pool hands out SmoothLightning components rather than ParticleEffectBase.
        /// </summary>
        public UnityPool<SmoothLightning> RainbowLightning_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> LockCrushEffect_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> IceCrushEffect_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> BlockCrushEffect_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> StoneCrushEffect_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> HoneyCrushEffect_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> BottleCrushEffect_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> SoilCrushEffect_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> ColorBoxCrushEffect_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> BombcornCrushEffect_Pool { get; protected set; }
        /// <summary>
        /// CornDebrisEffect_Pool is filled from BombcornDebrisEffect_Prototype; the property and
        /// prototype names differ.
        /// </summary>
        public UnityPool<EffectBase> CornDebrisEffect_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> FireworkCrushEffect_Pool { get; protected set; }
        public UnityPool<EffectBase> FireworkDebrisEffect_Pool { get; protected set; }
        public UnityPool<EffectBase> HammerBoosterEffect_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> HammerBoosterCrushEffect_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> FlyCoin_Pool { get; protected set; }
        public UnityPool<EffectBase> FlyToy_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> FlyEnergy_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> FlyHoney_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> FlyParticle_Pool { get; protected set; }
        public UnityPool<EffectBase> FlyLadybug_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> BombCollect_Pool { get; protected set; }
        public UnityPool<ParticleEffectBase> GroundCoin_Pool { get; protected set; }
        /// <summary>
        /// CollectLizard_Pools and Block_Effects_Pools each get one pool per element of their
        /// prototype arrays, so their counts follow the inspector.
        /// </summary>
        public List<UnityPool<EffectBase>> CollectLizard_Pools { get; protected set; }
        public List<UnityPool<ParticleEffectBase>> Block_Effects_Pools { get; protected set; }

        // // // // // // // P R O T O T Y P E S  // // // // // // // 

        // Chips:
        public Transform container;
        /// <summary>
        /// InitPools reads these lists by fixed index. Berry, BerryWS, Bomb and Lizard prototype
        /// lists need at least six entries. A shorter list makes the factory for a missing index
        /// throw ArgumentOutOfRangeException when that factory runs.
        /// </summary>
        [Header("Prototypes:")]
        public List<GameObject> Berry_Prototypes;
        public List<GameObject> BerryWS_Prototypes;
        public List<GameObject> Bomb_Prototypes;
        public GameObject Rainbow_Prototype;

        /// <summary>
        /// SwapChip and PokeChip prototypes feed ParticleEffectBase pools, so each needs that
        /// component for its factory to return non-null.
        /// </summary>
        public GameObject SwapChip_Prototype;
        public GameObject PokeChip_Prototype;
        public GameObject Juice_Prototype;
        public GameObject Nut_Prototype;
        /// <summary>
        /// Shovel_Protoype is the field the Shovel_Pool factory reads; renaming it would lose
        /// inspector assignments serialized under this name.
        /// </summary>
        public GameObject Shovel_Protoype;
        public GameObject Cap_Prototype;
        /// <summary>
        /// Lizard_Prototypes needs six entries, indexed 0 to 5 by the berry loop.
        /// </summary>
        public List<GameObject> Lizard_Prototypes;
        public GameObject Honey_Prototype;

        public GameObject Bombcorn_Prototype;

        public GameObject CollectChip_Prototype;
        public GameObject CollectRollerChip_Prototype;
        public GameObject Bubble_Prototype;

        // Effects:
        public List<GameObject> BerryCrushEffect_Prototypes;
        /// <summary>
        /// BerryCrushEffect_Prototypes above needs seven entries for indices 0 to 6; of
        /// GrassCrushEffect_Prototypes only the first two are read.
        /// </summary>
        public List<GameObject> GrassCrushEffect_Prototypes;
        /// <summary>
        /// Only indices 0 to 5 are read, so entries beyond six get no pool.
        /// </summary>
        public List<GameObject> BombCrushEffect_Prototypes;
        /// <summary>
        /// Every entry gets its own pool, so adding a prototype here adds a pool without code
        /// changes.
        /// </summary>
        public List<GameObject> BombMixCrushEffect_Prototypes;
        /// <summary>
        /// As with BombCrushEffect_Prototypes, only the first six entries are used.
        /// </summary>
        public List<GameObject> BombBlotEffect_Prototypes;
        public GameObject BombAppearEffect_Prototype;
        public GameObject RainbowCrushEffect_Prototype;
        public GameObject RainbowMixCrushEffect_Prototype;
        public GameObject RainbowChipsDefeatEffect_Prototype;
        public GameObject RainbowLightning_Prototype;
        public GameObject LockCrushEffect_Prototype;
        public GameObject IceCrushEffect_Prototype;
        public GameObject BlockCrushEffect_Prototype;
        public GameObject StoneCrushEffect_Prototype;
        public GameObject HoneyCrushEffect_Prototype;
        public GameObject BottleCrushEffect_Prototype;
        public GameObject SoilCrushEffect_Prototype;
        public GameObject ColorBoxCrushEffect_Prototype;
        public GameObject BombcornCrushEffect_Prototype;
        /// <summary>
        /// BombcornDebrisEffect_Prototype supplies CornDebrisEffect_Pool, not a pool of matching
        /// name.
        /// </summary>
        public GameObject BombcornDebrisEffect_Prototype;
        public GameObject FireworkCrushEffect_Prototype;
        public GameObject FireworkDebrisEffect_Prototype;
        public GameObject HammerBoosterEffect_Prototype;
        public GameObject HammerBoosterCrushEffect_Prototype;
        public GameObject FlyCoin_Prototype;
        public GameObject FlyToy_Prototype;
        public GameObject FlyEnergy_Prototype;
        public GameObject FlyHoney_Prototype;
        public GameObject FlyParticle_Prototype;
        public GameObject FlyLadybug_Prototype;
        public GameObject BombCollect_Prototype;
        public GameObject GroundCoin_Prototype;
        /// <summary>
        /// Arrays rather than lists; InitPools walks their full Length, one pool per element.
        /// </summary>
        public GameObject[] CollectLizard_Prototypes;

        public GameObject[] Block_Effects_Prototypes;

        // // // // // // //         M E T H O D S         // // // // // // //

        protected override void Init()
        {
            // The base MonoSingleton setup runs before any pool is built.
            base.Init();
            // A container assigned in the inspector is kept; otherwise a new child object named
            // "Pools" is made so every pool still gets a parent transform.
            if (container == null)
            {
                GameObject go = new GameObject("Pools");
                container = go.transform;
                // Passing false keeps the new object's local position, rotation and scale, so it
                // sits exactly at this manager's transform instead of keeping world coordinates.
                container.SetParent(this.transform, false);
            }

            // InitPools must run before Precache, because Precache calls Cache on pool properties
            // that are still null until InitPools assigns them.
            InitPools();

            Precache();

        }

        protected void InitPools()
        {
            // Each call builds fresh lists and pools and replaces whatever the properties held
            // before.
            Berry_Pools = new List<UnityPool<Berry>>();
            BerryWS_Pools = new List<UnityPool<BerryWithStar>>();
            Bomb_Pools = new List<UnityPool<Bomb>>();
            Lizard_Pools = new List<UnityPool<Lizard>>();

            // Berries, berries with star, lizards and bombs share this six-step loop, so all four
            // prototype lists must have six entries.
            for (int i = 0; i < 6; i++)
            {
                // The copy is needed because a C# for-loop variable is one variable shared by all
                // iterations. A lambda capturing i directly would see its final value 6 and index
                // past the list. Each lambda instead captures its own id, 0 through 5.
                int id = i;
                // The factory clones the prototype and returns its Berry component; Unity's
                // GetComponent gives null if the clone lacks one.
                Berry_Pools.Add(new UnityPool<Berry>(() => { return Instantiate(Berry_Prototypes[id]).GetComponent<Berry>(); }, container, "Berry" + i));
                BerryWS_Pools.Add(new UnityPool<BerryWithStar>(() => { return Instantiate(BerryWS_Prototypes[id]).GetComponent<BerryWithStar>(); }, container, "BerryWS" + i));
                Lizard_Pools.Add(new UnityPool<Lizard>(() => { return Instantiate(Lizard_Prototypes[id]).GetComponent<Lizard>(); }, container));
                Bomb_Pools.Add(new UnityPool<Bomb>(() => { return Instantiate(Bomb_Prototypes[id]).GetComponent<Bomb>(); }, container, "BombR" + i));
            }

            Bubble_Pool = new UnityPool<Bubble>(() => { return Instantiate(Bubble_Prototype).GetComponent<Bubble>(); }, container, "Bubble");

            Rainbow_Pool = new UnityPool<Rainbow>(() => { return Instantiate(Rainbow_Prototype).GetComponent<Rainbow>(); }, container, "Rainbow");

            Juice_Pool = new UnityPool<Juice>(() => { return Instantiate(Juice_Prototype).GetComponent<Juice>(); }, container, "Juice");
            Nut_Pool = new UnityPool<Nut>(() => { return Instantiate(Nut_Prototype).GetComponent<Nut>(); }, container, "Nut");

            Shovel_Pool = new UnityPool<Shovel>(() => { return Instantiate(Shovel_Protoype).GetComponent<Shovel>(); }, container, "Shovel");

            Honey_Pool = new UnityPool<Honey>(() => { return Instantiate(Honey_Prototype).GetComponent<Honey>(); }, container, "Honey");

            Cap_Pool = new UnityPool<Cap>(() => { return Instantiate(Cap_Prototype).GetComponent<Cap>(); }, container, "Cap");

            Bombcorn_Pool = new UnityPool<Bombcorn>(() => { return Instantiate(Bombcorn_Prototype).GetComponent<Bombcorn>(); }, container, "Bombcorn");

            CollectChip_Pool = new UnityPool<EffectBase>(() => { return Instantiate(CollectChip_Prototype).GetComponent<EffectBase>(); }, container, "CollectChip");
            CollectRollerChip_Pool = new UnityPool<EffectBase>(() => { return Instantiate(CollectRollerChip_Prototype).GetComponent<EffectBase>(); }, container, "CollectRollerChip");

            BerryCrushEffect_Pools = new List<UnityPool<ParticleEffectBase>>();
            GrassCrushEffect_Pools = new List<UnityPool<ParticleEffectBase>>();
            BombCrushEffect_Pools = new List<UnityPool<ParticleEffectBase>>();
            BombMixCrushEffect_Pools = new List<UnityPool<ParticleEffectBase>>();
            BombBlotEffect_Pools = new List<UnityPool<ParticleEffectBase>>();
            CollectLizard_Pools = new List<UnityPool<EffectBase>>();
            Block_Effects_Pools = new List<UnityPool<ParticleEffectBase>>();

            // One seven-step loop serves four pool lists. Berry crush uses all seven indices; the
            // guards below trim grass to two pools and bomb crush and blot to six.
            for (int i = 0; i < 7; i++)
            {
                int id = i;
                BerryCrushEffect_Pools.Add(new UnityPool<ParticleEffectBase>(() => { return Instantiate(BerryCrushEffect_Prototypes[id]).GetComponent<ParticleEffectBase>(); }, container, "BerryCrush" + i));
                // With i < 2, only indices 0 and 1 get a grass crush pool.
                if (i < 2)
                    GrassCrushEffect_Pools.Add(new UnityPool<ParticleEffectBase>(() => { return Instantiate(GrassCrushEffect_Prototypes[id]).GetComponent<ParticleEffectBase>(); }, container));
                // Index 6 is skipped here, so bomb crush prototypes 0 to 5 are used.
                if (i < 6)
                    BombCrushEffect_Pools.Add(new UnityPool<ParticleEffectBase>(() => { return Instantiate(BombCrushEffect_Prototypes[id]).GetComponent<ParticleEffectBase>(); }, container, "BombCrushR" + i));
                if (i < 6)
                    BombBlotEffect_Pools.Add(new UnityPool<ParticleEffectBase>(() => { return Instantiate(BombBlotEffect_Prototypes[id]).GetComponent<ParticleEffectBase>(); }, container, "BombBlotR" + i));
            }
            // This loop is driven by the prototype count rather than a fixed number, so
            // BombMixCrushEffect_Prototypes can hold any length, including zero.
            for (int i = 0; i < BombMixCrushEffect_Prototypes.Count; i++)
            {
                int id = i;
                BombMixCrushEffect_Pools.Add(new UnityPool<ParticleEffectBase>(() => { return Instantiate(BombMixCrushEffect_Prototypes[id]).GetComponent<ParticleEffectBase>(); }, container, "BombMixCrush" + i));
            }

            BombAppearEffect_Pool = new UnityPool<ParticleEffectBase>(() => { return Instantiate(BombAppearEffect_Prototype).GetComponent<ParticleEffectBase>(); }, container, "BombAppear");

            RainbowCrushEffect_Pool = new UnityPool<ParticleEffectBase>(() => { return Instantiate(RainbowCrushEffect_Prototype).GetComponent<ParticleEffectBase>(); }, container, "RainbowCrush");
            RainbowMixCrushEffect_Pool = new UnityPool<ParticleEffectBase>(() => { return Instantiate(RainbowMixCrushEffect_Prototype).GetComponent<ParticleEffectBase>(); }, container, "RainbowMixCrush");
            RainbowChipsDefeatEffect_Pool = new UnityPool<ParticleEffectBase>(() => { return Instantiate(RainbowChipsDefeatEffect_Prototype).GetComponent<ParticleEffectBase>(); }, container, "RainbowChipsDefeat");
            RainbowLightning_Pool = new UnityPool<SmoothLightning>(() => { return Instantiate(RainbowLightning_Prototype).GetComponent<SmoothLightning>(); }, container, "RainbowLightning");

            // This and the following unnamed pools are built without the name argument passed to
            // most other pools.
            SwapChip_Pool = new UnityPool<ParticleEffectBase>(() => { return Instantiate(SwapChip_Prototype).GetComponent<ParticleEffectBase>(); }, container);
            PokeChip_Pool = new UnityPool<ParticleEffectBase>(() => { return Instantiate(PokeChip_Prototype).GetComponent<ParticleEffectBase>(); }, container);

            LockCrushEffect_Pool = new UnityPool<ParticleEffectBase>(() => { return Instantiate(LockCrushEffect_Prototype).GetComponent<ParticleEffectBase>(); }, container);
            IceCrushEffect_Pool = new UnityPool<ParticleEffectBase>(() => { return Instantiate(IceCrushEffect_Prototype).GetComponent<ParticleEffectBase>(); }, container);
            BlockCrushEffect_Pool = new UnityPool<ParticleEffectBase>(() => { return Instantiate(BlockCrushEffect_Prototype).GetComponent<ParticleEffectBase>(); }, container);
            StoneCrushEffect_Pool = new UnityPool<ParticleEffectBase>(() => { return Instantiate(StoneCrushEffect_Prototype).GetComponent<ParticleEffectBase>(); }, container);
            HoneyCrushEffect_Pool = new UnityPool<ParticleEffectBase>(() => { return Instantiate(HoneyCrushEffect_Prototype).GetComponent<ParticleEffectBase>(); }, container);
            BottleCrushEffect_Pool = new UnityPool<ParticleEffectBase>(() => { return Instantiate(BottleCrushEffect_Prototype).GetComponent<ParticleEffectBase>(); }, container);
            SoilCrushEffect_Pool = new UnityPool<ParticleEffectBase>(() => { return Instantiate(SoilCrushEffect_Prototype).GetComponent<ParticleEffectBase>(); }, container);
            ColorBoxCrushEffect_Pool = new UnityPool<ParticleEffectBase>(() => { return Instantiate(ColorBoxCrushEffect_Prototype).GetComponent<ParticleEffectBase>(); }, container);

            BombcornCrushEffect_Pool = new UnityPool<ParticleEffectBase>(() => { return Instantiate(BombcornCrushEffect_Prototype).GetComponent<ParticleEffectBase>(); }, container);
            // The factory clones BombcornDebrisEffect_Prototype and fetches EffectBase, not
            // ParticleEffectBase.
            CornDebrisEffect_Pool = new UnityPool<EffectBase>(() => { return Instantiate(BombcornDebrisEffect_Prototype).GetComponent<EffectBase>(); }, container);

            FireworkCrushEffect_Pool = new UnityPool<ParticleEffectBase>(() => { return Instantiate(FireworkCrushEffect_Prototype).GetComponent<ParticleEffectBase>(); }, container);
            FireworkDebrisEffect_Pool = new UnityPool<EffectBase>(() => { return Instantiate(FireworkDebrisEffect_Prototype).GetComponent<EffectBase>(); }, container);

            HammerBoosterEffect_Pool = new UnityPool<EffectBase>(() => { return Instantiate(HammerBoosterEffect_Prototype).GetComponent<EffectBase>(); }, container);
            HammerBoosterCrushEffect_Pool = new UnityPool<ParticleEffectBase>(() => { return Instantiate(HammerBoosterCrushEffect_Prototype).GetComponent<ParticleEffectBase>(); }, container);

            FlyCoin_Pool = new UnityPool<ParticleEffectBase>(() => { return Instantiate(FlyCoin_Prototype).GetComponent<ParticleEffectBase>(); }, container, "FlyCoin");
            FlyToy_Pool = new UnityPool<EffectBase>(() => { return Instantiate(FlyToy_Prototype).GetComponent<EffectBase>(); }, container, "FlyToy");
            FlyEnergy_Pool = new UnityPool<ParticleEffectBase>(() => { return Instantiate(FlyEnergy_Prototype).GetComponent<ParticleEffectBase>(); }, container, "FlyEnergy");
            FlyHoney_Pool = new UnityPool<ParticleEffectBase>(() => { return Instantiate(FlyHoney_Prototype).GetComponent<ParticleEffectBase>(); }, container, "FlyHoney");
            FlyParticle_Pool = new UnityPool<ParticleEffectBase>(() => { return Instantiate(FlyParticle_Prototype).GetComponent<ParticleEffectBase>(); }, container, "FlyParticle");
            FlyLadybug_Pool = new UnityPool<EffectBase>(() => { return Instantiate(FlyLadybug_Prototype).GetComponent<EffectBase>(); }, container, "FlyLadybug");

            BombCollect_Pool = new UnityPool<ParticleEffectBase>(() => { return Instantiate(BombCollect_Prototype).GetComponent<ParticleEffectBase>(); }, container, "BombCollect");
            GroundCoin_Pool = new UnityPool<ParticleEffectBase>(() => { return Instantiate(GroundCoin_Prototype).GetComponent<ParticleEffectBase>(); }, container, "GroundCoin");

            // Each array element gets its own pool, named with its index, for example
            // "CollectLizard0".
            for (int i = 0; i < CollectLizard_Prototypes.Length; i++)
            {
                // Copying the element into go fixes which prototype the lambda clones at loop
                // time, without relying on the loop index later.
                GameObject go = CollectLizard_Prototypes[i];
                CollectLizard_Pools.Add(new UnityPool<EffectBase>(() => { return Instantiate(go).GetComponent<EffectBase>(); }, container, "CollectLizard" + i));
            }
            for (int i = 0; i < Block_Effects_Prototypes.Length; i++)
            {
                GameObject go = Block_Effects_Prototypes[i];
                // Same pattern as the lizard loop, giving pools named "Block_Effects0",
                // "Block_Effects1" and so on.
                Block_Effects_Pools.Add(new UnityPool<ParticleEffectBase>(() => { return Instantiate(go).GetComponent<ParticleEffectBase>(); }, container, "Block_Effects" + i));
            }
        }

        /// <summary>
        /// Precache calls Cache only on some effect pools. It depends on InitPools having filled
        /// every list and single pool it touches.
        /// </summary>
        protected void Precache()
        {
            // All seven berry crush pools are passed 10, a total of 70.
            for (int i = 0; i < BerryCrushEffect_Pools.Count; i++)
            {
                BerryCrushEffect_Pools[i].Cache(10);
            }
            // The six bomb crush pools are passed 10 each, a total of 60.
            for (int i = 0; i < BombCrushEffect_Pools.Count; i++)
            {
                BombCrushEffect_Pools[i].Cache(10);
            }
            // Each bomb mix pool is passed 1, so this adds one per BombMixCrushEffect_Prototypes
            // entry.
            for (int i = 0; i < BombMixCrushEffect_Pools.Count; i++)
            {
                BombMixCrushEffect_Pools[i].Cache(1);
            }
            // The single pools below are passed 10, 6, 2, 1, 10 and 15, which sum to 44. Added to
            // 70 and 60, the figures passed total 174 plus one per bomb mix prototype.
            CollectChip_Pool.Cache(10);
            BombAppearEffect_Pool.Cache(6);
            RainbowCrushEffect_Pool.Cache(2);
            RainbowMixCrushEffect_Pool.Cache(1);
            RainbowChipsDefeatEffect_Pool.Cache(10);
            RainbowLightning_Pool.Cache(15);
        }
    }

}

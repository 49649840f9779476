/*
 * Turns a firework chip into a delayed, targeted blast. When its destroy routine runs, it plays
 * its own destroy animation, crush effect and sound. It then picks three target slots by a fixed
 * order of level goals and flies a debris effect from RocketStart to each one, calling each slot's
 * ProcessExplode when that flight ends. The component adds itself to the FieldAssistant item cache
 * when it leaves the pool and removes itself when it goes back or is destroyed, and level logic
 * reads that cache to count fireworks. Chosen targets are added to the list from
 * SessionAssistant.GetSelectedSlots and removed after the flights, and slots already in that list
 * are skipped during selection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Match3Engine;

namespace Match3Engine
{
    public class Firework : ChipBehaviour
    {
        /// <summary>
        /// Initialize copies this into chip.id, and it also picks the sprite and the debris colour
        /// passed to IPainter.SetColor.
        /// </summary>
        public int Id;
        public SpriteRenderer Sr;
        public Sprite[] sprites;
        /// <summary>
        /// Every debris flight in TaskChipsDestroyRoutine starts from this point.
        /// </summary>
        public Transform RocketStart;

        private Chip chip;

        void Awake()
        {
            if (!Sr) { Sr = GetComponentInChildren<SpriteRenderer>(); }
            chip = GetComponent<Chip>();
            // TaskChipsDestroyRoutine compares against this exact string so it does not target
            // jelly slots that already hold a firework.
            chip.chipType = "Firework";
        }

        void OnDestroy()
        {
            matching = false;
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public void Initialize()
        {
            chip.id = Id;
            // An Id past the end of sprites leaves the renderer with the sprite it already had.
            if (Id < sprites.Length)
            {
                Sr.sprite = sprites[Id];
            }
        }

        /// <summary>
        /// Going back into the pool stops the animation and every coroutine on this behaviour, so a
        /// running destroy routine is cut off. It also drops the cache entry, so fireworks counts
        /// no longer include this one.
        /// </summary>
        public override void OnPoolEnter()
        {
            base.OnPoolEnter();
            matching = false;
            chip.animation.Stop();
            StopAllCoroutines();
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public override void OnPoolExit()
        {
            base.OnPoolExit();
            // Coming back onto the field locks replacement, fades in and then queues Idle, and
            // adds the item to the cache again.
            chip.lockReplace = true;
            chip.animation.Play("FadeIn");
            chip.animation.PlayQueued("Idle");
            FieldAssistant.main.CacheItem(this);
        }

        public override Chip GetChip() { return chip; }

        void ClearChipFunction()
        {
            // The lock is cleared first so that DestroyChipFunction does not take its early exit.
            chip.lockDestroy = false;
            StartCoroutine(DestroyChipFunction());
        }

        IEnumerator DestroyChipFunction()
        {
            // A locked chip only resets its destroing flag and stays on the field.
            if (chip.lockDestroy)
            {
                chip.destroing = false;
                yield break;
            }
            chip.collapseToPowerup = false;
            matching = true;

            var anim = GetComponent<Animation>();

            chip.animation.Play("Destroy");

            MonoSingleton<PoolManager>.Instance.FireworkCrushEffect_Pool.GetObject().Spawn(null, transform.position);

            AudioAssistant.ShotForced(Constants.BombCrushSounds[1], 0.1f);
            // The half-second pause lets the Destroy animation and crush effect play before any
            // debris launches.
            yield return new WaitForSeconds(0.5f);

            var pointsCount = 3;
            // This waits for the whole targeting routine, which itself waits for the last debris
            // flight to end.
            yield return StartCoroutine(TaskChipsDestroyRoutine(pointsCount));

            matching = false;
            chip.ParentRemove();

            // Despawn waits until the Animation on this GameObject has stopped playing.
            var wait_anim = new WaitWhile(() => anim.isPlaying);
            yield return wait_anim;

            Despawn();
        }

        /// <param name="pointsCount">How many random points to fly</param>
        protected IEnumerator TaskChipsDestroyRoutine(int pointsCount)
        {
            // destSlots is filled up to pointsCount by a chain of goal stages, and each stage asks
            // only for the remaining shortfall. For example, if the jelly stage finds one slot,
            // the ground stage asks for 3 - 1 = 2.
            var destSlots = new List<Slot>();
            // Every pick is added to this list as well, and each stage skips slots already in it,
            // so no slot is chosen twice while the routine runs.
            var globalSelectedSlots = SessionAssistant.GetSelectedSlots(GetType());
            // Part 4.2. ЦЕЛЬ #2: Двинуть домик
            if (destSlots.Count < pointsCount)
            {
                var gnomes = FieldAssistant.main.GetCachedItems(typeof(Gnome));
                if (gnomes != null && gnomes.Count > 0)
                {
                    var jellyOnGnomes = new List<Slot>();
                    foreach (Gnome g in gnomes)
                    {
                        // Gnome bounds include both ends, so a gnome spanning (1,1) to (2,2)
                        // offers up to four slots.
                        for (int x = g.startX; x <= g.endX; x++)
                            for (int y = g.startY; y <= g.endY; y++)
                            {
                                Slot s = FieldAssistant.main.GetSlot(x, y);
                                if (s && s.GetJelly() && !(s.GetChip() && s.GetChip().chipType == "Firework")
                                    && !globalSelectedSlots.Contains(s))
                                {
                                    jellyOnGnomes.Add(s);
                                }
                            }
                    }
                    if (jellyOnGnomes.Count > 0)
                    {
                        var randJellySlots = Utils.GetRandomElements(jellyOnGnomes, x => true, pointsCount - destSlots.Count);
                        destSlots.AddRange(randJellySlots);
                        globalSelectedSlots.AddRange(randJellySlots);
                    }
                }
            }

            // Part 2. ЦЕЛЬ #4: Убить машину
            if (destSlots.Count < pointsCount)
            {
                var grounds = FieldAssistant.main.GetCachedItems(typeof(Ground));
                if (grounds != null && grounds.Count > 0)
                {
                    var groundWithJewels = new List<Slot>();
                    foreach (Ground ground in grounds)
                    {
                        // Only grounds that still hold jewels and sit in a slot qualify, and the
                        // target is the slot holding the ground's chip.
                        if (ground.Jewels > 0 && ground.GetChip().parentSlot && !globalSelectedSlots.Contains(ground.GetChip().parentSlot.slot))
                        {
                            groundWithJewels.Add(ground.GetChip().parentSlot.slot);
                        }
                    }
                    if (groundWithJewels.Count > 0)
                    {
                        var randGroundSlots = Utils.GetRandomElements(groundWithJewels, x => true, pointsCount - destSlots.Count);
                        destSlots.AddRange(randGroundSlots);
                        globalSelectedSlots.AddRange(randGroundSlots);
                    }
                }
            }

            // Part 3. ЦЕЛЬ #5: Полить кустик
            if (destSlots.Count < pointsCount)
            {
                var flowerbeds = FieldAssistant.main.GetCachedItems(typeof(Flowerbed));
                if (flowerbeds != null && flowerbeds.Count > 0)
                {
                    var flowerbedSlots = new List<Slot>();
                    foreach (Flowerbed f in flowerbeds)
                    {
                        if (!globalSelectedSlots.Contains(f.slot)) { flowerbedSlots.Add(f.slot); }
                    }
                    var randFlowerbedSlots = Utils.GetRandomElements(flowerbedSlots, x => true, pointsCount - destSlots.Count);
                    destSlots.AddRange(randFlowerbedSlots);
                    globalSelectedSlots.AddRange(randFlowerbedSlots);
                }
            }

            // Part 5.3. ЦЕЛЬ #8: Махнуть бутылку
            if (destSlots.Count < pointsCount)
            {
                var bottles = FieldAssistant.main.GetCachedItems(typeof(Bottle));
                if (bottles != null && bottles.Count > 0)
                {
                    var bottleSlots = new List<Slot>();
                    foreach (Bottle f in bottles)
                    {
                        if (!globalSelectedSlots.Contains(f.slot)) { bottleSlots.Add(f.slot); }
                    }
                    var randBottleSlots = Utils.GetRandomElements(bottleSlots, x => true, pointsCount - destSlots.Count);
                    destSlots.AddRange(randBottleSlots);
                    globalSelectedSlots.AddRange(randBottleSlots);
                }
            }

            // Part 5.1. ЦЕЛЬ #6: Собрать ингредиенты
            if (destSlots.Count < pointsCount && SessionAssistant.logic is CollectLevelLogic)
            {
                // This stage runs only on collect-type levels. Slots of chips matching each
                // collect entry are gathered, and locked chips go into a separate list so they are
                // taken before free ones.
                var collecting = SessionAssistant.logic.Collecting;
                var collectChipSlots = new List<Slot>();
                var lockedCollectChipSlots = new List<Slot>();
                foreach (var c in collecting)
                {
                    // Part 5.2: ЦЕЛЬ #7: Собрать блок
                    if (c.id == 17)
                    {
                        // An entry with id 17 also offers random slots whose block has a
                        // non-negative colour and is not persistant, and these join the locked
                        // list.
                        var randBlocks = Utils.GetRandomElements(new List<Slot>(FieldAssistant.main.allSlots),
                            x => (x.GetBlock() && x.GetBlock().color >= 0 && !x.GetBlock().persistant),
                            pointsCount - destSlots.Count);
                        if (randBlocks != null)
                        {
                            lockedCollectChipSlots.AddRange(randBlocks);
                        }
                    }

                    // Entries with an id above 6 are not compared with chip ids.
                    if (c.id > 6) { continue; }

                    foreach (var chip in FieldAssistant.main.allChips)
                    {
                        // Chips already being destroyed, chips without a parent slot and slots
                        // already selected are skipped.
                        if (chip.id == c.id && !chip.destroing && chip.parentSlot != null && !globalSelectedSlots.Contains(chip.parentSlot.slot))
                        {
                            if (chip.lockDestroy)
                            {
                                lockedCollectChipSlots.Add(chip.parentSlot.slot);
                            }
                            else
                            {
                                collectChipSlots.Add(chip.parentSlot.slot);
                            }
                        }
                    }
                }
                // Locked candidates fill the quota first, and free collect chips only fill what is
                // left.
                if (lockedCollectChipSlots.Count > 0)
                {
                    var randChipSlots = Utils.GetRandomElements(lockedCollectChipSlots, x => true, pointsCount - destSlots.Count);
                    destSlots.AddRange(randChipSlots);
                    globalSelectedSlots.AddRange(randChipSlots);
                }
                if (destSlots.Count < pointsCount && collectChipSlots.Count > 0)
                {
                    var randChipSlots = Utils.GetRandomElements(collectChipSlots, x => true, pointsCount - destSlots.Count);
                    destSlots.AddRange(randChipSlots);
                    globalSelectedSlots.AddRange(randChipSlots);
                }
            }

            // other chips
            if (destSlots.Count < pointsCount)
            {
                // As a last resort, each remaining place is filled by a random unselected slot
                // holding a chip or a block, one pick at a time.
                for (int i = destSlots.Count; i < pointsCount; i++)
                {
                    var randSlot = FieldAssistant.main.GetRandomSlot(
                        x => (x.GetChip() || x.GetBlock()) && !globalSelectedSlots.Contains(x),
                        x => true);
                    destSlots.Add(randSlot);
                    globalSelectedSlots.Add(randSlot);
                }
            }

            // TASKS DONE

            float animDuration = 0.1f;
            // Each target gets its own debris flight, and Invoke schedules the slot's
            // ProcessExplode for the moment FlyTo reports the flight will end. If destSlots were
            // empty, animDuration would keep its starting value of 0.1.
            foreach (Slot s in destSlots)
            {
                var debris = MonoSingleton<PoolManager>.Instance.FireworkDebrisEffect_Pool.GetObject().Spawn(null, RocketStart.transform.position);
                debris.GetComponent<IPainter>().SetColor(Id);
                animDuration = debris.GetComponent<FlyAnimation>().FlyTo(s.transform.position, 1f, 1f);

                s.Invoke("ProcessExplode", animDuration);

                // The sound call is given the flight duration minus 0.1.
                AudioAssistant.ShotForced(Constants.BombCrushSounds[0], animDuration - 0.1f);
            }
            // The routine waits for the duration of the last flight launched, then removes its
            // targets from the selection list.
            yield return new WaitForSeconds(animDuration);

            foreach (Slot s in destSlots)
            {
                globalSelectedSlots.Remove(s);
            }
        }
    }
}

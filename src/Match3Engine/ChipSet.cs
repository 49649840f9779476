/*
 * Keeps one static weighted table of chip ids that all callers share, used to pick random chips.
 * Regular chips and extra chips sit in two lists, and every add or remove reruns Update, which
 * turns the weights into cumulative borders. Regular weights are scaled by their sum, but extra
 * weights are read as percentages of 100. GetRandomChipId rolls against the extra list first and
 * then falls back to the regular list with a fresh roll. The contents stay until Clear is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Match3Engine {
    public static class ChipSet {
        private static List<Probability> chipsProbability = new List<Probability>();
        private static List<Probability> extraChipsProbability = new List<Probability>();
        /// <summary>
        /// True only while the extra list holds entries, so the lookups and the random pick skip
        /// that list otherwise.
        /// </summary>
        private static bool hasExtraChips;

        public static void AddChip(int num, int probability) {
            // An id that is already present gets its weight replaced, so each id appears at most
            // once in the list.
            Probability chip = chipsProbability.Find(x => x.num == num);
            if (chip == null) {
                chipsProbability.Add(new Probability { num = num, probability = probability });
            }
            else {
                chip.probability = probability;
            }
            Update();
        }
        public static void AddExtraChip(int num, int probability) {
            Probability chip = extraChipsProbability.Find(x => x.num == num);
            if (chip == null) {
                extraChipsProbability.Add(new Probability { num = num, probability = probability });
            }
            else {
                chip.probability = probability;
            }
            hasExtraChips = true;
            Update();
        }
        public static void RemoveExtraChip(int num) {
            Probability chip = extraChipsProbability.Find(x => x.num == num);
            if (chip != null) {
                extraChipsProbability.Remove(chip);
                hasExtraChips = extraChipsProbability.Count > 0;
            }
            Update();
        }
        /// <summary>
        /// The regular list is searched first, and the extra list only if the id is missing there,
        /// so an id present in both loses only its regular entry.
        /// </summary>
        public static void RemoveChip(int num) {
            Probability chip = chipsProbability.Find(x => x.num == num);
            if (chip != null) {
                chipsProbability.Remove(chip);
            }
            else {
                chip = extraChipsProbability.Find(x => x.num == num);
                if (chip != null) {
                    extraChipsProbability.Remove(chip);
                    hasExtraChips = extraChipsProbability.Count > 0;
                }
            }
            Update();
        }

        public static bool HasChip(int num) {
            return chipsProbability.Exists(x => x.num == num) || (hasExtraChips && extraChipsProbability.Exists(x => x.num == num));
        }

        public static bool HasExtraChip(int num) {
            return hasExtraChips && extraChipsProbability.Exists(x => x.num == num);
        }

        public static int GetChipProbability(int num) {
            Probability chip = chipsProbability.Find(x => x.num == num);
            if (chip == null && hasExtraChips) {
                chip = extraChipsProbability.Find(x => x.num == num);
            }
            // Unknown ids give -1. Regular weights of zero or less have already been rewritten to
            // 100 by Update, so they report 100.
            return chip != null ? chip.probability : -1;
        }

        /// <summary>
        /// Update is not run here; with both lists empty there are no borders left to read.
        /// </summary>
        public static void Clear() {
            chipsProbability.Clear();
            extraChipsProbability.Clear();
            hasExtraChips = false;
        }
        /// <summary>
        /// Example with one extra chip of weight 20: its border is 0.2, so a roll of 0.15 returns
        /// that chip, while a roll of 0.5 finds no border and falls through to the regular list.
        /// </summary>
        public static int GetRandomChipId() {
            float value = Random.value;
            int i;
            if (hasExtraChips) {
                for (i = 0; i < extraChipsProbability.Count; i++) {
                    if (extraChipsProbability[i].border >= value) {
                        return extraChipsProbability[i].num;
                    }
                }
                // A new roll makes the regular pick independent of the failed extra roll.
                value = Random.value;
            }
            for (i = 0; i < chipsProbability.Count; i++) {
                if (chipsProbability[i].border >= value) {
                    return chipsProbability[i].num;
                }
            }
            // 0 comes back when no border reaches the roll, for example when the list is empty.
            return 0;
        }

        /// <summary>
        /// Only the regular list is used here; extra chips are never returned.
        /// </summary>
        public static int GetRandomBerryId() {
            float value = Random.value;
            for (int i = 0; i < chipsProbability.Count; i++) {
                if (chipsProbability[i].border >= value) {
                    return chipsProbability[i].num;
                }
            }
            return 0;
        }

        /// <summary>
        /// Example: regular weights 100, 50 and 50 give a sum of 200 and borders of 0.5, 0.75 and
        /// 1.0.
        /// </summary>
        private static void Update() {
            float sum = 0;
            foreach (Probability p in chipsProbability) {
                if (p.probability <= 0) {
                    // The weight is stored back, so a non-positive weight becomes a permanent
                    // weight of 100.
                    p.probability = 100;
                }
                sum += p.probability;
            }
            float offset = 0;
            foreach (Probability p in chipsProbability) {
                offset += p.probability / sum;
                p.border = offset;
            }
            if (hasExtraChips) {
                if (extraChipsProbability.Count > 1) {
                    // Sorting by weight, smallest first, gives the rarer extra chips the lower
                    // borders.
                    extraChipsProbability.Sort((a, b) => a.probability - b.probability);
                }
                offset = 0;
                foreach (Probability p in extraChipsProbability) {
                    // Each weight is divided by 100, not by the sum. Example: extras of 10 and 30
                    // give borders of 0.1 and 0.4, so a roll above 0.4 goes on to the regular
                    // chips.
                    offset += p.probability / 100f;
                    p.border = offset;
                }
            }
        }

        private class Probability {
            public int num;
            public int probability;
            /// <summary>
            /// Cumulative upper bound in the 0 to 1 range, computed by Update.
            /// </summary>
            public float border;
        }
    }
}

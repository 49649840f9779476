/*
 * A basket that counts fruits of one target id at a time from match solutions and steps through
 * the ids in _fruitsArr. As fruits arrive it fills a shader meter and shows slot sprites in
 * proportion. Init adds the basket to the static allBaskets list and picks the first target
 * through SetNextFruit, where -1 means a random id from the session's need-collect list. AddFruits
 * skips any solution that some basket recorded last, and it moves to the next target once the
 * count reaches the maximum. After the last target, DestroyBasket crushes its parts, reports a
 * collection with the basket's id and destroys the object after 0.7 seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class FruitsBasket : MonoBehaviour
    {
        /// <summary>
        /// Static list shared by every basket; it is created on the first Init and each Init
        /// appends to it.
        /// </summary>
        public static List<FruitsBasket> allBaskets;

        public int id;
        public Sprite[] fruits;
        public SpriteRenderer icon;
        public Transform fruitsDropPosition;
        public GameObject[] fruitsSlots;
        public int x;
        public int y;
        public Sprite[] frontColors;
        public Sprite[] mainColors;
        public SpriteRenderer frontPanel;
        public SpriteRenderer colorFilled;

        int _maxFruits;
        int _currentFruitsCount;
        int[] _fruitsArr;
        int _fruitIndex;
        int _currentFruitId;
        BasketPart[] _parts;
        int _fruitsPercent;
        int _slotPercent;
        SessionAssistant.Solution _prevSolution;
        Animation _animation;

        public void Init(int maxFruits, int[] fruitsArr, BasketPart[] parts, int x, int y)
        {
            _maxFruits = maxFruits;
            _fruitsArr = fruitsArr;
            _parts = parts;
            this.x = x;
            this.y = y;

            if (allBaskets == null)
            {
                allBaskets = new List<FruitsBasket>();
            }

            allBaskets.Add(this);

            foreach (var slot in fruitsSlots)
            {
                slot.SetActive(false);
            }

            // Integer division: 6 fruits give 16 percent each and 4 slots give 25 percent each; a
            // maxFruits of zero throws.
            _fruitsPercent = 100 / _maxFruits;
            _slotPercent = 100 / fruitsSlots.Length;

            _animation = GetComponent<Animation>();

            _fruitIndex = -1;
            SetNextFruit();
        }

        public void AddFruits(SessionAssistant.Solution solution)
        {
            foreach (var basket in allBaskets)
            {
                // A solution that any basket recorded as its previous one is ignored, so one match
                // is not counted twice.
                if (solution == basket._prevSolution)
                {
                    return;
                }
            }

            // Once the index has passed the last target, the basket takes no more fruit.
            if (_fruitIndex >= _fruitsArr.Length)
            {
                return;
            }

            if (solution.id == _currentFruitId)
            {
                _currentFruitsCount += solution.count;

                // With 16 and 25 percent, 3 fruits give progress 48, one filled slot and _Filled
                // 0.48; 6 fruits give 96 and three slots.
                var currentProgress = _fruitsPercent * _currentFruitsCount;
                int currentSlotsFilled = currentProgress / _slotPercent;

                colorFilled.material.SetFloat("_Filled", currentProgress / 100.0f);

                if (currentSlotsFilled > fruitsSlots.Length)
                {
                    currentSlotsFilled = fruitsSlots.Length;
                }

                for (int i = 0; i < currentSlotsFilled; i++)
                {
                    // Only slots that were inactive are turned on and animated, so repeated calls
                    // do not replay shown slots.
                    if (!fruitsSlots[i].activeInHierarchy)
                    {
                        fruitsSlots[i].SetActive(true);
                        fruitsSlots[i].GetComponent<Animation>().Play();
                    }
                }

                // SetNextFruit resets the count and returns false only after the last target,
                // which destroys the basket.
                if (_currentFruitsCount >= _maxFruits && !SetNextFruit())
                {
                    DestroyBasket();
                }

                // Only solutions of the current fruit id are remembered for the duplicate check
                // above.
                _prevSolution = solution;
            }
        }

        void DestroyBasket()
        {
            foreach (var part in _parts)
            {
                part.TryCrush(true);
            }

            GetComponent<SpriteRenderer>().enabled = false;

            var renderers = GetComponentsInChildren<SpriteRenderer>();

            foreach (var r in renderers)
            {
                r.enabled = false;
            }

            // After every child renderer is hidden, the fruit slot sprites are shown again at
            // sorting order 101 for the closing animation.
            for (int i = 0; i < fruitsSlots.Length; i++)
            {
                fruitsSlots[i].GetComponent<SpriteRenderer>().enabled = true;
                fruitsSlots[i].GetComponent<SpriteRenderer>().sortingOrder = 101;
            }

            _animation.Play();

            var logic = SessionAssistant.logic;

            logic.Collect(new CollectItemData()
            {
                id = id,
                item = transform,
                bornPos = transform.position,
            });

            Destroy(gameObject, 0.7f);
        }

        bool SetNextFruit()
        {
            ++_fruitIndex;

            // The index stays past the end, which makes later AddFruits calls return early.
            if (_fruitIndex >= _fruitsArr.Length)
            {
                return false;
            }

            _currentFruitsCount = 0;

            int fruitIndex = _fruitsArr[_fruitIndex];

            if (fruitIndex == -1)
            {
                var rand = UnityEngine.Random.Range(0, SessionAssistant.logic.GetNeedCollectList(false).Count);
                fruitIndex = SessionAssistant.logic.GetNeedCollectList(false)[rand];
            }

            _currentFruitId = fruitIndex;

            // The fruit id indexes mainColors, frontColors and fruits, so each array needs an
            // entry for every id that can be chosen.
            GetComponent<SpriteRenderer>().sprite = mainColors[fruitIndex];
            frontPanel.sprite = frontColors[fruitIndex];

            foreach (var slot in fruitsSlots)
            {
                slot.GetComponent<SpriteRenderer>().sprite = fruits[fruitIndex];
                slot.SetActive(false);
            }

            colorFilled.material.SetFloat("_Filled", 0.0f);

            return true;
        }
    }
}

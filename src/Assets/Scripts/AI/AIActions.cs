/*
 * Keeps, for each character name, the action file paths registered with caching, and replays them
 * into that character's AI.
 */
using System.Collections.Generic;

namespace Assets.Scripts.AI
{
    public class AIActions
    {
        public Dictionary<string, List<string>> ActionsPool = new Dictionary<string, List<string>>();

        /// <summary>
        /// Both the character entry and the path are added at most once, so caching the same file
        /// again does not grow the list.
        /// </summary>
        public void AddActionsToPool(string characterName, string fileName)
        {
            if (!ActionsPool.ContainsKey(characterName))
            {
                ActionsPool.Add(characterName, new List<string>());
            }
            if (!ActionsPool[characterName].Contains(fileName))
            {
                ActionsPool[characterName].Add(fileName);
            }
        }

        public void ReplayActions(string characterName)
        {
            if (ActionsPool.ContainsKey(characterName))
            {
                // Paths are re-added without the cache flag, so replaying does not register them a
                // second time.
                var ai = MonoSingleton<GameController>.Instance.Characters.GetCharacterByName(characterName).CharacterAI;

                if (ai == null)
                {
                    return;
                }

                foreach (var item in ActionsPool[characterName])
                {
                    ai.AddActionStage(item);
                }
            }
        }
    }
}

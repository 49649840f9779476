/*
 * Component for a character that, on Awake, looks up its MainCharacterAI and stores it in
 * CharacterAI, then copies its own characterName onto it; building clicks and Start do nothing.
 */
using UnityEngine;

namespace CharacterSystem
{
    public class CatPerson : BaseCharacter
    {
        private GameController _gameController;

        public CatPerson()
        {
        }

        protected override void Awake()
        {
            base.Awake();
            CharacterAI = GetComponent<MainCharacterAI>();
            if (CharacterAI != null)
            {
                CharacterAI.characterName = characterName;
            }
        }

        public override void OnBuildingClick(PetAnimal.EatState state)
        {
        }

        private void Start()
        {
        }
    }
}

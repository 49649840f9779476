/*
 * A BaseCharacter that, after the base Awake, writes its characterName onto its MainCharacterAI.
 */
using CharacterSystem;
using UnityEngine;
using UnityEngine.AI;

namespace CharacterSystem
{
    public class AlicePerson : BaseCharacter
    {
        protected override void Awake()
        {
            base.Awake();
            // This replaces any inspector-assigned AI with the component on this object before
            // naming it.
            CharacterAI = GetComponent<MainCharacterAI>();
            CharacterAI.characterName = characterName;
        }

        public override void OnBuildingClick(PetAnimal.EatState state)
        {
        }

        void Start()
        {
        }
    }
}

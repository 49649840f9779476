/*
 * Instant action that attaches one scene object under another, or detaches it, by name.
 * parentOption picks the pairing: character under character, building under character, building
 * skin under character, or character under building skin. Each variant resolves both ends through
 * the GameController and does nothing if either is missing. It keeps the world position when
 * reparenting and can then move the child to positionAfterParent in local space. Start and
 * ForceFinish both apply it.
 */
using System;
using System.Linq;
using CharacterSystem;
using DG.Tweening;
using UnityEngine;

namespace XMLScriptableObjectTools
{
    public class SetParentAction : ScActionBase
    {
        public ParentState parentOption;
        public string objectName = "Alice";
        public string parentName;
        public string optionalName;
        public bool transferSpeed;
        public bool setParent;
        public Vector3 positionAfterParent;

        public override void Start()
        {
            base.Start();
            SetParent();
            Finish();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            SetParent();
        }

        /// <summary>
        /// Any ParentState value outside the four cases leaves the hierarchy unchanged.
        /// </summary>
        public void SetParent()
        {
            switch (parentOption)
            {
                case ParentState.CharacterToCharacter:
                    SetCharacterToCharacter();
                    break;
                case ParentState.BuildingToCharacter:
                    SetBuildingToCharacter();
                    break;
                case ParentState.BuildingSkinToCharacter:
                    SetBuildingSkinToCharacter();
                    break;
                case ParentState.CharacterToBuildingSkin:
                    SetCharacterToBuildingSkin();
                    break;
            }
        }

        /// <summary>
        /// objectName is the child character and parentName the parent character; with setParent
        /// false the child is detached to the scene root.
        /// </summary>
        private void SetCharacterToCharacter()
        {
            BaseCharacter character = MonoSingleton<GameController>.Instance.Characters.GetCharacterByName(objectName);
            BaseCharacter parent = MonoSingleton<GameController>.Instance.Characters.GetCharacterByName(parentName);
            if (character != null && parent != null)
            {
                if (setParent)
                {
                    // Passing true keeps the world position, so the child does not jump when its
                    // parent changes.
                    character.transform.SetParent(parent.transform, true);
                    if (transferSpeed)
                    {
                        // Only with transferSpeed set does the parent's TransferForwardSpeed
                        // component receive the child's MovementController.
                        TransferForwardSpeed component = parent.gameObject.GetComponent<TransferForwardSpeed>();
                        if (component != null)
                        {
                            component.SetTransferTarget(character.MovementController);
                        }
                    }
                    // A zero vector is treated as unset and leaves the preserved world position as
                    // it is.
                    if (!positionAfterParent.Equals(default(Vector3)))
                    {
                        character.transform.localPosition = positionAfterParent;
                    }
                }
                else
                {
                    // On detach the parent's speed transfer is cleared, whether or not
                    // transferSpeed is set.
                    TransferForwardSpeed component = parent.gameObject.GetComponent<TransferForwardSpeed>();
                    if (component != null)
                    {
                        component.SetTransferTarget(null);
                    }
                    character.transform.SetParent(null, true);
                }
            }
        }

        /// <summary>
        /// Moves the building's Object under the character, or to the scene root when setParent is
        /// false.
        /// </summary>
        private void SetBuildingToCharacter()
        {
            Building building = MonoSingleton<GameController>.Instance.Locations.GetBuildingByName(objectName);
            BaseCharacter parent = MonoSingleton<GameController>.Instance.Characters.GetCharacterByName(parentName);
            if (building != null && parent != null)
            {
                building.Object.transform.SetParent(!setParent ? null : parent.transform, true);
                if (setParent)
                {
                    if (!positionAfterParent.Equals(default(Vector3)))
                    {
                        building.Object.transform.localPosition = positionAfterParent;
                    }
                }
            }
        }

        /// <summary>
        /// Parents the character under the skin of building parentName whose GameObject name equals
        /// optionalName.
        /// </summary>
        private void SetCharacterToBuildingSkin()
        {
            BaseCharacter character = MonoSingleton<GameController>.Instance.Characters.GetCharacterByName(objectName);
            if (character != null)
            {
                Building building = MonoSingleton<GameController>.Instance.Locations.GetBuildingByName(parentName);
                if (building != null)
                {
                    // The first skin with a matching name wins; with no match the character is
                    // left untouched.
                    GameObject parent = building.Object.buildingSkins.FirstOrDefault(x => optionalName.Equals(x.name));
                    if (parent != null)
                    {
                        character.transform.SetParent(!setParent ? null : parent.transform, true);
                        if (setParent)
                        {
                            if (!positionAfterParent.Equals(default(Vector3)))
                            {
                                character.transform.localPosition = positionAfterParent;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The reverse of SetCharacterToBuildingSkin: the skin named optionalName of building
        /// objectName goes under character parentName.
        /// </summary>
        private void SetBuildingSkinToCharacter()
        {
            Building building = MonoSingleton<GameController>.Instance.Locations.GetBuildingByName(objectName);
            if (building != null)
            {
                GameObject buildingSkin = building.Object.buildingSkins.FirstOrDefault(x => optionalName.Equals(x.name));
                if (buildingSkin != null)
                {
                    BaseCharacter parent = MonoSingleton<GameController>.Instance.Characters.GetCharacterByName(parentName);
                    if (parent != null)
                    {
                        buildingSkin.transform.SetParent(!setParent ? null : parent.transform, true);
                        if (setParent)
                        {
                            if (!positionAfterParent.Equals(default(Vector3)))
                            {
                                buildingSkin.transform.localPosition = positionAfterParent;
                            }
                        }
                    }
                }
            }
        }
    }
}

/*
 * Shared character component. Awake fills in its animator, movement and AI references and caches
 * its transform. Awake also tags the object "Character" and sets movement flags from the AI
 * settings. The position helpers use the cached transform. The skin methods switch between child
 * skin objects listed in Skins, and for Alice they also unlock the matching MagicBox skin and
 * refresh daily challenges. OnDestroy raises OnRemoveCharacter with this character.
 */
using System;
using PetAnimalType = PetAnimal.EatState;
using Object = System.Object;
using UnityEngine;
using UnityEngine.AI;
using CharacterSystem;
using System.Collections.Generic;
using Random = UnityEngine.Random;

namespace CharacterSystem
{
    /// <summary>
    /// Awake fetches these components when the fields are unset; the attributes make Unity add them
    /// alongside this component.
    /// </summary>
    [RequireComponent(typeof(CharacterAnimatorController))]
    [RequireComponent(typeof(MovementController))]

    public class BaseCharacter : MonoBehaviour, ICachedCharacter
    {
        public event Action<BaseCharacter> OnRemoveCharacter;

        public string characterName;
        public Vector3 dialogueOffset;

        public CharacterAnimatorController AnimController;
        public MovementController MovementController;
        public MainCharacterAI CharacterAI;

        public List<GameObject> Skins;

        /// <summary>
        /// This is cached in Awake; GetPosition, GetTransform, SetPosition and SetRotation read it,
        /// so they depend on Awake having run.
        /// </summary>
        private Transform _transform;

        private string _curentSkinId;

        protected virtual void Awake()
        {
            if (AnimController == null)
            {
                AnimController = GetComponent<CharacterAnimatorController>();
            }

            if (MovementController == null)
            {
                MovementController = GetComponent<MovementController>();
            }

            if (CharacterAI == null)
            {
                CharacterAI = GetComponent<MainCharacterAI>();
            }

            _transform = transform;

            tag = "Character";

            // Outside characters get obstacle checking turned off, and FastGoFromCamera characters
            // get ChangeSpeed turned on. Both flags come only from the AI found above, so without
            // an AI the movement settings stay as they are.
            if (CharacterAI != null)
            {
                if (CharacterAI.isOutsideCharacter)
                {
                    MovementController.CheckObstacle = false;
                }

                if (CharacterAI.FastGoFromCamera)
                {
                    MovementController.ChangeSpeed = true;
                }
            }
        }

        #region POSITION AND ROTATION

        public Vector3 GetPosition()
        {
            // Before Awake caches the transform, this returns zero instead of a position.
            if (_transform == null)
            {
                return Vector3.zero;
            }

            return _transform.position;
        }

        public Transform GetTransform()
        {
            return _transform;
        }

        public Vector3 GetRotation()
        {
            // This reads the live transform rather than the cached field, so it works even before
            // Awake.
            return transform.eulerAngles;
        }

        public void SetPosition(Vector3 pos)
        {
            _transform.position = pos;
        }

        public void SetRotation(Vector3 rot)
        {
            _transform.rotation = Quaternion.Euler(rot);
        }

        #endregion POSITION AND ROTATION

        #region Character Skins

        // This method set character current skin. Skin must be in character prefab.
        public void SetCharacterSkin(string id)
        {
            // A null skin list or an empty id leaves the current skin unchanged, and so does an id
            // that matches no skin name.
            if (Skins == null || string.IsNullOrEmpty(id))
            {
                return;
            }

            var magicWindow = UIMainController.Instance.GetWindow<UIMagicBoxWindow>("MagicBox");
            for (int i = 0; i < Skins.Count; i++)
            {
                // The skin id must be equal to the skin's GameObject name.
                if (Skins[i] == null)
                {
                    continue;
                }

                // The name must match exactly. All skins are hidden first, so at most one stays
                // active. For Alice, the MagicBox skin with this name is marked unlocked and
                // UpdateChallenges notifies open windows, which lets DressRequirement count it.
                if (Skins[i].name == id)
                {
                    DisableAllSkins();
                    Skins[i].SetActive(true);
                    _curentSkinId = id;
                    if ("Alice".Equals(characterName) && magicWindow != null && magicWindow.wardrobeContainer != null)
                    {
                        magicWindow.wardrobeContainer.currentCharacterSkin = GameController.Instance.MagicBox.GetCharacterSkinByName(_curentSkinId);
                        if (magicWindow.wardrobeContainer.currentCharacterSkin != null)
                        {
                            magicWindow.wardrobeContainer.currentCharacterSkin.Unlocked = true;   
                            GameController.Instance.DailyChallenges.UpdateChallenges();
                        }
                    }
                    return;
                }
            }
        }

        public string GetCurrentCharacterSkin()
        {
            // Returns an empty string, never null, when no skin has been set.
            return !string.IsNullOrEmpty(_curentSkinId) ? _curentSkinId : string.Empty;
        }

        public bool CheckCharacterSkin(string skinId)
        {
            if (Skins == null || string.IsNullOrEmpty(skinId))
            {
                return false;
            }

            for (int i = 0; i < Skins.Count; i++)
            {
                // This is a substring match, unlike the exact match in SetCharacterSkin: an id
                // "Red" would find a skin named "RedDress".
                if (Skins[i] != null && Skins[i].name.Contains(skinId))
                {
                    return true;
                }
            }

            return false;
        }

        private void DisableAllSkins()
        {
            // Expects Skins to be non-null; SetCharacterSkin checks this before calling.
            for (int i = 0; i < Skins.Count; i++)
            {
                if (Skins[i] != null)
                {
                    Skins[i].SetActive(false);
                }
            }
        }

        #endregion Character Skins

        public virtual void OnBuildingClick(PetAnimalType state)
        {
        }

        protected virtual void OnDestroy()
        {
            // Handlers run once with this character and the event is then cleared, so it cannot
            // fire again.
            if (OnRemoveCharacter != null)
            {
                OnRemoveCharacter(this);
                OnRemoveCharacter = null;
            }
        }

        #region Interface methods

        public string GetCharacterName()
        {
            return characterName;
        }

        public string GetPrefabName()
        {
            return gameObject.name;
        }

        public bool IsIdleEnabled()
        {
            // True only when an AI component exists and reports IsEnabled.
            return CharacterAI != null && CharacterAI.IsEnabled;
        }

        public string GetAnimBoolParam()
        {
            // Unity's bool conversion treats a missing or destroyed controller as false, which
            // yields an empty string.
            return AnimController ? AnimController.GetCurrentBoolParameter() : string.Empty;
        }

        #endregion Interface methods
    }
}

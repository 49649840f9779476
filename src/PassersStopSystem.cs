/*
 * A trigger zone that holds other characters in place while the character named Alice is inside
 * it. Each character that enters is recorded. One that arrives while Alice is already recorded has
 * its movement disabled. When Alice leaves, every recorded character can move again and the record
 * is emptied.
 */
using System.Collections.Generic;
using System.Linq;
using CharacterSystem;
using UnityEngine;

public class PassersStopSystem : MonoBehaviour
{
    private List<BaseCharacter> charsIn = new List<BaseCharacter>();

    string _aliceName = "Alice";
    private void OnTriggerEnter(Collider other)
    {
        BaseCharacter character = other.GetComponent<BaseCharacter>();

        if (character != null && !charsIn.Contains(character))
        {
            charsIn.Add(character);

            // Only characters that enter after Alice are stopped. Those already inside when she
            // arrives keep moving.
            if (charsIn.FirstOrDefault(x=> x.characterName.Equals(_aliceName)) != null && !character.characterName.Equals(_aliceName))
            {
                character.MovementController.CanMove = false;
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        BaseCharacter character = other.GetComponent<BaseCharacter>();

        if (character != null && charsIn.Contains(character))
        {
            if (character.characterName.Equals(_aliceName))
            {
                charsIn.Remove(character);

                foreach (var item in charsIn)
                {
                    item.MovementController.CanMove = true;
                }

                // After the list is cleared, characters still inside the trigger are recorded
                // again only when they re-enter it.
                charsIn.Clear();
            }
            else
            {
                charsIn.Remove(character);
            }
        }
    }
}

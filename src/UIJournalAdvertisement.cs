/*
 * Component with no fields or methods; it adds no behavior.
 */
using UnityEngine;

public class UIJournalAdvertisement : MonoBehaviour
{
}

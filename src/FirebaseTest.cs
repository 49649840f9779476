/*
 * Declares an empty MonoBehaviour that adds no behaviour when attached.
 */
using UnityEngine;
using UnityEngine.UI;

public class FirebaseTest : MonoBehaviour {
}

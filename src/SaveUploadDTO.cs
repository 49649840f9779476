/*
 * Packs a save state for upload with lang, a previous long value and payment strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// ReSharper disable once CheckNamespace
[Serializable]
public class SaveUploadDTO {
    public SavesData state;
    public string lang;
    public long previous;
    public List<string> payments;
}

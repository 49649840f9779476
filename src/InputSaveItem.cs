    /// <summary>
    /// Serializable string pair of an id and its value.
    /// </summary>
    [System.Serializable]
    public class InputSaveItem
    {
        public string id;
        public string value;
    }

// A photo of the story in the journal, read from the journal's XML ("story" section). Its sprite in
// the "StoryPhotos" resources is named after its id; it shows once a quest unlocks it.
public class StoryPhoto
{
    public string Id { get; set; }
    public bool Unlocked { get; set; }
    public string TextKey { get; set; }
    public string SpriteName { get { return Id; } }
}

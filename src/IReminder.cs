// A reminder popup rule: its key, and whether it should be shown now.
public interface IReminder
{
    string GetKey();

    bool ShouldDisplay();
}

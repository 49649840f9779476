// Marks a source of reminder settings (RemindersLocalSettings: the reminders kept in the settings bundle).
// Nothing reads the settings through this interface, so it has no members.
public interface IRemindersSettings
{
}

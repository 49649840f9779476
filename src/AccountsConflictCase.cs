/// <summary>
/// Conflict case that syncs against its conflicting account instead of the base account.
/// </summary>
public class AccountsConflictCase : ConflictCase
{
  public GameServerAccount conflictAccount;
  public string reason;

  public override GameServerAccount GetSyncAccount()
  {
    return this.conflictAccount;
  }
}

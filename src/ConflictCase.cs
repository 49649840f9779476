/*
 * Bundles one save conflict's account, local and server saves, resolver and result callback;
 * subclasses may override which account gets synced.
 */
using static SavesResolverNew;
using System;

public class ConflictCase
{
  public GameServerAccount account;
  public Action<ResolveResult> callback;
  public SavesData localState;
  public SaveLoadResult serverSave;
  public BaseResolverBehaviour behaviour;
  public bool IsInitialConflictCase;

  public virtual GameServerAccount GetSyncAccount()
  {
    return this.account;
  }
}

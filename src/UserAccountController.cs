/*
 * Lazily created singleton that chooses the account used for server authentication. Accounts are
 * checked in priority order, Facebook, then social services, then device, and the first active one
 * wins. Its id and token are cached until UpdateUserAccount runs again, which reports whether the
 * chosen account object changed.
 */
using Facebook.Unity;
using System;

public class UserAccountController
{
    static UserAccountController _instance;

    string _currentId;
    string _currentToken;
    UserAccount _currentAccount;
    UserAccount[] _accounts;

    public static UserAccountController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new UserAccountController();
            }
            return _instance;
        }
    }

    public UserAccountController()
    {
        _accounts = new UserAccount[]
        {
            new FacebookUserAccount(),
            new SocialServicesUserAccount(),
            new DefaultUserAccount()
        };

        UpdateUserAccount();
    }

    public UserAccount GetActualUserAccount()
    {
        return _currentAccount;
    }

    public string GetActualUserId()
    {
        return _currentId;
    }

    public string GetActualUserToken()
    {
        return _currentToken;
    }

    public string GetServerAuthType()
    {
        return _currentAccount.GetServerAuthType();
    }

    public bool UpdateUserAccount()
    {
        UserAccount prevAccount = _currentAccount;
        _currentAccount = GetActualAccount();

        _currentId = _currentAccount.GetId();
        _currentToken = _currentAccount.GetToken();
        // Compares account objects, not ids, so a new id on the same account type returns false.
        bool changed = prevAccount != _currentAccount;

        if (changed && ResourceManager.GetGeneralSettings().DebugMode)
        {
            if (prevAccount != null)
            {
                UnityEngine.Debug.LogWarningFormat("Account changed (from {0} to {1}); Current id now = {2}", prevAccount.GetType(), _currentAccount.GetType(), _currentId);
            }
            else
            {
                UnityEngine.Debug.LogWarningFormat("Account entered: {0}; Current id now = {1}", _currentAccount.GetType(), _currentId);
            }
        }

        return changed;
    }

    UserAccount GetActualAccount()
    {
        // DefaultUserAccount, last in the list, inherits IsActive returning true, so the loop
        // returns at the latest on that entry.
        for (int i = 0; i < _accounts.Length; i++)
        {
            if (_accounts[i].IsActive())
            {
                return _accounts[i];
            }
        }
        throw new Exception();
    }
}

/// <summary>
/// Abstract account base: subclasses supply id and token; other members give overridable defaults.
/// </summary>
public abstract class UserAccount
{
	public abstract string GetId();

	public abstract string GetToken();

	public UserAccount()
	{
	}

	public virtual bool IsActive()
	{
		return true;
	}

	public virtual string GetServerAuthType()
	{
		return "Device";
	}
}

/*
 * Pooled inbox of life requests, fully rebuilt from the list on each update and keyed by each
 * request's hash code.
 */
using System.Collections.Generic;

public class UILivesInboxContainer : UIContainerWithPool<UIRequestItem, RequestInfo>
{
	public UILivesInboxContainer()
	{
	}
	
	protected override string GetKey(RequestInfo origin)
	{
		return origin.GetHashCode().ToString();
	}

	public void UpdateContainer (List<RequestInfo> list)
	{
		Clear();
		foreach (RequestInfo request in list)
		{
			Add( request );
		}
	}

    public void ClearContainer()
    {
        Clear();
    }

    protected override UIRequestItem Add(RequestInfo origin, bool spamToSpecialRoot = false)
    {
        var item = base.Add(origin, spamToSpecialRoot);
        // Gives each item a back-reference to this container after the base Add.
        item.InboxContainer = this;
        return item;
    }
}

/*
 * Base map icon for one plantation: attaching stores the plantation and targets its iconAnchor;
 * subclasses give the status type and the click action.
 */
using UnityEngine;

public abstract class UIPlantationIconBase : UIMapAttachedElement
{
    protected Plantation _parent;

    public Transform imageCenter;

	public virtual void AttachToBuilding(Plantation plant)
	{
		this._parent = plant;
		SetTarget(plant.iconAnchor, Vector3.zero);
	}

	public abstract PlantElement.PlantPourStatus GetIconType();

	public virtual void OnIconClick()
	{
	}
}

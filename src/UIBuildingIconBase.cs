/*
 * Base for map icons pinned to a building. AttachToBuilding must run first: it stores the building
 * and follows its icon attach point, and later clicks are forwarded to that building.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Random = UnityEngine.Random;

public abstract class UIBuildingIconBase : UIMapAttachedElement
{
    protected Building _parent;

    public abstract BuildingIconType GetIconType();

    public void AttachToBuilding( Building building )
    {
        _parent = building;
        SetTarget( building.Object.iconAttachPoint, Vector3.zero );
    }

    public void OnIconClick()
    {
        _parent.OnBuildingClick();
    }
}

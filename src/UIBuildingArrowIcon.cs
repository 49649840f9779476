/*
 * Map-attached arrow icon that follows a building and turns its images on one by one in a
 * repeating cycle.
 */
using UnityEngine;

public class UIBuildingArrowIcon : UIMapAttachedElement
{
    [SerializeField]
    private GameObject[] _images;

    [SerializeField]
    private float _stageDuaration;

    private float _startTime;
    private BuildingInteract _buidlingInteract;

    public void AttachToBuildingInteract(BuildingInteract buildingInteract)
    {
        // Reattaching to the same building is ignored, so the animation timer is not restarted.
        if (_buidlingInteract == buildingInteract)
        {
            return;
        }

        this.gameObject.SetActive(true);
        this._startTime = Time.time;
        this._buidlingInteract = buildingInteract;
        // Uses the building's arrow attach point when set; otherwise it uses the building
        // transform offset by its BoxCollider center.
        Transform t = this._buidlingInteract.arrowIconAttachPoint;

        if (t != null)
        {
            this.SetTarget(this._buidlingInteract.arrowIconAttachPoint, Vector3.zero);
        }
        else
        {
            this.SetTarget(this._buidlingInteract.transform, this._buidlingInteract.GetComponent<BoxCollider>().center);
        }
        this.UpdateState();
    }

    public void DetachIcon()
    {
        this.gameObject.SetActive(false);
        this._buidlingInteract = null;
    }

    protected override void UpdateState()
    {
        base.UpdateState();

        float currentTime = Time.time - this._startTime;
        float pcValue = currentTime / this._stageDuaration;
        // Each cycle has one more step than there are images, from none lit to all lit. Example:
        // with 3 images and a 0.5 s stage, after 1.2 s pcValue is 2.4, floor gives 2, and 2 % 4 =
        // 2, so the first two images are on.
        int index = Mathf.FloorToInt(pcValue) % (_images.Length + 1);

        for (int i = 0; i < this._images.Length; i++)
        {
            _images[i].gameObject.SetActive((i < index));
        }
    }
}

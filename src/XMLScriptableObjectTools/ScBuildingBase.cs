using System;

namespace XMLScriptableObjectTools
{
    /// <summary>
    /// A step acting on one building of the locations, named by BuildingName.
    /// </summary>
    [Serializable]
    public class ScBuildingBase : ScActionBase
    {
        public string BuildingName;

        /// <summary>
        /// The named building, or null when the locations have none by that name.
        /// </summary>
        protected Building Building
        {
            get { return GameController.Instance.Locations.GetBuildingByName(BuildingName); }
        }
    }
}

/*
 * Registers windows with UIMainController when the scene wakes: first the preset instances, then
 * one window loaded from each prefab, which is appended to preloadInstances. On destroy it
 * unregisters them all.
 */
using UnityEngine;

public class UIScenePreloader : MonoBehaviour
{
    public UIBaseWindow[] preloadPrefabs;
    [SerializeField] public System.Collections.Generic.List<UIBaseWindow> preloadInstances; //This list can be preset from editor

    private void Awake()
    {
        foreach (var window in preloadInstances)
            UIMainController.Instance.AddWindow(window);

        //Step 1 Initialize every window
        foreach (var window in preloadPrefabs)
        {
            var instance = UIMainController.Instance.LoadWindowByPrefab(window);
            preloadInstances.Add(instance);
        }
    }

   private void OnDestroy ()
   {
      // Removal runs only while the controller still exists.
      if (UIMainController.HasInstance())
      {
         foreach (var preloadInstance in preloadInstances)
         {
            UIMainController.Instance.RemoveWindow(preloadInstance);
         }
      }
   }
}

/*
 * Generic list of UI elements built from origin objects, one per string key from GetKey. Add gets
 * an instance through GetInstance, parents it under elementsRoot or specialRoot, sets its Origin
 * and records it. Remove and Clear undo this through DestroyInstance and DestroyAllInstances,
 * which pooled subclasses override. Keys must stay unique and stable for as long as an origin is
 * listed.
 */
using System.Collections.Generic;
using UnityEngine;

 public abstract class UIContainer<T, TOrigin> : MonoBehaviour where T : UIObject<TOrigin>
 {
     public T elementTemplate;
     public RectTransform elementsRoot;
     public RectTransform specialRoot;

     private Dictionary<string, T> _elements = new Dictionary<string, T>();
     
     public void Foreach(System.Action<T> action)
     {
         foreach (var element in _elements)
         {
             action(element.Value);
         }
     }

     public void MoveElementToFirstPosition(TOrigin origin )
     {
         // Throws KeyNotFoundException when the origin was never added.
         var element = GetByOrigin( origin );
         element.transform.SetAsFirstSibling();
     }

     protected virtual void Init(IEnumerable<TOrigin> origins)
     {
         foreach (var origin in origins)
         {
             Add(origin);
         }
     }

     protected abstract string GetKey(TOrigin origin);

     protected virtual bool Contains(TOrigin origin)
     {
         return _elements.ContainsKey(GetKey(origin));
     }

     protected virtual T GetByOrigin(TOrigin origin)
     {
         return _elements[GetKey(origin)];
     }

     public virtual Dictionary<string, T> GetAllItems()
     {
         return _elements;
     }

     protected virtual T Add( TOrigin origin, bool spamToSpecialRoot = false)
     {
         var sObject = GetInstance( origin );
         // Passing false keeps the template's local position and scale instead of preserving its
         // world placement.
         sObject.transform.SetParent(spamToSpecialRoot ? specialRoot : elementsRoot, false);
         sObject.transform.localRotation = Quaternion.identity;
         sObject.Origin = origin;

         // A duplicate key makes Dictionary.Add throw after the instance has already been created
         // and parented.
         _elements.Add(GetKey(origin), sObject);

         return sObject;
     }

     protected virtual T GetInstance(TOrigin origin)
     {
         return Instantiate( elementTemplate.gameObject ).GetComponent<T>();
     }

     public virtual void Remove( T uiObject )
     {
         // Relies on Origin still holding the value set in Add, so that its key still matches.
         _elements.Remove(GetKey(uiObject.Origin));
         DestroyInstance(uiObject);
     }

     protected virtual void Remove(TOrigin origin)
     {
         Remove(GetByOrigin(origin));
     }

     protected virtual void DestroyInstance(T uiObject)
     {
         Destroy( uiObject.gameObject );
     }

     protected virtual void Clear()
     {
         DestroyAllInstances();
         _elements.Clear();
     }

     protected virtual void DestroyAllInstances()
     {
         if (elementsRoot != null)
         {
             // Destroys every child of both roots, including objects not tracked in _elements.
             // Unity defers the actual destruction to the end of the frame.
             foreach (Transform child in elementsRoot)
             {
                 Destroy(child.gameObject);
             }
         }
         if (specialRoot != null)
         {
             foreach (Transform child in specialRoot)
             {
                 Destroy(child.gameObject);
             }
         }
     }
 }

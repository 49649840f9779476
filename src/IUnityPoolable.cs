/*
 * A Unity object a UnityPool can hold. The pool sets DespawnAction to take the object back, and
 * calls OnPoolEnter when it is put back and OnPoolExit when it is handed out; Despawn goes back
 * through DespawnAction (or destroys the object when no pool owns it).
 */
using System;
using UnityEngine;

public interface IUnityPoolable
{
    GameObject gameObject { get; }

    Action DespawnAction { get; set; }

    void OnPoolEnter();

    void OnPoolExit();

    void Despawn();
}

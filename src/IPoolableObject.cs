/*
 * A UI element a UIPool can hold: InitPool runs once when the pool creates the element, Reset each
 * time the element goes back into the pool.
 */
public interface IPoolableObject
{
    void InitPool();

    void Reset();
}

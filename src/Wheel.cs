/*
 * Spins its object about its local up axis each physics step at speed degrees per second.
 */
using UnityEngine;

public class Wheel : MonoBehaviour
{
    public float speed;
   
    void FixedUpdate()
    {
        transform.Rotate(Vector3.up * Time.deltaTime * speed, Space.Self);
    }
}

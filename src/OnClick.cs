/*
 * On a left click whose camera ray hits any collider within 1000 units, spawns a copy of GO as a
 * child at this object's origin, then ignores clicks for three seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OnClick : MonoBehaviour {
	public GameObject GO;

	public Ray ray;
	public RaycastHit hit;
	private bool delay = true;
	
		// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown(0))
		{
			if (delay)
			{
				ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				if (Physics.Raycast(ray, out hit, 1000))
				{
					GameObject clone = Instantiate(GO);
					clone.transform.parent = transform;
					clone.transform.localPosition = new Vector3(0, 0, 0);
					
					// Cleared before the coroutine starts, so no second spawn can happen until
					// DelayTime sets it back after 3 seconds.
					delay = false;
					StartCoroutine(DelayTime());
					print(string.Empty + delay);
				}
			}
		}
	}
	IEnumerator DelayTime()
	{
		yield return new WaitForSeconds(3f);
		delay = true;
	}
}

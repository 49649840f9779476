/*
 * Plays a chain of tutorial animations in an endless round-robin. When canSpamAdditional is set
 * and additional clips exist, Start stops this object's own Animation, hides it and queues it
 * first. It then instantiates each additional clip under parentObj with the given scale and
 * position, hidden. It plays the first entry and schedules PlayNext after that clip's length;
 * PlayNext hides the current entry, advances with wrap-around and reschedules itself.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Match3FUEAnimElement : MonoBehaviour
{
	public List<string> mechanicNames;

	[Tooltip("Дополнительные анимации которые будут проиграны по очереди после данной")]
	public List<Animation> additionalAnims;

	[HideInInspector]
	public RectTransform parentObj;

	[HideInInspector]
	public bool canSpamAdditional;

	[HideInInspector]
	public Vector3 fixedPosition;

	private List<Animation> _spamedAnims = new List<Animation>();

	private int _queueIndex;

	[HideInInspector]
	public float scaleToSet = 1f;

	private void Start()
	{
		if (canSpamAdditional && additionalAnims != null && additionalAnims.Count > 0)
		{
			Animation component = GetComponent<Animation>();
			if ((bool)component)
			{
				component.playAutomatically = false;
				component.Stop();
				base.gameObject.SetActive(false);
				_spamedAnims.Add(component);
			}
			for (int i = 0; i < additionalAnims.Count; i++)
			{
				Animation animation = global::UnityEngine.Object.Instantiate(additionalAnims[i], parentObj);
				animation.transform.localScale = new Vector3(scaleToSet, scaleToSet, scaleToSet);
				animation.transform.localPosition = fixedPosition;
				animation.playAutomatically = false;
				animation.Stop();
				animation.gameObject.SetActive(false);
				_spamedAnims.Add(animation);
			}
			_spamedAnims[_queueIndex].gameObject.SetActive(true);
			_spamedAnims[_queueIndex].Play();
			InvokeHelper.Invoke(PlayNext, _spamedAnims[_queueIndex].clip.length);
		}
	}

	private void PlayNext()
	{
		// A destroyed Unity entry compares equal to null, which ends the chain.
		if (!(_spamedAnims[_queueIndex] == null))
		{
			_spamedAnims[_queueIndex].Stop();
			_spamedAnims[_queueIndex].gameObject.SetActive(false);
			// With the own animation plus two copies, the index runs 0, 1, 2, 0 and so on.
			if (++_queueIndex >= _spamedAnims.Count)
			{
				_queueIndex = 0;
			}
			_spamedAnims[_queueIndex].gameObject.SetActive(true);
			_spamedAnims[_queueIndex].Play();
			InvokeHelper.Invoke(PlayNext, _spamedAnims[_queueIndex].clip.length);
		}
	}
}

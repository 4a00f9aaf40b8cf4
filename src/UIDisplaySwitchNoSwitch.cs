using System.Collections;

using UnityEngine;

/// <summary>
/// Opens its panel, the Animator's "Open" bool, after a delay.
/// </summary>
public class UIDisplaySwitchNoSwitch : MonoBehaviour
{
	public void ShowUI(float delay)
	{
		StartCoroutine("DelayedShow", delay);
	}

	IEnumerator DelayedShow(float delay)
	{
		yield return new WaitForSeconds(delay);
		Show();
	}

	protected virtual void Show()
	{
		GetComponent<Animator>().SetBool("Open", true);
	}
}

/*
 * On each click of the Button on this object, plays the shared click sound and a short inward
 * punch-scale.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class ButtonClick : MonoBehaviour 
{
    [SerializeField][Range(0, 1)] private float m_VolumeScale = 1;

	void Start () 
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            // Skipped while a tween already runs on the transform, so rapid clicks don't stack
            // punches.
            if (!DOTween.IsTweening(transform, true)) 
                transform.DOPunchScale(transform.localScale * -0.15f, 0.2f, 1);

            MonoSingleton<AudioManager>.Instance.Play(MonoSingleton<AudioManager>.Instance.clickClip, m_VolumeScale);
        });    
	}
}

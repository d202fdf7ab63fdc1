/*
 * Drives a texture's alpha with DOTween for flashes and fades. Each call replaces the stored
 * tween, which Stop kills.
 */
using UnityEngine;
using DG.Tweening;

public class PanelFlash : Singleton<PanelFlash>
{
    public UITexture texture;
    private Tweener tween;

	// Use this for initialization
	public void Start ()
    {
        texture.enabled = false;
	}

    public void Stop()
    {
        if (tween != null)
        {
            tween.Kill();
        }

        texture.alpha = 0;
    }

    public void Flash( float time = 0.25f)
    {
        texture.enabled = true;
        texture.alpha = 0;
        // Two yoyo loops of time/2 each rise to opaque and fall back, so the whole flash takes
        // time.
        tween = DOTween.ToAlpha(() => texture.color, x => texture.color = x, 1, time / 2).SetLoops(2, LoopType.Yoyo);
    }

    public void FadeIn(float time = 0.25f)
    {
        texture.enabled = true;
        texture.alpha = 0;
        tween = DOTween.ToAlpha(() => texture.color, x => texture.color = x, 1, time);
    }

    public void FadeOut(float time = 0.25f)
    {
        texture.enabled = true;
        texture.alpha = 1f;
        // Only FadeOut disables the texture afterward; Flash, FadeIn and Stop leave it enabled.
        tween = DOTween.ToAlpha(() => texture.color, x => texture.color = x, 0, time).OnComplete(() => { texture.enabled = false; });
    }
}

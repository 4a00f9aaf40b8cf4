/*
 * Makes a sprite breathe. A phase t bounces between 0 and 1, taking 2 × pulseRate seconds each
 * way. Scale swings around the starting size while alpha fades from 1 toward 1 − alphaPulseFactor.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SanctificationPulse : PauseBehaviour
{
    public float pulseRate = 1;
    public float scalePulseFactor = 0.1f;    
    public float alphaPulseFactor = 0.5f;

	float t;
    bool reverse = false;
    float baseScale;
    SpriteRenderer spriteRenderer;

    void Awake()
    {        
        spriteRenderer = GetComponent<SpriteRenderer>();
        baseScale = transform.localScale.x;
        // Turns the relative factor into world units; a starting scale of 2 with 0.1 gives a
        // 1.8–2.2 range.
        scalePulseFactor = transform.localScale.x * scalePulseFactor;
    }
	
    void LateUpdate()
    {
        // t can overshoot 0 or 1 by one step before reversing; Lerp clamps it, so scale and alpha
        // stay in range.
        if (t >= 1)
        {
            reverse = true;
        }
        else if (t <= 0)
        {
            reverse = false;
        }

        t += (Time.deltaTime / (pulseRate * 2)) * (reverse ? -1 : 1);

        // The offset is taken from the starting scale, so the size pulses around it.
        var scale = baseScale + Mathf.Lerp(-scalePulseFactor, scalePulseFactor, t);
        transform.localScale = Vector3.one * scale;
        var alpha = spriteRenderer.color;
        alpha.a = Mathf.Lerp(1, 1 - alphaPulseFactor, t);           
        spriteRenderer.color = alpha;
    }
}

/*
 * Shows a fading sprite when a soul is inside the trigger of a collector whose state is Collected,
 * and plays particles when the soul becomes Collected. Animations are closures that take a frame
 * time and return true when finished. Trigger events and state changes replace the current
 * closure, and Update runs it and then clears it. Reaching a Saved collector removes this
 * component.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

using Func = System.Func<float, bool>;

[RequireComponent(typeof(SoulCollectable))]
[RequireComponent(typeof(Collider))]
public class SoulCollectionIndicator : MonoBehaviour
{
    public ParticleSystem particles;
    public SpriteRenderer spriteRenderer;

    public float scalePulse = 0.5f;
    public float scalePulseDuration = 0.5f;
    public float alphaFadeDuration = 0.5f;

    SoulCollectable soul;
    SoulCollector collector;
    float baseScale;

    Func alphaAction;
    Func scaleAction;

    Func NewAlphaAction(float target)
    {
        // The start alpha is captured when the action is created, so a fade that interrupts
        // another continues from the current alpha. Example: from 0.4 to 0 over 0.5 s gives 0.2
        // after 0.25 s.
        float start = spriteRenderer.color.a;
        float t = 0;
        return (d) => 
        {
            t += d;
            var color = spriteRenderer.color;
            color.a = Mathf.Lerp(start, target, Mathf.Min(1, t / alphaFadeDuration));            
            spriteRenderer.color = color;
            return t >= alphaFadeDuration;
        };
    }

    Func NewScaleAction(float magnitude)
    {
        float t = 0;
        return (d) => 
        {
            t += d;
            // The pulse shrinks linearly from scalePulse × magnitude to 0. A base scale of 1,
            // scalePulse 0.5 and magnitude 1 start at 1.5 and settle at 1.
            var pulse = Mathf.Lerp(scalePulse, 0f, Mathf.Min(1, t / scalePulseDuration)) * magnitude;
            spriteRenderer.transform.localScale = Vector3.one * (baseScale + baseScale * pulse);
            return t >= scalePulseDuration;
        };
    }

    void Awake()
    {
        soul = GetComponent<SoulCollectable>();
        spriteRenderer.gameObject.SetActive(false);   
        baseScale = spriteRenderer.transform.localScale.x;     
    }

    IEnumerator Start()
    {
        // The Soul is created in SoulCollectable.Start, so subscribing waits a few frames' worth
        // of time until it exists.
        yield return new WaitForSeconds(Time.deltaTime * 4);
        soul.soul.OnStateChanged += OnStateChanged;
    }

    void OnStateChanged(Soul soul)
    {
        if (soul.CurrentState == SoulState.Collected)
        {
            if (particles != null)
                particles.Play();

            alphaAction = NewAlphaAction(0);
        }
    }

    void OnTriggerEnter(Collider other)
    {        
        // Only the first collector entered is tracked; others are ignored until OnTriggerExit
        // clears it.
        if (collector == null && soul.soul != null && soul.soul.CurrentState != SoulState.Collected)
        {
            collector = other.GetComponent<SoulCollector>();
            if (collector != null)
            {
                if (collector.State == SoulState.Collected)
                {
                    if (!spriteRenderer.gameObject.activeSelf)
                    {
                        // The sprite is activated at alpha 0 so the fade-in starts from invisible.
                        var color = spriteRenderer.color;
                        color.a = 0;
                        spriteRenderer.color = color;
                        spriteRenderer.gameObject.SetActive(true);
                    }
                    alphaAction = NewAlphaAction(1);
                }
                else if (collector.State == SoulState.Saved)
                {
                    // Removes only this component, so a soul near a Saved collector gets no more
                    // indicator updates.
                    Destroy(this);
                }
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.GetComponent<SoulCollector>() == collector)
        {
            collector = null;
            alphaAction = NewAlphaAction(0);
        }
    }

    void Update()
    {
        // Actions only advance while the sprite is active, so a fade started on a hidden sprite
        // waits.
        if (spriteRenderer != null && spriteRenderer.gameObject.activeSelf)
        {
            if (alphaAction != null && alphaAction(Time.deltaTime))
            {
                alphaAction = null;
                // A finished fade that ends nearly transparent deactivates the sprite.
                if (spriteRenderer.color.a < 0.1f)
                    spriteRenderer.gameObject.SetActive(false);
            }

            if (scaleAction != null && scaleAction(Time.deltaTime))
            {
                scaleAction = null;
            }
        }
    }

    void OnDestroy()
    {
        if (soul.soul != null)
            soul.soul.OnStateChanged -= OnStateChanged;
    }
}

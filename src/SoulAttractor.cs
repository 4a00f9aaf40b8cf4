/*
 * Collector that sets maxVelocity as the closeness velocity of any SoulWander staying inside its
 * trigger. Every physics step it also measures the distance to each soul it holds against
 * distanceThreshold.
 */
using UnityEngine;

public class SoulAttractor : SoulCollector
{
    public float maxVelocity = 1;
    public float distanceThreshold = 0.5f;

    void FixedUpdate()
    {
        foreach (SoulCollectable soul in collectedSouls)
        {
            var rigidbody = soul.GetComponent<Rigidbody>();
            var soulWander = soul.GetComponent<SoulWander>();
            var delta = transform.position - rigidbody.transform.position;
            if (delta.sqrMagnitude > distanceThreshold * distanceThreshold)
            {
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.GetComponent<SoulWander>())
        {
            other.GetComponent<SoulWander>().closenessVelocity = maxVelocity;
        }
    }
}

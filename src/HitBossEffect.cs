/*
 * Pooled particle hit effect that returns itself to the pool one second after each enable.
 */
using UnityEngine;

public class HitBossEffect : MonoBehaviour
{
    private Transform mTransform;
    private Vector3 posTemp;
    private ParticleSystem[] particleSystems;

    private void Awake()
    {
        particleSystems = GetComponentsInChildren<ParticleSystem>();
        mTransform = transform;
    }

    /// <summary>
    /// Applies one start color to all child particle systems gathered in Awake.
    /// </summary>
    private void SetColor(Color col)
    {
        for (int i = 0; i < particleSystems.Length; i++)
        {
            var main = particleSystems[i].main;
            main.startColor = new ParticleSystem.MinMaxGradient(col);
        }
    }

    private void OnEnable()
    {
        Invoke(nameof(Clear), 1);
    }

    private void Clear()
    {
        PoolManager.Clear<HitBossEffect>(this);
    }
}

using UnityEngine;

/// <summary>
/// Pooled particle burst; it returns itself to the pool one second after each enable.
/// </summary>
public class HitBossEffect : MonoBehaviour
{
    private Transform mTransform;
    private Vector3 posTemp;
    private ParticleSystem[] partiS;

    private void Awake()
    {
        partiS = GetComponentsInChildren<ParticleSystem>();
        mTransform = transform;
    }

    private void SetColor(Color col)
    {
        for (int i = 0; i < partiS.Length; i++)
        {
            var main = partiS[i].main;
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

/*
 * Pooled hit effect that returns itself to the pool when Clear is called.
 */
using UnityEngine;

public class RocketHitEnemy : MonoBehaviour {
    void Update () {

    }

    public void Clear () {
        PoolManager.Clear <RocketHitEnemy>(this);
    }
}

/*
 * Pooled falling star. Each enable picks a random fall speed and vertical stretch, and Update
 * moves it down until it passes y = -6, then returns it to the pool.
 */
using UnityEngine;

public class StarMoveEffect : MonoBehaviour
{
    Vector3 step = new Vector3(0, 0, 0);
    public float speedY;
    Transform mTransform;
    float yScale = 1;

    void Awake()
    {
        mTransform = transform;
    }

    void OnEnable()
    {
        speedY = Random.Range(8f, 12f);
        yScale = Random.Range(0.5f, 1f);

        if (mTransform != null)
        {
            mTransform.localScale = new Vector3(1, yScale, 1);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Shorter stars also fall slower: speed 10 at scale 0.5 moves 5 units per second.
        step.Set(0, -speedY * Time.deltaTime * yScale, 0);
        mTransform.position += step;

        if (mTransform.position.y < -6)
        {
            PoolManager.Clear<StarMoveEffect>(this);
        }
    }
}

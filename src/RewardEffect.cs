/*
 * Animates a pooled reward sprite from where it was earned to the top bar. SetReward sets the
 * sprite and start position, then starts GrowUp. GrowUp scales the sprite up and bounces it, then
 * starts MoveToTargetCoroutine. That coroutine flies the sprite along a sideways arc to the
 * matching top-bar icon and hands it back to PoolManager. All timing uses unscaled time, so a
 * paused Time.timeScale does not stop it.
 */
using UnityEngine;
using System.Collections;

public class RewardEffect : MonoBehaviour
{
    Transform mTransform;
    SpriteRenderer render;
    float timer = 0;

    void OnEnable()
    {
        timer = 0;
    }

    private void Awake()
    {
        // Caches what SetReward and both coroutines use, so SetReward must not be called before
        // Awake has run.
        mTransform = transform;
        render = GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// 리소스효과 초기 셋팅
    /// </summary>
    public void SetReward(Vector3 startPos, Sprite spr)
    {
        render.sprite = spr;
        mTransform.position = startPos;
        MoveToTarget();
    }

    public void MoveToTarget()
    {
        StartCoroutine(GrowUp());
    }

    /// <summary>
    /// 리소스가 커져
    /// </summary>
    IEnumerator GrowUp()
    {
        float t = 0;
        Vector3 startScale = new Vector3(1, 1, 1);
        Vector3 endScale = new Vector3(2, 2, 1);
        Vector3 endScale2 = new Vector3(1.7f, 1.7f, 1);

        while (t < 1)
        {
            // At a rate of 5 per second, growing from scale 1 to 2 takes about 0.2 s. Lerp clamps
            // t, so any overshoot past 1 ends exactly at 2.
            t += Time.unscaledDeltaTime * 5;
            mTransform.localScale = Vector3.Lerp(startScale, endScale, t);
            yield return null;
        }
        t = 0;
        while (t < 1)
        {
            // Two 0.1 s phases dip to 1.7 and return to 2, giving a small bounce.
            t += Time.unscaledDeltaTime * 10;
            mTransform.localScale = Vector3.Lerp(endScale, endScale2, t);
            yield return null;
        }
        t = 0;
        while (t < 1)
        {
            t += Time.unscaledDeltaTime * 10;
            mTransform.localScale = Vector3.Lerp(endScale2, endScale, t);
            yield return null;
        }

        // 바운스가 끝나면 재화표시바로 이동
        StartCoroutine(MoveToTargetCoroutine());

    }

    /// <summary>
    /// 재화표시바로 이동
    /// </summary>
    IEnumerator MoveToTargetCoroutine()
    {
        float t = 0;
        Vector3 startPos = transform.position;
        Vector3 endPos = TopBarControl.instance.bBack.transform.position;
        // Sprites are compared by reference. Any sprite other than the coin or crystal flies to
        // bBack.
        if (render.sprite == GameDefine.instance.sprCoin)
        {
            endPos = TopBarControl.instance.iCoinIcon.transform.position; // 골드 위치로
        }
        if (render.sprite == GameDefine.instance.sprCrystal)
        {
            endPos = TopBarControl.instance.iCrystalIcon.transform.position; // 젬 위치로
        }

        // 날라가는 방향 설정(랜덤)
        float height = UnityEngine.Random.Range(1.0f, 4f);

        // The step is fixed once from the current frame delta. At 60 fps it is 0.0167 to 0.033, so
        // the flight lasts about 30 to 60 frames.
        float tPlus = UnityEngine.Random.Range(Time.unscaledDeltaTime, Time.unscaledDeltaTime * 2);
        Vector3 startScale = new Vector3(1, 1, 1);
        Vector3 endScale = new Vector3(2, 2, 1);
        while (t < 1)
        {
            t += tPlus;
            Vector3 pos = Vector3.Lerp(startPos, endPos, t);
            if (render.sprite == GameDefine.instance.sprCoin)
            {
                // Clamp01 keeps the sine offset from turning negative on overshoot. The offset is
                // zero at both ends and equals height at t = 0.5, so coins bow right and others
                // bow left.
                pos.x += height * Mathf.Sin(Mathf.Clamp01(t) * Mathf.PI);
            }
            else
            {
                pos.x -= height * Mathf.Sin(Mathf.Clamp01(t) * Mathf.PI);
            }
            mTransform.position = pos;
            mTransform.localScale = Vector3.Lerp(endScale, startScale, t);

            yield return null;
        }
        // Returns this effect to the pool once it reaches the target.
        PoolManager.Clear<RewardEffect>(this);

    }

}

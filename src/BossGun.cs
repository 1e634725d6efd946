/*
 * Drives a boss's bullet patterns as an endless chain. Start waits two seconds and fires the first
 * entry of listShotModule, and Shot picks a pattern coroutine by the module's shotType. Each
 * pattern ends by calling OnShotWaveEnd, which advances shotWaveCount cyclically and calls Shot
 * again. Spiral patterns that run several coroutines at once schedule OnShotWaveEnd with Invoke
 * instead, timed to when their bullets finish. Bullets come from the pool by name and get the
 * module's sprite or a shared default, and waves can overlap while homing delays are still
 * pending.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossGun : MonoBehaviour
{
    /// <summary>
    /// Patterns fired in order, wrapping to the first after the last; at least one entry is needed
    /// because ShotCrt indexes entry 0.
    /// </summary>
    public List<BossShotModule> listShotModule;
    public int bossId;
    /// <summary>
    /// Centre of the gap left in ring patterns, in degrees; the ring patterns normalise it in place
    /// to 0..360 before use.
    /// </summary>
    [Range(0, 360)]
    public float _HoleCenterAngle = 180;
    /// <summary>
    /// Width of the gap in degrees, split evenly either side of the centre: 20 around 180 gives
    /// 170..190 inclusive.
    /// </summary>
    [Range(0, 360)]
    public float _HoleSize = 20;
    /// <summary>
    /// Index into listShotModule of the wave now running.
    /// </summary>
    int shotWaveCount = 0;

    /// <summary>
    /// Bullets of the current ring or n-way wave, cleared at the start of each; copied before the
    /// next wave starts so homing can still be applied to them afterwards.
    /// </summary>
    List<BossBullet> listBullet = new List<BossBullet>();

    void Start()
    {
        StartCoroutine(ShotCrt());
    }

    IEnumerator ShotCrt()
    {
        // The fixed two-second pause happens once; later waves follow each other directly through
        // OnShotWaveEnd.
        yield return new WaitForSeconds(2.0f);
        Shot(listShotModule[shotWaveCount]);
    }

    /// <summary>
    /// Dispatches one module to its pattern coroutine; coroutines run independently, so a new wave
    /// can start while older bullets or homing timers are still pending.
    /// </summary>
    void Shot(BossShotModule shotModule)
    {
        var wayCount = shotModule.wayCount;
        // Difficulty adds ways: a wayCount of 3 at difficultLevelCampaign 2 gives 4, and level 1
        // leaves it unchanged. Only the n-way, multi-spiral and multi-circle patterns read it.
        wayCount = wayCount + GameManager.difficultLevelCampaign - 1;

        switch (shotModule.shotType)
        {
            case BossShotType.LINEAR:
                StartCoroutine(ShotLiner(shotModule.bulletSpr, bossId, shotModule.bulletCount, shotModule.delayStartShot, shotModule.delayShot, shotModule.bulletSpeed, isHoming: shotModule.isHoming));
                break;
            case BossShotType.LINER_TARGET:
                StartCoroutine(ShotLiner(shotModule.bulletSpr, bossId, shotModule.bulletCount, shotModule.delayStartShot, shotModule.delayShot, shotModule.bulletSpeed, true, shotModule.isHoming));
                break;
            case BossShotType.CIRCLE_HOLE:
                StartCoroutine(CircleHoleShot(shotModule.bulletSpr, bossId, shotModule.bulletCount, shotModule.delayStartShot, shotModule.delayShot, shotModule.bulletSpeed, isHoming: shotModule.isHoming));
                break;
            case BossShotType.CIRCLE_HOLE_TARGET:
                StartCoroutine(CircleHoleShot(shotModule.bulletSpr, bossId, shotModule.bulletCount, shotModule.delayStartShot, shotModule.delayShot, shotModule.bulletSpeed, true, shotModule.isHoming));
                break;
            case BossShotType.NWAY:
                StartCoroutine(NwayShot(shotModule.bulletSpr, bossId, wayCount, shotModule.bulletInWayCount, shotModule.delayStartShot, shotModule.delayShot, shotModule.bulletSpeed, false, wayRot: shotModule.wayRot, isHoming: shotModule.isHoming));
                break;
            case BossShotType.SPIRAL:
                // The lone spiral passes callOnEnd true, so it chains the next wave itself.
                StartCoroutine(SpiralShot(shotModule.bulletSpr, bossId, shotModule.bulletCount, -90, shotModule.delayStartShot, shotModule.delayShot, shotModule.bulletSpeed, true, false));
                break;
            case BossShotType.SPIRAL_MULTI:
                // Start angles step by 7 before each spiral, so three ways start at -53, -46 and
                // -39.
                float startRot = -60;
                for (int i = 0; i < wayCount; i++)
                {
                    startRot += 7;
                    StartCoroutine(SpiralShot(shotModule.bulletSpr, bossId, shotModule.bulletCount, startRot, shotModule.delayStartShot, shotModule.delayShot, shotModule.bulletSpeed, false, false));
                }
                // The spirals pass callOnEnd false, so this one timer chains the next wave when
                // the last bullet's wait ends: delayShot 0.1, 30 bullets and delayStartShot 1 give
                // 4 seconds.
                Invoke("OnShotWaveEnd", shotModule.delayShot * (shotModule.bulletCount) + shotModule.delayStartShot);
                break;
            case BossShotType.SPIRAL_MULTI_WAVE:
                // Same 7-degree stepping from -20, first way at -13, but these spirals sway around
                // their start angle instead of turning.
                startRot = -20;
                for (int i = 0; i < wayCount; i++)
                {
                    startRot += 7;
                    StartCoroutine(SpiralShot(shotModule.bulletSpr, bossId, shotModule.bulletCount, startRot, shotModule.delayStartShot, shotModule.delayShot, shotModule.bulletSpeed, false, false, false, 7, true));
                }
                Invoke("OnShotWaveEnd", shotModule.delayShot * (shotModule.bulletCount) + shotModule.delayStartShot);
                break;
            case BossShotType.SPIRAL_NWAY:
                startRot = 0;
                for (int i = 0; i < wayCount; i++)
                {
                    // Ways are spread evenly round the circle: four ways start at 90, 180, 270 and
                    // 360.
                    startRot += 360f / wayCount;
                    StartCoroutine(SpiralShot(shotModule.bulletSpr, bossId, shotModule.bulletCount, startRot, shotModule.delayStartShot, shotModule.delayShot, shotModule.bulletSpeed, false, false));
                }
                Invoke("OnShotWaveEnd", shotModule.delayShot * (shotModule.bulletCount) + shotModule.delayStartShot);
                break;
            case BossShotType.SPIRAL_ROTATE:
                startRot = 0;
                for (int i = 0; i < wayCount; i++)
                {
                    startRot += 360f / wayCount;
                    // Same even spread, passing rotateMove with rotInc 1 on to each bullet.
                    StartCoroutine(SpiralShot(shotModule.bulletSpr, bossId, shotModule.bulletCount, startRot, shotModule.delayStartShot, shotModule.delayShot, shotModule.bulletSpeed, false, false, true, 1));
                }
                Invoke("OnShotWaveEnd", shotModule.delayShot * (shotModule.bulletCount) + shotModule.delayStartShot);
                break;
            case BossShotType.SPIRAL_ROTATE_BOUNCE:
                startRot = 0;
                for (int i = 0; i < wayCount; i++)
                {
                    startRot += 360f / wayCount;
                    // As above with rotInc 3 and isBounce set on each bullet.
                    StartCoroutine(SpiralShot(shotModule.bulletSpr, bossId, shotModule.bulletCount, startRot, shotModule.delayStartShot, shotModule.delayShot, shotModule.bulletSpeed, false, false, true, 3, false, true));
                }
                Invoke("OnShotWaveEnd", shotModule.delayShot * (shotModule.bulletCount) + shotModule.delayStartShot);
                break;
            case BossShotType.SPIRAL_NAWAY_MULTI:
                break;
            case BossShotType.NWAY_SIN:
                // Uses the default 7-degree spacing rather than the module's wayRot.
                StartCoroutine(NwayShot(shotModule.bulletSpr, bossId, wayCount, shotModule.bulletInWayCount, shotModule.delayStartShot, shotModule.delayShot, shotModule.bulletSpeed, false, isSinWave: true, isHoming: shotModule.isHoming));
                break;
            case BossShotType.RANDOM:
                // Only the count and start delay come from the module; speed and spacing are
                // random within RandomShot's own bounds.
                StartCoroutine(RandomShot(shotModule.bulletSpr, bossId, shotModule.bulletCount, shotModule.delayStartShot, false));
                break;
            case BossShotType.SIN:
                StartCoroutine(SinWaveShot(shotModule.bulletSpr, bossId, shotModule.bulletCount, shotModule.delayStartShot, shotModule.delayShot, shotModule.bulletSpeed, false));
                break;
            case BossShotType.SIN_TARGET:
                StartCoroutine(SinWaveShot(shotModule.bulletSpr, bossId, shotModule.bulletCount, shotModule.delayStartShot, shotModule.delayShot, shotModule.bulletSpeed, true));
                break;
            case BossShotType.MOVE_TO_PLAYER:
                StartCoroutine(MoveToPlayerShot(shotModule.bulletSpr, bossId, shotModule.bulletCount, shotModule.delayStartShot, shotModule.delayShot, shotModule.bulletSpeed));
                break;
            case BossShotType.MULTI_CIRCLE:
                StartCoroutine(MultiCircleShot(shotModule.bulletSpr, bossId, shotModule.delayStartShot, shotModule.delayShot, wayCount, shotModule.bulletInWayCount, shotModule.bulletSpeed));
                break;
            case BossShotType.MULTI_CIRCLE_ROTATE:
                StartCoroutine(MultiCircleShot(shotModule.bulletSpr, bossId, shotModule.delayStartShot, shotModule.delayShot, wayCount, shotModule.bulletInWayCount, shotModule.bulletSpeed, true));
                break;
            case BossShotType.MULTI_CIRCLE_SIN:
                StartCoroutine(MultiCircleShot(shotModule.bulletSpr, bossId, shotModule.delayStartShot, shotModule.delayShot, wayCount, shotModule.bulletInWayCount, shotModule.bulletSpeed, false, 0, true));
                break;
            case BossShotType.RANDOM_360:
                StartCoroutine(Random360Shot(shotModule.bulletSpr, bossId, shotModule.delayStartShot, shotModule.bulletCount, shotModule.delayShot, shotModule.bulletSpeed, isHoming: shotModule.isHoming));
                break;
            case BossShotType.CIRCLE_HOLE_HOMING:
                // Passes isHoming true whatever the module's isHoming says, so this ring always
                // homes after its delay.
                StartCoroutine(CircleHoleShot(shotModule.bulletSpr, bossId, shotModule.bulletCount, shotModule.delayStartShot, shotModule.delayShot, shotModule.bulletSpeed, false, true));
                break;
        }
    }

    /// <summary>
    /// Advances to the next module, wrapping to 0 after the last, and fires it at once; patterns
    /// reach this either directly or through an Invoke, which keeps the chain going.
    /// </summary>
    void OnShotWaveEnd()
    {
        if (shotWaveCount < listShotModule.Count - 1)
        {
            shotWaveCount++;
        }
        else
        {
            shotWaveCount = 0;
        }
        Shot(listShotModule[shotWaveCount]);
    }

    /// <summary>
    /// Fires bulletCount bullets one at a time from the boss at rotation 0, delayShot apart, then
    /// chains the next wave.
    /// </summary>
    IEnumerator ShotLiner(Sprite bulletSpr, int bossId, int bulletCount, float delayStartShot, float delayShot, float speed, bool target = false, bool isHoming = false)
    {
        yield return new WaitForSeconds(delayStartShot);

        // The count drops only when the pool returns a bullet, so a failed spawn is retried after
        // delayShot and the wave lasts until bulletCount bullets are out.
        int bulletsLeft = bulletCount;
        float homingDistance = 8;
        while (bulletsLeft > 0)
        {
            BossBullet bullet = PoolManager.Spawn<BossBullet>("BossBullet",
                transform.position, Quaternion.Euler(0, 0, 0));
            if (bullet != null)
            {
                if (bulletSpr != null)
                {
                    bullet.render.sprite = bulletSpr;
                }
                else
                {
                    bullet.render.sprite = GameDefine.instance.defaultBossBulletSpr;
                }

                if (target) bullet.SetBullet(bossId, speed, 0, true);
                else bullet.SetBullet(bossId, speed, 0);
                bulletsLeft--;

                if (isHoming)
                {
                    // Homing starts after homingDistance / (speed / 2) seconds: at speed 4 that is
                    // 8 / 2 = 4 seconds.
                    bullet.Invoke("SetHoming", homingDistance / (speed / 2));
                }
            }
            yield return new WaitForSeconds(delayShot);
        }

        OnShotWaveEnd();
    }

    /// <summary>
    /// Fires one ring of bulletCount bullets evenly spaced from 0 degrees, skipping those inside
    /// the hole, then chains the next wave and can home the ring a second later.
    /// </summary>
    IEnumerator CircleHoleShot(Sprite bulletSpr, int bossId, int bulletCount, float delayStartShot, float delayShot, float speed, bool target = false, bool isHoming = false)
    {
        yield return new WaitForSeconds(delayStartShot);



        // Bullet angles run from 0 up to 360 - eachAngle and are compared without wrapping, so
        // only the part of the hole inside 0..360 removes bullets.
        _HoleCenterAngle = Get360Angle(_HoleCenterAngle);
        float angleMin = _HoleCenterAngle - _HoleSize / 2;
        float angleMax = _HoleCenterAngle + _HoleSize / 2;
        // With 36 bullets each step is 10 degrees; a hole of 170..190 drops the bullets at 170,
        // 180 and 190, leaving 33.
        float eachAngle = 360f / bulletCount;

        // Reset so the copy taken below holds only this ring's bullets.
        listBullet.Clear();

        for (int i = 0; i < bulletCount; i++)
        {
            float bulletRot = eachAngle * i;
            if (angleMin > bulletRot || bulletRot > angleMax)
            {
                BossBullet bullet = PoolManager.Spawn<BossBullet>("BossBullet",
                    transform.position, Quaternion.Euler(0, 0, bulletRot));

                if (bullet != null)
                {
                    if (bulletSpr != null)
                    {
                        bullet.render.sprite = bulletSpr;
                    }
                    else
                    {
                        bullet.render.sprite = GameDefine.instance.defaultBossBulletSpr;
                    }

                    listBullet.Add(bullet);

                    if (bullet == null) break;

                    bullet.SetBullet(bossId, speed, bulletRot);
                }
            }
        }
        // The next wave starts before homing is applied, so the one-second homing delay overlaps
        // the next pattern; this ring's bullets are kept aside for it.
        List<BossBullet> ringBullets = new List<BossBullet>(listBullet);
        OnShotWaveEnd();

        if (isHoming)
        {
            yield return new WaitForSeconds(1);
            for (int i = 0; i < ringBullets.Count; i++)
            {
                ringBullets[i].SetHoming();
            }
        }
    }

    /// <summary>
    /// Fires bulletInWay bursts, delayShot apart, each a fan of wayCount bullets centred on 0
    /// degrees, then chains the next wave and can home the collected bullets.
    /// </summary>
    IEnumerator NwayShot(Sprite bulletSpr, int bossId, int wayCount, int bulletInWay, float delayStartShot, float delayShot, float speed, bool target, bool isSinWave = false, float wayRot = 7, bool isHoming = false)
    {
        yield return new WaitForSeconds(delayStartShot);
        int burstsLeft = bulletInWay;

        // Cleared once, so listBullet gathers every burst of this wave and all of them are homed
        // at the end.
        listBullet.Clear();
        while (burstsLeft > 0)
        {
            for (int i = 0; i < wayCount; i++)
            {

                // Centres the fan with wayRot between neighbours: three ways at 7 degrees give
                // -10.5 + 3.5 + i * 7, that is -7, 0 and 7.
                var wayAngle = -(wayCount * wayRot) / 2 + i * wayRot + wayRot / 2;

                BossBullet bullet = PoolManager.Spawn<BossBullet>("BossBullet",
                    transform.position, Quaternion.Euler(0, 0, wayAngle));
                if (bullet != null)
                {
                    if (bulletSpr != null)
                    {
                        bullet.render.sprite = bulletSpr;
                    }
                    else
                    {
                        bullet.render.sprite = GameDefine.instance.defaultBossBulletSpr;
                    }

                    listBullet.Add(bullet);
                    if (target) bullet.SetBullet(bossId, speed, 0, true);
                    else bullet.SetBullet(bossId, speed, 0);

                    if (isSinWave)
                    {
                        bullet.SetSinBullet();
                    }
                }
            }

            yield return new WaitForSeconds(delayShot);
            burstsLeft--;
        }

        // Copied before chaining because the next n-way or ring wave clears listBullet.
        List<BossBullet> burstBullets = new List<BossBullet>(listBullet);
        OnShotWaveEnd();

        if (isHoming)
        {
            // Homing waits 7 / (speed / 2) seconds after the last burst: speed 4 gives 3.5
            // seconds.
            yield return new WaitForSeconds(7 / (speed / 2));
            for (int i = 0; i < burstBullets.Count; i++)
            {
                burstBullets[i].SetHoming();
            }
        }

    }

    /// <summary>
    /// Sprays bulletCount bullets one by one in a forward cone with random speeds and random gaps,
    /// then chains the next wave.
    /// </summary>
    IEnumerator RandomShot(Sprite bulletSpr, int bossId, int bulletCount, float delayStartShot, bool target)
    {
        float randomSpeedMin = 7;
        float randomSpeedMax = 10;
        float randomDelayMin = 0.01f;
        float randomDelayMax = 0.1f;
        yield return new WaitForSeconds(delayStartShot);

        {
            for (int i = 0; i < bulletCount; i++)
            {
                // Integer arguments select Unity's int overload, so the angle is a whole number
                // from -45 to 44.
                float randomRot = Random.Range(-45, 45);
                // Float ranges include both ends: speed 7..10 and gap 0.01..0.1 seconds.
                float randomSpeed = Random.Range(randomSpeedMin, randomSpeedMax);
                float randomShotDelay = Random.Range(randomDelayMin, randomDelayMax);
                BossBullet bullet = PoolManager.Spawn<BossBullet>("BossBullet", transform.position, Quaternion.Euler(0, 0, randomRot));
                if (bullet != null)
                {
                    if (bulletSpr != null)
                    {
                        bullet.render.sprite = bulletSpr;
                    }
                    else
                    {
                        bullet.render.sprite = GameDefine.instance.defaultBossBulletSpr;
                    }

                    bullet.SetBullet(bossId, randomSpeed, 0);
                }

                yield return new WaitForSeconds(randomShotDelay);
            }
        }

        OnShotWaveEnd();
    }

    /// <summary>
    /// Fires bulletCount bullets one at a time, delayShot apart, changing the aim each shot;
    /// callOnEnd decides whether it chains the next wave, which the multi-way callers do with their
    /// own timer.
    /// </summary>
    IEnumerator SpiralShot(Sprite bulletSpr, int bossId, int bulletCount, float startRot, float delayStartShot, float delayShot, float speed, bool callOnEnd, bool target, bool isRotateMove = false, float rotInc = 0, bool isWave = false, bool isBounce = false)
    {
        yield return new WaitForSeconds(delayStartShot);
        float rot = startRot;
        float t = 0;
        {
            for (int i = 0; i < bulletCount; i++)
            {
                if (isWave)
                {
                    // t steps 0.3 radians a shot, so the aim sways up to 20 degrees either side of
                    // startRot, one full sway about every 21 shots.
                    t += 0.3f;
                    rot = startRot + 20f * Mathf.Sin(t);
                }
                else
                {
                    // Rotation advances before the first shot, so from -90 the bullets go out at
                    // -80, -70, -60 and on.
                    rot += 10;
                }

                BossBullet bullet = PoolManager.Spawn<BossBullet>("BossBullet",
                    transform.position, Quaternion.Euler(0, 0, rot));
                if (bullet != null)
                {
                    if (bulletSpr != null)
                    {
                        bullet.render.sprite = bulletSpr;
                    }
                    else
                    {
                        bullet.render.sprite = GameDefine.instance.defaultBossBulletSpr;
                    }

                    // The aim angle is passed on together with the turn and bounce options for the
                    // bullet to use.
                    bullet.SetBullet(bossId, speed, rot, rotateMove: isRotateMove, rotInc: rotInc, isBounce: isBounce);
                }

                yield return new WaitForSeconds(delayShot);
            }
        }
        if (callOnEnd)
        {
            OnShotWaveEnd();
        }
    }

    /// <summary>
    /// Fires bulletCount bullets at rotation 0, delayShot apart, calling SetSinBullet on each after
    /// setup, then chains the next wave; target goes straight to SetBullet.
    /// </summary>
    IEnumerator SinWaveShot(Sprite bulletSpr, int bossId, int bulletCount, float delayStartShot, float delayShot, float speed, bool target)
    {
        yield return new WaitForSeconds(delayStartShot);

        {
            for (int i = 0; i < bulletCount; i++)
            {
                BossBullet bullet = PoolManager.Spawn<BossBullet>("BossBullet",
                    transform.position, Quaternion.Euler(0, 0, 0));
                if (bullet != null)
                {
                    if (bulletSpr != null)
                    {
                        bullet.render.sprite = bulletSpr;
                    }
                    else
                    {
                        bullet.render.sprite = GameDefine.instance.defaultBossBulletSpr;
                    }

                    bullet.SetBullet(bossId, speed, 0, target);
                    bullet.SetSinBullet();
                }

                yield return new WaitForSeconds(delayShot);
            }
        }

        OnShotWaveEnd();
    }

    /// <summary>
    /// Same cadence as the sine pattern, but each bullet gets SetMoveToPlayer after SetBullet.
    /// </summary>
    IEnumerator MoveToPlayerShot(Sprite bulletSpr, int bossId, int bulletCount, float delayStartShot, float delayShot, float speed)
    {
        yield return new WaitForSeconds(delayStartShot);

        {
            for (int i = 0; i < bulletCount; i++)
            {
                BossBullet bullet = PoolManager.Spawn<BossBullet>("BossBullet",
                    transform.position, Quaternion.Euler(0, 0, 0));
                if (bullet != null)
                {
                    if (bulletSpr != null)
                    {
                        bullet.render.sprite = bulletSpr;
                    }
                    else
                    {
                        bullet.render.sprite = GameDefine.instance.defaultBossBulletSpr;
                    }

                    bullet.SetBullet(bossId, speed, 0);
                    bullet.SetMoveToPlayer();
                }

                yield return new WaitForSeconds(delayShot);
            }
        }

        OnShotWaveEnd();
    }

    /// <summary>
    /// Fires bulletInWay rings of way bullets, delayShot apart, each with the hole cut out as in
    /// CircleHoleShot, then chains the next wave; isRotate and rotInc go to every bullet.
    /// </summary>
    IEnumerator MultiCircleShot(Sprite bulletSpr, int bossId, float delayStartShot, float delayShot, int way, int bulletInWay, float speed, bool isRotate = false, float rotInc = 1, bool isSinWave = false)
    {
        yield return new WaitForSeconds(delayStartShot);

        {
            for (int k = 0; k < bulletInWay; k++)
            {
                // Read again for every ring, so changes to the hole fields between rings take
                // effect on the next ring.
                _HoleCenterAngle = Get360Angle(_HoleCenterAngle);
                float angleMin = _HoleCenterAngle - _HoleSize / 2;
                float angleMax = _HoleCenterAngle + _HoleSize / 2;
                // With way 12 the step is 30 degrees; a 20-degree hole at 180 removes only the 180
                // bullet, leaving 11 per ring.
                float eachAngle = 360f / way;
                for (int i = 0; i < way; i++)
                {
                    float bulletRot = eachAngle * i;
                    if (angleMin > bulletRot || bulletRot > angleMax)
                    {
                        BossBullet bullet = PoolManager.Spawn<BossBullet>("BossBullet",
                        transform.position, Quaternion.Euler(0, 0, bulletRot));

                        if (bullet != null)
                        {
                            if (bulletSpr != null)
                            {
                                bullet.render.sprite = bulletSpr;
                            }
                            else
                            {
                                bullet.render.sprite = GameDefine.instance.defaultBossBulletSpr;
                            }

                            if (bullet == null) break;

                            bullet.SetBullet(bossId, speed, bulletRot, false, isRotate, rotInc);
                        }
                    }
                }

                yield return new WaitForSeconds(delayShot);

            }

        }

        OnShotWaveEnd();
    }

    /// <summary>
    /// Sprays bulletCount bullets in any direction with random speed and gaps; speed is spread 5
    /// either side of the module's bulletSpeed, and gaps run from 0.01 up to its delayShot.
    /// </summary>
    IEnumerator Random360Shot(Sprite bulletSpr, int bossId, float delayStartShot, int bulletCount, float delayShotMax = 0.1f, float speedMax = 4, bool isHoming = false)
    {
        // With bulletSpeed 4 the speed range is -1 to 9.
        float randomSpeedMin = speedMax - 5;
        float randomSpeedMax = speedMax + 5;
        float randomDelayMin = 0.01f;
        float randomDelayMax = delayShotMax;
        yield return new WaitForSeconds(delayStartShot);

        {
            for (int i = 0; i < bulletCount; i++)
            {
                // Int overload: whole degrees from -360 to 359, which covers the circle twice.
                float randomRot = Random.Range(-360, 360);
                float randomSpeed = Random.Range(randomSpeedMin, randomSpeedMax);
                float randomShotDelay = Random.Range(randomDelayMin, randomDelayMax);
                BossBullet bullet = PoolManager.Spawn<BossBullet>("BossBullet", transform.position, Quaternion.Euler(0, 0, randomRot));
                if (bullet != null)
                {
                    if (bulletSpr != null)
                    {
                        bullet.render.sprite = bulletSpr;
                    }
                    else
                    {
                        bullet.render.sprite = GameDefine.instance.defaultBossBulletSpr;
                    }

                    bullet.SetBullet(bossId, randomSpeed, 0);

                    if (isHoming)
                    {
                        // Each bullet homes a fixed 2 seconds after it is fired, whatever its
                        // speed.
                        bullet.Invoke("SetHoming", 2);
                    }
                }

                yield return new WaitForSeconds(randomShotDelay);
            }
        }

        OnShotWaveEnd();
    }

    /// <summary>
    /// Wraps an angle into 0..360 by whole turns: 360 itself stays 360, -30 becomes 330 and 725
    /// becomes 5.
    /// </summary>
    public static float Get360Angle(float angle)
    {
        while (angle < 0) angle += 360;
        while (360 < angle) angle -= 360;
        return angle;
    }
}

/// <summary>
/// Inspector settings for one wave, read by BossGun.Shot; which fields matter depends on shotType.
/// </summary>
[System.Serializable]
public class BossShotModule
{
    public Sprite bulletSpr;
    public BossShotType shotType;
    public float delayStartShot;
    public float delayShot;
    /// <summary>
    /// Base number of ways before difficulty is added.
    /// </summary>
    public int wayCount;
    public int bulletCount;
    /// <summary>
    /// Bursts for n-way patterns and rings for multi-circle patterns.
    /// </summary>
    public int bulletInWayCount;
    /// <summary>
    /// Passed on as a float speed; Random360Shot also uses it as the centre of its speed range.
    /// </summary>
    public int bulletSpeed;
    public int multiCount;
    /// <summary>
    /// Angle in degrees between neighbouring ways in the NWAY pattern.
    /// </summary>
    public float wayRot = 7;
    public bool isHoming;
}

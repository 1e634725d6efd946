/*
 * Moves a flying enemy with DOTween. StartFly copies its settings from an EnemyObject, and
 * startFly resets earlier tweens and invokes, then sends the enemy along its path. When the path
 * ends, EndMove turns on the chosen follow-ups: chasing the player, arming a jump on hit, or timed
 * jumps at the player. Each jump lands on the player and tweens back to the saved local position.
 * EndMoveLocal then re-arms the same follow-ups, so the jumps repeat. Stun and StopMove pause the
 * transform's tweens, and disabling kills them all; eObj must be set by StartFly first, because
 * startFly reads eObj.typeEnemy.
 */
using DG.Tweening;
using UnityEngine;

public class EnemyFly : MonoBehaviour
{
    public Vector3[] paths;
    public bool loopPath;
    public bool isCuver;
    public float durationMove;
    public bool hitTofly;
    public float durationHit;
    public bool jumpToChar;
    public float delayJump;
    public bool moveToChar;
    public float durationMoveToChar;

    public bool newType;
    public float delayTimeStart;
    public float flyEndless;
    public float delayFlyEndless;

    bool checkStun;
    bool startCheckStun;
    Vector3 localPos;
    Transform mTransform;
   
    bool checkHit;
    Collider2D col;
    EnemyObject eObj;
    Rigidbody2D rig;
    PathType pathType;
    public bool isMoving;
    private void Awake()
    {
        mTransform = transform;
        rig = GetComponent<Rigidbody2D>();
    }

    public void StartFly(EnemyObject ene)
    {
        eObj = ene;
        startFly(ene.paths, ene.loopPath, ene.isCuver, ene.durationMove, ene.hitTofly, ene.durationHit, ene.jumpToChar, ene.delayJump, ene.moveToChar, ene.durationMoveToChar, ene.newType, ene.delayTimeStart, ene.flyEndless, ene.flyEndless);
    }

    public void startFly(Vector3[] paths, bool loopPath, bool isCuver, float durationMove, bool hitTofly, float durationHit, bool jumpToChar, float delayJump,
        bool moveToChar, float durationMoveToChar, bool newType, float delayTimeStart, float flyEndless = 0f, float timedelayFlyEndless = 5f)
    {
        // Kills tweens and pending Jump, MoveToChar and pMoveLoop invokes from an earlier run, so
        // they cannot act on the new path.
        mTransform.DOKill();
        CancelInvoke();
        checkHit = false;
        this.paths = paths;
        this.delayTimeStart = delayTimeStart;
        this.loopPath = loopPath;
        this.isCuver = isCuver;
        this.durationMove = durationMove;
        this.hitTofly = hitTofly;
        this.durationHit = durationHit;
        this.jumpToChar = jumpToChar;
        this.delayJump = delayJump;
        this.moveToChar = moveToChar;
        this.durationMoveToChar = durationMoveToChar;
        this.newType = newType;
        this.flyEndless = flyEndless;
        delayFlyEndless = timedelayFlyEndless;
        startCheckStun = false;
        // Needs at least one point; snapping to it first makes DOPath start from the first
        // waypoint.
        mTransform.position = paths[0];
        Move();
        if (eObj.typeEnemy == 10)
        {
            // Type 10 enemies start swaying once durationMove + delayTimeStart has passed.
            Invoke("pMoveLoop", durationMove + delayTimeStart);
        }

    }

    public void MoveLoop(float time)
    {

    }

    void pMoveLoop()
    {
        // For type 10 at x 0, the enemy moves to -2.5 over half of a random 5–7 s duration, then
        // yoyos between -2.5 and 2.5 with linear easing.
        float duration = 2;

        float x1 = mTransform.position.x - 0.5f;
        float x2 = mTransform.position.x + 0.5f;
        if (eObj.typeEnemy == 10)
        {
            x1 = mTransform.position.x - 2.5f;
            x2 = mTransform.position.x + 2.5f;
            duration = UnityEngine.Random.Range(5f, 7f);
        }
                 
        mTransform.DOMoveX(x1, duration / 2).SetUpdate(false).OnComplete(() =>
        {
            mTransform.DOMoveX(x2, duration).SetUpdate(false).SetLoops(9999, LoopType.Yoyo).SetEase(Ease.Linear);
        });

       
    }

    void Move()
    {
        isMoving = true;
        pathType = PathType.Linear;
        if (isCuver)
        {
            pathType = PathType.CatmullRom;
        }

        if (loopPath)
        {
            // The path restarts for 1000 loops, so EndMove runs only after all of them.
            // PathMode.Ignore applies no orientation along the path.
            mTransform.DOPath(paths, durationMove, pathType, PathMode.Ignore).SetEase(Ease.Linear).SetLoops(1000, LoopType.Restart).OnComplete(EndMove).SetUpdate(false);
        }
        else
        {
            mTransform.DOPath(paths, durationMove, pathType, PathMode.Ignore).SetEase(Ease.Linear).OnComplete(EndMove).SetUpdate(false);
        }
    }

    void EndMove()
    {
        isMoving = false;
        // A two-point path with equal x values removes the enemy through Enemy.Destroy2(false).
        // The follow-up steps below still run.
        if (paths.Length == 2 && paths[0].x == paths[1].x)
        {
            GetComponent<Enemy>().Destroy2(false);
        }

        startCheckStun = true;
        if (moveToChar)
        {
            MoveToChar();
        }
        if (hitTofly)
        {
            checkHit = true;
        }
        if (jumpToChar)
        {
            Invoke("Jump", delayJump);
        }
        // With flyEndless 4, the first jump comes 5 s after the path ends. EndMoveLocal then
        // schedules each later jump 4 s after the return.
        if (flyEndless > 0)
        {
            Invoke("Jump", flyEndless + 1);
        }
    }


    void MoveToChar()
    {
        isMoving = true;

        PlayerController player = PlayerController.Instance;
        if (player != null)
        {
            // The enemy hovers 3 units above the player with up to ±0.8 of random x. If the player
            // is at y 4, the target of 7 is above 6.4, so it becomes 6.2.
            if (newType)
            {
                Vector3 targetPos = player.transform.position;
                targetPos.y = targetPos.y + 3;

                if (targetPos.y > 6.4f)
                {
                    targetPos.y = 6.2f;
                }

                targetPos.x = targetPos.x + UnityEngine.Random.Range(-0.8f, 0.8f);

                // The int Random.Range(-1, 1) returns -1 or 0, so each leg is 0 or 1 s shorter.
                // OnComplete calls MoveToChar again, so the chase repeats.
                mTransform.DOMove(targetPos, durationMoveToChar + UnityEngine.Random.Range(-1, 1)).SetEase(Ease.InOutQuad).SetUpdate(false).OnComplete(MoveToChar);
            }
            else
            {
                mTransform.DOMove(player.transform.position, durationMoveToChar + UnityEngine.Random.Range(-1, 1)).SetEase(Ease.Linear).SetUpdate(false).OnComplete(MoveToChar);
            }

        }
        else
        {
            // Without a player, it tries again in 3 seconds.
            Invoke("MoveToChar", 3f);
        }
    }



    public void Jump()
    {
        isMoving = true;
        localPos = mTransform.localPosition;
        PlayerController player = PlayerController.Instance;
        if (player != null)
        {
            // Duration = durationHit × (1 + CardSnowEnemy/10 − (2·difficulty+1)/10). With
            // durationHit 2, no card and difficulty 1, that is 2 − 0.6 = 1.4 s. If there is no
            // player, isMoving stays true and no return is set up.
            mTransform.DOJump(player.transform.position, mTransform.position.y + 1, 1, durationHit + durationHit * PlayerPrefs.GetInt("CardSnowEnemy", 0) / 10f - (GameManager.difficultLevelCampaign * 2 + 1) / 10f * durationHit).SetUpdate(false).SetEase(Ease.OutSine).OnComplete(EndJump);
        }
    }

    public void StopMove()
    {
        mTransform.DOPause();
    }

    /// <summary>
    /// Ignored while already stunned, so repeated stuns do not stack or extend the pending
    /// CancelStun.
    /// </summary>
    public void Stun(float delay)
    {
        if (checkStun)
        {
            return;
        }
        mTransform.DOPause();
        checkStun = true;
        Invoke("CancelStun", delay);
    }

    public void CancelStun()
    {
        // DOPlay resumes every paused tween on the transform, including ones paused by StopMove.
        mTransform.DOPlay();
        checkStun = false;
    }


    void EndJump()
    {
        // Returns to the local position saved in Jump over 1 s before re-arming.
        mTransform.DOLocalMove(localPos, 1).SetUpdate(false).OnComplete(() =>
        {
            EndMoveLocal();
        });
    }

    void EndMoveLocal()
    {
        isMoving = false;

        if (jumpToChar)
        {
            Invoke("Jump", delayJump);
        }
        if (hitTofly)
        {
            checkHit = true;
        }
        if (flyEndless > 0)
        {
            Invoke("Jump", flyEndless);
        }
    }
    /// <summary>
    /// Works only while hitTofly is armed. Clearing checkHit stops further hits from restarting the
    /// jump until EndMoveLocal arms it again.
    /// </summary>
    public void TakeDmg()
    {
        if (!checkHit)
        {
            return;
        }
        Jump();
        checkHit = false;
    }

    void OnDisable()
    {
        StopMove();
        mTransform.DOKill();
        CancelInvoke();
    }
}

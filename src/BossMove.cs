/*
 * Moves a boss into place, then keeps it moving with DOTween tweens chained through OnComplete.
 * After a 2-second delay it glides to the shared boss start point, then either hops between listed
 * waypoints at random or, in the other mode, sweeps side to side, or traces a small square if it
 * is a miniboss.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
public class BossMove : MonoBehaviour {

	public Transform startPoint;
	public float speed;
	/// <summary>
	/// Half-width of the side-to-side sweep, in world units around the start point.
	/// </summary>
	public float coutMove;
	float x1;
	float x2;
	public bool miniboss;
    public bool NewBossMove;
    public List<Transform> listtranform = new List<Transform>();
    List<Vector3> listvector = new List<Vector3>();
    private float lapStartX;
    private float lapStartY;

    public int CountPoint;
    public int BeforePoint;
    public int CurrrentPoint;

    private Transform mTransform;
	void Awake() {

        // Waypoint positions are copied once here, so later changes to those transforms do not
        // change the route; NewMove needs at least one.
        CountPoint = listtranform.Count;

        for (int i = 0; i< CountPoint; i++)
        {
             listvector.Add(listtranform[i].position);
        }

        mTransform = transform;
		startPoint =GameDefine.instance.bossStartPoint;

    }

	void Start () {
		
		// Used as the entry tween's duration in seconds; 0 falls back to 3.
		if (speed == 0) {
			speed = 3;
		}

        if (!NewBossMove)
        {
            // Sweep limits: a start x of 0 and coutMove 2 give x1 = 2 and x2 = -2.
            x1 = startPoint.position.x + coutMove;
            x2 = startPoint.position.x - coutMove;
            mTransform.DOMove(startPoint.position, speed).SetDelay(2).SetEase(Ease.OutQuint).OnComplete(Move).SetUpdate(false);
        }
        else
        {
            mTransform.DOMove(startPoint.position, speed).SetDelay(2).SetEase(Ease.OutQuint).OnComplete(NewMove).SetUpdate(false);
        }
	}

    void NewMove()
    {
        // Picks a new point different from the last one; a single point is taken again.
        // BeforePoint starts at 0, so with more points the first pick is never point 0.
        do
        {
            CurrrentPoint = UnityEngine.Random.Range(0, CountPoint);
        } while (CurrrentPoint == BeforePoint && CountPoint > 1);
     
        BeforePoint = CurrrentPoint;
       
        // Each hop takes a fixed 2 seconds whatever the distance.
        mTransform.DOMove(listvector[CurrrentPoint], 2).SetEase(Ease.OutCubic).OnComplete(NewMove).SetUpdate(false);

    }
	void Move()
	{
	if(miniboss)
		{
			// The square's corner is re-read each lap, so the square starts wherever the boss is.
			lapStartX = mTransform.position.x;
			lapStartY = mTransform.position.y;

			move2_1 ();
		}
		else{
			mTransform.DOMoveX(x1,3).SetEase(Ease.Linear).SetUpdate(false).OnComplete(Move2);
		}
	}
  

	void  Move2 ()
	{

       // Full sweeps take 6 seconds, twice the 3-second first half-sweep.
       mTransform.DOMoveX(x2,6).SetEase(Ease.Linear).SetUpdate(false).OnComplete(Move3);
    }

	void Move3()
	{
        mTransform.DOMoveX(x1,6).SetEase(Ease.Linear).SetUpdate(false).OnComplete(Move2);
		        
    }

	void move2_1()
	{
		// Square of side 1 unit, traced right, up, left and down at 1.5 seconds each before Move
		// starts the next lap.
		mTransform.DOMoveX(lapStartX+1,1.5f).SetEase(Ease.Linear).SetUpdate(false). OnComplete(move2_2);
	}

	void move2_2()
	{
		mTransform.DOMoveY (lapStartY + 1, 1.5f).SetEase(Ease.Linear).SetUpdate(false).OnComplete(move2_3);
	
	}

	void move2_3()
	{
		mTransform.DOMoveX(lapStartX,1.5f).SetEase(Ease.Linear).SetUpdate(false).OnComplete(move2_4);
    }

	void move2_4(){

		mTransform.DOMoveY (lapStartY,1.5f).SetEase(Ease.Linear).SetUpdate(false).OnComplete(Move);
    }
}

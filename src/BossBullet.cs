/*
 * Moves a pooled boss projectile in one of several patterns and returns it to the pool when it
 * leaves the play area or its pattern ends. SetBullet sets the speed from the difficulty and fires
 * the bullet either straight or at the player, and can start a spinning RotateMove. SetSinBullet,
 * SetMoveToPlayer and SetHoming start the other patterns. Destroy2 is the exit path, stopping
 * coroutines and physics before pooling.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BossBullet : MonoBehaviour
{
	public Rigidbody2D mRigidbody2D;
	public Transform mTransform;
	float sec;
	int bossId;
	float x;
	float y;
	float speed;
	public SpriteRenderer render;

	void Awake()
	{
		render = GetComponent<SpriteRenderer>();
		mRigidbody2D = GetComponent<Rigidbody2D>();
		mTransform = transform;
	}

	public void SetBullet(int bossId, float _speed = 1f, float angle = 0f, bool haveTarget = false, bool rotateMove = false, float rotInc = 1f, bool isBounce = false)
	{
		// Example: a base speed of 3 on difficulty 2 gives 3 + 4 - 2 = 5, and the bullet then
		// travels at half of that, 2.5.
		speed = _speed + 2 * GameManager.difficultLevelCampaign - 2f;
		this.bossId = bossId;
		if (!haveTarget)
			mRigidbody2D.velocity = mTransform.up * -1 * speed * 0.5f;
		else
		{
			mRigidbody2D.velocity = (Player.Instance.transform.position - mTransform.position).normalized * (speed * 0.5f);
            //add rotate
            Vector2 direction = mRigidbody2D.velocity;
            // Adding 90 degrees turns the sprite so its local down axis faces the direction of
            // travel, matching the straight shot, which moves along -up.
            float rotAngle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg + 90;
            transform.rotation = Quaternion.AngleAxis(rotAngle, Vector3.forward);
		}

		if (rotateMove)
		{
			StartCoroutine (RotateMove (speed, rotInc, isBounce));
		}
	}

	public void SetSinBullet()
	{
		mRigidbody2D.velocity = new Vector2(0, 0);
		StartCoroutine(SinMovement());
	}

	public void SetMoveToPlayer()
	{
		StartCoroutine(MoveToPlayer());
	}

	IEnumerator MoveToPlayer()
	{
		float timeMax = 4;
		float t = 0;

		while (t < timeMax)
		{
			t += Time.deltaTime;
			Vector2 dir = (Player.Instance.transform.position - mTransform.position).normalized;
			mRigidbody2D.velocity = dir * 3f;

			yield return null;
		}

		Destroy2(false);
	}

	public void SetHoming()
	{
		mRigidbody2D.velocity = mTransform.up * speed*0.5f;
	}

	IEnumerator RotateMove(float _speed, float rotInc = 1f, bool isBounce = false)
	{
		float time = 0;
		float startRot = mRigidbody2D.angularVelocity;
		int bounceStep = 0;
		while (gameObject.activeInHierarchy && time < 4f)
		{
			time += Time.deltaTime;

			if (isBounce)
			{
				// With bouncing, the rounded elapsed time steps up about once a second and flips
				// effectMul. The bullet then alternates between spinning faster while moving along
				// -up and moving along up. Without bouncing, bounceStep stays 0 and the first kind
				// of phase lasts the whole run. Velocity is rebuilt from the current up each
				// frame, so the path curves with the spin.
				int step = Mathf.RoundToInt(time);
				
				if (step > bounceStep)
					bounceStep = step;
			}
			
			int effectMul = (bounceStep % 2 == 0) ? -1 : 1;

			if (effectMul == -1)
				mRigidbody2D.angularVelocity += rotInc;

			
			mRigidbody2D.velocity = mTransform.up * effectMul * _speed * 0.5f;
			yield return null;
		}

		Destroy2(false);
	}

	

	IEnumerator SinMovement()
	{
        Debug.Log("SinMovement");
		float startX = gameObject.transform.position.x;
		Vector3 startPos = gameObject.transform.position;
		Vector3 beforePos = gameObject.transform.position;
		float t = 0;
		while (gameObject.activeInHierarchy)
		{
			// t grows by 10 per second, so x swings one unit either side of its start about every
			// 0.63 seconds while y falls at half the speed.
			t += Time.deltaTime * 10;
			Vector3 pos = mTransform.position;
			pos.x = startX + Mathf.Sin(t);
			pos.y -= speed * Time.deltaTime/2f;
			mTransform.position = pos;
			yield return null;
			Vector2 dir = gameObject.transform.position - beforePos;
			float distance = Vector3.Distance(gameObject.transform.position, beforePos);
			// Turns to face the travel direction only after moving 0.2 units, so small frame steps
			// do not each start a rotation tween.
			if (distance > 0.2f)
			{
				float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg + 90;
				gameObject.transform.DORotateQuaternion(Quaternion.Euler(0f, 0f, angle), Time.deltaTime * 4f);
				beforePos = gameObject.transform.position;
			}
		}
	}

	public float GetZangleFromTwoPosition(Transform fromTrans, Transform toTrans)
	{
		if (fromTrans == null || toTrans == null)
			return 0f;
		// Atan2 of (dx, dy) measures the angle clockwise from up. Negating the 0–360 value turns
		// it into a z rotation, so a target directly to the right gives -90.
		var angle = Mathf.Atan2(toTrans.position.x - fromTrans.position.x, toTrans.position.y - fromTrans.position.y) * Mathf.Rad2Deg ;
		return -Get360Angle(angle);
	}

	public float Get360Angle(float angle)
	{
		// The empty loops shift by whole turns: -30 becomes 330, and exactly 360 stays 360.
		for (; angle < 0; angle += 360);
		for (; 360 < angle; angle -= 360);
		return angle;
	}

	void Update()
	{
		y = mTransform.position.y;
		x = mTransform.position.x;
		// A bullet is pooled once it leaves x between -8 and 8 or y between -8.5 and 18.5.
		if (y <= -8.5 || y >= 18.5 || x >= 8 || x <= -8)
		{
			Destroy2(true);
		}
	}

	public void Destroy2(bool auto = false)
	{
		// Stopping coroutines first means no pattern keeps setting velocity on the bullet after it
		// is pooled.
		StopAllCoroutines();
		CancelInvoke();
		mRigidbody2D.velocity = Vector2.zero;
		mRigidbody2D.angularVelocity = 0f;
		PoolManager.Clear(this);
	}

	public static float CalculateAngle(Vector3 from, Vector3 to)
	{
		// Gives the clockwise angle from up to the direction, for example 90 for a target to the
		// right.
		return 360 - Quaternion.FromToRotation(Vector3.up, to - from).eulerAngles.z;
	}
}

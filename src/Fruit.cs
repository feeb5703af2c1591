/*
 * Base for sliceable items. When a finger-motion event selects this object, it stores the event,
 * spawns pieces and splash effects through the subclass hooks, runs the subclass Sequel and
 * returns itself to the FRUITS pool. ForceProcessFruit does the same without Sequel and without a
 * new event. The protected helpers turn the stored swipe into directional particles, a blot and
 * two flying halves.
 */
using UnityEngine;
using PathologicalGames;

public abstract class Fruit : MonoBehaviour
{
	public enum FruitType
	{
		APPLE,
		LEMON,
		BOMB,
		FREEZE,
		RAGE,
		DOUBLER
	}

	public Transform FruitTransform;
	public Transform ProjectorTransform;

	protected FruitType fruitType;

	protected Transform transformCached;
	protected GameObject gameObjectCached;
	protected FingerMotionEvent fme;

	protected virtual void Start ()
	{
		transformCached = transform;
		gameObjectCached = gameObject;
	}

	void OnFingerMove (FingerMotionEvent e)
	{
		if (e.Selection != gameObjectCached)
			return;

		fme = e;

		CreatePieces ();
		CreateExplosion ();
		Sequel ();

		Despawn ();
	}

	/// <summary>
	/// fme is not set here, so on a fruit never swiped it is null and the swipe-based particles and
	/// blot are skipped.
	/// </summary>
	public void ForceProcessFruit ()
	{
		CreatePieces ();
		CreateExplosion ();

		Despawn ();
	}

	protected virtual void Despawn ()
	{
		PoolManager.Pools [Const.FRUITS].Despawn (transformCached);
	}

	protected abstract void CreatePieces ();

	protected abstract void CreateExplosion ();

	protected void CreateDirectionalExplosion (string prefab)
	{
		if (fme == null) 
			return;

		float angle = Utils.GetAngle (fme.Finger.DeltaPosition.normalized);

		float angleMin = angle - Singleton<Preferences>.Instance.DeltaAngleFruit;
		float angleMax = angle + Singleton<Preferences>.Instance.DeltaAngleFruit;

		Vector3 position = new Vector3 (transformCached.position.x, transformCached.position.y, transformCached.position.z - 1);

		float A = 1000;
		float B = 8000;
		float C = 0.5f;

		// Scales the impulse by swipe speed as p = C*(x - A)/B, with x clamped to 1000..8000. So p
		// runs from 0 to 0.4375 and the force multiplier from 1 to about 1.44. For example, a
		// squared delta of 4000 gives p 0.1875.
		float x = Mathf.Clamp (fme.Finger.DeltaPosition.sqrMagnitude, A, B);
		float p1 = (C * A) / B;
		float p2 = (x * C) / B;
		float p = p2 - p1; 

		for (int i = 0; i < 10; i++)
		{
			Transform particle = PoolManager.Pools [Const.ENVIRONMENT].Spawn (prefab, position, Quaternion.identity);
			// Each of the ten particles gets a random heading within DeltaAngleFruit either side
			// of the swipe angle and is pushed along its own right axis.
			particle.localEulerAngles = new Vector3 (0, 0, Random.Range (angleMin, angleMax));
			particle.GetComponent<Rigidbody> ().velocity = Vector3.zero;
			particle.GetComponent<Rigidbody> ().AddForce (particle.right * Random.Range (2f, 6f) * (1 + p), ForceMode.Impulse);
		}	
	}

	#region Processes

	protected void Blot (string prefab)
	{
		if (fme == null)
			return;
		
		Vector2 dir = fme.Finger.DeltaPosition.normalized;
		// Faster swipes push the blot further ahead and stretch it. A squared delta of 7000 gives
		// v 2000 and a 2, so the offset is 2 units along the swipe and the x scale about 1.67.
		// Slow swipes bottom out at a 0.5 and scale 1.5.
		float v = Mathf.Clamp (fme.Finger.DeltaPosition.sqrMagnitude / 3.5f, 500f, 3000f);
		float a = v / 1000;
		Vector3 offset = dir * a;

		Vector3 position = transformCached.position + offset;
		position.z = BlotManager.Instance.GetZPosition ();

		Transform blot = PoolManager.Pools [Const.ENVIRONMENT].Spawn (prefab, position, Quaternion.identity);
		blot.localEulerAngles = new Vector3 (0, 0, Angle (fme.Finger.PreviousPosition, fme.Finger.Position));

		Vector3 localScale = blot.transform.localScale;
		localScale.x = Mathf.Clamp (a / 1.2f, 1.5f, 3.5f);
		blot.transform.localScale = localScale;
	}

	protected void ProcessPieces (string p1, string p2)
	{
		Transform pF = PoolManager.Pools [Const.FRUITS].Spawn (p1, transformCached.position, transformCached.rotation);
		// Cleared so a reused pooled piece starts from rest. The halves then fly up and apart with
		// impulses (1.5, 3.5) and (-1.5, 3.5) and a random spin.
		pF.GetComponent<Rigidbody> ().velocity = Vector3.zero;
		pF.GetComponent<Piece> ().AdjustProjector (pF.position);
			
		Transform pS = PoolManager.Pools [Const.FRUITS].Spawn (p2, transformCached.position, transformCached.rotation);
		pS.GetComponent<Rigidbody> ().velocity = Vector3.zero;
		pS.GetComponent<Piece> ().AdjustProjector (pS.position);
	
		pF.GetComponent<Rigidbody> ().AddForce (new Vector3 (0.3f, 0.7f) * 5, ForceMode.Impulse);
		pS.GetComponent<Rigidbody> ().AddForce (new Vector3 (-0.3f, 0.7f) * 5, ForceMode.Impulse);

		pF.GetComponent<Rigidbody> ().AddTorque (Random.onUnitSphere * 5, ForceMode.Impulse);
		pS.GetComponent<Rigidbody> ().AddTorque (Random.onUnitSphere * 5, ForceMode.Impulse);
	}

	protected void ProcessExplosion (string flat, string splash, string bubble, string blot)
	{
		// The small random z offset keeps overlapping flat splashes from sitting at exactly the
		// same depth.
		PoolManager.Pools [Const.PARTICLES].Spawn (flat, new Vector3 (transformCached.position.x
	                                                                     , transformCached.position.y
		                                                                 , Const.PARTICLE_SPLASH_FLAT 
		                                                                 + Random.Range (0.001f
		                                                                 , 0.09f)), transformCached.rotation);

		CreateDirectionalExplosion (bubble);
		Blot (blot);
	}

	protected float Angle (Vector3 a, Vector3 b)
	{
		// Degrees of the a-to-b vector; for example, (0,0) to (1,1) gives 45.
		return Mathf.Atan2 (b.y - a.y, b.x - a.x) * 180 / Mathf.PI;
	}

	#endregion

	#region Sequel

	protected abstract void Sequel ();

	#endregion
}

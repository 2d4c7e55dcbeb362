/*
 * Works out how far a fan blows on the grid and gives callers the data they need to push objects
 * along that stream. Each frame while the fan is enabled, CalculateAll raycasts for a solid
 * obstacle and for an opposite-facing fan. The shorter of the two reaches becomes CurrentRange,
 * which sets the start and end points, the wind effect's scale, two box colliders and the list of
 * block positions along the stream. GetBlowInformation snaps a queried position to the nearest of
 * those block positions. DisableFan shrinks the colliders and stops the per-frame recalculation
 * until EnableFan is called.
 */
using System;
using UnityEngine;
using System.Linq;

public class FanBlower : Script
{
	private const float COLLIDER_REDUCTION = 0.2f;
	public LayerMask solidObjectLayer;
	public LayerMask otherFanLayer;

	public enum BlowMethod : int
	{
		Lerp,
		Sigmoid,
		Power,
		Cos
	}

	public BlowMethod blowMethod;

	private Transform blower_wind;

	/// <summary>
	/// Indexed by the integer value of blowMethod, so this order must match the enum: Lerp,
	/// Sigmoid, Power, Cos. Each entry maps t from 0 to 1 onto a strength that falls from 1 to 0.
	/// </summary>
	private Func<float, float>[] blowMethodDelegates = new Func<float, float>[] {
		LerpT,
		SigmoidT,
		ReversePower2T,
		CosT
	};

	private Transform airCollider;
	
	// Calculated variables
	public Vector3 blockSize = Vector3.one;
	public bool DoCalculationsInEditor = true;

	public Vector3 StartPosition { get; set; }
	public Vector3 EndPosition { get; set; }
	public Vector3 BlowDirection { get; set; }
	public int CurrentRange { get; set; }
	public int SolidObjectRange { get; set; }
	public int OtherFanRange { get; set; }

	private BoxCollider airBoxCollider;
	private BoxCollider outerBoxCollider;
	
	public int range = 2;
	public float maximumAddedSpeed = 2f;

	private Vector3[] validPositions;
	private float startTime = 0f;
	private float timer;
	private bool hasStarted;

	private Animation pipeAnimation;

	private void Awake()
	{
		airCollider = Transform.FindChild("AirCollider");
		blower_wind = Transform.FindChild("blower_wind");
		airBoxCollider = airCollider.GetComponent<BoxCollider>();
		outerBoxCollider = Transform.FindChild("FanCollider").gameObject.GetComponent<BoxCollider>();
		pipeAnimation = GetComponentInChildren<Animation>();

		// Gives each fan a random delay of up to one clip length before the pipe animation first
		// plays. Update measures the time against timer.
		startTime = UnityEngine.Random.Range(0f, pipeAnimation.clip.length);
		hasStarted = false;
		
		timer = Time.time;

		Transform.Snap();
	}

	private void Start()
	{
		CalculateAll();
	}

	/// <summary>
	/// The order matters. The outer collider needs SolidObjectRange, CurrentRange is the smaller of
	/// the two ranges, and the later steps read CurrentRange or the start and end points. Both
	/// range raycasts use the BlowDirection left by the previous run, because CalculatePositions
	/// sets it afterwards.
	/// </summary>
	private void CalculateAll()
	{
		CalculateSolidObjectRange();
		CalculateOuterBoxCollider();
		CalculateOtherFanRange();
		CalculatePositions();
		SetParticleEmitterEnergy();
		CalculateAirBoxCollider();
		CalculateValidPositions();
	}

	private void CalculateValidPositions()
	{
		// One point per block of distance: if StartPosition and EndPosition are 2 apart and
		// Grid.blockSize.x is 1, there are two points, StartPosition and one block further along
		// BlowDirection.
		validPositions = new Vector3[Mathf.RoundToInt(Mathf.Abs(StartPosition.XZMagnitude(EndPosition) / Grid.blockSize.x))];

		for (int i = 0; i < validPositions.Length; i++)
		{
			validPositions[i] = StartPosition + i * BlowDirection * Grid.blockSize.x;
		}
	}

	public void CalculateOtherFanRange()
	{
		//Check in both positive and negative direction
		bool hitOtherFan = false;
		RaycastHit[] raycastHits;

		if ((raycastHits = Physics.RaycastAll(Transform.position,
			BlowDirection, range + blockSize.z / 2.0f, otherFanLayer.value)).Length > 0)
		{
			foreach (RaycastHit raycastHit in raycastHits)
			{
				// Only a fan blowing exactly against this one limits the range. The first such hit
				// in the array wins.
				if (raycastHit.collider.GetTopLevelTransform().
					GetComponent<FanBlower>().BlowDirection == -BlowDirection)
				{
					// Measured from this fan's front face: with blockSize.z 1, a hit 2.6 units
					// from the pivot is 2.1 from the face and rounds to 2.
					OtherFanRange = (int) Mathf.Round((raycastHit.point -
						(Transform.position + BlowDirection * (blockSize.z / 2.0f))).magnitude);
					hitOtherFan = true;

					break;
				}
			}
		}

		if (!hitOtherFan)
		{
			OtherFanRange = range;
		}
	}

	public void CalculateSolidObjectRange()
	{
		RaycastHit raycastHit;

		// The ray starts half a unit above the pivot and reaches one block past range, plus half
		// the fan's depth. A hit 3.4 away with blockSize.z 1 gives round(2.4) = 2; no hit gives
		// the full range.
		if (Physics.Raycast(Transform.position.ReplaceY(Transform.position.y + 0.5f), BlowDirection,
			out raycastHit, range + 1 + blockSize.z / 2.0f, solidObjectLayer.value))
		{	
			//To measure from the center to the end of the box
			SolidObjectRange = (int) Mathf.Round((raycastHit.point - Transform.position).magnitude - blockSize.z);
		}
		else
		{
			SolidObjectRange = range;
		}
	}

	private void Update()
	{
		// Recalculating every frame keeps the stream in step with obstacles and fans that move.
		if (fanEnabled)
			CalculateAll();
		if (!hasStarted) {
			float timePassed = Time.time - timer;
			if (timePassed > startTime) {
				hasStarted = true;
				pipeAnimation.Play();
			}
		} else if(!pipeAnimation.isPlaying) {
			pipeAnimation.Play();
		}
	}


	private bool fanEnabled = true;
	public void DisableFan() {
		if (!fanEnabled)
			return;

		// Calculate as though it is not blocked at all
		int realRange = CurrentRange;
		int realSolidObjectRange = SolidObjectRange;
		// With both ranges at zero, the outer collider has zero depth and the air collider has
		// zero size, which disables it. The real values are restored afterwards so EnableFan can
		// rebuild the colliders from them.
		CurrentRange = 0;
		SolidObjectRange = 0;
		CalculateOuterBoxCollider();
		CalculateOtherFanRange();
		CalculateAirBoxCollider();
		CurrentRange = realRange;
		SolidObjectRange = realSolidObjectRange;

		fanEnabled = false;
	}

	public void EnableFan() {
		if (fanEnabled)
			return;

		// The collider sizes come back from the ranges kept by DisableFan; Update then resumes
		// full recalculation.
		CalculateOuterBoxCollider();
		CalculateAirBoxCollider();

		fanEnabled = true;
	}

	private void OnDrawGizmos()
	{
		if (!DoCalculationsInEditor)
			return;

		// Setup runs again on every editor draw, so the gizmos show the current range.
		Awake();
		Start();

		//Draw valid positions
		Color previous = Gizmos.color;

		Gizmos.color = Color.red;
		foreach (Vector3 validPosition in validPositions)
		{
			Gizmos.DrawSphere(validPosition, 0.25f);
		}

		Gizmos.color = Color.blue;
		Gizmos.DrawLine(StartPosition, EndPosition);

		Gizmos.color = previous;
	}

	private void CalculatePositions()
	{
		if (range < 0)
			return;

		BlowDirection = Grid.GetNearestGridDirection(Transform.forward);
		CurrentRange = Mathf.Min(SolidObjectRange, OtherFanRange);

		// The stream starts in front of the fan: with blockSize.z 1 and a grid depth of 1, it
		// starts one unit ahead of the pivot.
		StartPosition = Transform.position + Transform.forward * (Grid.blockSize.z * (blockSize.z / 2.0f + 0.5f));
		EndPosition = StartPosition + BlowDirection * CurrentRange;
	}

	private Func<float, float> BlowMethodDelegate
	{
		get { return blowMethodDelegates[(int)blowMethod]; }
	}

	public BlowInformation GetBlowInformation(Vector3 position, float height)
	{
		Vector3 fanPosition = ClosestFanPosition(position);
		// The returned start point sits on the nearest stream block, lifted to that block's grid
		// height plus the caller's offset.
		float heightOfOpening = Grid.GetHeight(fanPosition);
		
		BlowInformation information = new BlowInformation(this, heightOfOpening + height)
		{
			BlowDirection = BlowDirection,
			BlowerStartPosition = fanPosition.ReplaceY(heightOfOpening + height),
			BlowMethodDelegate = BlowMethodDelegate,
			MaximumAddedBlowSpeed = maximumAddedSpeed
		};

		return information;
	}


	private Vector3 ClosestFanPosition(Vector3 position)
	{
		//Find closest blow position
		float closestXZMagnitude = float.PositiveInfinity;
		float xzmagnitude;
		Vector3 fanPosition = Vector3.zero;
		foreach (Vector3 tempFanPosition in validPositions)
		{
			// Uses squared horizontal distance. With <=, a tie goes to the later entry; an empty
			// array returns Vector3.zero.
			if ((xzmagnitude = tempFanPosition.XZSquareMagnitude(position)) <= closestXZMagnitude)
			{
				closestXZMagnitude = xzmagnitude;
				fanPosition = tempFanPosition;
			}
		}

		return fanPosition;
	}

	private void CalculateOuterBoxCollider()
	{
		
		// With blockSize.z 1, SolidObjectRange 2 and a grid of 1, the centre is at z 1.5 and the
		// depth is 2, so the box runs from the fan's front face at 0.5 to 2.5.
		outerBoxCollider.center = Vector3.forward * (blockSize.z / 2.0f + SolidObjectRange / 2.0f) * Grid.blockSize.z
			+ Vector3.up * (blockSize.y - 1) / 2 * Grid.blockSize.y;
		outerBoxCollider.size = new Vector3(
			blockSize.x * Grid.blockSize.x,
			blockSize.y * Grid.blockSize.y,
			SolidObjectRange * Grid.blockSize.z);
	}

	private void CalculateAirBoxCollider()
	{
		float heightScale = 0.5f;
		// The far end is pulled back by COLLIDER_REDUCTION: with CurrentRange 2 and a grid of 1,
		// the centre is at 1.4 and the depth is 1.8, running from 0.5 to 2.3. The box is half the
		// fan's height.
		airBoxCollider.center = Vector3.forward * (blockSize.z / 2.0f + Mathf.Max(CurrentRange / 2.0f - COLLIDER_REDUCTION / 2, 0)) * Grid.blockSize.z
			+ Vector3.up * (blockSize.y - 1) / 2 * Grid.blockSize.y;
		airBoxCollider.size = new Vector3(
			blockSize.x * Grid.blockSize.x,
			blockSize.y * Grid.blockSize.y * heightScale,
			Mathf.Max(CurrentRange * Grid.blockSize.z - COLLIDER_REDUCTION, 0));
		airBoxCollider.enabled = (!Mathf.Approximately(airBoxCollider.size.GetVolume(), 0f));
	}

	private void SetParticleEmitterEnergy()
	{
		// The wind effect is stretched to the range; a blocked fan gets one extra block. With a
		// grid depth of 1 and range 2, an unblocked CurrentRange of 2 and a blocked CurrentRange
		// of 1 both give 1.5.
		float scale = Mathf.Clamp(CurrentRange - Grid.blockSize.z / 2.0f + (IsLimited() ? 1 : 0), 0, float.PositiveInfinity);
		blower_wind.localScale = blower_wind.localScale.ReplaceY(scale);
	}

	private bool IsLimited()
	{
		return CurrentRange < range;
	}

	private static float CosT(float t)
	{
		// Cosine ease from 1 down to 0: t 0.5 gives 0.5, while ReversePower2T gives 0.75 at the
		// same t.
		return (Mathf.Cos(Mathf.Lerp(0, Mathf.PI, t))+1) / 2;
	}

	private static float LerpT(float t)
	{
		return 1 - t;
	}

	private static float SigmoidT(float t)
	{
		return 1 - SigmoidLerp(0, 1, t);
	}

	private static float ReversePower2T(float t)
	{
		return 1 - Mathf.Pow(t, 2);
	}

	public static float SigmoidLerp(float from, float to, float t)
	{
		// https://en.wikipedia.org/wiki/Sigmoid_function
		if (t <= 0) return from;
		if (t >= 1) return to;

		// t from 0 to 1 is spread over -6 to 6 before the logistic curve, and values outside 0 to
		// 1 are clamped to from and to.
		return Mathf.Lerp(from, to, Sigmoid(Mathf.Lerp(-6, 6, t)));
	}

	public const float E = 2.718281828459045f;
	public static float Sigmoid(float t)
	{
		return 1 / (1 + Mathf.Pow(E, -t));
	}
}

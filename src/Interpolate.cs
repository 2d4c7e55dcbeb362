/*
 * Maps a normalized time t through one of many easing curves and uses the eased value to blend
 * floats, 2D and 3D vectors and rotations. Each value overload first calls Get(t, interpolation),
 * which clamps t to [0,1] unless Range.Any is passed, then dispatches on the Interpolation value
 * to a public curve function. The curves are pure functions of t with no shared state. Most run
 * from 0 to 1, but the Back and Elastic families overshoot that range. The in-out variants join
 * two half-size halves at t = 0.5.
 */
using System;
using UnityEngine;

public static class Interpolate {
	private const float E = 2.71828183f;
	private const float HALF = 0.5f;
	private const float ONE = 1f;
	private const float TWO = 2f;
	private const float HALF_PI = Mathf.PI/2f;
	private const float TWO_PI = Mathf.PI*2f;
	/// <summary>
	/// Logistic stretches t in [0,1] over [-6, 6] before applying the sigmoid.
	/// </summary>
	private const float LOGISTIC_RANGE = 6f;



	/// <summary>
	/// Overshoot strength for the Back curves; a larger value pulls further below 0 (in) or above 1
	/// (out).
	/// </summary>
	private const float BACK_VALUE = 1.70158f;

	/// <summary>
	/// Period of the Elastic oscillation, in units of t.
	/// </summary>
	private const float ELASTIC_P = 0.3f;
	/// <summary>
	/// A quarter of ELASTIC_P, which shifts the sine so that ElasticEaseOut(0) = 2^0 * sin(-π/2) +
	/// 1 = 0.
	/// </summary>
	private const float ELASTIC_S = 0.075f;

	#region Ease amount
	/// <summary>
	/// Segment boundaries of BounceEaseOut, at 1/2.75, 2/2.75 and 2.5/2.75 of t.
	/// </summary>
	private const float BOUNCE_LIMIT_0 = 1.0f/2.75f;
	private const float BOUNCE_LIMIT_1 = 2*(1.0f/2.75f);
	private const float BOUNCE_LIMIT_2 = 2.5f/2.75f;

	/// <summary>
	/// 7.5625 is 2.75 squared, so the first arc 7.5625*t² reaches exactly 1 at t = 1/2.75.
	/// SECONDARY values are the later arcs' vertex positions and TERTIARY values their heights.
	/// </summary>
	private const float BOUNCE_PRIMARY = 7.5625f;
	private const float BOUNCE_SECONDARY_1 = 1.5f/2.75f;
	private const float BOUNCE_SECONDARY_2 = 2.25f/2.75f;
	private const float BOUNCE_SECONDARY_3 = 2.625f/2.75f;
	private const float BOUNCE_TERTIARY_1 = 0.75f;
	private const float BOUNCE_TERTIARY_2 = 0.9375f;
	private const float BOUNCE_TERTIARY_3 = 0.984375f;
	#endregion

	/// <summary>
	/// Returns anything that can be lerped at a time based on the input interpolation
	/// </summary>
	public static Quaternion Get(Quaternion from, Quaternion to, float t, Interpolation interpolation)
	{
		// Quaternion.Lerp clamps its factor to [0,1], so Back or Elastic overshoot is cut off for
		// rotations.
		t = Get(t, interpolation);
		return Quaternion.Lerp(from, to, t);
	}

	/// <summary>
	/// Returns anything that can be lerped at a time based on the input interpolation
	/// </summary>
	public static Vector3 Get(Vector3 from, Vector3 to, float t, Interpolation interpolation)
	{
		t = Get(t, interpolation);

		// An unclamped componentwise lerp, so eased values outside [0,1] carry through as
		// overshoot past from or to.
		return new Vector3(
			from.x + (to.x-from.x)*t,
			from.y + (to.y-from.y)*t,
			from.z + (to.z-from.z)*t);
	}

	/// <summary>
	/// Returns anything that can be lerped at a time based on the input interpolation
	/// </summary>
	public static Vector2 Get(Vector2 from, Vector2 to, float t, Interpolation interpolation)
	{
		t = Get(t, interpolation);

		return new Vector2(
			from.x + (to.x-from.x)*t,
			from.y + (to.y-from.y)*t);
	}

	/// <summary>
	/// Returns a float lerped over time on the curve
	/// </summary>
	public static float Get(float from, float to, float t, Interpolation interpolation)
	{
		// Mathf.Lerp clamps the eased factor to [0,1], unlike the vector overloads.
		return Mathf.Lerp(from, to, Get(t, interpolation));
	}

    public enum Range
    {
        Clamped = 0,
        Any = 1
    }

	/// <summary>
	/// Returns the ease amount
	/// </summary>
	public static float Get(float t, Interpolation interpolation)
	{
		return Get(t, interpolation, Range.Clamped);
	}
	
    /// <summary>
    /// Returns the ease amount
    /// </summary>
    public static float Get(float t, Interpolation interpolation, Range range)
    {
        // Only Clamped changes t, so with Any the curves may receive values outside [0,1].
        switch (range)
        {
            case Range.Clamped:
                t = Mathf.Clamp01(t);
                break;
        }

		switch(interpolation)
		{
			case Interpolation.Linear:
				return Linear(t);

			//Trigonometric
			case Interpolation.Logistic:
				return Logistic(t);
			case Interpolation.SineEaseIn:
				return SineEaseIn(t);	
			case Interpolation.SineEaseOut:
				return SineEaseOut(t);	
			case Interpolation.SineEaseInOut:
				return SineEaseInOut(t);

			//Power
			case Interpolation.QuadraticEaseIn:
				return QuadraticEaseIn(t);	
			case Interpolation.QuadraticEaseOut:
				return QuadraticEaseOut(t);
			case Interpolation.QuadraticEaseInOut:
				return QuadraticEaseInOut(t);
			
			case Interpolation.CubicEaseIn:
				return CubicEaseIn(t);	
			case Interpolation.CubicEaseOut:
				return CubicEaseOut(t);
			case Interpolation.CubicEaseInOut:
				return CubicEaseInOut(t);
			
			case Interpolation.QuarticEaseIn:
				return QuarticEaseIn(t);	
			case Interpolation.QuarticEaseOut:
				return QuarticEaseOut(t);
			case Interpolation.QuarticEaseInOut:
				return QuarticEaseInOut(t);
			
			case Interpolation.QuinticEaseIn:
				return QuinticEaseIn(t);	
			case Interpolation.QuinticEaseOut:
				return QuinticEaseOut(t);
			case Interpolation.QuinticEaseInOut:
				return QuinticEaseInOut(t);
			
			case Interpolation.ExpoEaseIn:
				return ExpoEaseIn(t);	
			case Interpolation.ExpoEaseOut:
				return ExpoEaseOut(t);
			case Interpolation.ExpoEaseInOut:
				return ExpoEaseInOut(t);

			//Ungrouped easings
			case Interpolation.CircularEaseIn:
				return CircularEaseIn(t);	
			case Interpolation.CircularEaseOut:
				return CircularEaseOut(t);
			case Interpolation.CircularEaseInOut:
				return CircularEaseInOut(t);

			case Interpolation.BackEaseIn:
				return BackEaseIn(t);
			case Interpolation.BackEaseOut:
				return BackEaseOut(t);
			case Interpolation.BackEaseInOut:
				return BackEaseInOut(t);

			case Interpolation.ElasticEaseIn:
				return ElasticEaseIn(t);
			case Interpolation.ElasticEaseOut:
				return ElasticEaseOut(t);
			case Interpolation.ElasticEaseInOut:
				return ElasticEaseInOut(t);

			case Interpolation.BounceEaseIn:
				return BounceEaseIn(t);
			case Interpolation.BounceEaseOut:
				return BounceEaseOut(t);
			case Interpolation.BounceEaseInOut:
				return BounceEaseInOut(t);
			// An Interpolation value without a case logs a warning and falls back to the identity
			// curve instead of throwing.
			default:
				Debug.LogWarning(string.Format("Interpolation: {0} is unhandled. Defaulting to linear.", interpolation));
				return Linear(t);
		}
	}

	public static float Linear(float t)
	{
		return t;
	}

	#region Logistic
	public static float Logistic(float t)
	{
        // Returns exact endpoints, because the sigmoid of ±6 is only about 0.0025 and 0.9975.
        if (t <= 0)
        {
            return 0;
        }
        else if (t >= 1)
        {
            return 1;
        }

        // Example: t = 0.5 gives Lerp(-6,6,0.5) = 0 and 1/(1+e^0) = 0.5; t = 0.25 gives -3 and
        // about 0.047.
        return NoRangeLogistic(Mathf.Lerp(-LOGISTIC_RANGE, LOGISTIC_RANGE, t));
	}

	private static float NoRangeLogistic(float t)
	{
		return 1f/(1f+Mathf.Pow(E, -t));
	}
	#endregion

	#region Sinusoidal
	public static float SineEaseIn(float t) {
		return 1f - Mathf.Cos(t * HALF_PI);
	}
	
	public static float SineEaseOut(float t) {
		return Mathf.Sin(t * HALF_PI);
	}
	
	public static float SineEaseInOut(float t) {
		// This in-out pattern is shared by several curves. It doubles t, uses the ease-in curve
		// scaled by 0.5 for the first half, and uses the ease-out curve of t - 1, scaled by 0.5
		// and raised by 0.5, for the second half. Example: t = 0.75 → 1.5 → sin(π/4)*0.5 + 0.5 ≈
		// 0.854.
		if ((t *= TWO) > ONE) {
			return SineEaseOut(t - ONE) * HALF + HALF;
		}
		
		return SineEaseIn(t) * HALF;
	}
	#endregion

	#region Power
	public static float QuadraticEaseIn(float t) {
		return t * t;
	}
	
	public static float QuadraticEaseOut(float t) {
		// Expands to 2t - t², the mirror of t²; t = 0.5 gives 0.75.
		return -t * (t - TWO);
	}

	public static float QuadraticEaseInOut(float t) {
		if ((t *= TWO) < ONE) {
			return HALF * t * t;
		}
	
		// t -= ONE moves the second half back to [0,1]. For t = 0.75: 1.5 → 0.5 → -0.5*(0.5*-1.5 -
		// 1) = 0.875, which is 1 minus the value 0.125 at t = 0.25.
		return -HALF * ((t -= ONE) * (t - TWO) - 1f);
	}

	
	public static float CubicEaseIn(float t) {
		return t * t * t;
	}
	
	public static float CubicEaseOut(float t) {
		// --t decrements before the products are evaluated, so this is 1 + (t-1)³; t = 0.5 gives
		// 0.875.
		return 1f + (--t) * t * t;
	}

	public static float CubicEaseInOut(float t) {
		if ((t *= TWO) < ONE) {
			return HALF * t * t * t;
		}
		
		// Shifts the second half to [-1,0]: t = 0.75 → 1.5 → -0.5 → 0.5*(-0.125 + 2) = 0.9375.
		return HALF * ((t -= TWO) * t * t + TWO);
	}


	public static float QuarticEaseIn(float t) {
		return t * t * t * t;
	}
	
	public static float QuarticEaseOut(float t) {
		// Computes 1 - (t-1)⁴; t = 0.5 gives 0.9375.
		return 1f-(--t) * t * t * t;
	}	
	
	public static float QuarticEaseInOut(float t) {
		if ((t *= TWO) < ONE) {
			return HALF * t * t * t * t;
		}
		
		// Example: t = 0.75 → 1.5 → -0.5 → -0.5*(0.0625 - 2) = 0.96875.
		return -HALF * ((t -= TWO) * t * t * t - TWO);
	}


	public static float QuinticEaseIn(float t) {
		return t * t * t * t * t;
	}

	public static float QuinticEaseOut(float t) {
		// Computes 1 + (t-1)⁵, using the same pre-decrement as CubicEaseOut.
		return 1f+(--t) * t * t * t * t;
	}
	
	public static float QuinticEaseInOut(float t) {
		if ((t *= TWO) < ONE) {
			return HALF * t * t * t * t * t;
		}
		
		return HALF * ((t -= TWO) * t * t * t * t + TWO);		
	}
	#endregion

	#region Exponential
	public static float ExpoEaseIn(float t) {
		// The formula gives about 0.001 at t = 0, so t == 0 is special-cased to return exactly 0;
		// t = 1 gives 2^0 = 1.
		return (t==0) ? 0 : Mathf.Pow(TWO, 10f * (t - 1f));
	}

    public static float ExpoEaseOut(float t) {
		// The formula would give 1 - 2^-10 at t = 1, short of 1, so that endpoint returns exactly
		// 1.
		return (t==1) ? 1 : -Mathf.Pow(TWO, -10 * t) + 1;
	}

	public static float ExpoEaseInOut(float t) {
		if ((t *= TWO) > ONE) {
			return ExpoEaseOut(t - ONE) * HALF + HALF;
		}
		
		return ExpoEaseIn(t) * HALF;
	}
	#endregion 

	public static float CircularEaseIn(float t) {
		// For |t| > 1, which Range.Any allows, the root's argument is negative and Mathf.Sqrt
		// yields NaN.
		return 1 - Mathf.Sqrt(1 - t * t);
	}
	
	public static float CircularEaseOut(float t) {
		return Mathf.Sqrt(1.0f - (t - 1) * (t - 1));
	}

	public static float CircularEaseInOut(float t) {
		if ((t *= TWO) < ONE) {
			return -HALF * (Mathf.Sqrt(1.0f - t * t) - 1);
		}
			
		// Example: t = 0.75 → 1.5 → -0.5 → 0.5*(√0.75 + 1) ≈ 0.933.
		return HALF * (Mathf.Sqrt(1.0f - (t -= TWO) * t) + 1);
	}

	public static float BackEaseIn(float t) {
		// Dips below 0 before rising: t = 0.5 gives 0.25*(2.70158*0.5 - 1.70158) ≈ -0.088, while t
		// = 1 gives exactly 1.
		return t * t * ((BACK_VALUE + 1) * t - BACK_VALUE);
	}

	public static float BackEaseOut(float t) {
		// Assigns t - 1 inside the expression, mirroring BackEaseIn so the value overshoots above
		// 1 before settling at 1.
		return (t = t - 1) * t * ((BACK_VALUE + 1) * t + BACK_VALUE) + 1;
	}

	public static float BackEaseInOut(float t) {
		if ((t *= TWO) > ONE) {
			return BackEaseOut(t - ONE) * HALF + HALF;
		}
			
		return BackEaseIn(t) * HALF;
	}

	public static float ElasticEaseIn(float t) {
		if(t == 1) {
			return 1;
		}
		
		// --t makes the exponent 10(t-1), so the oscillation is damped by about 2^-10 near t = 0
		// and grows toward t = 1.
		return -Mathf.Pow(TWO, 10 * --t) * Mathf.Sin((t - ELASTIC_S) * TWO_PI / ELASTIC_P);
	}

	public static float ElasticEaseOut(float t) {
		// Without this guard, t = 1 would give 2^-10 * sin(π/6) + 1 ≈ 1.0005.
		if(t == 1) {
			return 1;
		}
	
		return Mathf.Pow(TWO, -10 * t) * Mathf.Sin((t - ELASTIC_S) * TWO_PI / ELASTIC_P) + 1;
	}

	public static float ElasticEaseInOut(float t) {
		if ((t *= TWO) > ONE) {
			return ElasticEaseOut(t - ONE) * HALF + HALF;
		}
			
		return ElasticEaseIn(t) * HALF;
	}

	public static float BounceEaseIn(float t) {
		// Mirrors BounceEaseOut in both time and value, so the bounces happen at the start.
		return 1f - BounceEaseOut(1f - t);
	}

	public static float BounceEaseOut(float t) {
        // Example at t = 1, which lands in the last arc: 7.5625*(0.125/2.75)² + 0.984375 =
        // 0.015625 + 0.984375 = 1.
        if (t < BOUNCE_LIMIT_0)
        {
            return BOUNCE_PRIMARY*t*t;
        }
        else if (t < BOUNCE_LIMIT_1)
        {
            return BOUNCE_PRIMARY * (t -= BOUNCE_SECONDARY_1) * t + BOUNCE_TERTIARY_1;
        }
        else if (t < BOUNCE_LIMIT_2)
        {
            return BOUNCE_PRIMARY * (t -= BOUNCE_SECONDARY_2) * t + BOUNCE_TERTIARY_2;
        }

        return BOUNCE_PRIMARY * (t -= BOUNCE_SECONDARY_3) * t + BOUNCE_TERTIARY_3;
	}
	
	public static float BounceEaseInOut(float t) {
		// Maps each half to [0,1] directly instead of doubling t in place. At t = 0.5 the result
		// is BounceEaseOut(0)*0.5 + 0.5 = 0.5.
		if (t < HALF) {
			return BounceEaseIn (t * TWO) * HALF;
		}
		
		return BounceEaseOut(t * TWO - 1) * HALF + 0.5f; 
	}
}

/*
 * Bundles blow settings for one fan blower at a fixed height; the end position and the legality
 * check are read from the blower each time they are asked for.
 */
using System;
using UnityEngine;

public class BlowInformation
{
	public BlowInformation(FanBlower fanBlower, float height)
	{
		FanBlower = fanBlower;
		Height = height;
	}

	private FanBlower FanBlower { get; set; }
	private float Height { get; set; }

	public float MaximumAddedBlowSpeed { get; set; }
	public Vector3 BlowDirection { get; set; }
	public Vector3 BlowerStartPosition { get; set; }

	public Vector3 BlowerEndPosition
	{
		// Passes Height to ReplaceY on the blower's current end position.
		get { return FanBlower.EndPosition.ReplaceY(Height); }
		}

	public bool IsLegal()
	{
		// Legal only while the blower's current range is above zero.
		return FanBlower.CurrentRange > 0;
	}

	public Func<float, float> BlowMethodDelegate { get; set; }

}

using System;

// How an AI drives a stretch of the racing line: the grip it counts on (in g), how hard it brakes (in g)
// and how far ahead it looks (a fraction of the track length).
[Serializable]
public class TrackSector
{
	public float gripModifier = 1.0f;
	public float decelerationModifier = 1.0f;
	public float lookAheadDistance = 0.05f;

	public TrackSector() {}

	public TrackSector(TrackSector other)
	{
		gripModifier = other.gripModifier;
		decelerationModifier = other.decelerationModifier;
		lookAheadDistance = other.lookAheadDistance;
	}
}

using UnityEngine;
using System.Collections.Generic;

// A trigger on the track that tells the checkpoint manager when one of the race's vehicles passes it.
public class BaseCheckpoint : MonoBehaviour
{
	public List<Rigidbody> vehicles = new List<Rigidbody>();

	protected void OnTriggerEnter(Collider other)
	{
		Rigidbody vehicle = GetVehicle(other);
		if (vehicle != null)
		{
			BaseCheckpointManager.instance.OnCheckpoint(collider, vehicle);
		}
	}

	// The vehicle of the race the collider belongs to, or null.
	protected Rigidbody GetVehicle(Collider other)
	{
		if (vehicles == null)
		{
			return null;
		}
		for (Transform t = other.transform; t != null; t = t.parent)
		{
			Rigidbody body = t.GetComponent<Rigidbody>();
			if (body != null && vehicles.Contains(body))
			{
				return body;
			}
		}
		return null;
	}
}

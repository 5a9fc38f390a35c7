/*
 * Ties a networked player object to its PlayerData in the current GameSession and keeps that
 * player's cars in sync across the network. SetData delivers the player's profile, over an RPC in
 * multiplayer or by a direct call otherwise. The receiver registers remote players with the
 * session, links the data back to this component and parents the object under a shared "players"
 * object. OnSerializeNetworkView sends each car's pose, velocities and control inputs from the
 * owner. On other peers it copies the inputs and pushes the pose into a newest-first buffer, which
 * Update interpolates or extrapolates from.
 */
using UnityEngine;
using PelriVio;
using LorleMex;

public class Player : MonoBehaviour {
	public string Id;
	
	PlayerData playerData;
	public bool RemoveOnDestroy = true;
	
	
	void Awake() {
		// Places this view's network messages in group 10.
		networkView.group = 10;
	}
	
	void OnNetworkInstantiate(NetworkMessageInfo info) {
	}
	
	public void SetData(SnapshotV0 profile) {
		if(NetworkSystem.IsMultiplayer()) {
			// RPCMode.All also runs receiveData on the sender, so the owning peer links its own
			// data the same way the others do.
			networkView.RPC("receiveData", RPCMode.All, new object[]{profile.ToBytes(), Network.player});
		} else {
			receiveData_local(profile, Network.player);
		}
	}
	
	[RPC] void receiveData(byte[] data, NetworkPlayer owner) {
		if(GameSessionManager.Current == null) {
			//session manager is not created
			Debug.LogError("Current Session Manager is null");
			return;
		}
		SnapshotV0 profile = SnapshotV0.FromBytes(data);
		
		// Outside replays, a remote peer's player is first added to the session as a recorded
		// AddPlayer action, so the GetPlayerData lookup below can find it.
		if(!GameSessionManager.Current.IsReplay)
			if(NetworkSystem.IsMultiplayer() && !networkView.isMine) {
				AddPlayer action = new AddPlayer {
					Time = Time.timeSinceLevelLoad,
					Profile = profile
				};
				action.IsRemoteCall = true;
				GameSession cur = GameSessionManager.Current;
				cur.AddAction(action);
				action.Apply(ref cur);
			}
		
		Id = profile.Name;
		playerData = GameSessionManager.Current.GetPlayerData(Id);
		
		gameObject.name = Id;
		playerData.NetworkPlayerOwner = owner;
		playerData.player = this;
		// The shared parent is created on first use and found by name after that.
		GameObject players = GameObject.Find("players");
		if(players == null) {
			players = new GameObject();
			players.name = "players";
		}
		gameObject.transform.parent = players.transform;
	}
	
	void receiveData_local(SnapshotV0 profile, NetworkPlayer owner) {
		if(!GameSessionManager.Current.IsReplay)
			if(NetworkSystem.IsMultiplayer() && !networkView.isMine) {
				AddPlayer action = new AddPlayer {
					Time = Time.timeSinceLevelLoad,
					Profile = profile
				};
				action.IsRemoteCall = true;
				GameSession cur = GameSessionManager.Current;
				cur.AddAction(action);
				action.Apply(ref cur);
			}
		
		Id = profile.Name;
		playerData = GameSessionManager.Current.GetPlayerData(Id);
		
		gameObject.name = Id;
		playerData.NetworkPlayerOwner = owner;
		playerData.player = this;
		GameObject players = GameObject.Find("players");
		if(players == null) {
			players = new GameObject();
			players.name = "players";
		}
		gameObject.transform.parent = players.transform;
	}
	
	void OnDestroy() {
		// This is skipped on quit because OnApplicationQuit clears the flag, so shutting down does
		// not remove players from the session.
		if(NetworkSystem.IsMultiplayer() && RemoveOnDestroy) {
			if(GameSessionManager.Current != null)
				GameSessionManager.Current.RemovePlayer(playerData.Profile.Name);
		}
	}
	
	void OnApplicationQuit() {
		RemoveOnDestroy = false;
	}
	
	void Update() {
		// Nothing runs until the profile has been received and the PlayerData linked.
		if(playerData == null)
			return;
		
		int count = playerData.CarsData.Count;
		for(int i=0; i<count; i++) {
			CarData dt = playerData.CarsData[i];
			
			// A frozen player or car is pinned to its stored local pose every frame, and a frozen
			// player gets no network smoothing at all.
			if(playerData.Freez || dt.Freez) {
				dt.Obj.transform.localPosition = dt.freezPos;
				dt.Obj.transform.localRotation = dt.freezRot;
			}
			if(playerData.Freez)
				continue;
			
			// Only peers that do not own this view smooth from the buffer.
			if(networkView == null || networkView.isMine)
				continue;
			
			if(Network.sendRate > 10)
				playerData.InterpolationBackTime = 0.10f;
			else
				playerData.InterpolationBackTime = 1/ Network.sendRate;
			playerData.ExtrapolationLimit = 0.5;
			
			// Rendering lags behind network time by the back time, so the target usually falls
			// between two received states.
			double interpolationTime = Network.time - playerData.InterpolationBackTime;
			if(dt.bufferedState[0].timestamp > interpolationTime) {
				for(int j=0; j<dt.timestampCount; j++) {
					// The first state at or before the target is the older end and the state
					// before it in the buffer is the newer end; if no state is old enough, the
					// oldest buffered state is used.
					if(dt.bufferedState[j].timestamp <= interpolationTime || j == dt.timestampCount-1) {
						State lhs = dt.bufferedState[Mathf.Max(j - 1, 0)];
						State rhs = dt.bufferedState[j];
						double length = lhs.timestamp - rhs.timestamp;
						float lerpAmount = 0;
						
						if(length > 0.0001) {
							// With the older state at 1.00 s, the newer at 1.10 s and a target of
							// 1.05 s, the amount is 0.05 / 0.10 = 0.5, which is halfway between
							// them.
							lerpAmount = (float) ((interpolationTime - rhs.timestamp) / length);
						}
						
						dt.Obj.transform.localPosition = Vector3.Lerp(rhs.pos, lhs.pos, lerpAmount);
						dt.Obj.transform.localRotation = Quaternion.Slerp(rhs.rot, lhs.rot, lerpAmount);
						
						break;
					}
				}
			} else {
				// No received state is newer than the target, so the newest state is projected
				// forward, but only while the gap stays under ExtrapolationLimit.
				State latest = dt.bufferedState[0];
				float extrapolationLength = (float)(interpolationTime - latest.timestamp);
				if(extrapolationLength < playerData.ExtrapolationLimit) {
					// The angle is time multiplied by angular speed, in degrees: 2 rad/s over 0.1
					// s gives about 11.5 degrees about the angular velocity axis.
					float axisLength = extrapolationLength * latest.angularVelocity.magnitude * Mathf.Rad2Deg;
					Quaternion angularRotation = Quaternion.AngleAxis(axisLength, latest.angularVelocity);
					if(dt.sendVel) {
						dt.Obj.transform.position = latest.pos + (latest.velocity * extrapolationLength);
						dt.Obj.transform.rotation = angularRotation * latest.rot;
						dt.Obj.rigidbody.velocity = latest.velocity;
						dt.Obj.rigidbody.angularVelocity = latest.angularVelocity;
					}
				}
			}
		}
	}

	void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info) {
		if(playerData == null || GameSessionManager.Current.GameFinished)
			return;
		if(stream.isWriting) {
			int count = playerData.CarsData.Count;
			// The car count goes first, and the field order for each car must match the reading
			// branch exactly.
			stream.Serialize(ref count);
			for(int i=0; i<playerData.CarsData.Count; i++) {
				CarData dt = playerData.CarsData[i];
				GameObject obj = dt.Obj;
				Vector3 pos = obj.transform.position;
				Quaternion q = obj.transform.rotation;
				
				Vector3 vel = obj.rigidbody.velocity;
				Vector3 angularVelocity = obj.rigidbody.angularVelocity;
				
				stream.Serialize(ref pos);
				stream.Serialize(ref vel);
				stream.Serialize(ref q);
				stream.Serialize(ref angularVelocity);
				
				float motorIn = dt.carControl.motorInput;
				float steerIn = dt.carControl.steerInput;
				float gearIn = dt.carControl.gearInput;
				float brakeIn = dt.carControl.brakeInput;
				float handBreakIn = dt.carControl.handbrakeInput;
				bool flagOut = dt.carControl.flagOut;
				
				stream.Serialize(ref motorIn);
				stream.Serialize(ref steerIn);
				stream.Serialize(ref gearIn);
				stream.Serialize(ref brakeIn);
				stream.Serialize(ref handBreakIn);
				stream.Serialize(ref flagOut);
			}
		} else {
			int count = 0;
			stream.Serialize(ref count);
			// The count is capped at the local car count so that indexing into CarsData stays in
			// range.
			count = Mathf.Min(count, playerData.CarsData.Count);
			for(int i=0; i<count; i++) {
				//this for loop also must not excuted when count is 0
				CarData dt = playerData.CarsData[i];
				
				// Received inputs now drive this car, so its AI stops applying its own input.
				if(dt.ai)
					dt.ai.applyInput = false;
				
				Vector3 pos = Vector3.zero;
				Vector3 vel = Vector3.zero;
				Quaternion q = Quaternion.identity;
				Vector3 angularVelocity = Vector3.zero;
				
				stream.Serialize(ref pos);
				stream.Serialize(ref vel);
				stream.Serialize(ref q);
				stream.Serialize(ref angularVelocity);
				
				stream.Serialize(ref dt.carControl._motorInput);
				stream.Serialize(ref dt.carControl.steerInput);
				stream.Serialize(ref dt.carControl.gearInput);
				stream.Serialize(ref dt.carControl._brakeInput);
				stream.Serialize(ref dt.carControl._handbrakeInput);
				stream.Serialize(ref dt.carControl.flagOut);
				
				// Shifts every state one slot older and drops the oldest, so slot 0 can take the
				// newest.
				for (int j=dt.bufferedState.Length-1;j >= 1;j--) {
					dt.bufferedState[j] = dt.bufferedState[j-1];
				}
				
				State state;
	            state.timestamp = info.timestamp;
				state.pos = pos;
				state.velocity = vel;
				state.rot = q;
				state.angularVelocity = angularVelocity;
				dt.bufferedState[0] = state;
				
				dt.lastReceiveTime = Network.time;
				
				// Counts the valid states, growing by one per message up to the buffer length.
				dt.timestampCount = Mathf.Min(dt.timestampCount + 1, dt.bufferedState.Length);
				
				// States must run newest first, and any pair out of order is logged outside
				// release builds.
				for(int j=0; j<dt.timestampCount-1; j++) {
					if(dt.bufferedState[j].timestamp < dt.bufferedState[j+1].timestamp) {
						if(!Manager.Release)
							Debug.Log("State inconsistent");
					}
				}
			}
		}
	}
}

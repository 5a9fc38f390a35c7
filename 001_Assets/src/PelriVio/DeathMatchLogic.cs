/*
 * Declares an empty GameLogic subclass with no-op Start and Update.
 */
using ProtoBuf;
using UnityEngine;
using LorleMex;

namespace PelriVio{
	class DeathMatchLogic:GameLogic{

		public DeathMatchLogic() {  }		
		void Start(){ }
		void Update(){ }

	}
	
}

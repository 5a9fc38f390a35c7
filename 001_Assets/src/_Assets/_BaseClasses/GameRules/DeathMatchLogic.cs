using ProtoBuf;
using UnityEngine;
using LorleMex;
using SAE_Timing;

namespace PelriVio{
	class DeathMatchLogic:GameLogic{

		public DeathMatchLogic() {  }		
		void Start(){ }
		void Update(){ }

	}
	
}

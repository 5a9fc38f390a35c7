using UnityEngine;

namespace PelriVio
{
    class GameEventLogic : GameLogic
    {

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }


    }
}

using UnityEngine;
namespace PelriVio
{
    class FindMatchLogic : GameLogic
    {


        // Use this for initialization
        void Start()
        {



        }




    }

}

/*
 * Declares a nested Name and Nickname holder inside V0_Initialize.
 */
using LitJson;

namespace LorleMex
{
    public partial class V0_Initialize : ActionV0
    {
        class Data
        {
            public string Name;
            public string Nickname;
        }
    }
}

/*
 * Returns the value of the first entry in reply matching the key, or null if none matches.
 */
using UnityEngine;



public static class GVariable
{
    
    public static LorleMex.Wizard.ConfigVariableReply reply;

    public static string Get(string key)
    {
        foreach (var e in reply.Variables)
            if (e.Key == key)
                return e.Value;
        return null;
    }
}

/*
 * Holds label and table references; each enable schedules getNPC by name 0.1 seconds later, and
 * getNPC, Start and UpdateNumberPlate each only write an error-level log message.
 */
using UnityEngine;
using LorleMex;

public class NumberPlateSetter : MonoBehaviour
{
    public UILabel numberLabel;
    public UILabel codeLabel;

    public UITable table;

    // Use this for initialization
    void Start()
    {
        Debug.LogError("should i delete this " );
    }

    // Update is called once per frame
    void Update()
    {
    }
    
    void OnEnable()
    {	Invoke("getNPC", 0.1f);
    }
    
    void getNPC()
    {	Debug.LogError("fix getNPC in numberplate setter");
    }

    void UpdateNumberPlate()
    {	Debug.LogError("fix UpdateNumberPlate in numberplate setter");
    }
}

/*
 * Hides the title and count labels until Count is first called, then shows the count in green
 * above 5 and in red at 5 or below.
 */
using UnityEngine;

public class ServerCountStart : MonoBehaviour
{


    public UILabel titleLabel;
    public UILabelDynamic label;

    public int Counter = 0;
    // Use this for initialization
    void Start()
    {
        titleLabel.enabled=false;
        label.enabled = false;

    }

  
    public void Count(int count)
    {
       
        this.Counter = count;
        titleLabel.enabled = true;
        label.enabled = true;
        label.TextKey=count.ToString();
        if(count>5){
            label.color = Color.green;
        }else{
            label.color = Color.red;
        }
       
    }
};

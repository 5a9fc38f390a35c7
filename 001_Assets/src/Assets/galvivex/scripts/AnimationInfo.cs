using UnityEngine;

public struct BlendInfo
{
    /// <summary>
    /// index to blendset in animator component 
    /// </summary>
    public int index;

    /// <summary>
    /// weight between 0 to 100
    /// </summary>
    public int weight;
    
    /// <summary>
    /// transition time in seconds
    /// </summary>
    public float time;
}

public interface AnimationInfo
{
    /// <summary>
    /// Get blend info from control_param
    /// </summary>
    /// <param name="control_param">comp's control_param property</param>
    /// <returns></returns>
    BlendInfo GetBlendInfo(string control_param);
}

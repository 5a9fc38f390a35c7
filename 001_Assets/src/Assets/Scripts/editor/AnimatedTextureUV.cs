using UnityEngine;

// Plays a texture sheet of totalFrames frames (numbered from 1): at framesPerSecond it goes from startFrame to
// endFrame and round again. index is the frame shown; set it below startFrame to start over.
public class AnimatedTextureUV : MonoBehaviour
{
    public int totalFrames = 16;
    public int startFrame = 1;
    public int endFrame = 16;
    public float framesPerSecond = 10.0f;
    public int index = 0;
    public float lastTime = 0.0f;

    public void Update()
    {
        // A zero or negative speed stops the animation and keeps the division below from dividing
        // by zero.
        if (framesPerSecond <= 0.0f)
        {
            return;
        }
        if (Time.time - lastTime < 1.0f / framesPerSecond)
        {
            return;
        }
        lastTime = Time.time;

        index++;
        // Any index outside the range, including the starting 0, wraps to startFrame.
        if (index < startFrame || index > endFrame)
        {
            index = startFrame;
        }
        float size = 1.0f / totalFrames;
        Material material = GetComponent<Renderer>().material;
        material.mainTextureScale = new Vector2(size, 1.0f);
        // Frames are numbered from 1, so frame n starts at (n-1)/totalFrames. For example, frame 3
        // of 16 starts at offset 0.125.
        material.mainTextureOffset = new Vector2((index - 1) * size, 0.0f);
    }
}

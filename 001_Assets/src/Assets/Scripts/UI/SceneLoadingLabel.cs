/*
 * Counts the SceneProgressBarUpdate messages it gets, one per frame while a scene loads.
 */
using UnityEngine;

public class SceneLoadingLabel : MonoBehaviour
{
    int updateCount = 0;
    void Awake()
    {
    }
    // Use this for initialization
    void Start()
    {
    }

    void SceneProgressBarUpdate(SceneProgressBar progress)
    {
        updateCount++;
    }
}

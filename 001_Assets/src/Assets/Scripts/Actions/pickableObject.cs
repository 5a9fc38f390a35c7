using UnityEngine;
using PelriVio;

// The cone of a race. When a car drives into it, the car collects it: the game session is told
// (GameSession.CollectCone), which hides the cone (visible = false) until it is spawned again.
public class pickableObject : MonoBehaviour
{
    public static pickableObject Instance;

    bool mVisible = true;

    public bool visible
    {
        get { return mVisible; }
        set
        {
            mVisible = value;
            Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
            foreach (Renderer r in renderers)
            {
                r.enabled = value;
            }
        }
    }

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (!mVisible)
        {
            return;
        }

        CarOwner owner = null;
        for (Transform t = other.transform; t != null && owner == null; t = t.parent)
        {
            owner = t.GetComponent<CarOwner>();
        }
        if (owner == null)
        {
            return;
        }

        GameSession session = GameSessionManager.Current;
        if (session == null || session.IsReplay || !session.GameStarted || session.GameFinished)
        {
            return;
        }
        if (session.LastSpawnedCone != null && session.LastSpawnedCone != gameObject)
        {
            return;
        }

        session.CollectCone(owner.UserIndex, owner.CarIndex);
    }
}

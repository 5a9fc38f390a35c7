/*
 * Load test that keeps up to 1000 HTTP requests to a hosts endpoint in flight and shows running
 * success and failure counts on screen.
 */
using UnityEngine;
using System.Collections;

public class NetworkTest : MonoBehaviour {

    private int requestCount = 0;
    private int sucseeded = 0;
    private int failed = 0;
    private int concurrentRequest = 1000;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // The loop ends because testRequest raises requestCount before its first yield, so each
        // StartCoroutine call counts at once. Finished requests lower the count, and the next
        // frame tops it back up to 1000.
        while (requestCount< concurrentRequest)
        {
            StartCoroutine(testRequest());
        }
	}
    IEnumerator testRequest()
    {
        requestCount ++;
        using (WWW www = new WWW("http://192.168.1.101:8080/hosts"))
        {
            yield return www;
            if (www.error != null)
            {
                failed++;
                Debug.LogError(" failed because : "+www.error);
                // A failed request keeps its slot counted for one extra second before release,
                // which slows refills after errors.
                yield return new WaitForSeconds(1);
            }else
            {
                sucseeded++;
            }
        requestCount--;
        }
    }
    void OnGUI()
    {
        GUILayout.BeginVertical();
        GUILayout.FlexibleSpace();
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.Label(" sucseeded : " + sucseeded);
        GUILayout.Label(" failed : "+failed);
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.EndVertical();
    }
}

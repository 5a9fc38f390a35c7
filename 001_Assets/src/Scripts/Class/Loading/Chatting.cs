using UnityEngine;
public class Chatting : MonoBehaviour {
	enum ChattingState
	{
		Start,
		ShowDialogs,    
		MeStart,
		MeChatting,
		ChatWithStart,
		ChatWithChatting,
		ChatWithEnd
	}
	GameObject chatWith;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void CloseChatting(GameObject obj)
	{
		Debug.Log("CloseChatting");
	}
	
	void StartChatting(GameObject obj)
	{
		Debug.Log("StartChatting");
	}
}

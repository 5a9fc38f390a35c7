/*
 * Fetches a URL through EasyWeb's HTTP request and shows its progress, raw traffic and result in
 * an immediate-mode GUI. Run builds one request, attaches handlers that append to the progress and
 * log strings, and hands the request to StartCoroutine. OnGUI redraws those strings each frame and
 * can start Run again from its button. The www field works as a busy flag: Run returns at once
 * while it is set, and the OnDone handler clears it so the next run can begin. A JPEG or PNG
 * response is also decoded into a texture drawn beside the status line.
 */
using System;
using System.Text;
using System.Collections;

using UnityEngine;

using EasyWeb;

public class EasyWebDemoBehavior : MonoBehaviour
{
	HTTP www;

	Texture2D texture;
	
	string url = "https://images.example/picture";
	string log = string.Empty;
	string progress = string.Empty;
	
	Vector2 scroll = Vector2.zero;
	
	void Start()
	{
		StartCoroutine(Run());
	}
	
	void Update()
	{
	}
	
	IEnumerator Run()
	{
		if(www!=null)
		{
			yield break;
		}
		
		this.progress = "begin,";
		this.log = string.Empty;
		this.texture = null;
		
		this.www = new HTTP(url);
		this.www.Timeout = 10*1000;
		
		this.www.OnRawEvent += delegate(HTTP sender, string message) 
		{
			this.log += "\n ---- Event at " + DateTime.Now.ToLongTimeString() + " ---- \n";
			this.log += message;
		};
		
		this.www.OnRawWrite += delegate(HTTP sender, byte[] data, int offset, int size) 
		{
			this.log += "\n ---- Write at " + DateTime.Now.ToLongTimeString() + " ---- \n";
			this.log += Encoding.ASCII.GetString(data,offset,size);
		};
		
		this.www.OnRawRead += delegate(HTTP sender, byte[] data, int offset, int size) 
		{
			this.log += "\n ---- Read at " + DateTime.Now.ToLongTimeString() + " ---- \n";
			this.log += Encoding.ASCII.GetString(data,offset,size);
		};
		
		this.www.OnRawRedirect += delegate(HTTP sender) 
		{
			this.progress += "redirect,";
		};
		
		this.www.OnProgress += delegate(HTTP sender) 
		{
			this.progress += ".";
			
			return true;
		};
		
		this.www.OnSuccess += delegate(HTTP sender) 
		{
			this.progress += "success,";
			
			if(this.www.ContentType == "image/jpeg" || this.www.ContentType == "image/png")
			{
				// LoadImage replaces these 50x50 dimensions with the size of the decoded image.
				this.texture = new Texture2D(50,50);
				this.texture.LoadImage(this.www.Body);
			}
		};
		
		this.www.OnFail += delegate(HTTP snd) 
		{
			this.progress += "fail,";
		};
		
		this.www.OnDone += delegate(HTTP snd) 
		{
			this.progress += "done.";
			
			if(this.www.Text!=null)
			{
				this.log += "\n www.Text >> \n";
				this.log += this.www.Text;
			}
			else
			{
				this.log += "\n www.Text is null.";
			}
			
			if(this.www.Body!=null)
			{
				this.log += "\n www.Body >> \n";
				// ASCII decoding turns any byte above 127 into a question mark, so binary bodies
				// show only their ASCII parts.
				this.log += Encoding.ASCII.GetString(this.www.Body);
			}
			else
			{
				this.log += "\n www.Body is null.";
			}
			
			this.www = null;
		};
		
		// HTTP is passed straight to StartCoroutine, so Unity steps it as an IEnumerator across
		// frames.
		StartCoroutine(this.www);
	}
	
	void OnGUI()
	{
		this.url = GUI.TextField(new Rect(10,10,500,20),this.url);
		
		if(GUI.Button(new Rect(520,10,70,20),"run"))
		{
			StartCoroutine(Run());
		}
		
		GUI.Label(new Rect(10,30,600,20),"Progress : " + this.progress);
		
		if(this.www!=null)
		{
			GUI.Label(new Rect(10,50,400,20),"EasyWeb::Status : " + this.www.Status);
		}
		
		if(this.texture!=null)
		{
			GUI.DrawTexture(new Rect(510,50,50,50),this.texture);
		}
		
		GUI.Label(new Rect(10,70,400,20),"Binary Log:");
		
		// The content rect is a fixed 12000 pixels tall, so log text past that height cannot be
		// scrolled to.
		this.scroll = GUI.BeginScrollView(
			new Rect(10,90,600,400),
			this.scroll,
			new Rect(0,0,580,12000),
			false,
			true);
		
		GUI.Label(new Rect(0,0,580,12000),this.log);
		
		GUI.EndScrollView(true);
	}
}

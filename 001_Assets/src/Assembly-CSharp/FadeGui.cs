/*
 * Makes a UIWidget blink by ramping alpha2 up over perod seconds, then down, and repeating; a
 * perod of 0 disables it. Example: perod 2 with 0.5 s elapsed while showing gives alpha 0.25.
 */
using UnityEngine;

public class FadeGui : MonoBehaviour 
{
   public float perod;
   public float startFade = 0;
   public bool repeat;

   private UIWidget widget;
   private float elapsed;
   private bool show;

   void Start()
   {
      widget = GetComponent<UIWidget>();
      widget.alpha2 = startFade;

      if (startFade == 0)
      {
         show = true;
      }
      else if (startFade == 1)
      {
         show = false;
      }

      if (perod == 0)
      {
         enabled = false;
      }
   }

   void Update()
   {
      elapsed += Time.deltaTime;
            
      if (elapsed > perod)
      {
         elapsed = 0;    
         show = !show;
      }

      if (show)
      {
         widget.alpha2 = elapsed / perod;         
      }
      else
      {
         widget.alpha2 = 1 - (elapsed / perod);
      }
   }
}

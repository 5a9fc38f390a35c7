/*
 * Turns a UI object's press, click, drag, trigger and animation callbacks into C# events that
 * carry a Data payload. It also adds an optional click fade, an optional click sound and
 * radio-button behaviour. Buttons whose radiobuttonGroup is not -1 join the static cachedGroups
 * map in init. OnClick then walks that shared list to unselect the other members and select this
 * one. Selection is shown by appending "_pressed" to each cached UITextureDynamic file name, and
 * Update fades texture alpha after a press.
 */
using UnityEngine;
using System.Collections.Generic;

public class Action : MonoBehaviour
{
   public delegate void OnClickedHandler(Action self, object data);
   public delegate void OnDragedHandler(Action self, object data, Vector2 delta);
        
   public event OnClickedHandler OnInited;
   public event OnClickedHandler OnPressed;
   public event OnClickedHandler OnReleased;
   public event OnClickedHandler OnClicked;
   public event OnClickedHandler OnSelect;
   public event OnClickedHandler OnUnselected;
   public event OnDragedHandler OnDraged;
   public event OnClickedHandler OnTriggerEntered;

   public bool fadeOnClick = true;
   public object Data = null;

   public AudioClip OnClickSound;
   public bool playSoundOnClick = true;

   /// <summary>
   /// -1 means no group; any other value puts this button into cachedGroups under that key and
   /// turns OnClick into radio selection.
   /// </summary>
   public int radiobuttonGroup = -1;
   public bool applyPressedImage = true;
   /// <summary>
   /// The button its group last selected; after a click every member stores the same reference, so
   /// IsActive is true only on the member that points to itself.
   /// </summary>
   [HideInInspector]
   public Action selectedRadio = null;

   /// <summary>
   /// Shared by every Action instance: group id to the live members of that group. Members are
   /// added in init and removed in OnDestroy; a key stays in the map after its last member leaves.
   /// </summary>
   public static Dictionary<int, List<Action>> cachedGroups = new Dictionary<int, List<Action>>();

   public event OnClickedHandler OnAnimationStarted;
   public event OnClickedHandler OnAnimationMiddle;
   public event OnClickedHandler OnAnimationEnded;

   /// <summary>
   /// When true, clicking the already selected radio button deselects it instead of selecting it
   /// again.
   /// </summary>
   public bool enableRadioUnselect = false;

   /// <summary>
   /// Lets OnClick run init itself if it is called before Awake, so textures and group membership
   /// exist before the click logic uses them.
   /// </summary>
   private bool initialized = false;
   
   void Awake()
   {
      init();
   }

   /// <summary>
   /// Caches every UITextureDynamic that utiles finds on this object and joins the group list. Each
   /// call appends this instance to the list once more, and List.Remove in OnDestroy removes a
   /// single occurrence.
   /// </summary>
   public void init()
   {
      textures = utiles.getAllComponents<UITextureDynamic>(gameObject);

      if (radiobuttonGroup != -1)
      {
         if (!cachedGroups.ContainsKey(radiobuttonGroup))
         {
            cachedGroups.Add(radiobuttonGroup, new List<Action>());
         }

         cachedGroups[radiobuttonGroup].Add(this);
      }

      initialized = true;
   }

   /// <summary>
   /// Takes this button out of its group so that clicks on other members no longer reach it.
   /// </summary>
   void OnDestroy()
   {
      if(radiobuttonGroup != -1 && cachedGroups.ContainsKey(radiobuttonGroup))
      {
         if (cachedGroups[radiobuttonGroup].Contains(this))
         {
            cachedGroups[radiobuttonGroup].Remove(this);
         }
      }
   }
   // Use this for initialization
   void Start()
   {
      // The fade hangs off OnPressed, so it starts when the button goes down rather than on the
      // click.
      if (fadeOnClick)
      {
         this.OnPressed += fadeClicked;
      }

      // Falls back to a clip loaded from Resources when none is assigned; if that load returns
      // null, no sound handler is added.
      if (OnClickSound == null && playSoundOnClick)
      {
         OnClickSound = (AudioClip)Resources.Load("button-15", typeof(AudioClip));
      }

      if (playSoundOnClick && OnClickSound != null)
      {
         var buttonSound = gameObject.GetComponent<UIButtonSound>();

         // The sound handler is added only when no UIButtonSound with a clip sits on the same
         // object.
         if (buttonSound == null || buttonSound.audioClip == null)
         {
            this.OnPressed += playSoundClicked;   
         }
      }
   }

   public void OnInit()
   {
      if (OnInited != null)
      {
         OnInited.Invoke(this, Data);   
      }
   }

   /// <summary>
   /// pressed is true when the press begins and false when it ends, feeding OnPressed and
   /// OnReleased respectively.
   /// </summary>
   void OnPress(bool pressed)
   {
      if (pressed)
      {
         if (OnPressed != null) OnPressed.Invoke(this, Data);
      }
      else
      {
         if (OnReleased != null) OnReleased.Invoke(this, Data);
      }
   }

   /// <summary>
   /// True only for a grouped button whose selectedRadio points to itself; plain buttons always
   /// read false.
   /// </summary>
   public bool IsActive
   {
      get
      {
         if (radiobuttonGroup == -1)
            return false;

         if (selectedRadio == this)         
            return true;

         return false;
      }
      // Setting true marks only this button and swaps in pressed images; it does not unselect the
      // other group members, which only OnClick does.
      set
      {
         if (value == true)
         {
            selectedRadio = this;
           
            if (OnSelect != null)
            {
               OnSelect.Invoke(this, Data);
            }
                     
            if (applyPressedImage)
            {
               foreach (var texture in textures)
               {
                 // The check keeps repeated selection from turning "btn_pressed" into
                 // "btn_pressed_pressed".
                 if (!texture.File.Contains("_pressed"))
                 {
                   texture.File = texture.File + "_pressed";   
                 }                      
               }
            }
         }
         else
         {
            if (selectedRadio == this)
            {
               selectedRadio = null;   
            }
                       
            if (OnUnselected != null)
            {
               OnUnselected.Invoke(this, Data);   
            }

            if (applyPressedImage)
            {
               foreach (var texture in textures)
               {
                 // Replace strips every "_pressed" occurrence, so "btn_pressed" becomes "btn".
                 texture.File = texture.File.Replace("_pressed", string.Empty);
               }
            }                                
         }
      }
   }

   /// <summary>
   /// Plain buttons just raise OnClicked. Grouped buttons either deselect, when already active and
   /// unselect is allowed, or become the selection, raising OnSelect and then OnClicked.
   /// </summary>
   public void OnClick()
   {      
      if (!initialized) init();

      if (radiobuttonGroup == -1)
      {
         if (OnClicked != null) OnClicked.Invoke(this, Data);
      }
      else 
      {
         if (IsActive && enableRadioUnselect == true)
         {
            IsActive = false;
            if (OnUnselected != null) OnUnselected.Invoke(this, Data);
         }
         else
         {
            // Iterates a copy, so handlers raised inside the loop can add or remove group members
            // without breaking the enumeration.
            List<Action> cachedGroup = new List<Action>();
            if(cachedGroups[radiobuttonGroup] != null)
               serverUtiles.AddRange(cachedGroup, cachedGroups[radiobuttonGroup]);

            foreach (Action action in cachedGroup)
            {
               if (action == this)
                  continue;

               // A destroyed Unity object still in the list compares equal to null and is skipped.
               if (action == null)
                  continue;

               // Pointing the other members at this button makes their IsActive read false without
               // running their setter.
               action.selectedRadio = this;

               // This button's applyPressedImage decides whether the other members' textures are
               // restored, not their own setting.
               if (applyPressedImage)
               {
                  foreach (var texture in action.textures)
                  {
                     texture.File = texture.File.Replace("_pressed", string.Empty);
                  }
               }

               if (action.OnUnselected != null)
               {
                  action.OnUnselected.Invoke(action, action.Data);
               }
            }

            selectedRadio = this;

            if (applyPressedImage)
            {
               foreach (var texture in textures)
               {
                  if (!texture.File.Contains("_pressed"))
                  {
                     texture.File = texture.File + "_pressed";
                  }
               }
            }
                     
            if (OnSelect != null) OnSelect.Invoke(this, Data);
            if (OnClicked != null) OnClicked.Invoke(this, Data);
         }
      }               
   }

   void OnDrag(Vector2 delta)
   {
      if (OnDraged != null)
      {
         OnDraged.Invoke(this, this.Data, delta);
      }
   }

   void OnSelectItem()
   {
      if (OnSelect != null) OnSelect.Invoke(this, Data);
   }

   void OnUnSelectItem()
   {
      if (OnUnselected != null) OnUnselected.Invoke(this, Data);
   }

   void OnTriggerEnter(Collider other)
   {
      if (OnTriggerEntered != null)
      {
         // Passes the entering collider as the data argument instead of Data.
         OnTriggerEntered.Invoke(this, other);
      }
   }

   // Update is called once per frame
   void Update()
   {
      // Over 0.5 seconds alpha runs from 1 down to 0.5 (alpha = 1 - fadeTime, so 0.2 s gives 0.8),
      // then snaps back to 1.
      if (fade)
      {
         fadeTime += Time.deltaTime;
         if (fadeTime >= 0.5f)
         {
            fade = false;
            fadeTime = 0.5f;
            for (int i = 0; i < textures.Length; i++)
            {
               var texture = textures[i];
               var color = texture.TextureColor;
               color.a = 1f;
               texture.TextureColor = color;

               // Plain buttons drop their pressed image when the fade ends; grouped buttons keep
               // it while they stay selected.
               if (radiobuttonGroup == -1 && applyPressedImage)
               {
                  texture.File = texture.File.Replace("_pressed", string.Empty);   
               }
            }
         }
         else
         {
            foreach (var texture in textures)
            {
               var color = texture.TextureColor;
               color.a = 1f - fadeTime;
               texture.TextureColor = color;
            }
         }
      }
   }

   private float fadeTime;
   private bool fade;
   [HideInInspector]
   public UITextureDynamic[] textures;

   /// <summary>
   /// On press, plain buttons show the pressed image. Every button restarts the fade from zero, so
   /// a second press mid-fade begins again near full alpha.
   /// </summary>
   void fadeClicked(Action self, object data)
   {
      if (gameObject == null)
         return;

      if (radiobuttonGroup == -1)
      {
         if (textures.Length > 0)
         {
            for (int i = 0; i < textures.Length; i++)
            {
               if (!textures[i].File.Contains("_pressed") && applyPressedImage)
                  textures[i].File = textures[i].File + "_pressed";
            }
         }
      }
      fade = true;
      fadeTime = 0f;
   }

   void playSoundClicked(Action self, object data)
   {
      if (gameObject == null)
         return;

      Manager.PlayOneShotSound(OnClickSound);
   }

   /// <summary>
   /// These handlers raise their events with the animation component's current clip as data.
   /// </summary>
   void onAnimationStarted()
   {
      if (OnAnimationStarted !=null)
      {
         OnAnimationStarted(this, animation.clip);
      }
   }

   void onAnimationEnded()
   {
      if (OnAnimationEnded != null)
      {
         OnAnimationEnded(this, animation.clip);
      }
   }

   void onAnimationMiddle()
   {
      if (OnAnimationMiddle != null)
      {
         OnAnimationMiddle(this, animation.clip);
      }
   }
}

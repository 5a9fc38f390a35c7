using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This code is for the touch system in the FHS.
/// 
/// This code makes use of unity concept of no memory allocation.
/// </summary>
public class motionsStick : MonoBehaviour
{

	/// <summary>
	/// The joy texture.
	/// </summary>
		// Textures for the joystick
	public Texture joyTexture;

	/// <summary>
	/// The selection.
	/// </summary>
	public Texture selection;

	/// <summary>
	/// The rect of the joystick head.
	/// </summary>
		Rect joyRect = new Rect ( 0.5f, 0.0f, 0.5f, 1.0f );
	
	/// <summary>
	/// The rect of the base area.
	/// </summary>
		Rect baseRect = new Rect( 0.0f, 0.0f, 0.5f, 1.0f );

	/// <summary>
	/// The inner radius.
	/// </summary>
		// Control input thresholds
		public float innerRadius = 20;

	/// <summary>
	/// The radius.
	/// </summary>
		public float radius = 30;

	/// <summary>
	/// The size of the command.
	/// </summary>
		public Vector2 commandSize = new Vector2( 100, 20 );

	/// <summary>
	/// The area of effect for this touch system.
	/// </summary>
		public Rect effectiveArea;


	/// <summary>
	/// The commands.
	/// </summary>
		public joystickcommand[] commands = new joystickcommand[ 0 ];


	/// <summary>
	/// Whether the mouse is down.
	/// </summary>
	bool mMouseDown;
		
		// Current mouse moving position
	Vector3 crntMouseMovePos;

		// Last mouse press position
	Vector3 lMouseDownPos;
		
		// The command index where the finger last was. Used in the deactivation phase.
	int mSelectedCommand;
		
		// Will be used to remember the finger id
		int myFingerId = -1;

	/// <summary>
	/// The last force value checked by getForceActive.
	/// </summary>
	public static Vector3 lastCheckValue;

	/// <summary>
	/// Start this instance. Called after the Awake
	/// </summary>
	void Start ()
	{
			mSelectedCommand = -1;
	}

		/// <summary>
		/// Gets the force input by command name. The details of the joystick's direction and magnitude will be encoded here.
		/// </summary>
		/// <returns>The force input.</returns>
		/// <param name="fName">F name.</param>
		public static Vector3 getForceInput ( string fName )
		{
				if ( inputForces.ContainsKey ( fName ) )
				{
						return inputForces [ fName ];
				}
				return Vector3.zero;
		}

		/// <summary>
		/// Gets the force active.
		/// </summary>
		/// <returns><c>true</c>, if force active was gotten, <c>false</c> otherwise.</returns>
		/// <param name="fName">F name.</param>
		/// <param name="force">Force.</param>
		public static bool getForceActive ( string fName, ref Vector2 force )
		{
		lastCheckValue = Vector3.zero;
				if ( inputForces.ContainsKey ( fName ) )
				{
						if(inputForces[fName].z > 0f)
						{
							lastCheckValue = inputForces[fName];
							lastCheckValue.z = 0;
						
							force.x = lastCheckValue.magnitude;
							force.y = Mathf.Atan2(lastCheckValue.y, lastCheckValue.x);
						}

						return inputForces[ fName ].z > 0;

				}
				return false;
		}

		/// <summary>
		/// The input forces.
		/// </summary>
		static Dictionary<string, Vector3> inputForces = new Dictionary<string, Vector3>();
		
		/// <summary>
		/// We internally use this method to set the input forces. the name is the command name. the position carries the mouse dirention.
		/// </summary>
		/// <param name="fName">F name.</param>
		/// <param name="val">Value.</param>
		static void setForceInput( string fName, Vector3 val )
		{
				if ( inputForces.ContainsKey ( fName ) )
				{
						inputForces [ fName ] = val;
				}
				else
				{
						inputForces.Add( fName, val );
				}
		}
		
		/// <summary>
		/// At the end of the input, we make sure the joystick is not activated.
		/// </summary>
		void zeroForces()
		{
				for ( int i = 0; i < commands.Length; i++ )
				{
						setForceInput ( commands [ i ].command, Vector3.zero );
				}
		}
    

	/// <summary>
	/// Raises the GUI event.
	/// </summary>
	void OnGUI ()
	{
			stickActive = mMouseDown;
				// check whether the mouse is down
		if ( mMouseDown )
		{
				Vector3 cPos = crntMouseMovePos;

				cPos.y = (Screen.height) - crntMouseMovePos.y;
				
				// Draw the texture at the start position
				GUI.DrawTextureWithTexCoords ( new Rect ( lMouseDownPos.x - 30, Screen.height - lMouseDownPos.y - 30, 60, 60 ), joyTexture, baseRect );
                       

				// Direction of the mouse movement
				Vector3 dir = crntMouseMovePos - lMouseDownPos;

				// Distance from the start position
				float dist = dir.magnitude;

				// We are reseting it to -1
				if ( dist > innerRadius )
				{
						mSelectedCommand = -1; // reset
				}	
				
				// Direction to mouse
				float mouseDir = -Mathf.Atan2( dir.y, dir.x );
				
				// Calculate appropriate angle for each commands
				float eachAngle = 360f / commands.Length;
				
				// Iterate for each commands
				for ( int i = 0; i < commands.Length; i++ )
				{
						// Each angle
						float iAngle = -i * eachAngle * Mathf.Deg2Rad - Mathf.PI / 2;
						
						// Find the location based on angle
						Vector3 jLocation = new Vector2 ( lMouseDownPos.x + radius * Mathf.Cos ( iAngle ), Screen.height - lMouseDownPos.y + radius * Mathf.Sin ( iAngle ) );
						
						// Create a Rect with center jLocation and perpandicular to whole sphere so that we can put an texture.
						Rect r = new Rect ( jLocation.x - commandSize.x / 2, jLocation.y - commandSize.y / 2, commandSize.x, commandSize.y );
						
						// To make the commands label center aligned
						GUI.skin.label.alignment = TextAnchor.MiddleCenter;

						// Angular difference between the mouse direction and this command
						float dirDist = Mathf.Abs ( Mathf.DeltaAngle ( mouseDir * Mathf.Rad2Deg, iAngle * Mathf.Rad2Deg ) );
						
						setForceInput ( commands [ i ].command, Vector3.zero );

						// If not within inner radius, then movement guesture is being shown.
						if ( dist > innerRadius && dirDist * 2 < eachAngle )
						{
								jLocation = cPos - jLocation;
								jLocation.z = 1;

								setForceInput( commands[ i ].command, jLocation );

								// Drawing the selection
								GUI.DrawTexture ( r, selection );
						// Implying the currently selected gesture
								mSelectedCommand = i;
						}// Drawing the command name
						GUI.Label ( r, commands [ i ].command );
				}
                
				// Draw head
				GUI.DrawTextureWithTexCoords ( new Rect ( crntMouseMovePos.x - 30, Screen.height - crntMouseMovePos.y - 30, 60, 60 ), joyTexture, joyRect );
		}
	}



	/// <summary>
	/// Checks whether the position is in the effective area.
	/// </summary>
	/// <returns><c>true</c>, if the position is in the effective area, <c>false</c> otherwise.</returns>
	/// <param name="mPos">M position.</param>
	bool mouseInEffectiveArea ( Vector3 mPos )
	{
		return
			new Rect( Screen.width * effectiveArea.x,
                     Screen.height * effectiveArea.y,
                     Screen.width * effectiveArea.width,
                     Screen.height * effectiveArea.height)
				.Contains( new Vector2( mPos.x, mPos.y ) );
	}

	/// <summary>
	/// The fingers.
	/// </summary>
		// We just maintain 10 Touches.... lets see if we need more
		static motionsStick[] fingers = new motionsStick[ 10 ];
		
		// Iterate over each finger touch point to find a free finger that does not contain any associations.
		static bool getFreeTouch ( motionsStick obj )
		{
				foreach ( Touch touch in Input.touches )
				{
						if ( touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled )
						{
								if ( fingers [ touch.fingerId ] == null && obj.mouseInEffectiveArea( touch.position ) )
								{
										fingers [ touch.fingerId ] = obj;
										obj.myFingerId = touch.fingerId;
										return true;
								}
						}
						else
						{
								fingers [ touch.fingerId ] = null;
						}
				}
				return false;
		}

		// Convert the position of fingered finger to the index. Make sure the finger is associated first.
		int getTouchId ()
		{
				if ( myFingerId == -1 )
				{
						return -1;
				}
				for ( int i = 0; i < Input.touchCount; i++ )
				{
						Touch touch = Input.touches [ i ];
						if ( touch.fingerId == myFingerId )
						{
								if ( touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled )
								{
										return i;
								}
								else
								{
										fingers [ myFingerId ] = null;
										myFingerId = -1;
										return -1;
								}
						}
				}
								fingers [ myFingerId ] = null;
								myFingerId = -1;
								return -1;
		}
		
		// This function is called to fetch the mMouseDown and cmPos values....

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update ()
	{
		//To remember that someone has raised the mMouseDown flag.
		bool activated = false;
		
		// Not raised by anyone
		if ( !mMouseDown )
		{
				if ( getFreeTouch ( this ) )
				{
						// checking for a free touch at any time.
						int ind = getTouchId ();
						if ( ind != -1 )
						{
								activated = true;
								crntMouseMovePos = Input.touches [ ind ].position;
						}
				}
		}
		else
		{
				// if no one has raised the mmDownFlag or associated fingers are running out for us
				int ind = getTouchId ();
				if ( ind != -1 )
				{
						activated = true;
						crntMouseMovePos = Input.touches [ ind ].position;
				}
				
		}
		
		// here we fetch the mouse information. 
		if ( Input.touchCount == 0 && Input.GetMouseButton ( 0 ) )
		{
				if ( mouseInEffectiveArea ( Input.mousePosition ) || mMouseDown )
				{
						if ( activeControl == null || activeControl == this ) 
						{
								activated = true;
								crntMouseMovePos = Input.mousePosition;
						}
				}
		}

		// if the system has utilised this control, then the lastmouse position is set and other options are set.
		if ( activated )
		{
				// if this is a new touch, then you got to sort out a few things here.
				if ( !mMouseDown )
				{
						lMouseDownPos = crntMouseMovePos;
						activeControl = this;
						capturedAreas++;
				}
				mMouseDown = true;
		}
		// else, lets process the finish part of the input. For instance, a few commands generate values alove mMouseDown or cmPosition.
		// This means that they code is read in the first if branch of this method. We need to clean this out here.
		else if ( mMouseDown )
		{
				capturedAreas--;
				if ( activeControl == this )
				{
						activeControl = null;
				}
        if (mSelectedCommand != -1)
        {
            print( "selected command : " + commands[mSelectedCommand].command + "  " + mSelectedCommand );
        }
        zeroForces();
				mMouseDown = false;
				mSelectedCommand = -1;
		}
	}


    private static int capturedAreas = 0;


    public static bool stickActive = false;

		#region Classes

		/// <summary>
		/// The classes that represent each command.
		/// </summary>
		[System.Serializable]
		public class joystickcommand
		{
			// The name of the command.
			public string command;
		}
		#endregion
	
	/// <summary>
	/// The active control.
	/// </summary>
	static motionsStick activeControl;
}

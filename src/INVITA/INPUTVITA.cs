/*
 * Keeps a snapshot of gamepad state in public fields, polled from Unity's legacy Input manager,
 * along with six button textures loaded from Resources. C_INIT fills BTNS. COMANDOS copies the
 * sticks, face buttons, shoulder buttons, Start/Select and d-pad into the fields, and does so only
 * while CONTROL is true.
 */
using UnityEngine;
using UnityEngine.UI;

namespace INVITA
{
	public class INPUTVITA : MonoBehaviour 
	{	
		[HideInInspector]
		public float AXISX;		
		[HideInInspector]					
		public float AXISY;		
		[HideInInspector]					
		public float AXISX1;		
		[HideInInspector]					
		public float AXISY1;
		[HideInInspector]
		public bool  QUAD;		
		[HideInInspector]
		public bool  CROSS;		
		[HideInInspector]
		public bool  CIRCLE;		
		[HideInInspector]
		public bool  TRIANGLE;
		/// <summary>
		/// The fields ending in F come from GetButtonDown, so they are true only in the frame the
		/// button goes down. The matching unsuffixed fields stay true for as long as it is held.
		/// </summary>
		[HideInInspector]
		public bool  QUADF;		
		[HideInInspector]
		public bool  CROSSF;		
		[HideInInspector]
		public bool  CIRCLEF;		
		[HideInInspector]
		public bool  TRIANGLEF;

		[HideInInspector]
		public bool  L1;		
		[HideInInspector]
		public bool  R1;
		[HideInInspector]
		public bool  L1F;		
		[HideInInspector]
		public bool  R1F;
		[HideInInspector]
		public bool  START;		
		[HideInInspector]
		public bool  SELECT;
		[HideInInspector]
		public bool  STARTF;		
		[HideInInspector]
		public bool  SELECTF;
		/// <summary>
		/// The d-pad directions are signed floats. Each pair reads the same axis with opposite
		/// sign, so a Pov value of 1 gives D_UP 1 and D_DOWN -1.
		/// </summary>
		[HideInInspector]
		public float D_UP;		
		[HideInInspector]
		public float D_DOWN;		
		[HideInInspector]
		public float D_RIGHT;		
		[HideInInspector]
		public float D_LEFT;
		[HideInInspector]
		public bool  CONTROL;
		public Texture2D[] BTNS;
		
		public void C_INIT()
		{
			// Each call replaces the array. A path that Resources.Load cannot find leaves a null
			// in its slot.
			BTNS = new Texture2D[6];
			
			BTNS[0] = (Texture2D)Resources.Load("Screen/quad", typeof(Texture2D));
			BTNS[1] = (Texture2D)Resources.Load("Screen/cross", typeof(Texture2D));
			BTNS[2] = (Texture2D)Resources.Load("Screen/circle", typeof(Texture2D));
			BTNS[3] = (Texture2D)Resources.Load("Screen/triangle", typeof(Texture2D));
			BTNS[4] = (Texture2D)Resources.Load("Screen/l1", typeof(Texture2D));
			BTNS[5] = (Texture2D)Resources.Load("Screen/r1", typeof(Texture2D));
		}

		public void COMANDOS()
		{
			// While CONTROL is false nothing is written, so every field keeps its value from the
			// last polled frame, including the one-frame F flags.
			if(CONTROL)
			{
				AXISX = Input.GetAxis("Horizontal");
				AXISY = Input.GetAxis("Vertical");
				// The second stick maps V2 into AXISX1 and H2 into AXISY1.
				AXISX1 = Input.GetAxis("V2");
				AXISY1 = Input.GetAxis("H2");
				
				QUAD = Input.GetButton("Quad");
				CROSS = Input.GetButton("Cross");
				CIRCLE = Input.GetButton("Circle");
				TRIANGLE = Input.GetButton("Triangle");
				L1 = Input.GetButton("L1");
				R1 = Input.GetButton("R1");
				START = Input.GetButton("Start");
				SELECT = Input.GetButton("Select");
				D_UP = Input.GetAxis("Pov");
				D_DOWN = -Input.GetAxis("Pov");
				D_RIGHT = Input.GetAxis("Poh");
				D_LEFT = -Input.GetAxis("Poh");
				
				QUADF = Input.GetButtonDown("Quad");
				CROSSF = Input.GetButtonDown("Cross");
				CIRCLEF = Input.GetButtonDown("Circle");
				TRIANGLEF = Input.GetButtonDown("Triangle");
				L1F = Input.GetButtonDown("L1");
				R1F = Input.GetButtonDown("R1");
				STARTF = Input.GetButtonDown("Start");
				SELECTF = Input.GetButtonDown("Select");
			}
		}
	}
}

/*
 * Turns this object like a steering wheel, by one touch on iPhone and Android or the left mouse
 * button elsewhere, and sets a signed Direction from the drag. A press stores the starting angle
 * and pointer vector; dragging outside a dead zone turns the wheel by the angle swept since the
 * press, otherwise rotation and Direction ease back to zero. Release calls Manger.Fire.
 * StartControler only stores the player.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class WheelControler : MonoBehaviour {



		Vector3 Pos1;
		Vector3 Pos2;



		public float Timer;
		public static float SpenMinReq = 180f;
		
		


		bool Spined = false;
		
		float OldAngel;

		Vector2 AngelStart;


		float tm1,tm2;


		public bool OnPc = false;


		private float RefSpeed;

		private float RefDir;



		public float Direction;



		Manger Manger;

		public player Theplayer;
		void Awake () {

			// Centres the wheel horizontally just below the bottom of the view, 10 units in front
			// of the camera.
			transform.position = Camera.main.ViewportToWorldPoint (new Vector3 (0.5f,-0.05f,10f));

			Manger = FindObjectOfType<Manger> ();

			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {

			} else 
				OnPc =  true;
			
			


			}

	public void  StartControler (player player) {

			Theplayer = player;

	}








		
		// Update is called once per frame
		void Update () {


			if (OnPc == false) {
			


				if (Input.touchCount == 1 ) {
				
					Touch touch = Input.GetTouch (0);
					switch (touch.phase) {
					case TouchPhase.Began:
						
						// OldAngel and AngelStart stay fixed for the whole drag; each later frame
						// measures the turn from these, not from the previous frame.
						OldAngel = transform.eulerAngles.z;
						
						Pos1 = Camera.main.ScreenToWorldPoint (touch.position);
						
						AngelStart = Pos1 - transform.position;
						break;
					
					case TouchPhase.Moved:
					case TouchPhase.Stationary:
						
						Vector2 x = Camera.main.ScreenToWorldPoint (touch.position) - transform.position;
						
						// Inside 1.2 world units of the centre the wheel eases back instead of
						// steering.
						if (x.magnitude > 1.2f) {
							
							
							Pos2 = Camera.main.ScreenToWorldPoint (Input.mousePosition);
							
							Vector3 AngleA = Pos2 - transform.position;
							
							
							// Vector2.Angle is unsigned, 0 to 180, so Angel starts at zero or
							// below and the cross product decides the side.
							float Angel = -1 * Vector2.Angle (AngelStart, AngleA);
							
							
							// A positive z means a counter-clockwise sweep. Example: 40 degrees
							// counter-clockwise gives Angel -40, Direction 0.5 and target 400, the
							// same as 40, plus OldAngel; 40 degrees clockwise gives Direction -0.5
							// and target OldAngel minus 40.
							if (Vector3.Cross (AngelStart, AngleA).z > 0) 
							{
								
								Direction = -Angel / 80f;
								
								Angel = 360 - Angel;		
								
							} else
							{								
													
							
								Direction = Angel / 80f;
							}
							
							transform.eulerAngles = new Vector3 (0, 0, Mathf.LerpAngle (transform.eulerAngles.z, Angel + OldAngel, Time.deltaTime * 5));
							print ("Direction " + Direction);
							
						} else {
							
							// RefSpeed and RefDir carry each damper's velocity between frames, so
							// each damper needs its own field.
							transform.eulerAngles = new Vector3 (0, 0, Mathf.SmoothDampAngle (transform.eulerAngles.z, 0f, ref RefSpeed, Time.deltaTime * 18f));
							Direction = Mathf.SmoothDamp (Direction, 0f, ref RefDir, Time.deltaTime * 18f);
						}
						break;
					case TouchPhase.Ended:
						
						
						// Fires on release however far the wheel turned.
						Manger.Fire ();
						
						break;
					}

				} else if (Input.touchCount <= 1) {
				
				
				
					transform.eulerAngles = new Vector3 (0, 0, Mathf.SmoothDampAngle (transform.eulerAngles.z, 0f, ref RefSpeed, Time.deltaTime * 18f));
					Direction = Mathf.SmoothDamp (Direction, 0f, ref RefDir, Time.deltaTime * 18f);
				}
			
				
				
				
				
				
				
				
				
			} else {
			
			
				if (Input.GetMouseButtonDown (0)) {

						OldAngel = transform.eulerAngles.z;

						Pos1 = Camera.main.ScreenToWorldPoint (Input.mousePosition);

						AngelStart = Pos1 - transform.position;
			} else if (Input.GetMouseButton (0)) {
					Vector2 xx = Camera.main.ScreenToWorldPoint (Input.mousePosition) - transform.position;
						
					// The mouse uses a smaller 0.7-unit dead zone than touch, with the same angle
					// mapping.
					if (xx.magnitude > 0.7f) {
							
							
						Pos2 = Camera.main.ScreenToWorldPoint (Input.mousePosition);
							
						Vector3 AngleA = Pos2 - transform.position;

						

						float Angel = -1 * Vector2.Angle (AngelStart, AngleA);

						

						if (Vector3.Cross (AngelStart, AngleA).z > 0) 
						{
							
							Direction = -Angel / 80f;
							
							Angel = 360 - Angel;		
							
						} else
						{								
							
							
							Direction = Angel / 80f;
						}

							transform.eulerAngles = new Vector3 (0, 0, Mathf.LerpAngle (transform.eulerAngles.z, Angel + OldAngel, Time.deltaTime * 5));
							print ("Direction " + Direction);
							
					} else {

							transform.eulerAngles = new Vector3 (0, 0, Mathf.SmoothDampAngle (transform.eulerAngles.z, 0f, ref RefSpeed, Time.deltaTime * 18f));
							Direction = Mathf.SmoothDamp (Direction, 0f, ref RefDir, Time.deltaTime * 18f);
					}
			
			} else if (Input.GetMouseButtonUp (0)) {
					
					Manger.Fire ();
					
			} else  {
				
					transform.eulerAngles = new Vector3 (0, 0, Mathf.SmoothDampAngle (transform.eulerAngles.z, 0f, ref RefSpeed, Time.deltaTime * 18f));
					Direction = Mathf.SmoothDamp (Direction, 0f, ref RefDir, Time.deltaTime * 18f);
			}
			
				
				

		}

		}
	
	}

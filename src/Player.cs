/*
 * Drives the player tank. While alive, each frame it scores height gained and runs one steering
 * routine, which moves the tank along its local x axis so that a z rotation of 90 heads straight
 * up. NewPlayerControler is used while NewGamePlay is set; otherwise PlayerControler2 (when
 * Controler2 is set) or PlayerControler steers. Pick-up methods raise flags such as SnapFireOn,
 * MultiFireOn and SpeedPowerOn and schedule matching Off methods with Invoke; calling one again
 * cancels and restarts its timer. Lose settles each hit as dash, shield or death, and after death
 * Update stops steering and scatters MainParts instead.
 */
using UnityEngine;
using Fabric;

public class player : MonoBehaviour
{
		/// <summary>
		/// Forward speed in units per second along the local x axis; ScoreCount raises it,
		/// SpeedPower multiplies it and Lose scales it down.
		/// </summary>
		public float speed;
		public Transform DirHelper;
		private bool Died;
		/// <summary>
		/// Half-width of the lane in world x; the controllers pin or straighten the tank once it
		/// passes ±Range.
		/// </summary>
		public float Range;
		private Manger Manger;
		/// <summary>
		/// Grace timer, set to 0.3 or 0.5 seconds on touch or release; while it is positive, the
		/// no-input branches only pin edges instead of relaxing the heading.
		/// </summary>
		private float Wait;
		public GameObject Boom;
		public Transform Aim;
		private Animator Anim;
		public GameObject[] LoseHide;
		public Transform[] MainParts;
		public bool ReversedControl;
		private float Vel;
		private float FingerPos;
		private float FirstFingerPos;
		/// <summary>
		/// Height that must be passed for the next point; ScoreCount moves it up 3 units per point.
		/// </summary>
		private float OldY = -3.4f;
		private Vector3 LoseDir;
		private CameraMovement CameraMovement;
		public Transform RightShoot;
		public Transform LeftShoot;
		public GameObject shldFX;
		public GameObject DstFX;
		public GameObject FstFX;
		public Color LoseCollor;
		/// <summary>
		/// Selects the touch-screen path inside PlayerControler; when false, that method reads
		/// WheelControler.Direction instead.
		/// </summary>
		private bool Controler1 = true;
		private bool Controler2;
		private WheelControler WheelControler;
		public bool doubleShoot;
		public bool TripleShoot;
		public bool MoreSnap;
		private bool MoreCoins;
		private bool MoreShield2;
		private bool MoreShield3 = true;
		/// <summary>
		/// Shield charges left, from 0 up to a cap of 1, 2 or 3 set in SheildPowerGet; each absorbs
		/// one hit in Lose.
		/// </summary>
		private int ShieldHit;
		private bool MoreSpeed;
		private bool MoreAll;
		private weapon Weapon;
		/// <summary>
		/// Smoothed finger position in 0..1, where 0.5 is centre; PlayerControler damps it toward
		/// the raw finger value and relaxes it back to 0.5 when released.
		/// </summary>
		private float SmothFingerX = 0.5f;
		private float SmothTime = 0.2f;
		private float Acceleration;
		private Vector3 VelNew;
		private float Aric;
		/// <summary>
		/// Heading that NewPlayerControler aims for; the body's rotation follows it through
		/// SmoothDamp at the end of that method.
		/// </summary>
		private Vector3 TargetAngel = new Vector3 (0, 0, 90);
		private bool CanRot;
		private bool NewGamePlay = true;
		private bool FirstClick;
		private Vector3 MousePos;
		private Transform TargetPosUI;
		/// <summary>
		/// Horizontal axis mapped from -1..1 to 0..1, so 0.5 means no input.
		/// </summary>
		private float Horzntl = 0.5f;
		private float RefSpeed,RefSpeed2;
		public bool SnapFireOn;
		public bool MultiFireOn;
		public bool SpeedPowerOn;
		/// <summary>
		/// Death offsets and tilts, one entry for each of MainParts, so at most three parts are
		/// supported.
		/// </summary>
		private Vector3[] LosePos = new Vector3[3];
		private Vector3[] LoseRot = new Vector3[3];

		private BoxCollider2D TheCollider;

		void Awake ()
		{
				// Both side guns are looked up under the third child by name, so the prefab must
				// keep that layout before SetMultiShootOpjs can run.
				MultiShootOpjs [0] = transform.GetChild (2).Find ("MultiShootR").gameObject;
				MultiShootOpjs [1] = transform.GetChild (2).Find ("MultiShootL").gameObject;
				SetMultiShootOpjs (false);
				Weapon = GetComponent<weapon> ();
				Anim = gameObject.GetComponent<Animator> ();
				CameraMovement = Camera.main.gameObject.GetComponent<CameraMovement> ();
				Manger = GameObject.Find ("Manger").GetComponent<Manger> ();
				// Starts the looping engine sound on this object; Lose stops it when the tank
				// dies.
				EventManager.Instance.PostEvent ("GameFx/TankLoop", EventAction.PlaySound, gameObject);
				TheCollider = GetComponent<BoxCollider2D> ();
			// With Controler1 true by default this block is skipped, and Start fetches
			// WheelControler in any case.
			if (!Controler1) {
				if (Controler2) {	
						TargetPosUI = GameObject.Find ("TargetPos").transform;
				} else {
						WheelControler = FindObjectOfType<WheelControler> ();
				}
			}
		}

		public void SetMores (int SkinSelected)
		{
		}

		void Update ()
		{
				if (!Died) {
						ScoreCount ();

							if (NewGamePlay) {
					NewPlayerControler ();
				} else {
					transform.Translate (new Vector3 (1, 0, 0) * Time.deltaTime * speed);
					
					
					if (Controler2)
					
						PlayerControler2 ();
					
					else
					
						PlayerControler ();
				}
						
				} else {
						// After death the tank keeps sliding along LoseDir while speed drops by
						// 0.2 each frame; for example, 4.5 runs out after 23 frames.
						if (speed > 0) {
								speed -= 0.2f;
								transform.Translate (LoseDir * Time.deltaTime * speed, Space.World);
						}
						for (int i = 0; i < MainParts.Length; i++) {
								transform.localScale = Vector3.Lerp (transform.localScale, Vector3.one, Time.deltaTime * 8);
								// Each part moves toward its death offset and rotates, the short way round, toward
								// its random death tilt of ±20 degrees, both chosen in Lose.
								MainParts [i].localPosition = Vector3.Lerp (MainParts [i].localPosition, LosePos [i], Time.deltaTime * 2);
								MainParts [i].localEulerAngles =
										new Vector3 (0, 0, Mathf.LerpAngle (MainParts [i].localEulerAngles.z, LoseRot [i].z, Time.deltaTime * 2));
						}
				}
		}

		void Start ()
		{
				WheelControler = FindObjectOfType<WheelControler> ();
		}
	/// <summary>
	/// Optional tutorial panel; ShowHelp turns it on only if one is assigned.
	/// </summary>
	public	 GameObject TutCont;
	

 public void ShowHelp()
		{
		if(TutCont)TutCont.SetActive(true);

		}

		/// <summary>
		/// Gives one point each time the tank's y passes OldY, then raises the threshold by 3;
		/// starting from -3.4, points fall at -3.4, -0.4, 2.6 and so on.
		/// </summary>
		void ScoreCount ()
		{
				if (transform.position.y > OldY) {
						// Speed grows by 0.025 per point only below 7.5, and the manager's speed
						// rises in step with it.
						if (speed < 7.5f) {
								Manger.speed += 0.02f;	
								speed += 0.025f;
						}
						this.Manger.AddScore (1);
						OldY += 3f;
						
						
				}
		}
	

	
		
		/// <summary>
		/// Steers from the CnControls horizontal axis: holding rotates toward a heading set by the
		/// axis, release fires, and idle drifts back to straight up.
		/// </summary>
		void NewPlayerControler ()
		{

		// Hard limit 0.2 beyond Range; the softer pins below keep the tank at exactly ±Range while
		// it pushes outward.
		if (transform.position.x > Range + 0.2f) {
				transform.position = new Vector3 (Range+0.2f, transform.position.y, 0);
			} else if (transform.position.x < -Range-0.2f) {
				transform.position = new Vector3 (-Range-0.2f, transform.position.y, 0);
			}
			
			
			Aric = Mathf.Abs (CnControls.CnInputManager.GetAxis ("Horizontal"));
			Aric = Mathf.Abs (1 - Aric);
			Acceleration = Aric * 0.4f;
			// Forward boost peaks when heading straight up: z 90 gives (1 - 0) * 0.2 = 0.2, z 30
			// or 150 gives 0, and z 10 gives -0.067, so the multiplier below spans about 0.83 to
			// 1.1.
			Acceleration = (1 - (Mathf.Abs ((TargetAngel.z - 30) / 120 - 0.5f) * 2)) * 0.2f;
			// Either boss being active fixes the boost at 0.15, whatever the heading.
			if (Manger.TheBoss.activeSelf || Manger.TheBossIce.activeSelf) {
			Acceleration = 0.15f;
			}


		transform.Translate (new Vector3 (1, 0, 0) * Time.deltaTime * (0.9f + Acceleration) * speed);
					

			if (Input.GetMouseButtonDown (0)) 
				{

					CanRot = false;
				// A fresh touch turns the collider back on, which DestroyAll also toggles, unless
				// a dash is running.
				if (!SpeedPowerOn) {
					if (TheCollider) {
						TheCollider.enabled = true;
					} else {
						TheCollider = GetComponent<BoxCollider2D> ();
					}
				}
				
				
			} else if (Input.GetMouseButton (0)) {
					
				Wait = 0.3f;
				CanRot = false;
				if (SpeedPowerOn) {
					
				// During a dash the heading is locked straight up and the barrel centred, so
				// steering input is ignored.
				TargetAngel = new Vector3 (0, 0, 90);
				Aim.eulerAngles = new Vector3 (0, 0, 0);
					
				} else if (!ReversedControl) {
					
					// At an edge, pushing further outward pins x to Range and eases the heading
					// back toward 90 instead of steering.
					if (transform.position.x > Range && CnControls.CnInputManager.GetAxis ("Horizontal") > 0) {
							transform.position = new Vector3 (Range, transform.position.y, 0);
				
								print ("Right Edge");
								TargetAngel = Vector3.Lerp (TargetAngel, new Vector3(0,0,90), Time.deltaTime * 11);
								
						} else if (transform.position.x < -Range && CnControls.CnInputManager.GetAxis ("Horizontal") < 0) {
							transform.position = new Vector3 (-Range, transform.position.y, 0);
				
								print ("Left Edge");
								TargetAngel = Vector3.Lerp (TargetAngel, new Vector3(0,0,90), Time.deltaTime * 11);
								
						} else {
							CanRot = true;
						}

				} else {
					// Reversed controls flip the axis sign, so the outward push is tested with the
					// opposite comparison.
					if (transform.position.x > Range && CnControls.CnInputManager.GetAxis ("Horizontal") < 0) {
							transform.position = new Vector3 (Range, transform.position.y, 0);

								print ("Right Edge");
								TargetAngel = Vector3.Lerp (TargetAngel, new Vector3(0,0,90), Time.deltaTime * 11);
								
						} else if (transform.position.x < -Range && CnControls.CnInputManager.GetAxis ("Horizontal") > 0) {
							transform.position = new Vector3 (-Range, transform.position.y, 0);
				
								print ("Left Edge");
								TargetAngel = Vector3.Lerp (TargetAngel, new Vector3(0,0,90), Time.deltaTime * 11);
								
						} else {
							CanRot = true;
						}
				}

				if (CanRot) {
						// Horzntl 0 gives 170 degrees and 1 gives 10; it still holds last frame's
						// value here because it is recomputed just below.
						TargetAngel = new Vector3 (0, 0, Mathf.Lerp (170, 10, Horzntl));
				}

				if (!ReversedControl) {	
					Horzntl = (CnControls.CnInputManager.GetAxis ("Horizontal")*0.5f + 0.5f);
				} else {
					Horzntl= -(CnControls.CnInputManager.GetAxis ("Horizontal")*0.5f) + 0.5f;
				}

				if (!SpeedPowerOn) {
				// The barrel turns against the body: Horzntl 0 aims at +80 and 1 at -80, using
				// LerpAngle so it takes the short way across 0/360.
				Aim.eulerAngles = new Vector3 (0, 0, 
				                               Mathf.LerpAngle (Aim.eulerAngles.z, Mathf.Lerp (80, -80, Horzntl), Time.deltaTime * 12));
				}
					
			} else if (Input.GetMouseButtonUp (0)) {
					
				Wait = 0.3f;
				// Releasing fires only when the weapon reports it is ready and no dash is running.
				if (Weapon.FireReady &&!SpeedPowerOn) {
						Fire ();
				}
				
			} else {
				if (Wait > 0) {
						// During the grace period the edge checks use the target heading, not the
						// body's rotation.
						if (transform.position.x > Range && TargetAngel.z<90)
							{
							transform.position = new Vector3 (Range, transform.position.y, 0);
							print ("Right Edge");
							TargetAngel = Vector3.Lerp (TargetAngel, new Vector3(0,0,90), Time.deltaTime * 11);
							} else if (transform.position.x < -Range && TargetAngel.z>90) 
								{
							transform.position = new Vector3 (-Range, transform.position.y, 0);
							print ("Left Edge");
							TargetAngel = Vector3.Lerp (TargetAngel, new Vector3(0,0,90), Time.deltaTime * 11);
							}
								
							
						
						                  Wait -= Time.deltaTime;
				} else {

					// Once the grace period ends, the edge checks use the actual body angle, and
					// otherwise heading and barrel relax toward straight up and centre.
					if (transform.position.x > Range && transform.eulerAngles.z < 90.0f) {
									transform.position = new Vector3 (Range, transform.position.y, 0);
								
									print ("Right Edge");
									TargetAngel = Vector3.Lerp (TargetAngel, new Vector3(0,0,90), Time.deltaTime * 11);
					} else if (transform.position.x < -Range && transform.eulerAngles.z > 90.0f) {
									transform.position = new Vector3 (-Range, transform.position.y, 0);
								
									print ("Left Edge");
									TargetAngel = Vector3.Lerp (TargetAngel, new Vector3(0,0,90), Time.deltaTime * 11);
					} else {
							TargetAngel = Vector3.Lerp (TargetAngel, new Vector3 (0, 0, 90), Time.deltaTime*3);
							Aim.eulerAngles = new Vector3 (0, 0, Mathf.LerpAngle (Aim.eulerAngles.z, 0, Time.deltaTime * 4));
					}



				}
		
		
			}

			if (!SpeedPowerOn) {
				// SmoothDamp works on the raw euler vector with a 0.2 second smoothing time,
				// carrying its velocity in VelNew between frames.
				transform.eulerAngles = Vector3.SmoothDamp (
				                                            transform.eulerAngles,
				                                            TargetAngel,
				                                            ref VelNew,
				                                            0.2f);
			} else {
				transform.eulerAngles = new Vector3 (0, 0, 90);
			}

				
		}

		/// <summary>
		/// Steers toward the x of the last pointer press: it aims the body at it and marks it with
		/// TargetPosUI.
		/// </summary>
		void PlayerControler2 ()
		{
				print ("PlayerControler2");
				// The target is held within ±3.5 world units.
				if (MousePos.x > 3.5f) {
						MousePos.x = 3.5f;
				} else if (MousePos.x < -3.5f) {
						MousePos.x = -3.5f;
				}

				float DirP = Mathf.Abs (MousePos.x - transform.position.x);
				TargetPosUI.position = new Vector3 (MousePos.x, transform.position.y, 0);
				if (DirP > 0.05f) {
						Vector3 TheAngel = Vector3.zero;
						// Within 2.5 units the tilt scales with distance; for example, 1.25 to the
						// right gives Lerp(90, 20, 0.5) = 55 degrees, and anything beyond 2.5 uses
						// the full 20 or 170.
						if (DirP <= 2.5) {
								if (MousePos.x > transform.position.x) {
										TheAngel = new Vector3 (0, 0, Mathf.Lerp (90, 20, DirP / 2.5f));
								} else {
										TheAngel = new Vector3 (0, 0, Mathf.Lerp (90, 170, DirP / 2.5f));
								}
						} else if (DirP > 2.5f) {
								if (MousePos.x > transform.position.x) {
										TheAngel = new Vector3 (0, 0, 20);
								} else {
										TheAngel = new Vector3 (0, 0, 170);
								}
						}
						
						transform.eulerAngles = Vector3.Lerp (transform.eulerAngles, TheAngel,
				                                      Time.deltaTime * 5);
						Vector3 NewMouse = new Vector3 (MousePos.x, transform.position.y + 2.5f, 0);
						Aim.rotation = 
								Quaternion.Lerp (Aim.rotation, Quaternion.FromToRotation (transform.position, 
				                                                                 (NewMouse - transform.position)), Time.deltaTime * 12);
			}
			
				if (Input.GetMouseButtonDown (0)) 
				{
						// The pointer is sampled after the steering above, so steering always uses
						// the previous frame's target.
						MousePos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
						print ("X" + MousePos.x);
	
				} else if (Input.GetMouseButton (0)) {
						MousePos = Camera.main.ScreenToWorldPoint (Input.mousePosition); 
				}


		}
		/// <summary>
		/// Steers from either a screen touch or the wheel control; both end as a finger value in
		/// 0..1 that maps to a heading between 10 and 170 degrees.
		/// </summary>
		void PlayerControler ()
		{
				print ("PlayerControler");
			// Keeps the wheel graphic turned with the body, offset by -90.
			WheelControler.gameObject.transform.eulerAngles = transform.eulerAngles + new Vector3 (0, 0, -90);
				// Nothing else runs while time is almost stopped.
				if (Time.timeScale < 0.1f)
						return;
				
				// Within 0.5 of either edge the heading is pulled toward 90 each frame, or set to
				// it outright during a dash.
				if (transform.position.x > Range - 0.5f) {
						if (SpeedPowerOn) {
								transform.eulerAngles = new Vector3 (0, 0, 90);
						} else {
								transform.eulerAngles = new Vector3 (0, 0, 
						                                     Mathf.Lerp (transform.eulerAngles.z, 90, Time.deltaTime * 5));
						}
					
				} else if (transform.position.x < -Range + 0.5f) {
						if (SpeedPowerOn) {
								transform.eulerAngles = new Vector3 (0, 0, 90);
						} else {
								transform.eulerAngles = new Vector3 (0, 0, 
						                                     Mathf.Lerp (transform.eulerAngles.z, 90, Time.deltaTime * 5));
						}
				}


				

			

			
				if (!Controler1) {
			// Wheel direction in -1..1 becomes 0..1; for example, -1 gives 0 and 0 gives 0.5.
			FingerPos = (WheelControler.Direction+1) * 0.5f;
					
					if (SpeedPowerOn) {
							transform.eulerAngles = new Vector3 (0, 0, 90);
							Aim.eulerAngles = new Vector3 (0, 0, 0);
					} else {
					// When the barrel's angle reads above 180, the target is taken from 280..440
					// instead of -80..80, so plain Lerp approaches from the same side and never
					// sweeps through 180.
					if (Aim.eulerAngles.z > 180) {
						Aim.eulerAngles = new Vector3 (0, 0, Mathf.Lerp (Aim.eulerAngles.z, 
							Mathf.Lerp (280, 440, FingerPos), Time.deltaTime * 8));
					} else {
						Aim.eulerAngles = new Vector3 (0, 0,  Mathf.Lerp (Aim.eulerAngles.z, 
						                                                  Mathf.Lerp (-80, 80, FingerPos), Time.deltaTime * 8));
					}
					
					SmothFingerX = Mathf.SmoothDamp (SmothFingerX, FingerPos, ref Vel, SmothTime);
						FingerPos = SmothFingerX;

				if (transform.position.x > Range && FingerPos < 0.5f) {
							transform.eulerAngles = new Vector3 (0, 0, Mathf.Lerp (transform.eulerAngles.z, 90, Time.deltaTime * 5));
						} else if (transform.position.x < -Range && FingerPos > 0.5f) {
							transform.eulerAngles = new Vector3 (0, 0, Mathf.Lerp (transform.eulerAngles.z, 90, Time.deltaTime * 5));
						} else {

							transform.eulerAngles = new Vector3 (0, 0, Mathf.Lerp (10, 170, FingerPos));
						}


					}


				} else {

						if (Input.GetMouseButtonDown (0)) {
						// Touches in the top 60% of the screen or on its left half are ignored for
						// steering.
						if (Input.mousePosition.y / Screen.height > 0.4f || Input.mousePosition.x / Screen.width < 0.5f) {
								return;
						}



								if (Controler1) {
										if (ReversedControl) {
												print ("FirstFingerPos " + FirstFingerPos);
										} else {
												// The first touch sets an offset that maps it toward
												// centre, capped at ±0.2; a touch at 0.8 of the
												// width gives -0.2, so it reads as 0.6.
												FirstFingerPos = 0.5f - (Input.mousePosition.x / Screen.width);
												if (FirstFingerPos > 0.2f) {
														FirstFingerPos = 0.2f;
												} else if (FirstFingerPos < -0.2f) {
														FirstFingerPos = -0.2f;
												}	
										}
								}
								// Only the first press after load seeds the smoothed value, so
								// later presses keep smoothing from where it was.
								if (!FirstClick) {
										FirstClick = true;

										if (Controler1) {
												FingerPos = (Input.mousePosition.x / Screen.width) + FirstFingerPos;
										} else {
												print ("WheelDir" + WheelControler.Direction);
										FingerPos = (WheelControler.Direction+1) * 0.5f;
												
										}


										SmothFingerX = FingerPos;
								}

				} else if (Input.GetMouseButton (0)) {
						// Holds in the upper half of the screen are ignored.
						if (Input.mousePosition.y / Screen.height > 0.5f) {
								return;
						}
						if (SpeedPowerOn) {
								transform.eulerAngles = new Vector3 (0, 0, 90);
								return;
						}
						

						Wait = 0.5f;
						if (Controler1) {
								FingerPos = (Input.mousePosition.x / Screen.width) + FirstFingerPos;
								// Stretches movement around centre by 1.5; for example, 0.7
								// becomes 0.8, and values past 0..1 are clamped by the Lerp calls
								// that use them.
								FingerPos = (FingerPos - 0.5f) * 1.5f + 0.5f;
								
						} else {
						FingerPos = (WheelControler.Direction+1) * 0.5f;
						}
						
						// The barrel follows the raw value and the body the smoothed one, so the
						// aim reacts faster than the turn.
						float rawX = FingerPos;
						SmothFingerX = Mathf.SmoothDamp (SmothFingerX, FingerPos, ref Vel, SmothTime);
						FingerPos = SmothFingerX;
						if (ReversedControl) {
								if (transform.position.x > Range && FingerPos > 0.5f) {
										transform.eulerAngles = new Vector3 (0, 0, Mathf.Lerp (transform.eulerAngles.z, 90, Time.deltaTime * 5));
								} else if (transform.position.x < -Range && FingerPos < 0.5f) {
										transform.eulerAngles = new Vector3 (0, 0, Mathf.Lerp (transform.eulerAngles.z, 90, Time.deltaTime * 5));
								} else {
										transform.eulerAngles = new Vector3 (0, 0, Mathf.Lerp (170, 10, FingerPos)); 
								}
								
						} else {
								if (transform.position.x > Range && FingerPos < 0.5f) {
										transform.eulerAngles = new Vector3 (0, 0, Mathf.Lerp (transform.eulerAngles.z, 90, Time.deltaTime * 5));
								} else if (transform.position.x < -Range && FingerPos > 0.5f) {
										transform.eulerAngles = new Vector3 (0, 0, Mathf.Lerp (transform.eulerAngles.z, 90, Time.deltaTime * 5));
								} else {
										transform.eulerAngles = new Vector3 (0, 0, Mathf.Lerp (10, 170, FingerPos)); 
								}		
								
								
						}
						
						if (Aim.eulerAngles.z > 180) {
								if (ReversedControl) {
										Aim.eulerAngles = new Vector3 (0, 0, Mathf.Lerp (Aim.eulerAngles.z, 
							           Mathf.Lerp (440, 280, rawX), Time.deltaTime * 8));
								} else {
										Aim.eulerAngles = new Vector3 (0, 0, Mathf.Lerp (Aim.eulerAngles.z, 
						                                           Mathf.Lerp (280, 440, rawX), Time.deltaTime * 8));
								}
						} else {
								if (ReversedControl) {
										Aim.eulerAngles = new Vector3 (0, 0, 
						                               Mathf.Lerp (Aim.eulerAngles.z, Mathf.Lerp (80, -80, rawX), Time.deltaTime * 8));
								} else {
										Aim.eulerAngles = new Vector3 (0, 0, 
						                               Mathf.Lerp (Aim.eulerAngles.z, Mathf.Lerp (-80, 80, rawX), Time.deltaTime * 8));
								}
						}
			

				} else if (Input.GetMouseButtonUp (0)) {

						Wait = 0.5f;
						// Firing on release needs the weapon to be ready.
						if (Weapon.FireReady && Controler1) {
								Fire ();
					
						}
		
		} else if (SpeedPowerOn) {
			transform.eulerAngles = new Vector3 (0, 0, 90);
			

				} else if (Controler1) {


			// For 0.5 seconds after a touch only the edge straightening applies; after that,
			// finger value, heading and barrel all drift back toward centre.
			if (Wait > 0) {
				if (transform.position.x > Range - 0.5f) {
					transform.eulerAngles = new Vector3 (0, 0, Mathf.Lerp (transform.eulerAngles.z, 90, Time.deltaTime * 5));
				} else if (transform.position.x < -Range + 0.5f) {
					transform.eulerAngles = new Vector3 (0, 0, Mathf.Lerp (transform.eulerAngles.z, 90, Time.deltaTime * 5));
				}
				Wait -= Time.deltaTime;
			
			} else {
							SmothFingerX = Mathf.Lerp (SmothFingerX, 0.5f, Time.deltaTime * 3);
							transform.eulerAngles = new Vector3 (0, 0, Mathf.Lerp (transform.eulerAngles.z, 90, Time.deltaTime * 3));
			// Whichever side of 180 the barrel reads, it lerps toward the equal angle on that
			// side, 360 or 0, so it never swings through the back.
			if (Aim.eulerAngles.z > 180) {
				Aim.eulerAngles = new Vector3 (0, 0, Mathf.Lerp (Aim.eulerAngles.z, 360, Time.deltaTime * 3.5f));
			} else {
				Aim.eulerAngles = new Vector3 (0, 0, Mathf.Lerp (Aim.eulerAngles.z, 0, Time.deltaTime * 3.5f));
			}
			
			}
			
					} else {
						SmothFingerX = Mathf.Lerp (SmothFingerX, 0.5f, Time.deltaTime * 3);
						transform.eulerAngles = new Vector3 (0, 0, Mathf.SmoothDampAngle(transform.eulerAngles.z, 90, ref RefSpeed, 
						                                                                 Time.deltaTime *18 ));
						
						Aim.eulerAngles = new Vector3 (0, 0, Mathf.SmoothDampAngle (Aim.eulerAngles.z, 0, 
						                                                            ref RefSpeed2, Time.deltaTime *12 ));
				}
		
		}
		}
		
		/// <summary>
		/// Ignored after death; otherwise it plays the fire animation, shows the blast object and
		/// leaves the shot itself to the weapon.
		/// </summary>
		public void Fire ()
		{
				if (Died) {
						return;
				}
		Anim.SetTrigger ("Fire");
		Boom.SetActive (true);
		
		Weapon.Fire ();
		}

		/// <summary>
		/// Plays the pick-up sounds and keeps SnapFireOn set for 25 seconds with MoreSnap or 15
		/// without; a repeat pick-up restarts the timer.
		/// </summary>
		public void SnapFire ()
		{
		EventManager.Instance.PostEvent ("GameFx/CollectPower2", EventAction.PlaySound);
		EventManager.Instance.PostEvent ("GameFx/CollectPower", EventAction.PlaySound);
				CancelInvoke ("SnapFireOff");
				SnapFireOn = true;
				if (MoreSnap) {
						Invoke ("SnapFireOff", 25);
				} else {
						Invoke ("SnapFireOff", 15);
				}
		}

		/// <summary>
		/// After death the flag is left as it was.
		/// </summary>
		private void SnapFireOff ()
		{
				if (Died)
			return;
				
				SnapFireOn = false;
		EventManager.Instance.PostEvent ("GameFx/PowerEnd", EventAction.PlaySound);
		}

		/// <summary>
		/// The charge cap is 2 with MoreShield2, else 3 with MoreShield3 (the default), else 1; a
		/// pick-up at the cap only refreshes the visuals.
		/// </summary>
		public void SheildPowerGet ()
		{
		EventManager.Instance.PostEvent ("GameFx/CollectPower", EventAction.PlaySound);
				if (MoreShield2) {
						if (ShieldHit < 2)
								ShieldHit++;	
				} else if (MoreShield3) {
						if (ShieldHit < 3)
								ShieldHit++;	
				} else if (ShieldHit < 1) {
						ShieldHit++;	
				}
				ShieldUpdate (); //FX
		}

		/// <summary>
		/// Shows both side guns and keeps MultiFireOn set for 25 seconds with TripleShoot or 15
		/// without; a repeat pick-up restarts the timer.
		/// </summary>
		public void MultiFire ()
		{
		EventManager.Instance.PostEvent ("GameFx/CollectPower2", EventAction.PlaySound);
		EventManager.Instance.PostEvent ("GameFx/CollectPower", EventAction.PlaySound);
		SetMultiShootOpjs (true);
		CancelInvoke ("MultiFireOff");
		MultiFireOn = true;
		if (TripleShoot) {
			Invoke ("MultiFireOff", 25);
		} else {
			Invoke ("MultiFireOff", 15);
		}
		}

		/// <summary>
		/// The dash multiplies speed by 10.5, and SpeedPowerOff divides it back. For example, base
		/// 5 becomes 52.5. That is above the 7.5 cap in ScoreCount, so nothing is added meanwhile
		/// and the division returns 5. A second pick-up during the dash only restarts its timers.
		/// </summary>
		public void SpeedPower ()
		{
		EventManager.Instance.PostEvent ("GameFx/CollectPower2", EventAction.PlaySound);
		EventManager.Instance.PostEvent ("GameFx/CollectPower", EventAction.PlaySound);
		CancelInvoke ("SpeedPowerOff");
		CancelInvoke ("DestroyAll");
				FstFX.SetActive (true);
				Manger.SetBlurFx (true);
				if (!SpeedPowerOn) {
						speed *= 10.5f;
				}
				SpeedPowerOn = true;
				
				if (MoreSpeed) {
			EventManager.Instance.PostEvent ("GameFx/MoreSpeed", EventAction.PlaySound, gameObject);
			// The clearing sweep is scheduled 0.2 seconds before the dash ends, so it runs while
			// SpeedPowerOn is still set.
			Invoke ("DestroyAll", 5.8f);
			Invoke ("SpeedPowerOff", 6);
				} else {
			EventManager.Instance.PostEvent ("GameFx/SpeedForce", EventAction.PlaySound, gameObject);
			Invoke ("DestroyAll", 3.8f);
			Invoke ("SpeedPowerOff", 4);
				}
		}

		/// <summary>
		/// Undoes the dash effects; after death it returns at once, leaving speed alone.
		/// </summary>
		private void SpeedPowerOff ()
		{
				if (Died) {
						return;
				}
		EventManager.Instance.PostEvent ("GameFx/PowerEnd", EventAction.PlaySound);
				FstFX.SetActive (false);
				Manger.SetBlurFx (false);
				speed /= 10.5f;
				SpeedPowerOn = false;
		}

		/// <summary>
		/// Wipes every object tagged Enemy, Mine, Lazer or MovingEnemy, giving each an explosion
		/// and one of three sounds; each tag must carry the matching component.
		/// </summary>
		public void DestroyAll ()
		{
				// The collider is off for the whole sweep and back on at its end, all within this
				// one call.
				TheCollider.enabled = false;
				// Turning the effect off and then on restarts it even if it is still showing.
				DstFX.SetActive (false);
				DstFX.SetActive (true);
				CameraMovement.Shake (3);
				GameObject[] Ens = GameObject.FindGameObjectsWithTag ("Enemy");
				GameObject[] Min = GameObject.FindGameObjectsWithTag ("Mine");
				GameObject[] Lz = GameObject.FindGameObjectsWithTag ("Lazer");
				GameObject[] MEn = GameObject.FindGameObjectsWithTag ("MovingEnemy");
				for (int i = 0; i < Ens.Length; i++) {
						Enemy E = Ens [i].GetComponent<Enemy> ();
						E.Lose ();
						GameObject Ex = Instantiate (Manger.Explossion, Ens [i].transform.position, Quaternion.identity);
			// Integer Random.Range excludes its upper bound, so this picks Destroy1, Destroy2 or
			// Destroy3.
			int Snd = Random.Range(1,4);
			EventManager.Instance.PostEvent("GameFx/Destroy"+Snd, EventAction.PlaySound,Ex);
				}
				for (int i = 0; i < Min.Length; i++) {
						Mine M = Min [i].GetComponent<Mine> ();
						M.Lose ();
						GameObject Ex = Instantiate (Manger.Explossion, Min [i].transform.position, Quaternion.identity);
			int Snd = Random.Range(1,4);
			EventManager.Instance.PostEvent("GameFx/Destroy"+Snd, EventAction.PlaySound,Ex);
				}
				
				for (int i = 0; i < Lz.Length; i++) {
						LazerEnemy L = Lz [i].GetComponent<LazerEnemy> ();
						L.Lose ();
						GameObject Ex = Instantiate (Manger.Explossion, Lz [i].transform.position, Quaternion.identity);
			int Snd = Random.Range(1,4);
			EventManager.Instance.PostEvent("GameFx/Destroy"+Snd, EventAction.PlaySound,Ex);
				}
				
				for (int i = 0; i < MEn.Length; i++) {
						
						
						// Objects with this tag are either MovingEnemy or, failing that, Peramed.
						if (MEn [i].GetComponent<MovingEnemy> ()) {
								MovingEnemy M = MEn [i].GetComponent<MovingEnemy> ();
								M.Lose ();
						} else {
								Peramed P = MEn [i].GetComponent<Peramed> ();
								P.Lose ();
						}
			GameObject Ex = Instantiate (Manger.Explossion, MEn[i].transform.position, Quaternion.identity);
			int Snd = Random.Range(1,4);
			EventManager.Instance.PostEvent("GameFx/Destroy"+Snd, EventAction.PlaySound,Ex);
				}
			TheCollider.enabled = true;
	}

		private void MultiFireOff ()
		{
				if (Died) {
						return;
				}
				SetMultiShootOpjs (false);
				MultiFireOn = false;
				
				EventManager.Instance.PostEvent ("GameFx/PowerEnd", EventAction.PlaySound);
		
		}

		void OnCollisionEnter2D (Collision2D coll)
		{
		
				// Only enemy contact counts as a hit, with the enemy's position as the blast
				// point.
				if (coll.gameObject.tag == "Enemy") {
						print ("Hit Enemy");
						Lose (coll.gameObject.transform.position);
						
				}
		}

		void OnCollisionStay2D (Collision2D coll)
		{
				// Sustained contact with anything else eases the heading toward straight up.
				if (coll.gameObject.tag != "Enemy") {
						transform.eulerAngles = new Vector3 (0, 0, 
				                                     Mathf.Lerp (transform.eulerAngles.z, 90, Time.deltaTime * 5));
				}						
		}

		/// <summary>
		/// Priority order: during the dash a hit only makes an explosion; otherwise a shield charge
		/// absorbs it; only with no charges does the tank die. A wreck takes no further hits.
		/// </summary>
		public void Lose (Vector3 KillPos)
		{
				if (Died) {
						return;
				}
				if (SpeedPowerOn) {
			EventManager.Instance.PostEvent("GameFx/Destroy1",EventAction.PlaySound,gameObject);
						Instantiate (Manger.Explossion, KillPos, Quaternion.identity);
						CameraMovement.Shake (2);
				} else if (ShieldHit > 0) {
						ShieldHit--;
						ShieldUpdate ();
			EventManager.Instance.PostEvent ("GameFx/ExplossinMiss", EventAction.PlaySound, gameObject);
						Instantiate (Manger.Explossion, KillPos, Quaternion.identity);
						CameraMovement.Shake (2);
			EventManager.Instance.PostEvent ("GameFx/PowerEnd", EventAction.PlaySound, gameObject);
						
						
				} else {
			SetMultiShootOpjs(false);

						
						CameraMovement.Shake (3);
			EventManager.Instance.PostEvent ("GameFx/TankLoop", EventAction.StopSound, gameObject);
			EventManager.Instance.PostEvent("GameFx/Destroy1",EventAction.PlaySound,gameObject);
			EventManager.Instance.PostEvent("GameFx/Destroy2",EventAction.PlaySound,gameObject);
			EventManager.Instance.PostEvent("GameFx/Destroy3",EventAction.PlaySound,gameObject);
						// The wreck drifts directly away from the blast point; Update moves it
						// along this unit vector.
						LoseDir = transform.position - KillPos;
						LoseDir = LoseDir.normalized;
						
						// Starts slightly enlarged, and Update shrinks it back to 1.
						transform.localScale = new Vector3 (1.1f, 1.1f, 1);
						Died = true;
						Weapon.ReadyFx.SetActive (false);
						speed *= 0.75f;
			Anim.enabled = false;
						for (int i = 0; i < LoseHide.Length; i++) {
								LoseHide [i].SetActive (false);
						}
						for (int i = 0; i < MainParts.Length; i++) {
								// Each part is given a random offset of up to ±0.08 in x and ±0.15
								// in y, plus the tilt that Update moves it toward.
								LosePos [i] = MainParts [i].localPosition + Vector3.right * Random.Range (-0.08f, 0.08f) + Vector3.up * Random.Range (-0.15f, 0.15f);
								LoseRot [i] = MainParts [i].localEulerAngles + new Vector3 (0, 0, 1) * Random.Range (-20f, 20f);
								// Parts are tinted with LoseCollor, and their first child is
								// switched on.
								MainParts [i].gameObject.GetComponent<SpriteRenderer> ().color = LoseCollor;
								MainParts [i].GetChild (0).gameObject.SetActive (true);
						}
						// The manager is told last, after the wreck has been set up.
						Manger.GameOver ();
				}

		}

		/// <summary>
		/// Right and left side guns, filled by Awake; SetMultiShootOpjs needs Awake to have run
		/// first.
		/// </summary>
		GameObject[] MultiShootOpjs = new GameObject[2];

		void SetMultiShootOpjs (bool active)
		{
				foreach (GameObject g in MultiShootOpjs) {
						g.SetActive (active);
				}
		}

		/// <summary>
		/// The shield object shows for any charge; on its first child, sub-child 1 marks two
		/// charges and sub-child 2 marks three.
		/// </summary>
		void ShieldUpdate ()
		{
				if (ShieldHit == 3) {
						shldFX.transform.GetChild (0).GetChild (2).gameObject.SetActive (true);
						shldFX.transform.GetChild (0).GetChild (1).gameObject.SetActive (false);
						shldFX.SetActive (true);
				} else if (ShieldHit == 2) {
						shldFX.transform.GetChild (0).GetChild (2).gameObject.SetActive (false);
						shldFX.transform.GetChild (0).GetChild (1).gameObject.SetActive (true);
						shldFX.SetActive (true);
				} else if (ShieldHit == 1) {
						shldFX.transform.GetChild (0).GetChild (2).gameObject.SetActive (false);
						shldFX.transform.GetChild (0).GetChild (1).gameObject.SetActive (false);
						shldFX.SetActive (true);
				} else if (ShieldHit == 0) {
						shldFX.transform.GetChild (0).GetChild (2).gameObject.SetActive (false);
						shldFX.transform.GetChild (0).GetChild (1).gameObject.SetActive (false);
						shldFX.SetActive (false);
				}
		}
}

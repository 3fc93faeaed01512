using UnityEngine;

[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(CharacterController))]
public class Character : MonoBehaviour {

	public LayerMask 
		deathMask;				// layers que afectan a este personaje

	public Ray					//prefab
		rayPrefab;				// Prefab del rayo
	public Texture2D
		rayTexture;				// Textura del rayo

	public Transform			//referencias a object
		shootPoint;				// Punto de disparo
	public Transform
		characterVisual;		// Representacion visual del personaje
	protected Ray				//referencia
		myRay;					// Rayo que tiene asociado (el actual);

	protected CharacterController 
		c; 						// Control del personaje

	protected enum states  {
		initial,
		playing,
		finished
	}
	protected states 
		currentState;			// Estado en el que el personaje se encuentra

	protected GameManager 
		manager;				// manager 

	protected float rayChargeAccumTime;

	[Header("Sounds")]
	public AudioSource jumpEmitter;
	[Header("Sounds")]
	public AudioSource shootEmitter;
	[Header("Sounds")]
	public AudioSource chargeEmitter;			// Emisor de la explosion de charge
	public AudioClip jumpClip;
	public AudioClip shootClip;
	public AudioClip chargeClip;

	[Header("Charge")]
	public GameObject chargeRoot;


	[Header("ScreenShake")]
	protected CameraShaker shaker;


	private bool allowShoot;
	protected bool shouldResetLength;

	// Nombres de las entradas del juego
	public string 
		AimInput = "Aim1",
		ShootInput = "shoot",
		JumpInput = "jump",
		HorizontalInput = "Horizontal",
		VerticalInput = "Vertical",
		FrequencyInput = "Frequency",
		AmplitudeInput = "Amplitude";


	// Parametros de jugabilidad
	[Header("Ray growth values")]
	public float
		minRayLength = 2;					// El rayo parte con esta longitud
	[Header("Ray growth values")]
	public float
		maxRayLength = 60;					// Longitud maxima del rayo
	[Header("Ray growth values")]
	public float
		rayLengthGrowthPerSecond = 5;		// En cuantos metros por segundo aumenta la longitud del rayo
	public float 
		chargeTime = 3f,					// Cantidad de segundos que hay que esperar entre un disparo y otro
		shootDuration = 0.5f,				// Cantidad de segundos que dura el disparo
		shakeAmount = 1f,					// Cantidad de agitacion de pantalla
		shakeDecrease = 2f,					// Quita agitacion de pantalla incrementalmente
		shakeForce = 1f;					// Agitacion inicial de la pantalla

	protected float
		timeSinceLastShoot = float.PositiveInfinity;		// Cuanto tiempo ha pasado desde el ultimo disparo
	public string
		myCollidersTag = "player";			// Tag de los colliders

	public float 	
		gravity = 5f,
		moveSpeed = 10,						// Velocidad de movimiento en el suelo
		jumpInitialSpeed = 40,				
		gravityOnFall = 5;					// Gravedad cuando esta callendo
	protected float
		verticalSpeedOnFloor = -5;			// Velocidad vertical que mantiene mientras cae (para que los step funcionen)
	protected float verticalSpeed;


	public float frecuencyAimSpeed = 0.1f,
				 amplitudeAimSpeed = 0.1f;

	/// <summary>
	/// The first CameraShaker found is used; Shake is called on it when firing, so one must exist
	/// in the scene.
	/// </summary>
	void Start () {
		shaker = FindObjectOfType<CameraShaker> ();
		c = GetComponent<CharacterController> ();
	}
	

	void Update () {
		// Only runs once StartPlaying has created myRay; in the initial state myRay may be null.
		if(currentState == states.playing) {
			// Aumentar longitud del rayo
			myRay.maxDrawDistance += Time.deltaTime * rayLengthGrowthPerSecond;
			// Limitarlo a longitud maxima
			myRay.maxDrawDistance = myRay.maxDrawDistance > maxRayLength ? maxRayLength : myRay.maxDrawDistance;

			timeSinceLastShoot += Time.deltaTime;

			allowShoot = false;

			if(!myRay.IsShooting) {
				movement();

				// Cooldown: with chargeTime 3, a shot at t=0 can be followed by another only after
				// t>3. timeSinceLastShoot starts at infinity so the first shot is immediate.
				if(timeSinceLastShoot > chargeTime) {
					chargeEmitter.Stop();
					myRay.Show = true;
					// The length is reset when the next charge completes rather than at the shot,
					// so the fired beam keeps its length until then.
					if(shouldResetLength) {
						myRay.maxDrawDistance = minRayLength;
						shouldResetLength = false;
					}

					chargeRoot.SetActive(false);

					if(Input.GetButtonDown(ShootInput)) {
						shaker.Shake(shakeAmount, shakeDecrease, shakeForce);
						myRay.shoot();
						timeSinceLastShoot = 0;

						shootEmitter.PlayOneShot(shootClip);
						chargeEmitter.PlayOneShot(chargeClip);

						shouldResetLength = true;

					}
				} else {
					myRay.Show = false;
				}
			} else {
				chargeRoot.SetActive(true);
			}


			aim();
		}
	}

	// Metodo que configura el personaje y lo activa
	public void StartPlaying(float rayDir, string colliderTag, GameManager manager) {
		this.manager = manager;
		if(myRay != null) {
			Destroy(myRay);
		}
		myRay = Instantiate(rayPrefab);
		myRay.GetComponent<LineRenderer>().material.mainTexture = rayTexture;
		myRay.initialPosition = shootPoint;
		myRay.rayDir = rayDir;
		myRay.colliderTag = colliderTag;
		myRay.maxDrawDistance = minRayLength;
		myCollidersTag = colliderTag;
		myRay.ShootTime = shootDuration;

		currentState = states.playing;
		verticalSpeed = 0f;
	}

	protected void aim() {
		float axis = Input.GetAxis(FrequencyInput);
		myRay.Frequency += (frecuencyAimSpeed * axis) * Time.deltaTime;
		float axis2 = Input.GetAxis(AmplitudeInput);
		myRay.Amplitude += (amplitudeAimSpeed * axis2) * Time.deltaTime;
	}


	protected void movement () {
		float horizontal = Input.GetAxis(HorizontalInput);
		bool jumpSustained = Input.GetButton(JumpInput);
		bool jumpDown = Input.GetButtonDown(JumpInput);

		bool aiming = Input.GetAxis(AimInput) > 0.5f;

		myRay.Show = true;

		// Movimiento horizontal
		if(horizontal != 0f && !aiming) {
			Vector3 s = characterVisual.localScale;
			s.x = horizontal > 0 ? 1 : -1;
			characterVisual.localScale = s;
			myRay.rayDir = s.x;
		}

		if(horizontal == 0 && !jumpSustained && !jumpDown && c.isGrounded) {
			allowShoot = true;
		}

		// Salto
		if(jumpDown && c.isGrounded) {
			jumpEmitter.PlayOneShot(jumpClip);
			verticalSpeed = jumpInitialSpeed;
		}

		// velocidad vertical segun aceleracion (gravedad)
		Vector3 move = new Vector3(horizontal, verticalSpeed, 0) * moveSpeed * Time.deltaTime;
		// Holding jump uses the lighter gravity, giving higher jumps; releasing it uses
		// gravityOnFall.
		verticalSpeed -= (jumpSustained ? gravity : gravityOnFall) * Time.deltaTime;
		
		// Ajustes por unity
		if(c.isGrounded && !jumpDown) {
			verticalSpeed = -1;
		}

		c.Move (move);
	}

	// Si entras dentro de los colliders con capa de esta mascara, mueres
	void OnTriggerEnter(Collider other) {
		int layerMask = 1 << other.gameObject.layer;
		// Dies only on a trigger in deathMask that is not its own ray (tag differs) and only while
		// playing, so one hit reports once.
		if(other.gameObject != this.gameObject && currentState == states.playing && (deathMask.value & layerMask) > 0 && other.gameObject.tag != myCollidersTag) {
			manager.playerLost (this);
		}
	}


	public void setEnd() {
		if(myRay != null) {
			Destroy(myRay.gameObject);
		}
		currentState = states.finished;
	}

}

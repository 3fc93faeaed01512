using UnityEngine;
using System.Collections;

using UnityEngine.Audio;

[System.Serializable]
public class CharacterInfo {
	public Sprite headOnSelectionWindow;
	public Character prefab;
}

public class GameManager : MonoBehaviour {

	// Ego window
	[Header("Intro")]
	public GameObject introScreenContent;		// El contenido de la intro lo activa y desactiva aqui
	public Transform introScreen;				// Similar, desplazarlo fuera de escena hacia arriba

	// Seleccion de jugador
	[Header("Player Selection")]
	public GameObject characterSelectionContent;// El contenido de la seleccion lo activa y desactiva aqui
	public CharacterInfo[] 
		players;								// Lista de personajes que pueden ser escogidos
	public SpriteRenderer 
		p1Head,									// Para cada jugador, un aspecto asociado a su 
		p2Head;									// personaje que se quiere representar visualmente: en este caso, asociamos como aspecto para el personaje su aspecto cuando está seleccionado en menu
	protected int currentP1Head;				// Identificativo de la cabeza que vemos del p1
	public GameObject
		p1Selected,								// Distintos aspectos que puede tener el personaje dependiendo de si lo has seleccionado ya o no
		p2Selected;
	protected int currentP2Head = 1;			// Lo mismo que con la cabeza del p1

	// Juego propiamente dicho
	[Header("Characters ingame")]
	public Transform player1InitialPos;			// Posiciones de los jugadores
	[Header("Characters ingame")]
	public Transform player2InitialPos;
	protected Character 
		player1,								// referencia de los personajes
		player2;
	protected bool matchDecided;				// si el match ha sido decidido

	// Fin del juego
	[Header("End screen")]
	public Transform endSceneRoot;				// Objeto raiz de la escena de fin del juego
	public SpriteRenderer
		endHelmetWinner,						// los de ahi abajo
		endHelmetLoser;							// los de ahi abajo
	protected int
		winner,									// los de ahi arriba
		loser;

	// estructuras de datos
	public float 								
		timeBetweenChanges = 0.5f,				// tiempo entre personajes
		introScreenSecondsDown = 4f,			// valores animacion
		introScreenSecondsWaiting = 3f,			// valores animacion
		introScreenHeight = 40f;				// valores animacion

	[Header("Sounds")]
	public AudioSource end;
	public AudioClip endClip;

	// Mensajes del sistema auditivo principal
	public AudioMixerSnapshot
		menuSnapshot,							// Cuando estas en el menu
		battleSnapshot,							// Cuando estas en batalla
		winSnapshot;							// Cuando ganaste

	// ScreenShake
	[Header("ScreenShake")]
	public CameraShaker
		shaker;									// animador screenshake

	// Teclas que usan los jugadores
	[Header("Character controls")]
	protected string 
		horizontalAlias = "Horizontal", 
		verticalAlias = "Vertical", 
		frecuencyAlias = "Frequency", 
		amplitudeAlias = "Amplitude", 
		fireAlias = "Fire", 
		jumpAlias = "Jump", 
		AimAlias = "Aim";
	
	// Tiempo que estoy en la escena de fin de juego
	public float
		endScreenTimeSeconds = 1f,
		shakeAmount = 1f,
		shakeDecrease = 1f,
		shakeForce = 1f;

	void Start () {
		StartCoroutine(GameLoopCoroutine());
	}

	// Cabezas de los players listas para ser escogidas
	protected void setupInitialHeads() {
		p1Head.sprite = players [currentP1Head].headOnSelectionWindow;
		p2Head.sprite = players [currentP2Head].headOnSelectionWindow;
		p1Selected.SetActive (false);
		p2Selected.SetActive (false);
	}

	protected void setPlayerControls(Character c, int player) {
		c.AimInput = AimAlias + player.ToString ();
		c.HorizontalInput = horizontalAlias + player.ToString();
		c.VerticalInput = verticalAlias + player.ToString();
		c.ShootInput = fireAlias + player.ToString();
		c.JumpInput = jumpAlias + player.ToString();
		c.AmplitudeInput = amplitudeAlias + player.ToString();
		c.FrequencyInput = frecuencyAlias + player.ToString();
	}

	protected IEnumerator GameLoopCoroutine() {
		yield return null;
		menuSnapshot.TransitionTo (1f);
		introScreenContent.SetActive (true);
		characterSelectionContent.SetActive (false);
		endSceneRoot.gameObject.SetActive(false);
		Vector3 targetIntroFinish = introScreen.transform.position;
		Vector3 targetIntroStart = targetIntroFinish + Vector3.up * introScreenHeight;
		introScreen.transform.position = targetIntroStart;
		float accumTime = 0f;
		// accumTime is normalized 0..1; with introScreenSecondsDown 4 the slide takes about 4
		// seconds.
		while(accumTime < 1f) {
			accumTime += Time.deltaTime / introScreenSecondsDown;
			introScreen.transform.position = Vector3.Lerp(targetIntroStart, targetIntroFinish, accumTime);
			yield return null;
		}

		yield return new WaitForSeconds (introScreenSecondsWaiting);
		introScreenContent.SetActive (false);


		while(true) {
			endSceneRoot.gameObject.SetActive(false);
			characterSelectionContent.SetActive (true);
			setupInitialHeads ();
			bool p1Accepted = false, p2Accepted = false;
			// Starts at infinity so the first stick push changes the head at once.
			float elapsedSinceP1Pressed = Mathf.Infinity, elapsedSinceP2Pressed = Mathf.Infinity;
			while(!p1Accepted || !p2Accepted) {
				float h1 = Input.GetAxis ("Horizontal1");
				float h2 = Input.GetAxis ("Horizontal2");

				elapsedSinceP1Pressed += Time.deltaTime;
				elapsedSinceP2Pressed += Time.deltaTime;

				if(!p1Accepted) {
					// Either direction steps forward only; the index wraps to 0 past the last
					// entry.
					if((h1 > 0.5f && elapsedSinceP1Pressed > timeBetweenChanges) || (h1 < -0.5f && elapsedSinceP1Pressed > timeBetweenChanges)) {
						elapsedSinceP1Pressed = 0;
						// players must be non-empty, and currentP2Head starts at 1, so at least
						// two entries are needed.
						currentP1Head = currentP1Head + 1 >= players.Length ? 0 : currentP1Head + 1;
						p1Head.sprite = players [currentP1Head].headOnSelectionWindow;
					}
				}

				if(!p2Accepted) {
					if((h2 > 0.5f && elapsedSinceP2Pressed > timeBetweenChanges) || (h2 < -0.5f && elapsedSinceP2Pressed > timeBetweenChanges)) {
						elapsedSinceP2Pressed = 0;
						currentP2Head = currentP2Head + 1 >= players.Length ? 0 : currentP2Head + 1;
						p2Head.sprite = players [currentP2Head].headOnSelectionWindow;
					}
				}

				if(Input.GetButtonDown("Jump1")) {
					p1Accepted = true;
				}
				if(Input.GetButtonDown("Jump2")) {
					p2Accepted = true;
				}

				// Comenzar rapidamente para debugguear
				if(Input.GetButtonDown("Start") || Input.GetKeyDown(KeyCode.Return)) {
					p1Accepted = true;
					p2Accepted = true;
				}


				p1Selected.SetActive (p1Accepted);
				p2Selected.SetActive (p2Accepted);
				
				yield return null;
			}

			if(player1 != null) 
				Destroy (player1);
			if(player2 != null) 
				Destroy (player2);

			player1 = Instantiate(players[currentP1Head].prefab);

			setPlayerControls(player1, 1);
			
			player1.transform.position = player1InitialPos.position;

			player2 = Instantiate(players[currentP2Head].prefab);

			setPlayerControls(player2, 2);

			player2.transform.position = player2InitialPos.position;

			// Player 2 faces left; StartPlaying below also gives its ray direction -1.
			Vector3 scale = player2.characterVisual.localScale;

			scale.x = -1;

			player2.characterVisual.localScale = scale;
			
			player1.transform.position = player1InitialPos.position;
			player2.transform.position = player2InitialPos.position;
			
			battleSnapshot.TransitionTo (1f);
			accumTime = 0f;
			while(accumTime < 1f) {
				accumTime += Time.deltaTime / introScreenSecondsDown;
				introScreen.transform.position = Vector3.Lerp(targetIntroFinish, targetIntroStart, accumTime);
				yield return null;
			}

			characterSelectionContent.SetActive(false);
			matchDecided = false;
			player1.StartPlaying(1f, "Player1", this);
			player2.StartPlaying(-1f, "Player2", this);

			// Waits until playerLost sets matchDecided.
			while(!matchDecided) { yield return null; }
			
			shaker.Shake(shakeAmount, shakeDecrease, shakeForce);

			winSnapshot.TransitionTo (1f);

			end.PlayOneShot(endClip);

			characterSelectionContent.SetActive (false);
			
			endSceneRoot.gameObject.SetActive(true);
			endHelmetWinner.sprite = players[winner].headOnSelectionWindow;
			endHelmetLoser.sprite = players[loser].headOnSelectionWindow;
			
			
			accumTime = 0f;
			// Slides the intro panel back down over endScreenTimeSeconds as the end screen
			// backdrop.
			while(accumTime < 1f) {
				accumTime += Time.deltaTime / endScreenTimeSeconds;
				introScreen.transform.position = Vector3.Lerp(targetIntroStart, targetIntroFinish, accumTime);
				yield return null;
			}

			Destroy(player1.gameObject);
			Destroy(player2.gameObject);
			// Start or Return returns to character selection.
			while(!Input.GetButtonDown("Start") && !Input.GetKeyDown(KeyCode.Return)) {
				yield return null;
			}
			
			
			menuSnapshot.TransitionTo (1f);
			endSceneRoot.gameObject.SetActive(false);
			characterSelectionContent.SetActive (true);
			yield return null;
			
		}
		

	}

	public void playerLost(Character c) {
		// Winner and loser hold indices into players, not character references, for the end-screen
		// sprites.
		winner = c == player2 ? currentP1Head : currentP2Head;
		loser = c == player2 ? currentP2Head : currentP1Head;

		// Both characters stop before the flag is set, so the second hit in the same frame is
		// ignored.
		player1.setEnd();
		player2.setEnd();

		matchDecided = true;
	}

	void Update () {

	}
}

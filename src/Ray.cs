using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(LineRenderer))]
public class Ray : MonoBehaviour {
	
	protected LineRenderer line;				// referencia a componente de linea

	public Transform 
		initialPosition;						// punto de partida de la linea
	protected bool shooting;					// si esta disparando o no

	protected Transform collidersRoot;

	public float RayZOffset;					// Offset en Z, para que el rayo no se solape con el personaje
	
	public string colliderTag;					// Tag de los colliders generados

	// Parametros de jugabilidad, el codigo de linea lo intenta respetar siempre que puede
	public float 
		xDistanceBetweenControlPoints = 1f,		// Distancia en el eje X entre un punto y otro de la linea
		maxDrawDistance = 5f;					// Distancia maxima que el rayo recorre
	[Range(0f, 1f)]								
	public float 
		frequency = 1f;							// Frecuencia de la oscilacion
	[Range(0f, 15f)]
	public float 
		amplitude = 1f;							// Ancho de la amplitud de la oscilacion
	public float
		lineWithOnAim = 0.5f,					// grosor de linea mientras no se dispara
		lineWidthOnShoot = 1f,					// y grosor de linea mientras se dispara
		alphaOnShoot = 1f,						// y alpha de la linea mientras disparo
		alphaOnAim = 0.3f,						// y alpha de la linea cuando voy a disparar
		rayDir = 1f;							// direccion de la linea, muy ad hoc de tipo +1 o -1
	
	protected float shootTime = 2f;				// Duracion del disparo
	protected bool draw = true;					// si se ve el rayo, por si no se quiere mostrar al jugador

	public bool IsShooting { get { return shooting; } }

	public float Frequency {
		get { return frequency; }
		set { 
			// Clamped to 0.1..1, tighter than the inspector Range of 0..1, so zero frequency is
			// unreachable through this setter.
			if(value > 1) frequency = 1;
			else if(value < 0.1f) frequency = 0.1f;
			else frequency = value;
		}
	}
	
	public float Amplitude {
		get { return amplitude; }
		set { 
			// Clamped to 0.1..10, below the inspector limit of 15; the lower bound keeps the
			// divide in DrawLine away from zero.
			if(value > 10) amplitude = 10;
			else if(value < 0.1f) amplitude = 0.1f;
			else amplitude = value;
		}
	}
	
	void Start () {
		line = GetComponent<LineRenderer> ();
		collidersRoot = new GameObject().transform;
		collidersRoot.parent = this.transform;

		collidersRoot.localPosition = Vector3.zero;
		collidersRoot.localRotation = Quaternion.identity;

		DrawLine ();
	}
	
	
	void Update () {
		// The line is frozen while shooting so colliders match what is drawn.
		if (!shooting) {
			DrawLine();
		}
	}

	// Practica para comenzar el disparo, si no se esta ya disparando
	public void shoot() {
		if (!shooting) {
			StartCoroutine(ShootCoroutine());
		}
	}

	// Duracion del disparo
	public float ShootTime {
		set { 
			shootTime = value;
		}
	}

	// Coroutine que ejecuta el disparo
	protected IEnumerator ShootCoroutine() {
		shooting = true;
		line.widthMultiplier = lineWidthOnShoot;
		setLineAlpha (alphaOnShoot);

		Vector3[] positions = new Vector3[line.numPositions];
		line.GetPositions (positions);

		// Destroy is deferred to the end of the frame, so childCount is stable during this loop.
		for(int i = 0; i < collidersRoot.childCount; i++) {
			Destroy (collidersRoot.GetChild(i).gameObject);
		}

		setColliders (positions);
		
		yield return new WaitForSeconds(shootTime);
		// Returns to aim alpha, or invisible when Show is false.
		setLineAlpha (draw ? alphaOnAim : 0);

		for(int i = 0; i < collidersRoot.childCount; i++) {
			Destroy (collidersRoot.GetChild(i).gameObject);
		}

		shooting = false;
		line.widthMultiplier = lineWithOnAim;
	}

	// Gradiente de alpha de la linea, es el formato en el que hay que establecer el alpha de la linea
	protected void setLineAlpha(float alpha) {
		GradientAlphaKey[] c = line.colorGradient.alphaKeys;
		// The last alpha key is left as it was, keeping the tail's fade.
		for(int i = 0; i < c.Length-1; i++) {
			c[i].alpha = alpha;
		}
		// The gradient is copied and reassigned because editing the returned keys does not alter
		// the line.
		line.colorGradient = new Gradient() { colorKeys = line.colorGradient.colorKeys, alphaKeys = c, mode = GradientMode.Blend };
		line.widthMultiplier = shooting ? lineWidthOnShoot : lineWithOnAim;
	}

	// Ocultar el rayo
	public bool Show { 
		get { return draw; } set { draw = value; }
	}
	
	// generar los colliders a partir de los puntso de la linea de rayo
	protected void setColliders(Vector3[] points) {
		Vector3 prevPoint = points [0];
		for (int i = 1; i < points.Length; ++i) {
			Vector3 p = points[i];
			
			Vector3 d = (p - prevPoint).normalized;
			BoxCollider newBox = new GameObject().AddComponent<BoxCollider>();
			// Each box sits at the segment midpoint, rotated so its z axis runs along the segment
			// and its length equals the segment.
			newBox.transform.position = prevPoint + d * Vector3.Distance (p, prevPoint) / 2;
			newBox.transform.parent = collidersRoot;
			newBox.gameObject.layer = gameObject.layer;
			newBox.gameObject.tag = colliderTag;
			newBox.transform.rotation = Quaternion.LookRotation (d);
			Vector3 boxSize = newBox.size;
			boxSize.z = Mathf.Abs(Vector3.Distance (p, prevPoint));
			boxSize.x = 0.3f;
			boxSize.y = 0.3f;
			newBox.size = boxSize; 
			prevPoint = p;
		}
	}

	// el metodo que dibuja la linea, se puede poner publico si se quiere pasar de un estado a no disparando a disparando y ver en seguida el resultado
	public void DrawLine() {
		Vector3 currentPosition = initialPosition.position;
		
		float accumDistance = 0;
		line.widthMultiplier = lineWithOnAim;
		setLineAlpha (shooting ? alphaOnShoot : draw ? alphaOnAim : 0f);
		List<Vector3> positions = new List<Vector3> ();
		
		// The x step shrinks as amplitude grows: with spacing 1 and amplitude 2, points are 0.5
		// apart in x, keeping the arc length per step roughly steady.
		float a = (rayDir * xDistanceBetweenControlPoints) / amplitude;
		positions.Add (currentPosition);
		// Adds points until the summed polyline length reaches maxDrawDistance, so the last point
		// may overshoot slightly.
		while (accumDistance < maxDrawDistance) {
			// The phase is point index times a times frequency, so amplitude also changes the wave
			// period.
			float newY = Mathf.Sin(positions.Count * (a * frequency)) * amplitude;
			Vector3 newPoint = new Vector3(positions.Count * a, newY, RayZOffset) + currentPosition;

			accumDistance += Vector3.Distance(newPoint, positions[positions.Count-1]);
			
			positions.Add(newPoint);
		}

		line.numPositions = positions.Count;
		line.SetPositions (positions.ToArray());
	}
	
}

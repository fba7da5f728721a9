using UnityEngine;

public class CelestialOrbBezier : MonoBehaviour
{
    public Vector3 startingPoint;
    public float curveFactor;
    public Vector3 endingPoint;
    public Color daySky = new Color(0.947f, 0.947f, 0.947f, 1.0f);
    public Color nightSky = Color.black;

    public float timeFactor = 0.2f;

    private float count = 0.0f;

    private Color yellow = Color.yellow;
    private Color white = Color.white;

    private bool isDay = false;
    private Vector3 controlPoint;
    private SpriteRenderer orbRenderer;

    public GameObject Background;
    private SpriteRenderer skyBoxRenderer;
    // Start is called before the first frame update
    private void Start()
    {
        transform.localPosition = startingPoint;

        // Quadratic Bezier control point: the chord midpoint lifted by curveFactor. Start
        // (-10,0,0), end (10,0,0) and curveFactor 5 give (0,5,0).
        controlPoint = startingPoint + (endingPoint - startingPoint) / 2 + Vector3.up * curveFactor;

        orbRenderer = GetComponent<SpriteRenderer>();
        skyBoxRenderer = Background.GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    private void Update()
    {
        //Change the position based on count
        //count from t=[0, 1]

        if (count < 1.0f)
        {
            //Still on this round-trip, lets go
            count += timeFactor * Time.deltaTime;

            //Apply sky color transition
            if (isDay) //Sun is setting
            {
                skyBoxRenderer.color = Color.Lerp(daySky, nightSky, count);
            }
            else
            {
                skyBoxRenderer.color = Color.Lerp(nightSky, daySky, count);
            }

            // Lerping between the two lerps traces the quadratic curve; with the example above,
            // count 0.5 reaches (0,2.5,0).
            Vector3 m1 = Vector3.Lerp(startingPoint, controlPoint, count);
            Vector3 m2 = Vector3.Lerp(controlPoint, endingPoint, count);

            transform.localPosition = Vector3.Lerp(m1, m2, count);
        }
        else
        {
            // One pass lasts 1 / timeFactor seconds, 5 s at 0.2, and then the orb jumps back to
            // the start.
            transform.localPosition = startingPoint;
            count = 0;

            //Toggle color of the orb betwwen white and yellow
            isDay = !isDay;

            // isDay starts false, so the first finished pass raises sunrise.
            if (isDay)
            {
                //Set yellow
                orbRenderer.color = yellow;

                //Trigger notification
                EventManager.TriggerSunrise();
            }
            else
            {
                orbRenderer.color = white;
                
                //Trigger notification
                EventManager.TriggerSunset();
            }

            //Recompute the control point
            controlPoint = startingPoint + (endingPoint - startingPoint) / 2 + Vector3.up * curveFactor;
        }
    }
}

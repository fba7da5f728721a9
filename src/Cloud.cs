using UnityEngine;

public class Cloud : MonoBehaviour
{
    public float OuterBounds = 21;

    public float Speed = 0.5f;
    // Start is called before the first frame update
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {
        float width = GetComponent<Renderer>().bounds.size[0];

        // Once the cloud is fully past the left bound it jumps right by 2 * OuterBounds + width:
        // with bound 21 and width 2, below -23 it moves 44.
        if (transform.position.x < (-1.0f * OuterBounds - width))
        {
            transform.Translate(Vector3.right * (OuterBounds * 2 + width));
        }
        else
            transform.Translate(Vector3.left * Speed * Time.deltaTime);
    }
}

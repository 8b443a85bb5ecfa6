using UnityEngine;

public class ObjectScaler : MonoBehaviour
{
    //Object Scaler gives the object a wind up animation by growing its scale

    //variables
    private Vector3 targetScale;
    public float xMaxScale = 10.0F;
    public float yMaxScale = 10.0F;
    public float zMaxScale = 10.0F;
    public float speed = 1.0F;

    // Use this for initialization
    private void Start()
    {
        // Target is the starting scale times each factor, e.g. scale 1 and factor 10 give 10.
        targetScale = new Vector3(transform.localScale.x * xMaxScale, transform.localScale.y * yMaxScale,
            transform.localScale.z * zMaxScale);
    }

    // Update is called once per frame
    private void Update()
    {
        //gets the transform local scale and uses lerp to increase the scale
        transform.localScale = Vector3.Lerp(transform.localScale, targetScale, speed * Time.deltaTime);
    }
}
